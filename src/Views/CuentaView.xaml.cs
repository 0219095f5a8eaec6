/*
 * Account window whose CuentaViewModel is built from the ClientesViewModel passed in and bound as
 * the DataContext; its button awaits the view model's account deletion.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Odin.Core.Exceptions;
using Odin.Core.Global;
using SybeNix.ViewModels;
using Refit;

namespace SybeNix.Views
{
    /// <summary>
    /// Interaction logic for CuentaView.xaml
    /// </summary>
    public partial class CuentaView : MetroWindow
    {

        public CuentaViewModel Instance { get; set; }

        public CuentaView(ClientesViewModel clienteVM)
        {
            InitializeComponent();
            // The caller's client view model is handed over by reference, so the account view
            // model works against that same object.
            Instance = new CuentaViewModel(clienteVM);
            this.DataContext = Instance;
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            await Instance.DeleteCuenta();
        }
    }
}
