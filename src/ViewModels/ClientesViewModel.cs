/*
 * Backs the client registration form. It holds the Persona being edited, the items chosen in the
 * form's combo boxes, and fixed option lists for gestor, sex and marital status. AbrirConsulta
 * opens the client search dialog, loads the picked Persona back and pushes its stored keys into
 * the open Clientes window's combos. AddClient copies the current selections into Persona, sends
 * it through PersonaEndPoint.CreatePersona and, on success, starts a fresh Persona.
 * GetDatosPersona loads form data into DatosPersona, but the constructor does not call it.
 */
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.dto_s;
using Odin.Core.Entities;
using Odin.Core.endpoints;
using Odin.Core.Exceptions;
using Odin.Core.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SybeNix.Views;
using SybeNix.Views.RegistroCliente;
using System.Windows.Controls;
using Odin.Core.Metodos;

namespace SybeNix.ViewModels
{
    public class ClientesViewModel : ViewModelBase
    {
        private Persona persona;

        /// <summary>
        /// Every setter in this class returns early when Equals reports the value unchanged, so
        /// assigning the same reference raises no notification; this setter also calls
        /// OnPersonaChanged before notifying.
        /// </summary>
        public Persona Persona
        {
            get { return persona; }
            set { 
                if(Equals(persona, value)) return;
                persona = value;
                OnPersonaChanged();
                OnPropertyChanged();
            }
        }
        private LugarTrabajo lugarTrabajoSelected;

        public LugarTrabajo LugarTrabajoSelected
        {
            get { return lugarTrabajoSelected; }
            set { 
                if (Equals(lugarTrabajoSelected, value)) return;
                lugarTrabajoSelected = value;
                OnPropertyChanged();
            }
        }
        private Ocupacion ocupacionSelected;

        public Ocupacion OcupacionSelected
        {
            get { return ocupacionSelected; }
            set { 
                if (Equals(ocupacionSelected, value)) return;
                ocupacionSelected = value;
                OnPropertyChanged();
            }
        }
        private Provincia provinciaSelected;

        public Provincia ProvinciaSelected
        {
            get { return provinciaSelected; }
            set { 
                if (Equals(provinciaSelected, value)) return;
                provinciaSelected = value;
                OnPropertyChanged();
            }
        }
        private Referencia referenciaSelected;

        public Referencia ReferenciaSelected
        {
            get { return referenciaSelected; }
            set { 
                if (Equals(referenciaSelected, value)) return;
                referenciaSelected = value;
                OnPropertyChanged();
            }
        }
        private DatosPersonaDto datosPersona;

        public DatosPersonaDto DatosPersona
        {
            get { return datosPersona; }
            set { 
                if (Equals(datosPersona, value)) return;
                datosPersona = value;
                OnPropertyChanged();
            }
        }

        private IPersonaEndPoint personaEndPoint;

        public IPersonaEndPoint PersonaEndPoint
        {
            get { return personaEndPoint; }
            set { 
                if(Equals(personaEndPoint, value)) return;
                personaEndPoint = value;
                OnPropertyChanged();
            }
        }
        private IPrestamoEndPonit prestamoEndPoint;

        public IPrestamoEndPonit PrestamoEndPoint
        {
            get { return prestamoEndPoint; }
            set { 
                if(Equals(prestamoEndPoint, value)) return;
                prestamoEndPoint = value;
                OnPropertyChanged();
            }
        }
        private IAsyncCommand addPersonaCmd;

        public IAsyncCommand AddPersonaCmd
        {
            get { return addPersonaCmd; }
            set {
                if(Equals(addPersonaCmd, value)) return;
                addPersonaCmd = value;
                OnPropertyChanged();
            }
        }
        private IAsyncCommand abrirConsultaCmd;

        public IAsyncCommand AbrirConsultaCmd
        {
            get { return abrirConsultaCmd; }
            set { 
                if (Equals(abrirConsultaCmd, value)) return;
                abrirConsultaCmd = value;
                OnPropertyChanged();
            }
        }
        private IAsyncCommand agregarClienteCmd;

        public IAsyncCommand AgregarClienteCmd
        {
            get { return agregarClienteCmd; }
            set { 
                if (Equals(agregarClienteCmd, value)) return;
                agregarClienteCmd = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The order of Gestores matters outside this class:
        /// ConsultaClientesViewModel.SelectPersona picks combo index 0 for the first entry's name
        /// and 1 for any other.
        /// </summary>
        private List<Gestor> gestores;

        public List<Gestor> Gestores
        {
            get { return gestores; }
            set { 
                if (Equals(gestores, value)) return;
                gestores = value;
                OnPropertyChanged();
            }
        }
        private Gestor gestorSelected;

        public Gestor GestorSelected
        {
            get { return gestorSelected; }
            set { 
                if(Equals(gestorSelected, value)) return;
                gestorSelected = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// AddClient stores the chosen item's Descripcion text, not its Indice, and AbrirConsulta
        /// later sets the combo's SelectedValue to that stored text.
        /// </summary>
        private List<GenericList> sexos;

        public List<GenericList> Sexos
        {
            get { return sexos; }
            set { 
                if (Equals(sexos, value)) return;
                sexos = value;
                OnPropertyChanged();
            }
        }
        private List<GenericList> estadoCivil;

        public List<GenericList> EstadoCivil
        {
            get { return estadoCivil; }
            set { 
                if(Equals(estadoCivil, value)) return;
                estadoCivil = value;
                OnPropertyChanged();
            }
        }
        private GenericList sexoSelected;

        public GenericList SexoSelected
        {
            get { return sexoSelected; }
            set { 
                if(Equals(sexoSelected, value)) return;
                sexoSelected = value;
                OnPropertyChanged();
            }
        }
        private GenericList estadoSelected;

        public GenericList EstadoSelected
        {
            get { return estadoSelected; }
            set { 
                if (Equals(estadoSelected, value)) return;
                estadoSelected = value;
                OnPropertyChanged();
            }
        }


        public ClientesViewModel()
        {
            Persona = new Persona();
            DatosPersona = new DatosPersonaDto();
            // StartServiceApi builds a client for each endpoint interface; AddClient and
            // GetDatosPersona depend on PersonaEndPoint being set here.
            PersonaEndPoint = MetodosGenerales.StartServiceApi<IPersonaEndPoint>();
            PrestamoEndPoint = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            AddPersonaCmd = new AsyncCommand(AddClient);
            AbrirConsultaCmd = new AsyncCommand(AbrirConsulta);
            AgregarClienteCmd = new AsyncCommand(AgregarCliente);
            Gestores = new List<Gestor>();

            // These ids are never sent, because AddClient saves only Nombre.
            Gestores.Add(new Gestor { Nombre = "MARIO LOPEZ", Id = 1});
            Gestores.Add(new Gestor { Nombre = "MARTIN LOPEZ", Id = 2});

            Sexos = new List<GenericList> { new GenericList { Descripcion = "MASCULINO", Indice = 1}, new GenericList { Descripcion = "FEMENINO", Indice = 2}};
            // Because Descripcion is what gets persisted, the masculine and feminine forms are
            // stored as distinct values.
            EstadoCivil = new List<GenericList> { new GenericList { Descripcion = "SOLTERO", Indice = 1}, new GenericList { Descripcion = "CASADO", Indice = 2}, new GenericList { Descripcion = "VIUDO", Indice = 3}, new GenericList { Descripcion = "SOLTERA", Indice = 3}, new GenericList { Descripcion = "CASADA", Indice = 3}, new GenericList { Descripcion = "VIUDA", Indice = 3} };
        }

        /// <summary>
        /// Opens the MINERD payroll lookup, which fills Persona with the client it finds.
        /// </summary>
        private async Task AgregarCliente()
        {
            // Gives the method an await. The continuation resumes on the captured UI context,
            // where the modal window is then created.
            await Task.Delay(1);
            // Passes this instance so the dialog works on the same properties the form binds to;
            // the dialog's result is ignored.
            new AgregarClienteView(this).ShowDialog();
        }

        private async Task AbrirConsulta()
        {
            await Task.Delay(1);
            var consulta = new ConsultaDeClientes();
            // Instance is the dialog's view model. Setting Visible marks the search as opened from
            // registration instead of its Collapsed default.
            consulta.Instance.DesdeRegistro = Visibility.Visible;
            var res = consulta.ShowDialog();
            // GetValueOrDefault treats a null result like false. Persona changes only when the
            // dialog closed with DialogResult true, which SelectPersona sets.
            if (res.GetValueOrDefault())
            {
                // Only Persona is replaced here; OcupacionSelected and the other selected
                // properties are not derived from it, so the combos are set directly below.
                Persona = consulta.Instance.PersonaSelected;

                //Select Index del registro
                var view = Application.Current.Windows.OfType<Clientes>().FirstOrDefault();
                // With no Clientes window open, the loaded Persona is kept but no combo is
                // updated.
                if (view != null)
                {
                    // Each combo gets the key or text that AddClient wrote into Persona. Gestor is
                    // not set here; SelectPersona sets cmbGestor before the dialog closes.
                    view.cmbOcupacion.SelectedValue = Persona.Ocupacion;
                    view.cmbProvincia.SelectedValue = Persona.Provincia;
                    view.CmbReferidoPor.SelectedValue = Persona.ReferidoPor;
                    view.cmbSexo.SelectedValue = Persona.Sexo;
                    view.cmbEstadoCivil.SelectedValue = Persona.EstadoCivil;
                }
            }
        }

        private void OnPersonaChanged()
        {

        }

        public async Task Actualizar()
        {
            
        }

        public async Task GetAllClientes()
        {
           
        }

        public async Task AddClient()
        {
            try
            {
                // All six selections must be non-null. A missing choice throws
                // NullReferenceException before any request is sent, and the catch rethrows it.
                Persona.Ocupacion = OcupacionSelected.IdOcupacion;
                // Gestor is saved by name, which is what SelectPersona later compares to choose
                // the combo index.
                Persona.Gestor = GestorSelected.Nombre;
                Persona.Provincia = ProvinciaSelected.IdProvincia;
                Persona.ReferidoPor = ReferenciaSelected.IdReferencia;
                Persona.Sexo = SexoSelected.Descripcion;
                Persona.EstadoCivil = EstadoSelected.Descripcion;
                // Clears the related objects so the request carries the scalar keys set above,
                // including any objects that came with a Persona loaded through AbrirConsulta.
                Persona.PProvincia = null;
                Persona.POcupacion = null;
                Persona.PLugarTrabajo = null;
                Persona.Referencia = null;
                // For an existing record (Idpersona above 0) bank accounts are left out, while a
                // new record (0) sends them; the same CreatePersona call is used in both cases.
                if(Persona.Idpersona > 0)
                {
                    Persona.CuentaBancos = null;
                }
                var res = await PersonaEndPoint.CreatePersona(Persona);
                // When EstadoPeticion is false, no message is shown and the form keeps its data.
                if (res.Data.EstadoPeticion)
                {
                    MessageBox.Show("Datos insertados correctamente!", "SUCCESS", MessageBoxButton.OK, MessageBoxImage.Information);
                    // A new Persona clears the bound fields for the next entry; the selected-item
                    // properties keep their values.
                    Persona = new Persona();
                    var view = Application.Current.Windows.OfType<Clientes>().FirstOrDefault();
                    if (view != null)
                    {
                        // Returns focus to the name box so typing can start on the new record.
                        view.txtNombreCliente.Focus();
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        public async Task GetDatosPersona()
        {
            try
            {
                var res = await PersonaEndPoint.GetDatosPersona(false);
                // Status must equal the exact string SUCCESS; any other value, including different
                // casing, raises ExceptionOdin.
                if (res.Status == "SUCCESS")
                {
                    DatosPersona = res.Data;
                }
                else
                {
                    throw new ExceptionOdin("Error al obtener datos del formulario de Persona");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public class Gestor  
        {
            public int Id {  get; set; }
            public string Nombre { get; set; }
        }
    }
}
