/*
 * Login window with a LoginViewModel as its DataContext. Each password change is copied into
 * UserLogin.Password by hand. The sign-in button awaits IniciarSesion, then opens a maximized
 * MainWindow and closes this window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using SybeNix.ViewModels;

namespace SybeNix.Views
{
    /// <summary>
    /// Lógica de interacción para Login.xaml
    /// </summary>
    public partial class Login : MetroWindow
    {
        private LoginViewModel Instance { get; set; }

        public Login()
        {
            InitializeComponent();
            Instance = new LoginViewModel();
            // AllowsTransparency can only be changed before the window is shown; WPF throws if it
            // is set afterwards.
            this.AllowsTransparency = true;
            this.DataContext = Instance;
        }

        /// <summary>
        /// Metodo para Ir a la ventana principal
        /// </summary>
        private void IrAPantallaPrincipal()
        {
            MainWindow mainWindow = new()
            {
                WindowState = System.Windows.WindowState.Maximized
            };

            mainWindow.Show();
            mainWindow.Activate();
            // Closing comes last so the main window is already shown and active when the login
            // disappears.
            this.Close();
        }
        #region Events
        private async void btnIniciarSesion_Click(object sender, RoutedEventArgs e)
        {
            await Instance.IniciarSesion();
            // This is reached only if IniciarSesion completes without throwing, so a failed login
            // keeps this window open.
            IrAPantallaPrincipal();
        }





        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }


        private void PassWord_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be data-bound, so the
            // value is pushed to the view model on every change.
            Instance.UserLogin.Password = txtPassword.Password;
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtUsuario.Focus();
        }
        #endregion
    }
}
