/*
 * Voids one payment. The constructor takes the payment and creates a loan service client, and
 * GetDatos loads the void reasons. AnularPago then re-reads the payment from the service and
 * refuses unless the payment is active, its loan is not concluded and the loan is active. Only
 * then does it send the void with the chosen reason, close its window and reload the payment list.
 * GetDatos must run, and ConceptoSelected must be set, before AnularPago is called. Failures reach
 * the caller as ExceptionOdin.
 */
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Filters;
using Odin.Core.endpoints;
using SybeNix.Views.Pago;
using SybeNix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Refit;



namespace SybeNix.ViewModels.Filters
{
    public class AnularPagoViewModel : ViewModelBase
    {

        #region Fields

        /// <summary>
        /// The payment given to the constructor: its IdPago is used to fetch the current state, and
        /// this same object is sent to AnulaPago.
        /// </summary>
        private Pago _Pago;

        public Pago Pago
        {
            get { return _Pago; }
            set
            {
                if (Equals(_Pago, value)) return;
                _Pago = value;
                OnPropertyChanged(nameof(Pago));
            }
        }
        private IPrestamoEndPonit _prestamoEndPonit;
        public IPrestamoEndPonit prestamoEndPonit
        {
            get { return _prestamoEndPonit; }
            set
            {
                if (Equals(_prestamoEndPonit, value)) return;
                _prestamoEndPonit = value;
                OnPropertyChanged(nameof(prestamoEndPonit));
            }
        }

        private List<Concepto> _Conceptos;

        public List<Concepto> Conceptos
        {
            get { return _Conceptos; }
            set
            {
                if (Equals(_Conceptos, value)) return;
                _Conceptos = value;
                OnPropertyChanged(nameof(Conceptos));
            }
        }
        private Concepto _ConceptoSelected;

        public Concepto ConceptoSelected
        {
            get { return _ConceptoSelected; }
            set
            {
                if (Equals(_ConceptoSelected, value)) return;
                _ConceptoSelected = value;
                OnPropertyChanged(nameof(ConceptoSelected));
            }
        }

        #endregion

        #region Builders

		public AnularPagoViewModel(Pago pago)
        {
		    Pago = pago;
			prestamoEndPonit = Odin.Core.Metodos.MetodosGenerales.StartServiceApi<IPrestamoEndPonit> ();
        }
		#endregion

		#region Methods

		/// <summary>
		/// Fills Conceptos; it must complete before the user can set ConceptoSelected.
		/// </summary>
		public async Task GetDatos(){
			var conceptosResult = await prestamoEndPonit.GetConceptoAnulacion ();
			Conceptos = conceptosResult.Data;
		}

		internal async Task AnularPago()
		{
			// Filtering by IdPago, with AplicarFiltro true, makes the checks use the server's
			// current state rather than the copy held in Pago.
			var pagosResult = await prestamoEndPonit.GetPAgos(new PagoFilter() { AplicarFiltro = true, IdPago = Pago.IdPago.ToString() });

			// Only the first returned record is checked.
			Pago pagoACtualizar = pagosResult.Data.FirstOrDefault();

			// The checks run in order: Estado false means the payment is already void, a set
			// FechaConclusion means the loan is paid off, and a loan Estado of false means the
			// loan is void. Any failure throws before the reason is read or the service is called.
			if (!pagoACtualizar.Estado)
			{
                throw new ExceptionOdin($"El pago está nulo", null);
            }
            if (pagoACtualizar.EncPrestamo.FechaConclusion != null)
            {
                throw new ExceptionOdin($"El préstamo está saldado.", null);
            }
            if (!pagoACtualizar.EncPrestamo.Estado)
			{
				throw new ExceptionOdin($"El préstamo está anulado.", null);
			}
            // Only ApiException, which Refit throws for a failed HTTP call, is rewrapped; other
            // exceptions pass through unchanged.
            try
            {
                // The reason goes onto the payment received in the constructor, not the fetched
                // one; a null ConceptoSelected throws NullReferenceException here.
                Pago.ConceptoAnulo = ConceptoSelected.Descripcion;
                var result = await prestamoEndPonit.AnulaPago(Pago);
                MessageBox.Show("Pago anulado correctamente.", "SUCCESS", MessageBoxButton.OK, MessageBoxImage.Information);
                // After success, this closes the void dialog, then awaits Cargar on the payment
                // maintenance view so its list shows the void.
                MetodosWindow.GetWindowInstance<AnularPagoView>().Close();
                await MetodosWindow.GetWindowInstance<MantPagoView>().Instance.Cargar();
            }
            catch (ApiException ex)
            {
                throw new ExceptionOdin($"Error anulando pago {ex}", null);
            }

		}

        #endregion

    }
}
