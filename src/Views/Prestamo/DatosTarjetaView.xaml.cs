/*
 * Collects contract details: a notary, two witnesses and a client, with a ContratoViewModel as the
 * data context. On load it waits for LlelaDatos and then selects the first entry in each of the
 * three combos. The client search stores the chosen Persona on the window itself and writes the
 * client name straight into a text box, not into the view model. The base class comes from the
 * XAML half of this partial class.
 */
using Odin.Core.Entities;
using SybeNix.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.Prestamo
{
    /// <summary>
    /// Interaction logic for DatosTarjetaView.xaml
    /// </summary>
    public partial class DatosTarjetaView
    {
        public ContratoViewModel Instance { get; set; }
        public Persona Persona { get; set; }
        public DatosTarjetaView()
        {
            InitializeComponent();
            this.Instance = new ContratoViewModel();
            DataContext = Instance;
            this.Loaded += DatosTarjetaView_Loaded;
        }

        private async void DatosTarjetaView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set before the await, so it does not wait for the data to load.
            cmbNotario.Focus();
            await Instance.LlelaDatos();
            // These run only after LlelaDatos completes, so each combo has items before index 0 is
            // selected.
            cmbNotario.SelectedIndex = 0;
            cmbTestigo1.SelectedIndex = 0;
            cmbTestigo2.SelectedIndex = 0;
        }

        private void btnValidar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnDescargar_Click(object sender, RoutedEventArgs e)
        {
            // Despite the button's name, this handler only closes the window.
            this.Close();
        }

        private void cmbNotario_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbTestigo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbTestigo2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var view = new ConsultaDeClientes();
            view.Owner = this;
            if (view.ShowDialog().GetValueOrDefault())
            {
                // Persona is kept on the window, so ContratoViewModel does not receive the
                // selected client from this handler.
                Persona = view.Instance.PersonaSelected;
                txtNombreCliente.Text = view.Instance.PersonaSelected.NombreCompleto;
                txtEntidadBancaria.Focus();
            }
        }
    }
}
