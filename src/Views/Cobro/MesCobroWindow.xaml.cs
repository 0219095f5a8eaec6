/*
 * Binds a new MesCobroViewModel as DataContext; on Loaded it awaits the view model's GetDatos
 * before putting today's date into txtFecha.
 */
using MahApps.Metro.Controls;
using SybeNix.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.Cobro
{
    public partial class MesCobroWindow : MetroWindow
    {
        public MesCobroViewModel Instance { get; set; }

        public MesCobroWindow()
        {
            InitializeComponent();
            Instance = new MesCobroViewModel();
            DataContext = Instance;
            Loaded += MesCobroWindow_Loaded;
        }

        private async void MesCobroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();
            // DateTime.Now.Date drops the time of day, so the picker holds midnight of the current
            // day. It is set only after GetDatos, once the view model data is in place.
            txtFecha.SelectedDate = DateTime.Now.Date;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void txtFecha_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbEnAtraso_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
