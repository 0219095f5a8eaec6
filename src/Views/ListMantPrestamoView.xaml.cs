/*
 * Loan maintenance list built on a ListMantPrestamoViewModel bound as the DataContext. On load it
 * awaits GetData and selects the first row. The view and pay buttons both open MantPrestamoView on
 * the same view model and differ only in the boolean flag. Annulment opens AnularPrestamoView only
 * for a loan whose Estado is true. Filtering replaces the Prestamos collection with the one built
 * by a modal filter window, and the create button opens RegistroDePrestamos as an owned window.
 */
using MahApps.Metro.Controls;
using SybeNix.ViewModels;
using System.Windows;
using Odin.Core.Exceptions;
using SybeNix.Views.Filters;
using SybeNix.Views.Prestamo;
using System.Windows.Controls;

namespace SybeNix.Views
{
    /// <summary>
    /// Interaction logic for ListMantPrestamoView.xaml
    /// </summary>
    public partial class ListMantPrestamoView : MetroWindow
    {
        public ListMantPrestamoViewModel Instance { get; set; }
        public ListMantPrestamoView() {
            InitializeComponent();
            Instance = new ListMantPrestamoViewModel();
            this.DataContext = Instance;
            this.Loaded += ListMantPrestamoView_Loaded;
        }

        private async void ListMantPrestamoView_Loaded(object sender, RoutedEventArgs e)
        {
            // Selection happens after the data arrives, so row 0 refers to the loaded loans.
            await Instance.GetData();
            dgvPrestamos.SelectedIndex = 0;
        }

        private void btnVer_Click(object sender, RoutedEventArgs e)
        {
            // Each action button first throws ExceptionOdin when nothing is selected, so no child
            // window is opened for a null loan.
            if (Instance.EncPrestamoSelected is null)
                throw new ExceptionOdin("Debe seleccionar un préstamo.");
            // This passes true, while the pay button passes false for the same view model.
            MantPrestamoView mantPrestamoView = new MantPrestamoView(Instance, true);
            mantPrestamoView.Show();
        }

        private void btnPagar_Click(object sender, RoutedEventArgs e)
        {
            if (Instance.EncPrestamoSelected is null)
                throw new ExceptionOdin("Debe seleccionar un préstamo.");
            MantPrestamoView mantPrestamoView = new MantPrestamoView(Instance, false);
            mantPrestamoView.Show();
        }

        private void btnAnular_Click(object sender, RoutedEventArgs e)
        {
            if (Instance.EncPrestamoSelected is null)
                throw new ExceptionOdin("Debe seleccionar un préstamo.");
            // Estado false is treated as already annulled, which stops a second annulment before
            // the modal opens.
            if (!Instance.EncPrestamoSelected.Estado)
            {
                throw new ExceptionOdin("Este préstamo ya está anulado. Verificar...");

            }
            AnularPrestamoView modal = new(Instance.EncPrestamoSelected);
            modal.Show();
        }
        private void btnFiltrar_Click(object sender, RoutedEventArgs e)
        {
            MostrarFiltro();
        }

        public void MostrarFiltro() {
            PrestamoFilterView prestamoFilterView = new()
            {
                Owner = this
            };

            // ShowDialog returns bool?, so a result of false or null leaves the list unchanged.
            if (prestamoFilterView.ShowDialog() == true)
            {
                // Clear empties the old collection object before the property is swapped, so
                // anything still holding that old collection also sees it empty.
                Instance.Prestamos.Clear();
                // The list now holds the filter view model's own collection by reference rather
                // than a copy.
                Instance.Prestamos = prestamoFilterView.Instance.Prestamos;

            }
        }

        private void btnCrearPrestamo_Click(object sender, RoutedEventArgs e)
        {
           // Opened modeless and owned, so the list stays usable while the registration window
           // stays on top of it.
           Window prestamoView = new RegistroDePrestamos
           {
                Owner = this,
                
            };
            prestamoView.Show();  
        }
    }
}
