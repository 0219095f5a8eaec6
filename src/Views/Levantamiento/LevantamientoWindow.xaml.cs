/*
 * Opens an entry window over a LevantamientoViewModel, which is created here and used as the data
 * context, together with an existing MantOposicionViewModel passed in by the caller. When the
 * window loads, the entity combo is preselected from the oposicion currently selected in that
 * caller's view model. The client search dialog fills the view model's Persona, and Generar passes
 * the work to the view model's report method.
 */
using MahApps.Metro.Controls;
using Odin.Core.Entities;
using SybeNix.ViewModels;
using System.Windows;

namespace SybeNix.Views.Levantamiento
{
    /// <summary>
    /// Interaction logic for LevantamientoWindow.xaml
    /// </summary>
    public partial class LevantamientoWindow : MetroWindow
    {
        public LevantamientoViewModel Instance { get; set; }
        public MantOposicionViewModel Oposicion { get; }

        public LevantamientoWindow(MantOposicionViewModel oposicion)
        {
            Instance = new LevantamientoViewModel();
            DataContext = Instance;
            InitializeComponent();
            Loaded += LevantamientoWindow_Loaded;
            Oposicion = oposicion;
        }

        private void LevantamientoWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Needs both OposicionSelected and its Entidad to be non-null. Oposicion is set in the
            // constructor before Loaded can fire.
            cmbEntidad.SelectedValue = Oposicion.OposicionSelected.Entidad.Id;
        }

        private void btnBuscarCliente_Click(object sender, RoutedEventArgs e)
        {
            var view = new ConsultaDeClientes();
            if (view.ShowDialog().GetValueOrDefault())
            {
                Instance.Persona = view.Instance.PersonaSelected;
                // The focus moves only when the dialog returns true. If the dialog is cancelled,
                // Persona stays as it was.
                txtNoActo.Focus();
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnGenerar_Click(object sender, RoutedEventArgs e)
        {
            Instance.GenerarReporte();
        }
    }
}
