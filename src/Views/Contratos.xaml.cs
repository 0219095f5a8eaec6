/*
 * Hosts the contracts screen by creating a ContratosViewModel in the constructor and binding it as
 * the DataContext, so the XAML bindings resolve against it.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using DevExpress.DataAccess.Sql;
using MahApps.Metro.Controls;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using SybeNix.ViewModels;
using SybeNix.Views.Prestamo;
using Refit;
using Odin.Core;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Global;

namespace SybeNix.Views
{
    /// <summary>
    /// Interaction logic for Contratos.xaml
    /// </summary>
    public partial class Contratos : MetroWindow
    {

        /// <summary>
        /// The setter is public, but DataContext is assigned only once in the constructor, so
        /// assigning a new Instance later does not rebind the XAML.
        /// </summary>
        public ContratosViewModel Instance { get; set; }

        public string Message { get; set; }



        public Contratos() 
        {
            InitializeComponent();
            Instance = new ContratosViewModel();
            this.DataContext = Instance;
        }

        private async void btnGenerar_Click(object sender, RoutedEventArgs e)
        {
  
        }

        /// <summary>
        /// Being private and nested, this two-string type can be created only inside Contratos.
        /// </summary>
        private class Campos
        {
            public string NombreCompleto { get; set; }

            public string RecomendadoPorDesc { get; set; }
        }

    }
}
