/*
 * Filters the client list by LugarTrabajo, Ocupacion, Provincia, Referencia, Cedula and Nombre.
 * GetDatos loads DatosPersona from the person endpoint, and the chosen items end up in the four
 * Selected properties alongside the typed Cedula and Nombre. FiltrarCmd runs Filtrar, which turns
 * those values into a PersonaFilter, asks the endpoint for matching people and, on success,
 * refills the collection passed to the constructor and closes the ParametrosClientes dialog with a
 * true result. Because that collection is shared with the caller, the caller's list changes in
 * place.
 */
using AsyncAwaitBestPractices.MVVM;
using SybeNix.Views;
using Odin.Core.dto_s;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Filters;
using Odin.Core.Global;
using Odin.Core.Metodos;
using Odin.Core.Response;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace SybeNix.ViewModels
{
    public class ParametrosClientesViewModel : ViewModelBase
    {
        #region Properties

        LugarTrabajo? _lugarTrabajoSelected;
        public LugarTrabajo? LugarTrabajoSelected
        {
            get => _lugarTrabajoSelected; set
            {
                if (Equals(_lugarTrabajoSelected, value))
                {
                    return;
                }

                _lugarTrabajoSelected = value;
                OnPropertyChanged();
            }
        }

        Ocupacion? _ocupacionSelected;
        public Ocupacion? OcupacionSelected
        {
            get => _ocupacionSelected; set
            {
                if (Equals(_ocupacionSelected, value))
                {
                    return;
                }

                _ocupacionSelected = value;
                OnPropertyChanged();
            }
        }

        Provincia? _provinciaSelected;
        public Provincia? ProvinciaSelected
        {
            get => _provinciaSelected; set
            {
                if (Equals(_provinciaSelected, value))
                {
                    return;
                }

                _provinciaSelected = value;
                OnPropertyChanged();
            }
        }

        Referencia? _referenciaSelected;
        public Referencia? ReferenciaSelected
        {
            get => _referenciaSelected; set
            {
                if (Equals(_referenciaSelected, value))
                {
                    return;
                }

                _referenciaSelected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as an empty instance and is replaced only when GetDatos gets a SUCCESS status; on
        /// any other status it keeps its previous value.
        /// </summary>
        DatosPersonaDto? _datosPersona;
        public DatosPersonaDto? DatosPersona
        {
            get => _datosPersona; set
            {
                if (Equals(_datosPersona, value))
                {
                    return;
                }

                _datosPersona = value;
                OnPropertyChanged();
            }
        }

        string? _cedula;
        public string? Cedula
        {
            get => _cedula; set
            {
                if (Equals(_cedula, value))
                {
                    return;
                }

                _cedula = value;
                OnPropertyChanged();
            }
        }

        string? _nombre;
        public string? Nombre
        {
            get => _nombre; set
            {
                if (Equals(_nombre, value))
                {
                    return;
                }

                _nombre = value;
                OnPropertyChanged();
            }
        }

        IPersonaEndPoint? _personaEndPoint;
        public IPersonaEndPoint? PersonaEndPoint
        {
            get => _personaEndPoint; set
            {
                if (Equals(_personaEndPoint, value))
                {
                    return;
                }

                _personaEndPoint = value;
                OnPropertyChanged();
            }
        }

        IAsyncCommand? _filtrarCmd;
        public IAsyncCommand? FiltrarCmd
        {
            get => _filtrarCmd; set
            {
                if (Equals(_filtrarCmd, value))
                {
                    return;
                }

                _filtrarCmd = value;
                OnPropertyChanged();
            }
        }

        ObservableCollection<Persona>? _personas;
        public ObservableCollection<Persona>? Personas
        {
            get => _personas; set
            {
                if (Equals(_personas, value))
                {
                    return;
                }

                _personas = value;
                OnPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// The collection is kept by reference and never replaced here; Filtrar mutates it, so
        /// whoever passed it in sees the results.
        /// </summary>
        public ParametrosClientesViewModel(ObservableCollection<Persona> personas)
        {
            DatosPersona = new();
            PersonaEndPoint = MetodosGenerales.StartServiceApi<IPersonaEndPoint>();
            Personas = personas;
            FiltrarCmd = new AsyncCommand(Filtrar);
        }

        /// <summary>
        /// Any status other than SUCCESS throws ExceptionOdin, so the caller learns that
        /// DatosPersona was not loaded.
        /// </summary>
        public async Task GetDatos()
        {
            var response = await PersonaEndPoint!.GetDatosPersona(true);
            if (response.Status == "SUCCESS")
            {
                DatosPersona = response.Data;
            }
            else
            {
                throw new ExceptionOdin("Error en PersonaEndPoint.GetDatosPersona");
            }
        }

        /// <summary>
        /// Each selected Id is sent as text, so IdLugar 5 becomes "5". Cedula and Nombre go as they
        /// are, null or empty included, and AplicarFiltro is always true.
        /// </summary>
        public async Task Filtrar()
        {
            // An Id of 0 in any list, or nothing chosen in it, means "any" and is sent as null, so
            // that criterion is dropped.
            var filtro = new PersonaFilter
            {
                LugarTrabajo = ((LugarTrabajoSelected?.IdLugar ?? 0) == 0) ? null : LugarTrabajoSelected.IdLugar.ToString(),
                Ocupacion = ((OcupacionSelected?.IdOcupacion ?? 0) == 0) ? null : OcupacionSelected.IdOcupacion.ToString(),
                Provincia = ((ProvinciaSelected?.IdProvincia ?? 0) == 0) ? null : ProvinciaSelected.IdProvincia.ToString(),
                ReferidoPor = ((ReferenciaSelected?.IdReferencia ?? 0) == 0) ? null : ReferenciaSelected.IdReferencia.ToString(),
                Cedula = Cedula,
                Nombres = Nombre,
                AplicarFiltro = true
            };

            var response = await PersonaEndPoint!.GetPersona(filtro);
            // On a status other than SUCCESS the list is left unchanged, no error is raised and
            // the dialog stays open.
            if (response.Status == "SUCCESS")
            {
                // Clearing and re-adding keeps the same collection instance, so its change
                // notifications reach whatever is bound to the caller's collection; an empty
                // result leaves it empty.
                Personas!.Clear();
                response.Data.ForEach(x => Personas.Add(x));

                // The dialog is found among the application's open windows; setting DialogResult
                // on a window shown with ShowDialog closes it and returns true to its caller. If
                // none is open, the list is still refilled and nothing closes.
                var parametrosClientes = Application.Current.Windows.OfType<ParametrosClientes>().FirstOrDefault();
                if (parametrosClientes != null)
                {
                    parametrosClientes.DialogResult = true;
                }
            }
        }
    }
}
