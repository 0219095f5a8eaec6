using System.Windows;
using Odin.Core.Exceptions;
using SybeNix.ViewModels;

namespace SybeNix.Views
{
    public partial class RegistroDePrestamos : Window
    {
        public PrestamosViewModel Instance { get; }

        public RegistroDePrestamos()
        {
            InitializeComponent();
            Instance = new PrestamosViewModel();
            DataContext = Instance;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await Instance.GetDatos();
        }

        /// <summary>
        /// Takes the rounded installment typed in txtCuotaFija and calculates the loan again with
        /// it, spreading the difference into the interest.
        /// </summary>
        public async Task ValidarCuotaFija()
        {
            if (!decimal.TryParse(txtCuotaFija.Text, out decimal cuotaFija))
                throw new ExceptionOdin("Debe de agregar únicamente valores numéricos");

            Instance.CuotaFija = cuotaFija;
            Instance.IndCuotaFija = "S";
            await Instance.ValidaPrestamo();
        }
    }
}
