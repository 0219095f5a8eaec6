/*
 * Binds a new GestionCobroViewModel as DataContext; once loaded, the window awaits GetDatos and
 * then selects the first row of dgvCuotasPendientes.
 */
using MahApps.Metro.Controls;
using SybeNix.Utilities;
using SybeNix.ViewModels;
using Odin.Core.Entities;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.Cobro
{
    public partial class GestionCobroWindow : MetroWindow
    {
        public GestionCobroViewModel Instance { get; set; }

        public GestionCobroWindow()
        {
            InitializeComponent();
            Instance = new GestionCobroViewModel();
            DataContext = Instance;
            Loaded += GestionCobroWindow_Loaded;
        }

        private async void GestionCobroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();
            // This selection runs only after GetDatos completes, so it targets the rows just
            // loaded.
            dgvCuotasPendientes.SelectedIndex = 0;
        }
    }
}
