/*
 * Shows payments through a MantPagoViewModel, which is built from an optional loan header and
 * detail and loads its data when the window loads. The annul button opens AnularPagoView for the
 * selected payment.
 */
using MahApps.Metro.Controls;
using Odin.Core.Entities;
using SybeNix.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.Pago
{
	/// <summary>
	/// Interaction logic for MantPagoView.xaml
	/// </summary>
	public partial class MantPagoView : MetroWindow
    {
        public MantPagoViewModel Instance { get; set; }
        /// <summary>
        /// Both arguments default to null and reach the view model unchanged.
        /// </summary>
        public MantPagoView(EncPrestamo encPrestamo = null, DetPrestamo detPrestamo = null)
        {
            InitializeComponent();
            Instance = new MantPagoViewModel(encPrestamo, detPrestamo);
            DataContext = Instance;
            Loaded += MantPagoView_Loaded;
        }


        private async void MantPagoView_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();
        }

		private void btnVer_Click(object sender, RoutedEventArgs e)
		{
		
		}

		private void btnAnular_Click(object sender, RoutedEventArgs e)
		{
			if(Instance.PagoSelected != null)
            {
				var view = new AnularPagoView(Instance.PagoSelected);
				// Show is non-modal, so this window stays usable while the annulment window is
				// open. This handler does not reload the payment list afterwards.
				view.Show();
			}
		}
	}
}
