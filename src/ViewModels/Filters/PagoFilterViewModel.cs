using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.endpoints;
using SybeNix.Views.Filters;
using SybeNix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;


namespace SybeNix.ViewModels.Filters
{
    public class PagoFilterViewModel : ViewModelBase
    {
        #region Fields

        private IPrestamoEndPonit _prestamoEndPonit;

        public IPrestamoEndPonit PrestamoEndPonit
        {
            get { return _prestamoEndPonit; }
            set
            {
                if (Equals(_prestamoEndPonit, value)) return;
                _prestamoEndPonit = value;
                OnPropertyChanged(nameof(PrestamoEndPonit));
            }
        }

        private IAsyncCommand _LimpiarCmd;

        public IAsyncCommand LimpiarCmd
        {
            get { return _LimpiarCmd; }
            set
            {
                if (Equals(_LimpiarCmd, value)) return;
                _LimpiarCmd = value;
                OnPropertyChanged(nameof(LimpiarCmd));
            }
        }

        private IAsyncCommand _BuscarCmd;

        public IAsyncCommand BuscarCmd
        {
            get { return _BuscarCmd; }
            set
            {
                if (Equals(_BuscarCmd, value)) return;
                _BuscarCmd = value;
                OnPropertyChanged(nameof(BuscarCmd));
            }
        }


        /// <summary>
        /// The dialog's output. Buscar writes into the existing instance, while Limpiar replaces it
        /// with a new one.
        /// </summary>
        private PagoFilter _PagoFilter;

        public PagoFilter PagoFilter
        {
            get { return _PagoFilter; }
            set
            {
                if (Equals(_PagoFilter, value)) return;
                _PagoFilter = value;
                OnPropertyChanged(nameof(PagoFilter));
            }
        }
        /// <summary>
        /// Built locally in GetDatos, not from the service; the constructor starts it empty so
        /// bindings have a non-null source.
        /// </summary>
        private List<Estado> _Estados;

        public List<Estado> Estados
        {
            get { return _Estados; }
            set
            {
                if (Equals(_Estados, value)) return;
                _Estados = value;
                OnPropertyChanged(nameof(Estados));
            }
        }
        private Estado _EstadoSelected;

        public Estado EstadoSelected
        {
            get { return _EstadoSelected; }
            set
            {
                if (Equals(_EstadoSelected, value)) return;
                _EstadoSelected = value;
                OnPropertyChanged(nameof(EstadoSelected));
            }
        }
        private List<TipoPrestamo> _TipoPrestamos;

        public List<TipoPrestamo> TipoPrestamos
        {
            get { return _TipoPrestamos; }
            set
            {
                if (Equals(_TipoPrestamos, value)) return;
                _TipoPrestamos = value;
                OnPropertyChanged(nameof(TipoPrestamos));
            }
        }

        private TipoPrestamo _TipoPrestamoSelected;

        public TipoPrestamo TipoPrestamoSelected
        {
            get { return _TipoPrestamoSelected; }
            set
            {
                if (Equals(_TipoPrestamoSelected, value)) return;
                _TipoPrestamoSelected = value;
                OnPropertyChanged(nameof(TipoPrestamoSelected));
            }
        }

        /// <summary>
        /// The internal setter lets other code in this assembly supply the person; Limpiar clears
        /// it, so the next search does not restrict by person.
        /// </summary>
        private Persona _PersonaSelected;

        public Persona PersonaSelected
        {
            get { return _PersonaSelected; }
            internal set
            {
                if (Equals(_PersonaSelected, value)) return;
                _PersonaSelected = value;
                OnPropertyChanged(nameof(PersonaSelected));
            }
        }

        #endregion

        #region Builders

        public PagoFilterViewModel()
        {
            PagoFilter = new PagoFilter();
            PrestamoEndPonit = Odin.Core.Metodos.MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            Estados = new List<Estado>();
            BuscarCmd = new AsyncCommand(Buscar);
            LimpiarCmd = new AsyncCommand(Limpiar);
        }

        /// <summary>
        /// The lists are reloaded first, then the person and the filter are replaced; the status
        /// and loan type selections are left as they are.
        /// </summary>
        public async Task Limpiar()
        {
            await GetDatos();
            PersonaSelected = null;
            PagoFilter = new PagoFilter();
        }

        private async Task Buscar()
        {
            // With no person selected, the null-conditional leaves IdPersona null, so the filter
            // does not restrict by person.
            PagoFilter.IdPersona = PersonaSelected?.Idpersona.ToString();
            if (EstadoSelected?.Id == 1 || EstadoSelected?.Id == 2)
            {
                PagoFilter.Estado = (EstadoSelected?.Id == 1).ToString();
            }
            PagoFilter.IdTipoPrestamo = (TipoPrestamoSelected?.Id == 0) ? null : TipoPrestamoSelected?.Id.ToString();
            PagoFilter.AplicarFiltro = true;
            // Setting DialogResult ends ShowDialog on the MantPagoFilter window and returns true
            // to the opener.
            MetodosWindow.GetWindowInstance<MantPagoFilter>().DialogResult = true;
        }
        #endregion

        #region Methods
        public async Task GetDatos()
        {
            TipoPrestamos = (await PrestamoEndPonit.TipoPrestamos()).Data;
            TipoPrestamos.Add(new TipoPrestamo() { Descripcion = "TODOS", Id = 0 });
            TipoPrestamos = TipoPrestamos.OrderBy(e => e.Id).ToList();
            // Estados is refilled and then replaced, so the bound combo is told of the new items;
            // Buscar tests for the fixed Ids 0, 1 and 2.
            Estados.Clear();
            Estados.Add(new Estado()
            {
                Id = 0,
                Descripcion = "TODOS"
            });
            Estados.Add(new Estado()
            {
                Id = 1,
                Descripcion = "ACTIVO"
            });
            Estados.Add(new Estado()
            {
                Id = 2,
                Descripcion = "DESACTIVADO"
            });
            Estados = new List<Estado>(Estados);
        }
        #endregion
    }
}
