/*
 * Holds one EncPrestamo header loaded from the current selection of a ListMantPrestamoViewModel,
 * along with the header and detail selections for its window. The header is fetched by IdPrestamo
 * and Letra through the list's PrestamoEndPonit, once in the background at construction and again
 * each time GetCurrentPrestamo is called.
 */
using Odin.Core.Entities;
using Odin.Core.Filters;
using SybeNix.Views;
using SybeNix.Views.Pago;
using System.Net.Http;

namespace SybeNix.ViewModels
{
    public class MantPrestamoViewModel : ViewModelBase
    {
        #region Variables
        private EncPrestamo encPrestamo;
        private EncPrestamo encPrestamoSelected;
        private DetPrestamo detPrestamoSelected;
        public EncPrestamo EncPrestamo
        {
            get => encPrestamo; set
            {
                if (Equals(encPrestamo, value))
                {
                    return;
                }

                encPrestamo = value;
                OnPropertyChanged();
            }
        }
        public EncPrestamo EncPrestamoSelected
        {
            get => encPrestamoSelected; set
            {
                if (Equals(encPrestamoSelected, value))
                {
                    return;
                }

                encPrestamoSelected = value;
                OnPropertyChanged();
            }
        }
        public DetPrestamo DetPrestamoSelected
        {
            get => detPrestamoSelected; set
            {
                if (Equals(detPrestamoSelected, value))
                {
                    return;
                }

                detPrestamoSelected = value;
                OnPropertyChanged();
            }
        }
        #endregion Variables
        /// <summary>
        /// Shared with the list view; its endpoint and EncPrestamoSelected are read on every load.
        /// </summary>
        public ListMantPrestamoViewModel PrestamoVM { get; }
        internal Task CargaPrestamo { get; }
        public MantPrestamoViewModel(ListMantPrestamoViewModel prestamoVM)
        {
            // The constructor returns before EncPrestamo is loaded, and the property is set from a
            // pool thread. The window awaits CargaPrestamo once loaded, so an error reaches the
            // user; call GetCurrentPrestamo to await a new load.
            CargaPrestamo = Task.Run(async () =>
             {
                 // The lambda reads the prestamoVM parameter rather than PrestamoVM, so it does
                 // not depend on the assignment below having run.
                 var data = await prestamoVM.PrestamoEndPonit.GetPrestamos(new PrestamoFilter()
                 {
                     IdPrestamo = prestamoVM.EncPrestamoSelected.IdPrestamo.ToString(),
                     Letra = prestamoVM.EncPrestamoSelected.Letra,
                 });
                 // FirstOrDefault leaves EncPrestamo null when no header matches.
                 EncPrestamo = data.Data.FirstOrDefault();
             });

            PrestamoVM = prestamoVM;
        }
        #region Methodos
        /// <summary>
        /// Reads the list's selection at call time, so a selection changed since construction loads
        /// the new header; FirstOrDefault gives null when nothing matches.
        /// </summary>
        public async Task GetCurrentPrestamo()
        {
            var data = await PrestamoVM.PrestamoEndPonit.GetPrestamos(new PrestamoFilter()
            {
                IdPrestamo = PrestamoVM.EncPrestamoSelected.IdPrestamo.ToString(),
                Letra = PrestamoVM.EncPrestamoSelected.Letra,
            });
            EncPrestamo = data.Data.FirstOrDefault();
        }
        #endregion Methodos
    }
}
