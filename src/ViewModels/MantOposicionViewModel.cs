/*
 * Backs the MantOpocicion window, where Oposicion records are registered for a Persona and linked
 * to that person's active EncPrestamo records. The constructor creates the two endpoints and fills
 * the state combo through GetNombre. It then blocks until GetDatosOposicion has loaded the
 * person's Oposiciones, a default TipoNotificacion and the available EncPrestamo list.
 * GuardarOposicion copies the current selections into Oposicion, sends it with InsertOposicion,
 * then resets the form and reloads. The class reads and writes the window's controls directly
 * through MantOpocicionInstance, so that window instance must be reachable whenever these methods
 * run.
 */
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Filters;
using SybeNix.Utilities;
using SybeNix.Views;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Windows;
using Odin.Core.Metodos;
using SybeNix.Views.Oposicion;
using Oposicion = Odin.Core.Entities.Oposicion;
using static Odin.Core.Metodos.MetodosGenerales;


namespace SybeNix.ViewModels
{
    public class MantOposicionViewModel : ViewModelBase
    {
        #region Variables
        private Persona persona;
        private IPersonaEndPoint personaEndPoint;
        private Visibility esDesdeRegistroCliente;
        private ObservableCollection<Oposicion> oposiciones;
        private Oposicion oposicionSelected;
        private Oposicion oposicion;
        private Entidad entidadSelected;
        private TipoNotificacion tipoNotificacionSelected;
        private List<Estados> estados;
        private Estados estadoSelected;
        private IPrestamoEndPonit prestamoEndPoint;
        private ObservableCollection<EncPrestamo> prestamosDisponibles;
        private ObservableCollection<EncPrestamo> prestamosAsociados;
        private IAsyncCommand guardarOposicionCmd;
        private IAsyncCommand generarReporteCmd;
        public Persona Persona
        {
            get => persona; set
            {
                if (Equals(persona, value))
                {
                    return;
                }

                persona = value;
                OnPropertyChanged();
            }
        }
        public IPersonaEndPoint PersonaEndPoint
        {
            get => personaEndPoint; set
            {
                if (Equals(personaEndPoint, value))
                {
                    return;
                }

                personaEndPoint = value;
                OnPropertyChanged();
            }
        }
        public Visibility EsDesdeRegistroCliente
        {
            get => esDesdeRegistroCliente; set
            {
                if (esDesdeRegistroCliente == value)
                {
                    return;
                }

                esDesdeRegistroCliente = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<Oposicion> Oposiciones
        {
            get => oposiciones; set
            {
                if (Equals(oposiciones, value))
                {
                    return;
                }

                oposiciones = value;
                OnPropertyChanged();
            }
        }
        public Oposicion OposicionSelected
        {
            get => oposicionSelected; set
            {
                if (Equals(oposicionSelected, value))
                {
                    return;
                }

                oposicionSelected = value;
                OnPropertyChanged();
            }
        }
        public Oposicion Oposicion
        {
            get => oposicion; set
            {
                if (Equals(oposicion, value))
                {
                    return;
                }

                oposicion = value;
                OnPropertyChanged();
            }
        }
        public Entidad EntidadSelected
        {
            get => entidadSelected; set
            {
                if (Equals(entidadSelected, value))
                {
                    return;
                }

                entidadSelected = value;
                OnPropertyChanged();
            }
        }
        public TipoNotificacion TipoNotificacionSelected
        {
            get => tipoNotificacionSelected; set
            {
                if (Equals(tipoNotificacionSelected, value))
                {
                    return;
                }

                tipoNotificacionSelected = value;
                OnPropertyChanged();
            }
        }
        public List<Estados> Estados
        {
            get => estados; set
            {
                if (Equals(estados, value))
                {
                    return;
                }

                estados = value;
                OnPropertyChanged();
            }
        }
        public Estados EstadoSelected
        {
            get => estadoSelected; set
            {
                if (Equals(estadoSelected, value))
                {
                    return;
                }

                estadoSelected = value;
                OnPropertyChanged();
            }
        }
        public IPrestamoEndPonit PrestamoEndPoint
        {
            get => prestamoEndPoint; set
            {
                if (Equals(prestamoEndPoint, value))
                {
                    return;
                }

                prestamoEndPoint = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<EncPrestamo> PrestamosDisponibles
        {
            get => prestamosDisponibles; set
            {
                if (Equals(prestamosDisponibles, value))
                {
                    return;
                }

                prestamosDisponibles = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<EncPrestamo> PrestamosAsociados
        {
            get => prestamosAsociados; set
            {
                if (Equals(prestamosAsociados, value))
                {
                    return;
                }

                prestamosAsociados = value;
                OnPropertyChanged();
            }
        }
        public IAsyncCommand GuardarOposicionCmd
        {
            get => guardarOposicionCmd; set
            {
                if (Equals(guardarOposicionCmd, value))
                {
                    return;
                }

                guardarOposicionCmd = value;
                OnPropertyChanged();
            }
        }
        public IAsyncCommand GenerarReporteCmd
        {
            get => generarReporteCmd; set
            {
                if (Equals(generarReporteCmd, value))
                {
                    return;
                }

                generarReporteCmd = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so GetNombre, called from the
        /// constructor, can already use this reference.
        /// </summary>
        public MantOpocicion MantOpocicionInstance = MetodosWindow.GetWindowInstance<MantOpocicion>();
        #endregion Variables

        /// <summary>
        /// The collections and endpoints are created before GetDatosOposicion runs, because
        /// CargarPrestamosDisponibles calls Clear on both EncPrestamo collections and queries both
        /// endpoints.
        /// </summary>
        public MantOposicionViewModel(Persona persona)
        {
            Persona = persona;
            Oposicion = new();
            EntidadSelected = new();
            Oposiciones = new();
            PrestamosDisponibles = new();
            PrestamosAsociados = new();
            PersonaEndPoint = StartServiceApi<IPersonaEndPoint>();
            PrestamoEndPoint = StartServiceApi<IPrestamoEndPonit>();

            GuardarOposicionCmd = new AsyncCommand(GuardarOposicion);
            GenerarReporteCmd = new AsyncCommand(GenerarReporte);
            // GetNombre reads Persona.NombreCompleto, so it relies on the Persona passed in being
            // non-null.
            GetNombre();
            // Wait blocks the constructor until the data is loaded; any exception from the load
            // reaches the caller wrapped in an AggregateException.
            Task.Run(async () =>
            {
                await GetDatosOposicion();
            }).Wait();

            // The lifted comparison is false for a null Persona, so the result is Collapsed;
            // Idpersona 0 or below gives Visible.
            EsDesdeRegistroCliente = Persona?.Idpersona <= 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        #region Methodos

        /// <summary>
        /// There is no await inside, so the window's GenerarReporte runs synchronously and the
        /// returned task is already complete.
        /// </summary>
        private async Task GenerarReporte()
        {
            MantOpocicionInstance.GenerarReporte();
        }

        /// <summary>
        /// Builds the record from the bound selections and sends it; only a response with non-null
        /// Data counts as saved, and otherwise the form keeps its values with no message.
        /// </summary>
        private async Task GuardarOposicion()
        {
            try
            {
                Oposicion.IdPersona = Persona.Idpersona;
                Oposicion.Identidad = EntidadSelected.Id;
                Oposicion.IdTipoNotificacion = TipoNotificacionSelected.Id;
                Oposicion.Estado = EstadoSelected.Estado;
                // Only checked loans are sent, each reduced to IdPrestamo, Letra and IdPersona;
                // with nothing checked the list is empty, not null.
                Oposicion.Prestamos = PrestamosDisponibles.Where(e => e.SeleccionadoOposicion == true)
                    .Select(e => new EncPrestamo()
                    {
                        IdPrestamo = e.IdPrestamo,
                        Letra = e.Letra,
                        IdPersona = e.IdPersona,
                    }).ToList();

                // A null or empty Dependencia becomes "S/C", so the value sent is never empty.
                if(string.IsNullOrEmpty(Oposicion.Dependencia))
                {
                    Oposicion.Dependencia = "S/C";
                }

                // Runs after the defaults above are filled in, so a blank Dependencia is already
                // replaced when the annotations are checked.
                ValidateDataAnnotation(Oposicion);

                var response = (await PersonaEndPoint.InsertOposicion(Oposicion));
                if (response.Data != null)
                {
                    MessageBox.Show("Registro salvado exitosamente.", "Información", 
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    var instance = MetodosWindow.GetWindowInstance<MantOpocicion>();
                    instance.txtFecha.SelectedDate = null;
                    instance.cmbEstado.SelectedValue = true;
                    Oposicion.Dependencia = "MOTIVO: ";

                    // Fresh objects clear the bound fields for the next entry; GetDatosOposicion
                    // below then resets TipoNotificacionSelected to the first type returned by the
                    // server.
                    Oposicion = new Oposicion();

                    EntidadSelected = new Entidad();
                    TipoNotificacionSelected = new TipoNotificacion();

                    // The combo goes back to its first item, ACTIVO, as built in GetNombre.
                    MantOpocicionInstance.cmbEstado.SelectedIndex = 0;
                    await GetDatosOposicion();
                    await CargarPrestamosDisponibles();
                    
                    MantOpocicionInstance.txtDetalle.Focus();

                }
               
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Binds the state combo to two Estados, ACTIVO/true and INACTIVO/false. With
        /// SelectedValuePath set to "Estado", SelectedValue = true picks ACTIVO, and this replaces
        /// the SelectedItem assigned on the line before.
        /// </summary>
        public void GetNombre()
        {
            Estados = new()
            {
                new Estados()
                {
                    Descripcion = "ACTIVO",
                    Estado = true
                },
                new Estados()
                {
                    Descripcion = "INACTIVO",
                    Estado = false
                }
            };

            MantOpocicionInstance.txtNombreCliente.Text = Persona.NombreCompleto;

            MantOpocicionInstance.cmbEstado.ItemsSource = Estados;
            MantOpocicionInstance.cmbEstado.DisplayMemberPath = "Descripcion";
            MantOpocicionInstance.cmbEstado.SelectedValuePath = "Estado";
            MantOpocicionInstance.cmbEstado.SelectedItem = EstadoSelected;
            MantOpocicionInstance.cmbEstado.SelectedValue = true;
        }
        /// <summary>
        /// Replaces Oposiciones with the server's list for Persona. TipoNotificacionSelected
        /// becomes the first type returned, or null when the list is empty. The available loans are
        /// then reloaded.
        /// </summary>
        public async Task GetDatosOposicion()
        {
            try
            {
                Oposiciones = (await PersonaEndPoint.GetOposicion(Persona)).Data;
                var tipNoti = await PersonaEndPoint.GetTipoNotificacion();
                TipoNotificacionSelected = tipNoti.Data.FirstOrDefault();

                await CargarPrestamosDisponibles();

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Both collections are cleared in place rather than replaced, so the bound views keep the
        /// same instances. For an Idpersona of 0 or below, the method stops and leaves them empty.
        /// </summary>
        public async Task CargarPrestamosDisponibles()
        {
            PrestamosDisponibles.Clear();
            PrestamosAsociados.Clear();

            if (Persona?.Idpersona <= 0)
            {
                return;
            }

            var prestamosActivos = (await PrestamoEndPoint.GetPrestamosActivos(Persona)).Data;


            // Null Data is treated as an empty list.
            foreach (var prestamo in prestamosActivos ?? new())
            {
                // A loan is checked only when a saved Oposicion is selected and the loan's
                // IdOposicion matches it; for example, a selection with Id 7 checks loans whose
                // IdOposicion is 7, and no selection leaves all unchecked.
                prestamo.SeleccionadoOposicion = OposicionSelected?.Id > 0 &&
                    prestamo.IdOposicion == OposicionSelected.Id;
                PrestamosDisponibles.Add(prestamo);
            }

        }

        /// <summary>
        /// Fetches the loans tied to the selected Oposicion and shows them in a modal window owned
        /// by MantOpocicionInstance. Null Data becomes an empty collection, and an empty result
        /// only shows a message.
        /// </summary>
        public async Task VerPrestamosAsociados()
        {
            // For a null selection the first test is false through null lifting, so the null check
            // after it is what rejects it.
            if(OposicionSelected?.Id <= 0 || OposicionSelected == null)
            {
                throw new ExceptionOdin("Debe seleccionar una oposición.");
            }

            var prestamos = (await PrestamoEndPoint.GetPrestamosByOposicion(OposicionSelected.Id)).Data?.ToObservableCollection();
            PrestamosAsociados = prestamos ?? new ObservableCollection<EncPrestamo>();

            if(PrestamosAsociados.Count == 0)
            {
                MessageBox.Show("La oposición seleccionada no tiene préstamos asociados.", "Información", 
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The title appends the selection's Detalle to the fixed text.
            var window = new PrestamosAsociadosView(PrestamosAsociados, "Préstamos asociados a la oposición No. " + OposicionSelected.Detalle)
            {
                Owner = MantOpocicionInstance
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Recomputes the check marks on the available loans so they follow the newly selected
        /// Oposicion.
        /// </summary>
        public async Task SeleccionarOposicion()
        {
            await CargarPrestamosDisponibles();
        }

        #endregion Methodos

        /// <summary>
        /// Lifts the selected hold after two confirmations: the lifting dialog, then a
        /// Yes/No/Cancel prompt where only Yes proceeds. No hold selected, or one already marked
        /// inactive, is rejected with ExceptionOdin.
        /// </summary>
        internal async Task Eliminar()
        {
            try
            {
                if (OposicionSelected == null)
                {
                    throw new ExceptionOdin("Debe seleccionar una oposición.");
                }

                if (OposicionSelected.Estado == false)
                {
                    throw new ExceptionOdin("El registro se encuentra desactivado.");
                }

                // The dialog receives this view model, and only a true DialogResult continues to
                // the Yes/No/Cancel prompt.
                LevantamientoOposicion confirmDialog = new(this);

                if (confirmDialog.ShowDialog() == true)
                {
                    if (MessageBox.Show("Seguro que desea levantar la oposición?", "PREGUNTA",
                                      MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        var result = await PersonaEndPoint.DeleteOposicion(OposicionSelected);
                        // A response with no Data, or one that was not done, shows the server's
                        // message.
                        if (result.Data?.EstadoPeticion == true)
                        {
                            MessageBox.Show("Registro eliminado exitosamente.", "Información",
                                       MessageBoxButton.OK, MessageBoxImage.Information);
                            // The reload replaces Oposiciones, so the list shows the lifted
                            // record's new state.
                            await GetDatosOposicion();
                            MantOpocicionInstance.txtDetalle.Focus();
                        }
                        else
                        {
                            // The first non-null message wins: the server's Data.Mensaje, then the
                            // response Message, then the fixed text.
                            throw new ExceptionOdin(result.Data?.Mensaje ?? result.Message ?? "No se pudo levantar la oposición.");
                        }


                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

       
    }

    /// <summary>
    /// One entry of the state combo: Descripcion is the shown label, and Estado is the value that
    /// GuardarOposicion copies into Oposicion.Estado.
    /// </summary>
    public class Estados
    {
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
    }

}
