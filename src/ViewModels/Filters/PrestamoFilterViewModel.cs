/*
 * The loan filter dialog: a client, a loan type and a state. The search loads the loans that
 * match into Prestamos and closes the dialog with DialogResult true, as PagoFilterViewModel does
 * for payments.
 */
using System.Collections.ObjectModel;
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.Metodos;
using SybeNix.Utilities;
using SybeNix.Views.Filters;

namespace SybeNix.ViewModels.Filters
{
    /// <summary>
    /// The constructor only creates empty lists, so the combos have no items until GetDatos runs.
    /// With nothing selected, Buscar sends a filter whose fields are all null.
    /// </summary>
    public class PrestamoFilterViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Each dialog instance gets its own Refit client.
        /// </summary>
        public IPrestamoEndPonit PrestamoEndPonit { get; }

        private List<Estado> _Estados;

        public List<Estado> Estados
        {
            get { return _Estados; }
            set
            {
                // Assigning the same reference raises no PropertyChanged. Each setter in this
                // class follows this pattern.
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

        private Persona _Persona;

        public Persona Persona
        {
            get { return _Persona; }
            set
            {
                if (Equals(_Persona, value)) return;
                _Persona = value;
                OnPropertyChanged(nameof(Persona));
            }
        }

        private ObservableCollection<EncPrestamo> _Prestamos;

        public ObservableCollection<EncPrestamo> Prestamos
        {
            get { return _Prestamos; }
            set
            {
                if (Equals(_Prestamos, value)) return;
                _Prestamos = value;
                OnPropertyChanged(nameof(Prestamos));
            }
        }

        public IAsyncCommand BuscarCmd { get; }

        #endregion

        public PrestamoFilterViewModel()
        {
            PrestamoEndPonit = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            // The lists start empty, not null, so bound controls have a source before GetDatos
            // replaces them.
            Estados = new List<Estado>();
            TipoPrestamos = new List<TipoPrestamo>();
            Prestamos = new ObservableCollection<EncPrestamo>();
            BuscarCmd = new AsyncCommand(Buscar);
        }

        /// <summary>The loan types and the states, each list led by "TODOS" (Id 0).</summary>
        public async Task GetDatos()
        {
            var tipos = (await PrestamoEndPonit.TipoPrestamos()).Data;
            tipos.Insert(0, new TipoPrestamo { Id = 0, Descripcion = "TODOS" });
            TipoPrestamos = tipos;
            // The states are built here rather than fetched, and their Ids only steer how Buscar
            // writes Estado.
            Estados = new List<Estado>
            {
                new Estado { Id = 0, Descripcion = "TODOS" },
                new Estado { Id = 1, Descripcion = "ACTIVO" },
                new Estado { Id = 2, Descripcion = "DESACTIVADO" }
            };
        }

        private async Task Buscar()
        {
            var filtro = new PrestamoFilter
            {
                IdPersona = Persona?.Idpersona > 0 ? Persona.Idpersona.ToString() : null,
                IdTipoPrestamo = TipoPrestamoSelected?.Id > 0 ? TipoPrestamoSelected.Id.ToString() : null,
                Estado = EstadoSelected?.Id > 0 ? (EstadoSelected.Id == 1).ToString() : null
            };
            // A new collection replaces the old one, so PropertyChanged fires and whoever reads
            // Prestamos after the dialog gets the fresh results. If the call throws, the next line
            // never runs and the dialog stays open.
            Prestamos = (await PrestamoEndPonit.GetPrestamos(filtro)).Data.ToObservableCollection();
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it. This
            // depends on GetWindowInstance finding the open PrestamoFilterView; if it finds none,
            // this line throws.
            MetodosWindow.GetWindowInstance<PrestamoFilterView>().DialogResult = true;
        }
    }
}
