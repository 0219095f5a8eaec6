/*
 * Manages a client's oppositions through a MantOposicionViewModel built from the given Persona.
 * The same view model is handed to the entity, notification-type and levantamiento windows this
 * window opens. Grid and button handlers pass selection, deletion and loan lookup to the view
 * model. The entity and notification dialogs' results only decide where keyboard focus goes next.
 * Choosing a client in ConsultaDeClientes replaces the view model's Persona and reloads its data,
 * while the report and the levantamiento print read Oposiciones and OposicionSelected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SybeNix.ViewModels;
using SybeNix.Views.Levantamiento;


using MahApps.Metro.Controls;
using SybeNix.Views;

using Odin.Core.Entities;
using static SybeNix.ImpresionReporte;

namespace SybeNix.Views
{
    /// <summary>
    /// Lógica de interacción para MantOpocicion.xaml
    /// </summary>
    public partial class MantOpocicion : MetroWindow
    {
        public MantOposicionViewModel Instance { get; set; }

        public Persona Persona { get; set; }
        public MantOpocicion(Persona persona)
        {
            InitializeComponent();

            Persona = persona;

            Instance = new MantOposicionViewModel(persona);
            this.DataContext = Instance;
            Loaded += MantOpocicion_Loaded;
        }

        private void MantOpocicion_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after the window has loaded, so the bound combo box already has its items. The
            // status combo starts on the item whose value is true, and Dependencia is seeded with
            // the "MOTIVO: " prefix for the user to continue typing.
            cmbEstado.SelectedValue = true;

            Instance.Oposicion.Dependencia = "MOTIVO: ";
        }

        private void btnConsultaEntidad_Click(object sender, RoutedEventArgs e)
        {
            var entidadView = new EntidadView(Instance);

            entidadView.Owner = this;

            var result = entidadView.ShowDialog();

            if (result == true)
            {
                txtFecha.Focus();
            }
        }

        private async void txtFecha_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txtFecha.SelectedDate != null)
            {
                // The date is parsed from the picker's displayed text, so parsing follows the
                // current culture, and it is stored converted from local time to UTC; focus then
                // moves on to the dependencia field.
                Instance.Oposicion.Fecha = Convert.ToDateTime(txtFecha.Text).ToUniversalTime();
                txtDependencia.Focus();
            }
        }

        private void btnTipoNotificacion_Click(object sender, RoutedEventArgs e)
        {
            var tNotificacionView = new TNotificacionView(Instance);

            tNotificacionView.Owner = this;

            var result = tNotificacionView.ShowDialog();

            if (result == true)
            {
                txtValor.Focus();
            }
        }

        private async void dgvOposiciones_SelectionChanged(object sender, SelectionChangedEventArgs e) =>
            await Instance.SeleccionarOposicion();

        private async void btnVerPrestamos_Click(object sender, RoutedEventArgs e) =>
            await Instance.VerPrestamosAsociados();

        private async void btnEliminar_Click(object sender, RoutedEventArgs e) =>
            await Instance.Eliminar();

        internal void GenerarReporte()
        {

            var settings = new SettingsReport()
            {
                ReportPath = @".\Reportes\ReporteOposiciones.repx",
                Name = "ReporteOposiciones.repx",
                DataSource = Instance.Oposiciones,
                Window = this
            };

            MostrarReporte(settings, 1);

        }

        private async void btnBuscarCliente_Click(object sender, RoutedEventArgs e)
        {
            ConsultaDeClientes view = new ConsultaDeClientes();

            view.Owner = this;

            var result = view.ShowDialog();

            if (result == true)
            {

                // Replaces the view model's client with the one chosen in the search dialog,
                // refreshes the displayed name, then awaits the reload of that client's opposition
                // data.
                Instance.Persona = view.Instance.PersonaSelected;

                Instance.GetNombre();

                await Instance.GetDatosOposicion();

            }
        }

        private void btnImprimirLev_Click(object sender, RoutedEventArgs e)
        {

            // Requires a selected opposition whose Fecha has a value, because Fecha.Value is read
            // directly. The levantamiento window shares this view model but gets the selected
            // opposition's Persona and a DatosOposicion built from it, while POcupacion comes from
            // the searched client in Instance.Persona.
            var levantamientoWindow = new LevantamientoWindow(Instance)
            {
                Owner = this,
                Instance =
                {
                    Persona = Instance.OposicionSelected.Persona,
                }
            };

            levantamientoWindow.Instance.DatosOposicion = new DatosOposicion
            {
                ActoNo = Instance.OposicionSelected.Detalle,
                Sexo = Instance.OposicionSelected.Persona.Sexo,
                FechaActo = Instance.OposicionSelected.Fecha.Value.Date.ToString("dd/MM/yyyy"),
                POcupacion = Instance.Persona.POcupacion
            };

            levantamientoWindow.Instance.OposicionSelected = Instance.OposicionSelected;

            // The client search is hidden because the person is already fixed, and the window
            // opens modeless so this one stays usable.
            levantamientoWindow.btnBuscarCliente.Visibility = Visibility.Hidden;

            levantamientoWindow.txtFechaPrestamo.Focus();

            levantamientoWindow.Show();
        }
    }
}
