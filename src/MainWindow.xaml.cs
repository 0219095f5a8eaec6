/*
 * Main shell window: its side menu opens each work screen as a separate non-modal window owned by
 * this one, and its border areas let the user drag or maximize the window. A MainViewModel
 * instance serves as the DataContext, and its Msj property is set while a screen opens. Closing
 * this window shuts down the whole application.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;
using SybeNix.ViewModels;
using SybeNix.Views;
using SybeNix.Views.Pago;
using SybeNix.Views.Prestamo;

namespace SybeNix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Created once in the constructor and bound as DataContext, so the bindings and the
        /// handlers share the same instance.
        /// </summary>
        public MainViewModel Instace { get; set; }
        public MainWindow()
        {
            InitializeComponent();
            Instace = new MainViewModel();
            DataContext = Instace;
        }

        /// <summary>
        /// The left button starts a drag, and double-clicks with any other button maximize. Left
        /// double-clicks are handled by Border_MouseDoubleClick, which the XAML wires to the same
        /// borders.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
            else if (e.ClickCount == 2)
                WindowState = WindowState.Maximized;
        }

        private void Border_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Maximizes only on the second click of a double-click and never restores a maximized
            // window.
            if (e.ClickCount == 2)
                WindowState = WindowState.Maximized;
        }


        private void BtnRegistroCliente_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner keeps the child window above this one and minimizes and closes it
            // together with this window.
            Window form = new Clientes() { Owner = this };
            form.Show();
        }

        private void BtnMaximize_Click(object sender, RoutedEventArgs e)
        {
            // From the minimized state this also goes to Normal, because only Normal is toggled to
            // Maximized.
            WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
        }
        private void btnHome_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BtnRegistro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Show returns at once, so Msj is set only while the window is created and shown;
                // the finally block clears it even when creation throws.
                Instace.Msj = "Abriendo...";
                txtNombreForm.Text = (string)BtnRegistro.ToolTip;
                RegistroDePrestamos form = new RegistroDePrestamos() { Owner = this };
                form.Show();
                form.Activate();
            }
            catch (Exception)
            {

                throw;
            }
            finally
            {
                Instace.Msj = null;
            }

        }

        private async void btnLogOut_Click(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            finally
            {
                Instace.Msj = null;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Shutdown ends the application even when other windows are still open.
            Application.Current.Shutdown();
            base.OnClosed(e);
        }

        private void BtnMantPrestamo_Click(object sender, RoutedEventArgs e)
        {
            Window form = new ListMantPrestamoView() { Owner = this };
            form.Show();
            form.Activate();
        }

        private void btnReporteOposiciones_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void btnMantOposicion_Click(object sender, RoutedEventArgs e)
        {
            // Opens the objection screen with a new, empty Persona rather than an existing person.
            Window form = new MantOpocicion(new Odin.Core.Entities.Persona()) { Owner = this };
            form.Show();
            form.Activate();
        }

        private void BtnConsultaClientes_Click(object sender, RoutedEventArgs e)
        {
            Window form = new ConsultaDeClientes() { Owner = this };
            form.Show();
            form.Activate();
        }

        private void BtnMAntPago_Click(object sender, RoutedEventArgs e)
        {
            Window form = new MantPagoView(null,null) { Owner = this };
            form.Show();
            form.Activate();
        }

        private void BtnGestionCobro_Click(object sender, RoutedEventArgs e)
        {
            Window form = new SybeNix.Views.Cobro.GestionCobroWindow() { Owner = this };
            form.Show();
            form.Activate();
        }

        private void BtnPrestamosAtrasados_Click(object sender, RoutedEventArgs e)
        {
            Window form = new SybeNix.Views.Cobro.PrestamosAtrasadosWindow() { Owner = this };
            form.Show();
            form.Activate();
        }

        private void BtnReporteCobro_Click(object sender, RoutedEventArgs e)
        {
            Window form = new SybeNix.Views.Cobro.MesCobroWindow() { Owner = this };
            form.Show();
            form.Activate();
        }

        private void btnReporteOposicion_Click(object sender, RoutedEventArgs e)
        {
            Window form = new SybeNix.Views.Oposicion.Oposicion() { Owner = this };
            form.Show();
            form.Activate();
        }

        private void btnhome_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void btnContrato_Click(object sender, RoutedEventArgs e)
        {
            Window form = new Views.Prestamo.ContratoView() { Owner = this };
            form.Show();
        }
    }
}
