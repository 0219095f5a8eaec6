/*
 * A window that takes a collection of Persona, wraps it in a ParametrosClientesViewModel and makes
 * that view model its data context. Once the window has loaded, it awaits the view model's data
 * fetch and then sets four combo boxes to show a name property, return an id property as the
 * selected value and start on the first item.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Odin.Core.Entities;
using SybeNix.ViewModels;

namespace SybeNix.Views
{
    /// <summary>
    /// Interaction logic for ParametrosClientes.xaml
    /// </summary>
    public partial class ParametrosClientes : MetroWindow
    {
        /// <summary>
        /// The same instance is the DataContext, so XAML bindings and this code-behind work on one
        /// shared view model.
        /// </summary>
        public ParametrosClientesViewModel Instance;
        
        public ParametrosClientes(ObservableCollection<Persona> Personas)
        {
            InitializeComponent();
            Instance = new ParametrosClientesViewModel(Personas);
            this.DataContext = Instance;
            // Data loading waits for Loaded, so the constructor stays synchronous and returns
            // before any fetch starts.
            this.Loaded += ParametrosClientes_Loaded;
        }

        /// <summary>
        /// The await comes first, so the combo box settings below are applied only after GetDatos
        /// has completed.
        /// </summary>
        private async void ParametrosClientes_Loaded(object sender, RoutedEventArgs e)
        {

            // Carga todo
            await Instance.GetDatos();

            // Define claves de presentación y selección

            CmbReferidoPor.DisplayMemberPath = "NombreReferencia";
            CmbReferidoPor.SelectedValuePath = "IdReferencia";
            CmbReferidoPor.SelectedIndex = 0;

            cmbLugarDeTrabajo.DisplayMemberPath = "NombreLugar";
            cmbLugarDeTrabajo.SelectedValuePath = "IdLugar";
            cmbLugarDeTrabajo.SelectedIndex = 0;

            cmbOcupacion.DisplayMemberPath = "NombreOcupacion";
            cmbOcupacion.SelectedValuePath = "IdOcupacion";
            cmbOcupacion.SelectedIndex = 0;

            cmbProvincia.DisplayMemberPath = "NombreProvincia";
            cmbProvincia.SelectedValuePath = "IdProvincia";
            cmbProvincia.SelectedIndex = 0;

        }

        private void CmbReferidoPor_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void CmbReferidoPor_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }

        private void cmbProvincia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbOcupacion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbLugarDeTrabajo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void CmbReferidoPor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
