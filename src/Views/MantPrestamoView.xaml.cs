/*
 * Shows one loan and its installments through a MantPrestamoViewModel built from the list view
 * model, and calls the loan API to send WhatsApp reminders. In consultation mode the pay button is
 * hidden on load, and the load waits on the view model's loading task. The WhatsApp handler picks
 * an installment, derives a phone number and a reminder text, and sends it. It then tries to
 * record a collection-management entry describing the outcome. That logging returns an error text
 * instead of throwing, so one message box can report both results. Payment windows open modeless
 * and receive the view model, the loan header or the selected installment.
 */
using Odin.Core;
using Odin.Core.Dtos;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using SybeNix.Views.Pago;
using SybeNix.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Odin.Core.Metodos;
using Odin.Core.Response;

using static SybeNix.ImpresionReporte;

namespace SybeNix.Views
{
    /// <summary>
    /// Lógica de interacción para MantPrestamoView.xaml
    /// </summary>
    public partial class MantPrestamoView : MetroWindow
    {
        public MantPrestamoViewModel Instance { get; set; }

        /// <summary>
        /// API client created once in the constructor and used both for sending messages and for
        /// logging them.
        /// </summary>
        public IPrestamoEndPonit PrestamoEndPoint { get; set; }

        /// <summary>
        /// When true, which is the constructor default, the pay button is hidden once the window
        /// loads.
        /// </summary>
        public bool EsConsulta { get; }

        public MantPrestamoView(ListMantPrestamoViewModel prestamosVM, bool esConsulta = true)
        {
            InitializeComponent();

            Instance = new MantPrestamoViewModel(prestamosVM);

            PrestamoEndPoint = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            this.DataContext = Instance;

            EsConsulta = esConsulta;

            this.Loaded += MantPrestamoView_Loaded;
        }

        private async void MantPrestamoView_Loaded(object sender, RoutedEventArgs e)
        {
            if (EsConsulta)
            {
                btnPagar.Visibility = Visibility.Hidden;
            }
            // Awaits the loan-loading task exposed by the view model; the window is already
            // visible while that task completes.
            await Instance.CargaPrestamo;
        }

        private void btnPagar_Click(object sender, RoutedEventArgs e)
        {

            // The payment window receives this window's view model and opens modeless, with
            // ShowActivated set so it takes focus.
            var newView = new PagoView(Instance);

            newView.Owner = this;

            newView.ShowActivated = true;

            newView.Show();
        }

        private void btnVer_Click(object sender, RoutedEventArgs e)
        {
            // Passes no loan header and only the selected installment; Button_Click below does the
            // opposite, passing the header and no installment.
            var newView = new MantPagoView(null, Instance.DetPrestamoSelected);

            newView.Owner = this;
            newView.Show();
        }

        private async void btnWhatsapp_Click(object sender, RoutedEventArgs e)
        {
            // When the button sits inside a grid row, its DataContext is that row's DetPrestamo,
            // so the clicked row takes priority over the grid selection; otherwise the selected
            // installment is used.
            DetPrestamo? cuotaSeleccionada = (sender as FrameworkElement)?.DataContext as DetPrestamo
                ?? Instance?.DetPrestamoSelected;

            if (cuotaSeleccionada == null)
            {
                MessageBox.Show("Debe seleccionar una cuota para notificar.", "Información", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Rejects only an installment that is both flagged Pagada and fully covered. A covered
            // installment not flagged as paid, or a flagged one with a shortfall, still gets a
            // reminder.
            if (cuotaSeleccionada.Pagada && cuotaSeleccionada.MontoPago >= cuotaSeleccionada.Cuota)
            {
                MessageBox.Show("La cuota seleccionada ya está pagada completamente.", "Información", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            string? celular = Instance?.EncPrestamo?.Persona?.Celular;
            string? telefono = Instance?.EncPrestamo?.Persona?.Telefono;
            // The mobile number is preferred; the landline is tried only when the mobile
            // normalizes to null because it is blank or has no digits.
            string? numeroDestino = NormalizePhoneForWhatsApp(celular) ?? NormalizePhoneForWhatsApp(telefono);

            if (string.IsNullOrWhiteSpace(numeroDestino))
            {
                MessageBox.Show("El cliente no tiene un teléfono válido para WhatsApp.", "Advertencia", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string cliente = $"{Instance?.EncPrestamo?.Persona?.Nombres} {Instance?.EncPrestamo?.Persona?.Apellidos}".Trim();
            // The loan label is Letra, a dash and the id padded to four digits; for example, Letra
            // A and IdPrestamo 25 give A-0025.
            string prestamo = Instance?.EncPrestamo == null
                ? string.Empty
                : $"{Instance.EncPrestamo.Letra}-{Instance.EncPrestamo.IdPrestamo:0000}";

            // The shortfall is clamped at zero. Cuota 1000 and MontoPago 400 give 600 and the
            // incomplete-payment text, while a MontoPago of 1000 or more gives 0 and the
            // not-marked-as-paid text.
            decimal montoFaltante = Math.Max(cuotaSeleccionada.Cuota - cuotaSeleccionada.MontoPago, 0);

            string mensaje = montoFaltante <= 0
                ? $"Hola {cliente}, le recordamos que la cuota #{cuotaSeleccionada.IdCuota:00} del prestamo {prestamo} aun no esta marcada como pagada. Favor comunicarse para regularizar su estado."
                : $"Hola {cliente}, la cuota #{cuotaSeleccionada.IdCuota:00} del prestamo {prestamo} tiene un pago incompleto. Monto pendiente: RD${montoFaltante:N2}. Favor ponerse al dia.";

            var request = new WhatsAppSendRequest
            {
                NumeroCliente = numeroDestino,
                Mensaje = mensaje
            };

            // Declared outside the try so the catch block can log whatever was known; if
            // EnviarWhatsApp throws, success stays false and the code stays null.
            bool envioExitoso = false;
            int? codigoRespuestaApi = null;
            string? detalleRespuestaApi = null;

            try
            {
                var response = await PrestamoEndPoint.EnviarWhatsApp(request);
                envioExitoso = response.Data?.Success == true;
                // The code is derived from the Success flag in the response body rather than read
                // from the HTTP status: 200 on success, 500 otherwise.
                codigoRespuestaApi = envioExitoso ? 200 : 500;
                // Keeps the first non-null of Detail, Error and Message as the API detail that
                // gets logged and shown.
                detalleRespuestaApi = response.Data?.Detail
                    ?? response.Data?.Error
                    ?? response.Data?.Message;

                if (envioExitoso)
                {
                    var errorBitacora = await RegistrarBitacoraWhatsappAsync(
                        cuotaSeleccionada,
                        numeroDestino,
                        mensaje,
                        montoFaltante,
                        envioExitoso,
                        codigoRespuestaApi,
                        detalleRespuestaApi);

                    if (string.IsNullOrWhiteSpace(errorBitacora))
                    {
                        MessageBox.Show("Notificación enviada por WhatsApp correctamente.", "Información", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show($"Notificación enviada, pero no se pudo guardar la bitácora: {errorBitacora}", "Advertencia", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    var errorBitacora = await RegistrarBitacoraWhatsappAsync(
                        cuotaSeleccionada,
                        numeroDestino,
                        mensaje,
                        montoFaltante,
                        envioExitoso,
                        codigoRespuestaApi,
                        detalleRespuestaApi);

                    // Appends the logging error, if any, so a single message reports both the send
                    // failure and the log failure.
                    string detalleBitacora = string.IsNullOrWhiteSpace(errorBitacora)
                        ? string.Empty
                        : $" También falló el registro en bitácora: {errorBitacora}";

                    MessageBox.Show($"No se pudo enviar la notificación. Respuesta API: {detalleRespuestaApi}.{detalleBitacora}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the API detail recorded in the log entry.
                detalleRespuestaApi = ex.Message;

                var errorBitacora = await RegistrarBitacoraWhatsappAsync(
                    cuotaSeleccionada,
                    numeroDestino,
                    mensaje,
                    montoFaltante,
                    envioExitoso,
                    codigoRespuestaApi,
                    detalleRespuestaApi);

                string detalleBitacora = string.IsNullOrWhiteSpace(errorBitacora)
                    ? string.Empty
                    : $" También falló el registro en bitácora: {errorBitacora}";

                MessageBox.Show($"No se pudo conectar con la API de WhatsApp: {ex.Message}.{detalleBitacora}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Builds a GestionCobroCreateDto for the installment and posts it. Returns null on
        /// success, or an error text otherwise, including any exception's message, so callers need
        /// no try/catch of their own. When no loan is loaded it returns a message without calling
        /// the API.
        /// </summary>
        private async Task<string?> RegistrarBitacoraWhatsappAsync(
            DetPrestamo cuotaSeleccionada,
            string? numeroDestino,
            string mensaje,
            decimal montoFaltante,
            bool envioExitoso,
            int? codigoRespuestaApi,
            string? detalleRespuestaApi)
        {
            try
            {
                EncPrestamo? prestamo = Instance?.EncPrestamo;

                if (prestamo == null)
                {
                    return "Préstamo no cargado en pantalla.";
                }

                // The commitment date is the installment's due date and the committed amount is
                // the computed shortfall. Both timestamps use local DateTime.Now, and Resultado,
                // Observacion and EstadoEnvio all follow envioExitoso.
                var gestion = new GestionCobroCreateDto
                {
                    IdPrestamo = prestamo.IdPrestamo,
                    Letra = prestamo.Letra,
                    IdCuota = cuotaSeleccionada.IdCuota,
                    FechaCompromisoPago = cuotaSeleccionada.Fecha.Date,
                    MontoCompromiso = montoFaltante,
                    UsuarioRegistro = Odin.Core.Global.Usuario.CodUsuario,
                    CanalContacto = "WHATSAPP",
                    TelefonoContacto = numeroDestino,
                    Resultado = envioExitoso ? "ENVIADO" : "ERROR_ENVIO",
                    Observacion = envioExitoso
                        ? "Notificación enviada desde mantenimiento de préstamos."
                        : "No fue posible entregar la notificación por WhatsApp.",
                    TipoGestion = "WHATSAPP_NOTIFICACION",
                    MensajeEnviado = mensaje,
                    FechaEnvio = DateTime.Now,
                    EstadoEnvio = envioExitoso,
                    CodigoRespuestaApi = codigoRespuestaApi,
                    RespuestaApi = detalleRespuestaApi,
                    Origen = "MANT_PRESTAMO",
                    FechaGestion = DateTime.Now
                };

                await PrestamoEndPoint.RegistrarGestionCobro(gestion);
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Keeps only the digits. Null, blank or digit-free input yields null, so the caller can
        /// fall back to another number.
        /// </summary>
        private static string? NormalizePhoneForWhatsApp(string? telefono)
        {
            if (string.IsNullOrWhiteSpace(telefono))
            {
                return null;
            }

            string digits = new string(telefono.Where(char.IsDigit).ToArray());

            if (string.IsNullOrWhiteSpace(digits))
            {
                return null;
            }

            // Para números locales de 10 dígitos, forzar prefijo 1.
            if (digits.Length == 10)
            {
                // For example, (123) 456-7890 becomes 11234567890; any other length, such as an
                // 11-digit number already starting with 1, is returned unchanged.
                return $"1{digits}";
            }

            return digits;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens payments for the whole loan header with no installment, modeless and owned by
            // this window.
            var mantPagoView = new MantPagoView(Instance.EncPrestamo, null) { Owner = this };

            mantPagoView.Show();
        }
    }
}
