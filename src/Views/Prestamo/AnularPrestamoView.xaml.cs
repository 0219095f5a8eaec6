/*
 * Annuls one loan from a dialog bound to an AnularPrestamoViewModel built around that loan.
 * Confirming validates the input and the loan state, checks the loan's payments, copies the chosen
 * concept and reason onto the loan, and sends the annulment before closing and refreshing.
 * Discarding clears the reason on the loan list window's selected loan.
 */
using MahApps.Metro.Controls;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using SybeNix.Utilities;
using SybeNix.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.Prestamo;

/// <summary>
/// Lógica de interacción para AnularPrestamoView.xaml
/// </summary>
public partial class AnularPrestamoView : MetroWindow
{
    public AnularPrestamoViewModel Instance { get; set; }
    public AnularPrestamoView(EncPrestamo encPrestamo)
    {
        InitializeComponent();
        Instance = new(encPrestamo);
        DataContext = Instance;
        Loaded += AnularPrestamoView_Loaded;
    }

    /// <summary>
    /// Focus moves to the reason box only after GetDatos finishes.
    /// </summary>
    private async void AnularPrestamoView_Loaded(object sender, RoutedEventArgs e)
    {
        await Instance.GetDatos();
        txtAnulacion.Focus();
    }

    private async void Button_Click(object sender, RoutedEventArgs e)
    {
        // A reason is mandatory only when the selected concept has Id 2; any other concept accepts
        // an empty text.
        if (Instance.ConceptoSelected.Id == 2 && string.IsNullOrEmpty(txtAnulacion.Text))
            throw new ExceptionOdin("Debe de especificar la razón de la anulación...");
        if (!Instance.EncPrestamo.Estado)
            throw new ExceptionOdin("Este préstamo ya está anulado. Verificar...");
        var datosPagos = await Instance.prestamoEndPonit.GetPagoPrestamo(Instance.EncPrestamo);
        var pagos = datosPagos.Data;
        // The concept and reason are written onto the loan before the user confirms, so they stay
        // on the object even if the answer is No.
        Instance.EncPrestamo.ConceptoAnulo = Instance.ConceptoSelected.Descripcion;
        Instance.EncPrestamo.TextoAnulo = txtAnulacion.Text;
        // Only active payments (Estado true) of this loan trigger the stronger warning that they
        // will be deactivated; otherwise a plain confirmation is asked.
        if (pagos.Any(d => d.IdPrestamo == Instance.EncPrestamo.IdPrestamo && d.Estado == true))
        {
            var result = MessageBox.Show("Este préstamo tiene pagos activos. Con la anulación se desactivarán los mismos. ¿Desea Continuar?", "Pregunta", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result != MessageBoxResult.Yes)
                return;
            var respuesta = await Instance.prestamoEndPonit.AnularPrestamo(Instance.EncPrestamo);
            // Any status other than "SUCCESS" throws, using the server message or a fallback text,
            // and the window stays open.
            if (respuesta.Status == "SUCCESS")
                MessageBox.Show("Préstamo anulado con éxito.", "INFORMACION", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                throw new ExceptionOdin(respuesta.Message ?? "No se pudo anular el préstamo.");
            // The window closes only after a "SUCCESS"; the list is refreshed after closing.
            Close();
            await Instance.RefrescarPantalla();
        }
        else
        {
            var result = MessageBox.Show("¿Desea proceder con la anulación del préstamo?", "Pregunta", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result != MessageBoxResult.Yes)
                return;
            var respuesta = await Instance.prestamoEndPonit.AnularPrestamo(Instance.EncPrestamo);
            if (respuesta.Status == "SUCCESS")
                MessageBox.Show("Préstamo anulado con éxito.");
            else
                throw new ExceptionOdin(respuesta.Message ?? "No se pudo anular el préstamo.");
            Close();
            await Instance.RefrescarPantalla();
        }
    }

    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
        // On Yes, the list window's selected loan has its annulment text reset to empty before
        // this window closes; on No nothing changes.
        var result = MessageBox.Show("¿Desea descartar la anulación?", "Pregunta", MessageBoxButton.YesNo, MessageBoxImage.Warning);
        if (result == MessageBoxResult.Yes)
        {
            var instance = MetodosWindow.GetWindowInstance<ListMantPrestamoView>();
            instance.Instance.EncPrestamoSelected.TextoAnulo = string.Empty;
            Close();
        }

    }

}
