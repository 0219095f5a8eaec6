/*
 * Filter window for a PagoFilterViewModel. On Loaded it awaits GetDatos, then selects the first
 * item of both cmbTipoPrestamo and cmbEstado. btnBuscar_Click_1 opens ConsultaDeClientes modally
 * and copies its PersonaSelected into the view model.
 */
using MahApps.Metro.Controls;
using SybeNix.Utilities;
using SybeNix.ViewModels.Filters;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.Filters
{
    /// <summary>
    /// Lógica de interacción para MantPagoFilter.xaml
    /// </summary>
    public partial class MantPagoFilter : MetroWindow
    {
        public PagoFilterViewModel Instance { get; set; }

        public MantPagoFilter()
        {
            InitializeComponent();
            Instance = new PagoFilterViewModel();
            DataContext = Instance;
            Loaded += MantPagoFilter_Loaded;
        }

        private async void MantPagoFilter_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();
            cmbTipoPrestamo.SelectedIndex = 0;
            cmbEstado.SelectedIndex = 0;
        }

        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnBuscar_Click_1(object sender, RoutedEventArgs e)
        {
            var windowConsulta = new ConsultaDeClientes();
            // ShowDialog returns a nullable bool, and GetValueOrDefault turns null into false.
            // Closing or cancelling the dialog therefore leaves PersonaSelected unchanged.
            if (windowConsulta.ShowDialog().GetValueOrDefault())
            {
                Instance.PersonaSelected = windowConsulta.Instance.PersonaSelected;
                
            }
        }
    }
}
