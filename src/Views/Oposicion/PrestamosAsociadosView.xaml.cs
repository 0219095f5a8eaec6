/*
 * Displays a loan collection supplied by the caller under a window title also supplied by the
 * caller, using the window itself as the binding source. Its only action is closing.
 */
using MahApps.Metro.Controls;
using Odin.Core.Entities;
using System.Collections.ObjectModel;
using System.Windows;

namespace SybeNix.Views.Oposicion
{
  /// <summary>
  /// Interaction logic for PrestamosAsociadosView.xaml
  /// </summary>
  public partial class PrestamosAsociadosView : MetroWindow
  {
        public System.Collections.ObjectModel.ObservableCollection<EncPrestamo> Prestamos { get; }
        public string TituloVentana { get; }

        public PrestamosAsociadosView(System.Collections.ObjectModel.ObservableCollection<EncPrestamo> prestamos, string tituloVentana)
        {
            InitializeComponent();
            Prestamos = prestamos;
            TituloVentana = tituloVentana;
            // Both get-only properties are set before DataContext is assigned. Bindings therefore
            // see their final values, since they raise no change notifications.
            DataContext = this;
        }

        private void btnCerrar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
