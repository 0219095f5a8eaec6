/*
 * The loan list of the loan maintenance window: every loan, the one chosen, and the client of
 * the loan endpoint that the detail and payment screens reuse.
 */
using System.Collections.ObjectModel;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.Metodos;

namespace SybeNix.ViewModels
{
    public class ListMantPrestamoViewModel : ViewModelBase
    {
        private IPrestamoEndPonit _prestamoEndPonit;

        public IPrestamoEndPonit PrestamoEndPonit
        {
            get { return _prestamoEndPonit; }
            set
            {
                // An equal value returns early, so setting the same endpoint again raises no
                // change notice.
                if (Equals(_prestamoEndPonit, value)) return;
                _prestamoEndPonit = value;
                OnPropertyChanged(nameof(PrestamoEndPonit));
            }
        }

        private ObservableCollection<EncPrestamo> _prestamos;

        public ObservableCollection<EncPrestamo> Prestamos
        {
            get { return _prestamos; }
            set
            {
                // ObservableCollection does not override Equals, so this compares references: only
                // a different collection instance raises the notice.
                if (Equals(_prestamos, value)) return;
                _prestamos = value;
                OnPropertyChanged(nameof(Prestamos));
            }
        }

        private EncPrestamo _encPrestamoSelected;

        public EncPrestamo EncPrestamoSelected
        {
            get { return _encPrestamoSelected; }
            set
            {
                if (Equals(_encPrestamoSelected, value)) return;
                _encPrestamoSelected = value;
                OnPropertyChanged(nameof(EncPrestamoSelected));
            }
        }

        public ListMantPrestamoViewModel()
        {
            PrestamoEndPonit = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            // Starts empty so the bindings have a list to show before GetData has run.
            Prestamos = new ObservableCollection<EncPrestamo>();
        }

        /// <summary>
        /// Replaces the whole collection instead of adding to the old one, and the Prestamos setter
        /// raises the notice that tells bound views to rebind. If the awaited call throws, the
        /// assignment never happens and the previous list stays.
        /// </summary>
        public async Task GetData()
        {
            Prestamos = (await PrestamoEndPonit.GetPrestamos(new PrestamoFilter())).Data.ToObservableCollection();
        }
    }
}
