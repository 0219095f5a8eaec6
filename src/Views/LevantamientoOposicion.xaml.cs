/*
 * Records the lifting of an opposition directly onto the caller's
 * MantOposicionViewModel.OposicionSelected. On load it focuses the number box. Saving validates
 * the number, amount and date, then copies them, the note and the current user code into that
 * object. It closes with DialogResult true so that a caller using ShowDialog can tell the edits
 * were made.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Odin.Core.Exceptions;
using Odin.Core.Global;
using SybeNix.ViewModels;
using DevExpress.Xpf.Editors.Helpers;

namespace SybeNix.Views
{
    /// <summary>
    /// Interaction logic for LevantamientoOposicion.xaml
    /// </summary>
    public partial class LevantamientoOposicion : MetroWindow
    {
        public LevantamientoOposicion(MantOposicionViewModel mantOposicionViewModel)
        {
            InitializeComponent();
            this.MantOposicionViewModel = mantOposicionViewModel;
            this.Loaded += LevantamientoOposicion_Loaded;
        }

        private void LevantamientoOposicion_Loaded(object sender, RoutedEventArgs e)
        {
            txtLevantamiento.Focus();
        }

        /// <summary>
        /// The constructor stores the caller's instance, so every assignment in btnGuardar_Click
        /// changes the caller's object in place.
        /// </summary>
        public MantOposicionViewModel MantOposicionViewModel { get; set; }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            // A missing date is caught because an empty Nullable<DateTime> turns into an empty
            // string. The note is not checked and may be left blank.
            if (string.IsNullOrEmpty(txtLevantamiento.Text) || string.IsNullOrEmpty(txtMonto.Text)||  string.IsNullOrEmpty(txtFecha.SelectedDate.ToString()))
                throw new ExceptionOdin("Debe completar todos los datos para el levantamiento.", null, "ERROR");


            MantOposicionViewModel.OposicionSelected.LevantamientoNo = txtLevantamiento.Text;
            MantOposicionViewModel.OposicionSelected.LevantamientoMonto = txtMonto.Text.TryConvertToDecimal();
            // Value is known to exist after the check above. ToUniversalTime treats an
            // unspecified-kind date as local, so midnight local time is stored shifted by the
            // machine's UTC offset.
            MantOposicionViewModel.OposicionSelected.LevantamientoFecha = txtFecha.SelectedDate.Value.ToUniversalTime(); 
            MantOposicionViewModel.OposicionSelected.LevantamientoUsuario = Usuario.CodUsuario;
            MantOposicionViewModel.OposicionSelected.LevantamientoNota = txtNota.Text;

            // Setting DialogResult works only when the window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            DialogResult = true;
            this.Close();
        }

        private void txtFecha_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
