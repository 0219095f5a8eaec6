/*
 * Lists clients in a frameless Metro window. It creates a ConsultaClientesViewModel and binds it
 * as the DataContext. On load it awaits the view model's client fetch, then selects the first row
 * of the grid and focuses it. Double-clicking a row awaits the view model's SelectPersona. Another
 * button opens MantOpocicion for the selected person as an owned, modeless window, and the
 * remaining handlers drag, resize or close the window.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SybeNix.ViewModels;
using Newtonsoft.Json;


namespace SybeNix.Views
{
    /// <summary>
    /// Lógica de interacción para ConsultaDeClientes.xaml
    /// </summary>
    public partial class ConsultaDeClientes : MetroWindow
    {
      
        public ConsultaClientesViewModel Instance { get; }

        public ConsultaDeClientes()
        {
            InitializeComponent();
            Instance = new ConsultaClientesViewModel();
            this.DataContext = Instance;
            // The fetch waits for Loaded so that dgvClientes exists and has items before the first
            // row is selected and focused.
            this.Loaded += ConsultaDeClientes_Loaded;
        }

        private async void ConsultaDeClientes_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetClientes();
            // This runs only after the await finishes, so the index applies to the freshly fetched
            // rows rather than to an empty grid.
            dgvClientes.SelectedIndex = 0;
            dgvClientes.Focus();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be held down, so presses from any other button are
            // ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private async void ConsulaClientes_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private async void Skip_Preview_Click(object sender, RoutedEventArgs e)
        {
        }

        private async void Skip_Next_Click(object sender, RoutedEventArgs e)
        {
        }

        private async void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void BtnMaximize_Click(object sender, RoutedEventArgs e)
        {
            // Anything other than Normal, including Minimized, goes back to Normal; only Normal
            // goes to Maximized.
            if (this.WindowState == WindowState.Normal)
                this.WindowState = WindowState.Maximized;
            else
                this.WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void dgvClientes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            await Instance.SelectPersona();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The person passed is whatever PersonaSelected holds at click time. Setting Owner
            // keeps the new window above this one and minimizes or closes it together with this
            // one.
            MantOpocicion oposicionView = new(Instance.PersonaSelected)
            {
                Owner = this,
            };
            oposicionView.txtDetalle.Focus();
            oposicionView.Show();
        }
    }
}
