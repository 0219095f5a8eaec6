/*
 * The client registration window. Its Loaded loads the catalogs of the form's combos; the
 * accounts button opens the client's bank accounts with the same view model.
 */
using System.Windows;
using MahApps.Metro.Controls;
using SybeNix.ViewModels;

namespace SybeNix.Views
{
    public partial class Clientes : MetroWindow
    {
        public ClientesViewModel Instance { get; }

        public Clientes()
        {
            InitializeComponent();
            Instance = new ClientesViewModel();
            DataContext = Instance;
            Loaded += Clientes_Loaded;
        }

        private async void Clientes_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatosPersona();
        }

        private void btnCuentas_Click(object sender, RoutedEventArgs e)
        {
            new CuentaView(Instance) { Owner = this }.ShowDialog();
        }
    }
}
