/*
 * Looks up a new client by cédula and account digits through the person API and hands the result
 * back to the caller. The search handler builds a Persona from the response, stores it in the
 * shared ClientesViewModel and sets DialogResult to true, which closes the dialog. API errors are
 * shown and the button is re-enabled.
 */
using MahApps.Metro.Controls;
using Odin.Core.dto_s;
using Odin.Core.Entities;
using Odin.Core.endpoints;
using Odin.Core.Exceptions;
using Odin.Core.Metodos;
using SybeNix.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.RegistroCliente;

/// <summary>
/// Lógica de interacción para AgregarClienteView.xaml
/// </summary>
public partial class AgregarClienteView : MetroWindow
{
    public Persona Persona { get; set; }

    public ClientesViewModel ClientesViewModel { get; }

    public AgregarClienteView(ClientesViewModel clientesViewModel)
    {
        InitializeComponent();
        Persona = new ();
        Loaded += AgregarClienteView_Loaded;
        ClientesViewModel = clientesViewModel;
    }

    private void AgregarClienteView_Loaded(object sender, RoutedEventArgs e)
    {
        txtCedula.Focus();
    }

    private async void btnBuscarCliente_ClickAsync(object sender, RoutedEventArgs e)
    {
        // Both boxes must be filled; this check runs before the try, so the button is never
        // disabled when it fails.
        if (string.IsNullOrEmpty(txtCedula.Text) || string.IsNullOrEmpty(txtDigitos.Text))
        {
            txtCedula.Focus();
            throw new ExceptionOdin("Debe de completar todos los datos");
        }

        try
        {
            btnBuscarCliente.IsEnabled = false;

            IPersonaEndPoint personaEndPoint = MetodosGenerales.StartServiceApi<IPersonaEndPoint>();

            // Dashes are removed from the cédula before sending, so "12-34" is sent as "1234"; the
            // digits go as typed.
            MinerdRequest request = new()
            {
                Cedula = txtCedula.Text.Replace("-", ""),
                DigitosCuenta = txtDigitos.Text
            };

            MinerdDto datosMinerd = await personaEndPoint.GetInfoCliente(request);

            // The name and cédula come from the response, with dashes stripped again, while the
            // account number is the digits the user typed.
            Persona persona = new()
            {
                Nombres = datosMinerd.Nombre,
                Apellidos = datosMinerd.Apellidos,
                Cedula = datosMinerd.Cedula.Replace("-", ""),
                NoCuentaNomina = request.DigitosCuenta,
            };
            ClientesViewModel.Persona = persona;
            DialogResult = true;
    
        }
        catch (Refit.ApiException ex)
        {
            MessageBox.Show(ex.Content!.ToString());
            btnBuscarCliente.IsEnabled = true;
        }
        finally {
            btnBuscarCliente.IsEnabled = true;
        }
    }

}
