/*
 * Holds one EncPrestamo given at construction, plus a Concepto list and the entry chosen from it,
 * raising change notifications so bound controls update. The constructor gets an IPrestamoEndPonit
 * client from MetodosGenerales.StartServiceApi. GetDatos must then be awaited to fill Conceptos
 * from that client. RefrescarPantalla asks the ListMantPrestamoView's view model to reload its
 * data.
 */
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.endpoints;
using Odin.Core.Dtos;
using Odin.Core.Entities;
using Odin.Core.Metodos;
using SybeNix.Utilities;
using SybeNix.Views;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace SybeNix.ViewModels
{
    public class AnularPrestamoViewModel : ViewModelBase
    {
        private IPrestamoEndPonit _prestamoEndPonit;
        public IPrestamoEndPonit prestamoEndPonit
        {
            get => _prestamoEndPonit;
            // Each setter returns early when Equals reports the same value, so assigning an
            // unchanged reference raises no PropertyChanged.
            set { if (Equals(_prestamoEndPonit, value)) return; _prestamoEndPonit = value; OnPropertyChanged(); }
        }

        private EncPrestamo _encPrestamo;
        public EncPrestamo EncPrestamo
        {
            get => _encPrestamo;
            set { if (Equals(_encPrestamo, value)) return; _encPrestamo = value; OnPropertyChanged(); }
        }

        private List<Concepto> _conceptos;
        public List<Concepto> Conceptos
        {
            get => _conceptos;
            set { if (Equals(_conceptos, value)) return; _conceptos = value; OnPropertyChanged(); }
        }

        private Concepto _conceptoSelected;
        public Concepto ConceptoSelected
        {
            get => _conceptoSelected;
            set { if (Equals(_conceptoSelected, value)) return; _conceptoSelected = value; OnPropertyChanged(); }
        }

        public AnularPrestamoViewModel(EncPrestamo encPrestamo)
        {
            EncPrestamo = encPrestamo;
            prestamoEndPonit = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
        }

        public async Task GetDatos()
        {
            // Only the Data member of the awaited response is kept, and it replaces the whole
            // list, giving one notification per call.
            Conceptos = (await prestamoEndPonit.GetConceptoAnulacion()).Data;
        }

        internal async Task RefrescarPantalla()
        {


            await MetodosWindow.GetWindowInstance<ListMantPrestamoView>().Instance.GetData();
        }

    }
}
