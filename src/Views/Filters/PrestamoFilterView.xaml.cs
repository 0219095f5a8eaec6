/*
 * Filter window backed by PrestamoFilterViewModel. On Loaded it calls ClearCmb, which resets
 * Estados and TipoPrestamos to empty lists and awaits GetDatos. ClearCmb then sets each combo's
 * display and value paths and selects its first entry. btnCliente_Click takes the person chosen in
 * a modal ConsultaDeClientes dialog.
 */
using MahApps.Metro.Controls;
using Odin.Core.Entities;
using SybeNix.ViewModels.Filters;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace SybeNix.Views.Filters
{
    /// <summary>
    /// Interaction logic for PrestamoFilterView.xaml
    /// </summary>
    public partial class PrestamoFilterView : MetroWindow
    {
        public PrestamoFilterViewModel Instance { get; set; }
        public PrestamoFilterView()
        {
            InitializeComponent();
            Instance = new PrestamoFilterViewModel();
            DataContext = Instance;
            Loaded += PrestamoFilterView_Loaded;
        }

        public async void PrestamoFilterView_Loaded(object sender, RoutedEventArgs e)
        {
            await ClearCmb();
        }

        private void btnCliente_Click(object sender, RoutedEventArgs e)
        {
            var windowConsulta = new ConsultaDeClientes();
            // A false or null dialog result leaves Instance.Persona as it was.
            if (windowConsulta.ShowDialog().GetValueOrDefault())
            {
                Instance.Persona = windowConsulta.Instance.PersonaSelected;

            }
        }

        public async Task ClearCmb()
        {
            Instance.Estados = new List<Estado>();
            Instance.TipoPrestamos = new List<Odin.Core.Entities.TipoPrestamo>();
            
            await Instance.GetDatos();
            // Combo items are shown by their Descripcion property and give Id as SelectedValue.
            // Index 0 is chosen only after GetDatos has been awaited, so it applies to the loaded
            // items.
            cmbTipoPrestamo.DisplayMemberPath = "Descripcion";
            cmbTipoPrestamo.SelectedValuePath = "Id";
            cmbTipoPrestamo.SelectedIndex = 0;

            cmbEstado.DisplayMemberPath = "Descripcion";
            cmbEstado.SelectedValuePath = "Id";
            cmbEstado.SelectedIndex = 0;

        }
    }
}
