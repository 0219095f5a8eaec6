/*
 * Entity-picker window whose EntidadViewModel is built from the caller's MantOposicionViewModel
 * and bound as the DataContext; the select button awaits SeleccionarEntidad on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using SybeNix.ViewModels;

namespace SybeNix.Views
{
    /// <summary>
    /// Interaction logic for EntidadView.xaml
    /// </summary>
    public partial class EntidadView : MetroWindow
    {

        public EntidadViewModel Instance { get; set; }

        public EntidadView(MantOposicionViewModel mantOposicionViewModel)
        {
            InitializeComponent();
            Instance = new EntidadViewModel(mantOposicionViewModel);
            this.DataContext = Instance;
        }

        private async void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            await Instance.SeleccionarEntidad();
        }
    }
}
