/*
 * Creates a PrestamosAtrasadosViewModel as DataContext; when the window loads it awaits GetDatos,
 * then selects the first row of dgvCuotasAtrasadas.
 */
using MahApps.Metro.Controls;
using SybeNix.ViewModels;
using System.Windows;

namespace SybeNix.Views.Cobro
{
    public partial class PrestamosAtrasadosWindow : MetroWindow
    {
        public PrestamosAtrasadosViewModel Instance { get; set; }

        public PrestamosAtrasadosWindow()
        {
            InitializeComponent();
            Instance = new PrestamosAtrasadosViewModel();
            DataContext = Instance;
            Loaded += PrestamosAtrasadosWindow_Loaded;
        }

        /// <summary>
        /// Event handlers must be async void, so an exception from GetDatos is not returned to any
        /// caller.
        /// </summary>
        private async void PrestamosAtrasadosWindow_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();
            dgvCuotasAtrasadas.SelectedIndex = 0;
        }
    }
}
