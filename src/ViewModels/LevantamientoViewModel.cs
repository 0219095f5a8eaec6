/*
 * Gathers a person's data and case details, then opens a DevExpress report whose template depends
 * on the chosen entity. The entity and sex choice lists are fixed in the constructor, and the view
 * fills Persona, DatosOposicion and EntidadSelected. GenerarReporte then picks masculine or
 * feminine wording from Persona.Sexo, selects a .repx file by EntidadSelected.Indice, formats the
 * ID number and passes everything as named report parameters. It assumes EntidadSelected is set
 * and Persona's Cedula, POcupacion and EstadoCivil are filled, because a null in any of them
 * throws.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Odin.Core.Entities;
using System;
using SybeNix.Utilities;
using Odin.Core.Metodos;

namespace SybeNix.ViewModels
{
    public class LevantamientoViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region ----PROPERTIES
        private List<GenericList> _Sexos;
        public List<GenericList> Sexos
        {
            get { return _Sexos; }
            set
            {
                if (Equals(_Sexos, value))
                    return;

                _Sexos = value;
                OnPropertyChanged(nameof(Sexos));
            }
        }

        private GenericList _SexoSelected;
        public GenericList SexoSelected
        {
            get { return _SexoSelected; }
            set
            {
                if (Equals(_SexoSelected, value))
                    return;

                _SexoSelected = value;
                OnPropertyChanged(nameof(SexoSelected));
            }
        }

        /// <summary>
        /// Fixed entity list; each Indice from 1 to 4 maps to one report file in GenerarReporte.
        /// </summary>
        private ObservableCollection<GenericList> _Entidades;
        public ObservableCollection<GenericList> Entidades
        {
            get { return _Entidades; }
            set
            {
                if (Equals(_Entidades, value))
                    return;

                _Entidades = value;
                OnPropertyChanged(nameof(Entidades));
            }
        }

        private GenericList _EntidadSelected;
        public GenericList EntidadSelected
        {
            get { return _EntidadSelected; }
            set
            {
                if (Equals(_EntidadSelected, value))
                    return;

                _EntidadSelected = value;
                OnPropertyChanged(nameof(EntidadSelected));
            }
        }


        private Persona _Persona;
        public Persona Persona
        {
            get { return _Persona; }
            set
            {
                if (Equals(_Persona, value))
                    return;

                _Persona = value;
                OnPropertyChanged(nameof(Persona));
            }
        }

        /// <summary>
        /// Gets its wording fields from GenerarReporte; FechaActo, ActoNo and FechaPrestamo are
        /// read from it as entered.
        /// </summary>
        private DatosOposicion _DatosOposicion;
        public DatosOposicion DatosOposicion
        {
            get { return _DatosOposicion; }
            set
            {
                if (Equals(_DatosOposicion, value))
                    return;

                _DatosOposicion = value;
                OnPropertyChanged(nameof(DatosOposicion));
            }
        }

        private Oposicion _OposicionSelected;
        public Oposicion OposicionSelected
        {
            get { return _OposicionSelected; }
            set
            {
                if (Equals(_OposicionSelected, value))
                    return;

                _OposicionSelected = value;
                OnPropertyChanged(nameof(OposicionSelected));
            }
        }
        #endregion

        #region ----CONSTRUCTOR
        public LevantamientoViewModel()
        {
            
            Entidades = new ObservableCollection<GenericList>()
            {
                new GenericList(){ Descripcion = "COOP. MEDICA", Indice = 1},
                new GenericList(){ Descripcion = "COOP. MAIMON", Indice = 2},
                new GenericList(){ Descripcion = "COOP. NAVARRETE", Indice = 3},
                new GenericList(){ Descripcion = "COOP. MAESTROS", Indice = 4}
            };

            Sexos = new List<GenericList>()
            {
                new GenericList(){ Descripcion = "MASCULINO", Indice = 1},
                new GenericList(){ Descripcion = "FEMENINO", Indice = 2}
            };

            // Both objects are created empty so bindings have targets before the user types.
            DatosOposicion = new DatosOposicion();
            Persona = new Odin.Core.Entities.Persona();
        }
        #endregion

        #region ----METODOS
        public void GenerarReporte()
        {
            // Exact, case-sensitive match: any other value, including null or "masculino", gets
            // the feminine wording.
            if (Persona.Sexo == "MASCULINO")
            {
                DatosOposicion.Portador = "portador";
                DatosOposicion.Nacionalidad = "dominicano";
                DatosOposicion.Sexo = "EL SR.";
            }
            else
            {
                DatosOposicion.Portador = "portadora";
                DatosOposicion.Nacionalidad = "dominicana";
                DatosOposicion.Sexo = "LA SRA.";
            }
            //ruta del reporte
            string reportPath = string.Empty;

            // An Indice outside 1 to 4 leaves reportPath empty. The paths are relative, so they
            // resolve against the process working directory.
            if (EntidadSelected.Indice == 4)
            {
                reportPath = @".\Reportes\Coopnama.repx";
            }
            else if (EntidadSelected.Indice == 2)
            {
                reportPath = @".\Reportes\Maimon.repx";
            }
            else if (EntidadSelected.Indice == 3)
            {
                reportPath = @".\Reportes\Coopnava.repx";
            }
            else if (EntidadSelected.Indice == 1)
            {
                reportPath = @".\Reportes\CoopMedica.repx";
            }

            var wndReport = MetodosWindow.GetWindowInstance<Views.Levantamiento.LevantamientoWindow>();
            var settings = new ImpresionReporte.SettingsReport() { ReportPath = reportPath, Window = wndReport };


            var parameters = new List<DevExpress.XtraReports.Parameters.Parameter>()
            {
            
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "NombreCliente", Value = Persona.NombreCompleto},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "Cedula", Value=$"{Persona.Cedula.Substring(0, 3)}-{Persona.Cedula.Substring(3, 7)}-{Persona.Cedula.Substring(10, 1)}"},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "Portador", Value = DatosOposicion.Portador},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "Ocupacion", Value = Persona.POcupacion.NombreOcupacion.ToLower()},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "EstadoCivil", Value = Persona.EstadoCivil.ToLower()},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "Nacionalidad", Value = DatosOposicion.Nacionalidad},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "Sexo", Value = DatosOposicion.Sexo},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "FechaActo", Value = DatosOposicion.FechaActo},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "ActoNo", Value = DatosOposicion.ActoNo},
                new DevExpress.XtraReports.Parameters.Parameter{ Name = "FechaPrestamo", Value = DatosOposicion.FechaPrestamo}
            };

            // The settings carry the chosen template path and the window instance fetched above.
            ImpresionReporte.MostrarReporte(settings, 1, parameters);
        }
        #endregion
    }


    #region ----CLASSES
    /// <summary>
    /// Description and index pair for the fixed choice lists; the code compares Indice, and
    /// Descripcion is only shown.
    /// </summary>
    public class GenericList
    {
        public string Descripcion { get; set; }
        public int Indice { get; set; }
    }
    #endregion
}
