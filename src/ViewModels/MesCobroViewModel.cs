/*
 * Builds and prints a report of instalments to collect, filtered by loan type, an arrears option
 * and a date. GetDatos fills the loan-type list from the loan endpoint and builds the three-option
 * arrears list, and the choices end up in TipoPrestamoSelected and SeleccionGenerica. ImprimirCmd
 * runs Imprimir, which copies those choices and the window's date picker into the shared filter,
 * asks the endpoint for matching instalments and hands the result to the report viewer. GetDatos
 * must have run, and both choices must be made, before printing.
 */
using AsyncAwaitBestPractices.MVVM;
using SybeNix.Utilities;
using SybeNix.Views.Cobro;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.Metodos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SybeNix.ViewModels
{
    public class MesCobroViewModel : ViewModelBase
    {
        #region Properties

        IPrestamoEndPonit? _prestamoEndPonit;
        /// <summary>
        /// Assigned once in the constructor; the getter uses the null-forgiving operator so
        /// Imprimir and GetDatos read it without a null check.
        /// </summary>
        public IPrestamoEndPonit PrestamoEndPonit
        {
            get => _prestamoEndPonit!; set
            {
                if (Equals(_prestamoEndPonit, value))
                {
                    return;
                }

                _prestamoEndPonit = value;
                OnPropertyChanged();
            }
        }

        TipoPrestamo? _tipoPrestamoSelected;
        public TipoPrestamo? TipoPrestamoSelected
        {
            get => _tipoPrestamoSelected; set
            {
                if (Equals(_tipoPrestamoSelected, value))
                {
                    return;
                }

                _tipoPrestamoSelected = value;
                OnPropertyChanged();
            }
        }

        List<TipoPrestamo>? _tipoPrestamos;
        public List<TipoPrestamo>? TipoPrestamos
        {
            get => _tipoPrestamos; set
            {
                if (Equals(_tipoPrestamos, value))
                {
                    return;
                }

                _tipoPrestamos = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// One filter instance, created in the constructor, is reused for every print; Imprimir
        /// overwrites IdTipoPrestamo, ConOposicion, EnAtraso and Fecha each time, so those four
        /// never carry over from an earlier print.
        /// </summary>
        CuotaACobrarFilter? _cuotaACobrarFilter;
        public CuotaACobrarFilter? CuotaACobrarFilter
        {
            get => _cuotaACobrarFilter; set
            {
                if (Equals(_cuotaACobrarFilter, value))
                {
                    return;
                }

                _cuotaACobrarFilter = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Filled by GetDatos with three options; Imprimir reads only the Indice of the chosen one,
        /// not its Opcion text.
        /// </summary>
        List<SeleccionGenerica>? _seleccionGenericas;
        public List<SeleccionGenerica>? SeleccionGenericas
        {
            get => _seleccionGenericas; set
            {
                if (Equals(_seleccionGenericas, value))
                {
                    return;
                }

                _seleccionGenericas = value;
                OnPropertyChanged();
            }
        }

        SeleccionGenerica? _seleccionGenerica;
        public SeleccionGenerica? SeleccionGenerica
        {
            get => _seleccionGenerica; set
            {
                if (Equals(_seleccionGenerica, value))
                {
                    return;
                }

                _seleccionGenerica = value;
                OnPropertyChanged();
            }
        }

        IAsyncCommand? _imprimirCmd;
        public IAsyncCommand? ImprimirCmd
        {
            get => _imprimirCmd; set
            {
                if (Equals(_imprimirCmd, value))
                {
                    return;
                }

                _imprimirCmd = value;
                OnPropertyChanged();
            }
        }
        #endregion

        public MesCobroViewModel()
        {
            PrestamoEndPonit = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            CuotaACobrarFilter = new CuotaACobrarFilter();

            ImprimirCmd = new AsyncCommand(Imprimir);
        }

        /// <summary>
        /// Runs through ImprimirCmd. It needs the MesCobroWindow instance both for its date picker
        /// and to pass as the report's Window.
        /// </summary>
        async Task Imprimir()
        {
            var winInstance = MetodosWindow.GetWindowInstance<MesCobroWindow>();
            // If no loan type or arrears option has been chosen, the null-forgiving dereferences
            // here and below throw NullReferenceException before any request is sent.
            CuotaACobrarFilter!.IdTipoPrestamo = TipoPrestamoSelected!.Id;
            CuotaACobrarFilter.ConOposicion = null;
            // Index 1 ("SI") gives true, 2 ("NO") gives false and 3 ("TODAS") gives null, which
            // takes both.
            CuotaACobrarFilter.EnAtraso
                = (SeleccionGenerica!.Indice == 1 ? true
                : (SeleccionGenerica.Indice == 2 ? false : null));
            // With no date picked, today's date at midnight is used; a picked date is taken as the
            // picker gives it.
            CuotaACobrarFilter.Fecha = !winInstance.txtFecha.SelectedDate.HasValue ? DateTime.Now.Date : winInstance.txtFecha.SelectedDate!.Value;

            // response.Data goes to the report as is, with no status check.
            var response = await PrestamoEndPonit!.GetCuotasACobrar(CuotaACobrarFilter);

            ImpresionReporte.SettingsReport settingsReport = new()
            {
                ReportPath = @$".\Reportes\MesCobroReporte.repx",
                Name = "MesCobroReporte.repx",
                DataSource = response.Data,
                Window = winInstance,
            };
            // Unlike the receipt printed in PagoViewModel, no parameter list is given.
            ImpresionReporte.MostrarReporte(settingsReport, 1, null);
        }

        /// <summary>
        /// Rebuilds both lists with new instances on every call. The three options are fixed in
        /// code, and their Indice values 1, 2 and 3 are the ones Imprimir maps to EnAtraso.
        /// </summary>
        internal async Task GetDatos()
        {
            var tipoPrestamos = await PrestamoEndPonit!.TipoPrestamos();
            TipoPrestamos = tipoPrestamos.Data;

            SeleccionGenericas = new List<SeleccionGenerica>
            {
                new SeleccionGenerica { Indice = 1, Opcion = "SI" },
                new SeleccionGenerica { Indice = 2, Opcion = "NO" },
                new SeleccionGenerica { Indice = 3, Opcion = "TODAS" },
            };
        }
    }

}
