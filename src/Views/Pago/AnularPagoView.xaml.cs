/*
 * Annuls one payment through an AnularPagoViewModel built from that payment. On load it waits for
 * the view model's data and then selects the first concept. Saving disables the save button while
 * AnularPago runs and enables it again in the finally block. Closing asks for confirmation first.
 */
using MahApps.Metro.Controls;
using SybeNix.ViewModels.Filters;
using System;
using System.Windows;

namespace SybeNix.Views.Pago
{
    /// <summary>
    /// Interaction logic for AnularPagoView.xaml
    /// </summary>
    public partial class AnularPagoView : MetroWindow
    {
        public AnularPagoViewModel Instance { get; set; }
        public Odin.Core.Entities.Pago Pago { get; }

        public AnularPagoView(Odin.Core.Entities.Pago pago)
        {
            InitializeComponent();
            Instance = new AnularPagoViewModel(pago);
            DataContext = Instance;
            Loaded += AnularPagoView_Loaded;
            Pago = pago;
        }

        private async void AnularPagoView_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();
            // Set only after GetDatos has finished, so the concept combo already holds its items
            // when index 0 is chosen.
            cmbConcepto.SelectedIndex = 0;
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Prevents a second annulment request from starting while the first one is still
                // awaited.
                btnSalvar.IsEnabled = false;
                await Instance.AnularPago();
            }
            catch (Exception ex)
            {
                btnSalvar.IsEnabled = true;
                throw ex;
            }
            finally
            {
                btnSalvar.IsEnabled = true;
            }
        }

        private async void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var dialogResult = MessageBox.Show("¿Seguro que desea descartar los cambios?", "Pregunta", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            // Only Yes closes the window. No and Cancel both leave it open with its contents
            // unchanged.
            if (dialogResult == MessageBoxResult.Yes)
            {
                this.Close();
            }
        }
    }
}
