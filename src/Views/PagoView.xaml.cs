/*
 * Payment entry window that builds a PagoViewModel from the loan maintenance view model. On load
 * it awaits that view model's data, then sets up the payment-type combo and focuses the amount
 * box.
 */
using SybeNix.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace SybeNix.Views
{
    /// <summary>
    /// Lógica de interacción para PagoView.xaml
    /// </summary>
    public partial class PagoView : MetroWindow
    {
        public PagoViewModel Instance { get; set; }   
        public PagoView(MantPrestamoViewModel mantPrestamoViewModel)
        {
            InitializeComponent();

            Instance = new PagoViewModel(mantPrestamoViewModel);
            this.DataContext = Instance;
            this.Loaded += PagoView_Loaded;
        }

        private async void PagoView_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();

            // Set after GetDatos so the combo already has items when SelectedIndex 0 preselects
            // the first payment type; the selected value is its IdTipoPago.
            cmbTipoPago.DisplayMemberPath = "Descripcion";
            cmbTipoPago.SelectedValuePath = "IdTipoPago";
            cmbTipoPago.SelectedIndex = 0;

            txtMotoPago.Focus();
        }
    }
}
