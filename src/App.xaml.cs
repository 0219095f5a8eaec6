/*
 * Sets an application-wide es-DO culture with a day-first short date format and turns every
 * unhandled UI-thread exception into a message box instead of a crash. ExceptionOdin shows its
 * message as a warning, the content of a Refit ApiException is read as a Validation body, and
 * anything else (an ApiException without such a body too) gets a generic error text.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Odin.Core.dto_s;
using Odin.Core.Exceptions;
using Refit;

namespace SybeNix
{
    public partial class App : Application
    {
        public App()
        {
            CultureInfo cultura = new CultureInfo("es-DO");
            cultura.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            Thread.CurrentThread.CurrentCulture = cultura;
            Thread.CurrentThread.CurrentUICulture = cultura;
            // The default culture values also cover threads created later, not only the current
            // one.
            CultureInfo.DefaultThreadCurrentCulture = cultura;
            CultureInfo.DefaultThreadCurrentUICulture = cultura;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Type tipo = e.Exception.GetType();
            JsonSerializerOptions opciones = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            // Matches the exact runtime type, so subclasses of these exceptions fall through to
            // the generic branch.
            if (tipo == typeof(ExceptionOdin))
            {
                MessageBox.Show(e.Exception.Message ?? "", "Advertencia", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (tipo == typeof(ApiException) && LeerValidacion(((ApiException)e.Exception).Content, opciones) is Validation validacion)
            {
                MessageBox.Show(validacion.Message + " " + validacion.Details, validacion.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                Exception ex = e.Exception;
                MessageBox.Show("Ha ocurrido un error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Marking the exception as handled keeps the application running after the message.
            e.Handled = true;
        }

        /// <summary>The Validation body of a failed call, or null when the body is empty or not that JSON.</summary>
        private static Validation LeerValidacion(string contenido, JsonSerializerOptions opciones)
        {
            try
            {
                return JsonSerializer.Deserialize<Validation>(contenido ?? "", opciones);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
