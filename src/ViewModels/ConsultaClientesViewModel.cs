/*
 * Drives the client search dialog. GetClientes loads clients through IPersonaEndPoint into
 * Personas, the view's selection lands in PersonaSelected, and SelectPersona accepts it. Accepting
 * copies the choice to Persona, sets the gestor combo in an open Clientes window, and sets
 * DialogResult true on the ConsultaDeClientes window so ClientesViewModel.AbrirConsulta can read
 * PersonaSelected. DesdeRegistro stays Collapsed unless the caller sets it before showing the
 * dialog.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Odin.Core.Exceptions;
using Odin.Core.Entities;
using SybeNix.Views;
using System.Collections.ObjectModel;
using Odin.Core.endpoints;
using Odin.Core.Filters;
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.Metodos;
using System.Windows;

namespace SybeNix.ViewModels
{
    public class ConsultaClientesViewModel : ViewModelBase
    {
        private IAsyncCommand parametrosClientesCmd;

        public IAsyncCommand ParametrosClientesCmd
        {
            get { return parametrosClientesCmd; }
            set { 
                if(Equals(parametrosClientesCmd, value)) return;
                parametrosClientesCmd = value;
                OnPropertyChanged();
            }
        }
        private IAsyncCommand seleccionarClienteCmd;

        public IAsyncCommand SeleccionarClienteCmd
        {
            get { return seleccionarClienteCmd; }
            set { 
                if (Equals(seleccionarClienteCmd, value)) return;
                seleccionarClienteCmd = value;
                OnPropertyChanged();
            }
        }
        private IPersonaEndPoint _personaEndPoint;

        public IPersonaEndPoint personaEndPoint
        {
            get { return _personaEndPoint; }
            set { 
                if (Equals(_personaEndPoint, value)) return;
                _personaEndPoint = value;
                OnPropertyChanged();
            }
        }
        private ObservableCollection<Persona> personas;

        public ObservableCollection<Persona> Personas
        {
            get { return personas; }
            set { 
                if(Equals(personas, value)) return;
                personas = value;
                OnPersonasChanged();
                OnPropertyChanged();
            }
        }
        private Persona personaSelected;

        public Persona PersonaSelected
        {
            get { return personaSelected; }
            set {
                if(Equals(personaSelected, value)) return;
                personaSelected = value;
                OnPersonaSelectedChanged();
                OnPropertyChanged();
            }
        }
        private Persona persona;

        public Persona Persona
        {
            get { return persona; }
            set { 
                if (Equals(persona, value)) return;
                persona = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Collapsed by default; ClientesViewModel.AbrirConsulta sets it to Visible before
        /// ShowDialog, so the view can tell when it was opened from registration.
        /// </summary>
        private Visibility desdeRegistro = Visibility.Collapsed;

        public Visibility DesdeRegistro
        {
            get { return desdeRegistro; }
            set { 
                if(desdeRegistro == value) return;
                desdeRegistro = value;
                OnPropertyChanged();
            }
        }
        private bool prueba;

        public bool Prueba
        {
            get { return prueba; }
            set { 
                if(prueba==value) return;
                prueba = value;
                OnPropertyChanged();
            }
        }


        public ConsultaClientesViewModel()
        {
            ParametrosClientesCmd = new AsyncCommand(ParametrosCliente);
            SeleccionarClienteCmd = new AsyncCommand(SelectPersona);
            // The constructor does not call GetClientes, so Personas stays empty until something
            // invokes it.
            personaEndPoint = MetodosGenerales.StartServiceApi<IPersonaEndPoint>();
            Personas = new ObservableCollection<Persona>();
            // A non-null placeholder lets SelectPersona read Idpersona before the user picks a
            // row.
            PersonaSelected = new Persona();
        }

        private void OnPersonaSelectedChanged()
        {
            
        }

        private async Task ParametrosCliente()
        {
            await Task.Delay(1);
            // Hands the dialog the Personas collection reference itself, not a new collection.
            var model = new ParametrosClientes(Personas);
            model.ShowDialog();
        }

        private void OnPersonasChanged()
        {
        }

        public async Task GetClientes()
        {
            try
            {
                // Sends a new PersonaFilter with no fields set, so the result is whatever the
                // endpoint returns for an unset filter.
                var filtro = new PersonaFilter();
                var res = await personaEndPoint.GetPersona(filtro);
                if (res.Status == "SUCCESS")
                {
                    // A new collection replaces the old one, so the setter's reference check
                    // always lets the change notification through.
                    Personas = res.Data.ToObservableCollection<Persona>();
                }
                else
                {
                    throw new ExceptionOdin("No datos en petición personaEndPoint.GetPersona");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task SelectPersona()
        {
            await Task.Delay(1);
            // Idpersona 0 counts as no row chosen. The exception leaves the dialog open because
            // DialogResult is never set, and it propagates out of the command.
            if(PersonaSelected.Idpersona == 0)
            {
                throw new ExceptionOdin("Debe de seleccionar un registro.");
            }
            Persona = PersonaSelected;
            var window = Application.Current.Windows.OfType<ConsultaDeClientes>().FirstOrDefault();
            var clientes = Application.Current.Windows.OfType<Clientes>().FirstOrDefault();
            if(clientes != null)
            {
                if(Persona.Gestor != null)
                {
                    // Maps the stored gestor name to a combo index: the first entry of
                    // ClientesViewModel.Gestores gives 0 and any other non-null name gives 1. A
                    // null Gestor leaves the combo untouched.
                    clientes.cmbGestor.SelectedIndex = Persona.Gestor == "MARIO LOPEZ" ? 0 : 1;
                }
            }
            if (window != null)
            {
                // Setting DialogResult on the modal window closes it and makes ShowDialog return
                // true, which AbrirConsulta checks before copying PersonaSelected.
                window.DialogResult = true;
            }
        }
    }
}
