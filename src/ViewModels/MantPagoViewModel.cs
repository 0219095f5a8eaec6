/*
 * Lists Pago records in the MantPagoView window, each time replacing Pagos with the result of
 * GetPAgos for a PagoFilter. Cargar uses an empty filter. GetDatos narrows the query to the
 * EncPrestamo or DetPrestamo given to the constructor, and ParametrosPago takes a filter the user
 * fills in a MantPagoFilter dialog. GetDatos and ParametrosPago then select and focus the first
 * row of the window's dgvPrestamos grid.
 */
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.Metodos;
using SybeNix.Utilities;
using SybeNix.Views;
using SybeNix.Views.Filters;
using SybeNix.Views.Pago;
using System.Collections.ObjectModel;

namespace SybeNix.ViewModels
{
    public class MantPagoViewModel : ViewModelBase
    {
        #region Variables
        private IAsyncCommand parametrosPagoCmd;
        private ObservableCollection<Pago> pagos;
        private Pago pagoSelected;
        private IPrestamoEndPonit _prestamoEndPonit;
        #endregion Variables
        public IAsyncCommand ParametrosPagoCmd
        {
            get => parametrosPagoCmd; set
            {
                if (Equals(parametrosPagoCmd, value))
                {
                    return;
                }

                parametrosPagoCmd = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<Pago> Pagos
        {
            get => pagos; set
            {
                if (Equals(pagos, value))
                {
                    return;
                }

                pagos = value;
                OnPropertyChanged();
            }
        }
        public Pago PagoSelected
        {
            get => pagoSelected; set
            {
                if (Equals(pagoSelected, value))
                {
                    return;
                }

                pagoSelected = value;
                OnPropertyChanged();
            }
        }
        public IPrestamoEndPonit prestamoEndPonit
        {
            get => _prestamoEndPonit; set
            {
                if (Equals(_prestamoEndPonit, value))
                {
                    return;
                }

                _prestamoEndPonit = value;
                OnPropertyChanged();
            }
        }

        public EncPrestamo EncPrestamo { get; }
        public DetPrestamo DetPrestamo { get; }

        /// <summary>
        /// Both arguments are optional; when both are given, GetDatos filters by EncPrestamo alone.
        /// </summary>
        public MantPagoViewModel(EncPrestamo encPrestamo = null, DetPrestamo detPrestamo = null)
        {
            ParametrosPagoCmd = new AsyncCommand(ParametrosPago);
            Pagos = new();
            prestamoEndPonit = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            EncPrestamo = encPrestamo;
            DetPrestamo = detPrestamo;
        }
        #region Methodos
        /// <summary>
        /// The dialog is owned by the open MantPagoView. Nothing is queried when it is closed
        /// without a true result.
        /// </summary>
        private async Task ParametrosPago()
        {
            MantPagoFilter instance = new();

            var window = MetodosWindow.GetWindowInstance<MantPagoView>();
            instance.Owner = window;
            instance.txtNoPago.Focus();
            if (instance.ShowDialog() == true)
            {
                try
                {
                    Pagos = (await prestamoEndPonit.GetPAgos(instance.Instance.PagoFilter)).Data;
                    // Limpiar is called only after the query has used the dialog's PagoFilter.
                    await instance.Instance.Limpiar();
                    window.dgvPrestamos.SelectedIndex = 0;
                    window.dgvPrestamos.Focus();
                }
                catch (Exception)
                {

                    throw;
                }


            }
        }

        public async Task GetDatos()
        {
            PagoFilter filter = new();
            // An EncPrestamo with IdPrestamo 15 gives the filter IdPrestamo "15" with
            // AplicarFiltro true. A DetPrestamo sets IdCuota as well. With neither given, the
            // default filter is sent, as in Cargar.
            if (EncPrestamo != null)
            {
                filter.IdPrestamo = EncPrestamo.IdPrestamo.ToString();
                filter.AplicarFiltro = true;

            }
            else if (DetPrestamo != null)
            {
                filter.IdCuota = DetPrestamo.IdCuota.ToString();
                filter.IdPrestamo = DetPrestamo.IdPrestamo.ToString();
                filter.AplicarFiltro = true;
            }
            Pagos = (await prestamoEndPonit.GetPAgos(filter)).Data;
            var window = MetodosWindow.GetWindowInstance<MantPagoView>();
            window.dgvPrestamos.SelectedIndex = 0;
            window.dgvPrestamos.Focus();
        }
        #endregion Methodos

        /// <summary>
        /// Loads with a default PagoFilter and, unlike GetDatos, leaves the grid's selection and
        /// focus alone.
        /// </summary>
        public async Task Cargar()
        {
            var response = await prestamoEndPonit.GetPAgos(new PagoFilter());
            Pagos = response.Data;
        }
    }
}
