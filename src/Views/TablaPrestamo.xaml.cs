/*
 * Window that shows one loan's schedule through a TablaPrestamoViewModel built from the loan,
 * client and type passed in; PrestamosViewModel opens it modeless to view and modal to review
 * before saving.
 */
using System.Windows;
using System.Windows.Interop;
using SybeNix.Utilities;
using MahApps.Metro.Controls;
using DevExpress.Xpf.Core;
using Odin.Core.Entities;
using SybeNix.ViewModels;

namespace SybeNix.Views
{
    public partial class TablaPrestamo : DXWindow
    {
        public TablaPrestamo(EncPrestamo encPrestamo, Persona persona, TipoPrestamo tipoPrestamo)
        {
            InitializeComponent();
            DataContext = new TablaPrestamoViewModel(encPrestamo, persona, tipoPrestamo);
        }

        /// <summary>Shown as the save's review dialog, accepting answers true; shown alone, it closes.</summary>
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window not shown with ShowDialog throws, so the modal
            // state decides between accepting and closing.
            if (ComponentDispatcher.IsThreadModal)
                DialogResult = true;
            else
                Close();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Closing the modal review without a result makes ShowDialog return false, so the save
            // stops.
            Close();
        }
    }
}
