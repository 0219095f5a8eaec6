/*
 * Collects the data for a contract report and then shows it. The constructor binds a new
 * ContratoViewModel as the DataContext, and the Loaded handler awaits its data load before picking
 * the first notary, creditor and witnesses. Combo and checkbox handlers copy fields from the view
 * model's selected records into read-only text boxes. The debtor and co-debtor buttons do the same
 * from a client lookup dialog. btnValidar_Click runs ValidarCampos, which throws at the first
 * missing field. It then builds a PagareParams from the controls and the view model, turns it into
 * named report parameters with ToParameterList, and shows the Pagare.repx report.
 */
using AsyncAwaitBestPractices;
using MahApps.Metro.Controls;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Odin.Core.Entities;
using Odin.Core.Metodos;
using SybeNix.Models;
using SybeNix.Utilities;
using SybeNix.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SybeNix.Views.Prestamo;

/// <summary>
/// Interaction logic for ContratoView.xaml
/// </summary>
public partial class ContratoView : MetroWindow
{
    /// <summary>
    /// The view model shared by the bindings and the code-behind; every handler below reads its
    /// *Selected properties rather than the combos' SelectedItem.
    /// </summary>
    public ContratoViewModel Instance { get; set; }

    public ContratoView()
    {
        InitializeComponent();
        // Created before DataContext is assigned so the bindings resolve against this instance
        // from the first layout pass.
        Instance = new();
        DataContext = Instance;
        Loaded += ContratoView_Loaded;
    }

    /// <summary>
    /// Because the handler is async void, an exception from LlelaDatos is not caught here and
    /// surfaces on the UI dispatcher. The four indexes are set only after the load has finished.
    /// </summary>
    private async void ContratoView_Loaded(object sender, RoutedEventArgs e)
    {
        cmbNotario.Focus();
        await Instance.LlelaDatos();
        cmbNotario.SelectedIndex = 0;
        cmbAcreedor.SelectedIndex = 0;
        cmbTestigo1.SelectedIndex = 0;
        cmbTestigo2.SelectedIndex = 0;

    }

    /// <summary>
    /// Reads Instance.NotarioSelected rather than the event args; when it is null the three text
    /// boxes keep whatever they showed before.
    /// </summary>
    private void cmbNotario_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Instance.NotarioSelected is not null)
        {
            // Any Sexo other than exactly "F", including null or empty, is shown as MASCULINO.
            txtsexoNotario.Text = Instance.NotarioSelected.Sexo == "F" ? "FEMENINO" : "MASCULINO";
            txtMatricula.Text = Instance.NotarioSelected.NoNotario;
            txtDirNotario.Text = Instance.NotarioSelected.Direccion;
        }
    }

    private void txtsexo_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {

    }

    private void cmbAcreedor_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Instance.AcreedorSelected is not null)
        {
            txtSexoAcreedor.Text = Instance.AcreedorSelected.Sexo == "F" ? "FEMENINO" : "MASCULINO";
            txtEstadoCivilAcreedor.Text = Instance.AcreedorSelected.EstadoCivil;
            txtCedAcreedor.Text = Instance.AcreedorSelected.Cedula;
            txtDireccionAcreedor.Text = Instance.AcreedorSelected.Direccion;
        }
    }

    private void btnAgregarDeudor_Click(object sender, RoutedEventArgs e)
    {
        // This opens row 3 to 0.2 star without updating CoDeudorVisibility; the checkbox alone
        // shows or hides the co-debtor panel.
        gridPagare.RowDefinitions[3].Height = new GridLength(0.2, GridUnitType.Star);
    }

    /// <summary>
    /// Checked and Unchecked run identical code that sets row 3 to 0.2 star and shows the
    /// co-debtor panel while the checkbox is checked, or to Auto and hides it otherwise.
    /// </summary>
    private void checkCodeudor_Checked(object sender, RoutedEventArgs e)
    {
        var row = gridPagare.RowDefinitions[3];
        // Testing IsChecked instead of which event fired lets both handlers leave the layout
        // matching the current state; IsChecked is a bool?, so null takes the hide branch.
        if (checkCodeudor.IsChecked == true)
        {
            row.Height = new GridLength(0.2, GridUnitType.Star);
            Instance.CoDeudorVisibility = Visibility.Visible;
        }
        else
        {
            row.Height = GridLength.Auto;
            Instance.CoDeudorVisibility = Visibility.Collapsed;
        }
    }

    private void checkCodeudor_Unchecked(object sender, RoutedEventArgs e)
    {
        var row = gridPagare.RowDefinitions[3];
        if (checkCodeudor.IsChecked == true)
        {
            row.Height = new GridLength(0.2, GridUnitType.Star);
            Instance.CoDeudorVisibility = Visibility.Visible;
        }
        else
        {
            row.Height = GridLength.Auto;
            Instance.CoDeudorVisibility = Visibility.Collapsed;
        }
    }

    private void cmbTestigo2_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Instance.Testigo2Selected is not null)
        {
            // This text box, not the selected record, is what ValidarCampos tests for an empty
            // witness ID.
            txtCedulaTestigo2.Text = Instance.Testigo2Selected.Cedula;
        }
    }

    private void cmbTestigo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Instance.Testigo1Selected is not null)
        {
            txtCedulaTestigo1.Text = Instance.Testigo1Selected.Cedula;
        }
    }

    private void btnDescargar_Click(object sender, RoutedEventArgs e)
    {

    }

    private void btnValidar_Click(object sender, RoutedEventArgs e)
    {
        // ValidarCampos throws on the first failed check, and nothing here catches it, so no
        // parameters are built and no report opens unless every check passes.
        ValidarCampos();

        var inputParams = new PagareParams();

        // The date checks in ValidarCampos come before this line, so SelectedDate.Value is reached
        // only when both pickers hold a date.
        inputParams.Fecha = txtFechaPrestamo.SelectedDate.Value.FechaEnLetras();
        inputParams.SexoNotario = Instance.NotarioSelected!.Sexo;
        inputParams.Notario = Instance.NotarioSelected!.NombreCompleto;
        inputParams.NoNotario = Instance.NotarioSelected!.NoNotario;
        inputParams.DirNotario = Instance.NotarioSelected!.Direccion;
        inputParams.SexoAcreedor = Instance.AcreedorSelected!.Sexo;
        inputParams.NombreAcreedor = Instance.AcreedorSelected!.NombreCompleto;
        inputParams.EstadoCivilAcreedor = Instance.AcreedorSelected!.EstadoCivil;
        inputParams.CedulaAcreedor = Instance.AcreedorSelected!.Cedula;
        inputParams.DirAcreedor = Instance.AcreedorSelected!.Direccion;
        // The report receives the co-debtor flag as "S" or "N".
        inputParams.CoDeudor = checkCodeudor.IsChecked == true ? "S" : "N";
        // This maps the displayed sex back to a one-letter code. btnDeudor_Click copies the client
        // record's "MASCULINO" or "FEMENINO"; any text other than "FEMENINO" becomes "M".
        inputParams.Sexo = (txtSexoDeudor.Text == "FEMENINO" ? "F" : "M");

        // With a co-debtor, each debtor field joins both people's values: names with " Y " (e.g.
        // "ANA" and "LUIS" give "ANA Y LUIS"), the rest with " y ". Addresses and marital status
        // are lower-cased in both cases.
        inputParams.NombreDeudor = checkCodeudor.IsChecked == true ? $"{txtNombreDeudor.Text} Y {txtNombreCoDeudor.Text}" : $"{txtNombreDeudor.Text}";
        inputParams.CedulaDeudor = checkCodeudor.IsChecked == true ? $"{txtCedulaDeduor.Text} y {txtCedulaCoDeduor.Text}" : $"{txtCedulaDeduor.Text}";
        inputParams.DirDeudor = checkCodeudor.IsChecked == true ? $"{txtDirDeduor.Text.ToLower()} y {txtDirCoDeduor.Text.ToLower()}" : $"{txtDirDeduor.Text.ToLower()}";
        inputParams.EstadoCivilDeudor = checkCodeudor.IsChecked == true ? $"{txtEstadoCivilDeudor.Text.ToLower()} y {txtEstadoCivilCoDeudor.Text.ToLower()}" : $"{txtEstadoCivilDeudor.Text.ToLower()}";

        // The amount text is parsed twice: once for Convertir's words, once for the N2 figure,
        // which uses the current culture (15000 gives RD$15,000.00 under en-US). ValidarCampos
        // only checks for empty text, so non-numeric text makes decimal.Parse throw
        // FormatException here.
        inputParams.MontoEnLetraYNumeroTotal = $"{decimal.Parse(txtMontoPrestamo.Text).Convertir()} pesos (RD${Convert.ToDecimal(txtMontoPrestamo.Text).ToString("N2")})";
        // The loan duration is derived from the start and end pickers together, so both dates feed
        // this one text.
        inputParams.TiempoPrestamo = txtFechaPrestamo.SelectedDate.Value.DuracionEnLetras(txtFechaTerminoPrestamo.SelectedDate.Value);
        // Word form followed by the raw text in parentheses, e.g. "12" becomes "<words> (12)".
        inputParams.CantCuotas = $"{decimal.Parse(txtCantCuotas.Text).Convertir()} ({txtCantCuotas.Text})";
        inputParams.MontoEnLetraYNumeroCuota = $"{decimal.Parse(txtMontoCuotas.Text).Convertir()} pesos (RD${Convert.ToDecimal(txtMontoCuotas.Text).ToString("N2")})";
        inputParams.FechaTerminoPrestamo = txtFechaTerminoPrestamo.SelectedDate.Value.FechaEnLetras();

        // The ?? "" turns a null from Convertir into an empty string.
        inputParams.PorCientoLetra = decimal.Parse(txtInteresPenalidad.Text).Convertir() ?? "";
        inputParams.PorCientoNumero = txtInteresPenalidad.Text ?? "";
        inputParams.CantCuotaPenaLetra = decimal.Parse(txtCantCuotaPenalidad.Text).Convertir() ?? "";
        inputParams.CantCuotaPenaNumero = txtCantCuotaPenalidad.Text ?? "";

        // Both witnesses were already dereferenced in ValidarCampos's final check, so reaching
        // this line means neither is null.
        inputParams.Testigo1 = Instance.Testigo1Selected.NombreCompleto;
        inputParams.Testigo2 = Instance.Testigo2Selected.NombreCompleto;
        inputParams.CedTestigo1 = Instance.Testigo1Selected.Cedula;
        inputParams.CedTestigo2 = Instance.Testigo2Selected.Cedula;

        // These four carry the separate, unjoined debtor and co-debtor values. The sex fields hold
        // the displayed words, unlike Sexo above, which holds one letter.
        inputParams.SexoCoDeuodr = txtSexoCoDeudor.Text;
        inputParams.NombreCompleroCoDeudor = txtNombreCoDeudor.Text;
        inputParams.NombreCompletoDeudor = txtNombreDeudor.Text;
        inputParams.SexoDeudor = txtSexoDeudor.Text;

        List<DevExpress.XtraReports.Parameters.Parameter> parameters = ToParameterList(inputParams);
        
        // The report path is relative to the process working directory, and this window is passed
        // as the owner.
        ImpresionReporte.MostrarReporte(new ImpresionReporte.SettingsReport { ReportPath = @".\Reportes\Pagare.repx", Window = this}, 1, parameters);
    }

    private void txtFechaPrestamo_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
    {

    }

    private void txtFechaTerminoPrestamo_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// The lookup dialog is modal and owned by this window. Fields are copied only when ShowDialog
    /// returns true, so cancelling leaves the previous debtor untouched.
    /// </summary>
    private void btnDeudor_Click(object sender, RoutedEventArgs e)
    {
        var modalClientes = new ConsultaDeClientes();
        modalClientes.Owner = this;
        var result = modalClientes.ShowDialog();

        if (result == true)
        {
            txtNombreDeudor.Text = modalClientes.Instance.PersonaSelected.NombreCompleto;   
            txtSexoDeudor.Text = modalClientes.Instance.PersonaSelected.Sexo; 
            // Pads to 11 digits, then inserts the later dash first so index 3 is not shifted:
            // "123456789" becomes "00123456789", then "0012345678-9", then "001-2345678-9".
            txtCedulaDeduor.Text = modalClientes.Instance.PersonaSelected.Cedula.PadLeft(11, '0').Insert(10 , "-").Insert(3,"-"); 
            txtOcupacionDeduor.Text = modalClientes.Instance.PersonaSelected.POcupacion.NombreOcupacion; 
            txtDirDeduor.Text = modalClientes.Instance.PersonaSelected.DireccionTrabajo;
            txtEstadoCivilDeudor.Text = modalClientes.Instance.PersonaSelected.EstadoCivil;
            // Focus moves to the loan amount, the first field ValidarCampos checks after the
            // debtor.
            txtMontoPrestamo.Focus();
        }
    }

    /// <summary>
    /// Mirrors btnDeudor_Click for the co-debtor boxes. It does not touch checkCodeudor, so these
    /// values reach the report only while that box is checked.
    /// </summary>
    private void btnCoDeudor_Click(object sender, RoutedEventArgs e)
    {
        var modalClientes = new ConsultaDeClientes();
        modalClientes.Owner = this;
        var result = modalClientes.ShowDialog();

        if (result == true)
        {
            txtNombreCoDeudor.Text = modalClientes.Instance.PersonaSelected.NombreCompleto;
            txtSexoCoDeudor.Text = modalClientes.Instance.PersonaSelected.Sexo;
            txtCedulaCoDeduor.Text = modalClientes.Instance.PersonaSelected.Cedula.PadLeft(11, '0').Insert(10, "-").Insert(3, "-");
            txtOcupacionCoDeduor.Text = modalClientes.Instance.PersonaSelected.POcupacion.NombreOcupacion;
            txtDirCoDeduor.Text = modalClientes.Instance.PersonaSelected.DireccionTrabajo;
            txtEstadoCivilCoDeudor.Text = modalClientes.Instance.PersonaSelected.EstadoCivil;
            txtMontoPrestamo.Focus();
        }
    }

    /// <summary>
    /// Runs its checks in a fixed order and throws a plain Exception with a Spanish message at the
    /// first failure; for the amount, date and witness checks it focuses the offending control
    /// before throwing. It returns nothing on success.
    /// </summary>
    public void ValidarCampos()
    {
        if (txtNombreDeudor.Text == string.Empty)
        {
            throw new Exception("Debe seleccionar un Deudor");
        }

        if (txtSexoDeudor.Text == string.Empty || txtCedulaDeduor.Text == string.Empty || txtOcupacionDeduor.Text == string.Empty ||
            txtDirDeduor.Text == string.Empty)
        {
            throw new Exception("Existen campos del Deudor imcompletos. Favor de verificar...");
        }

        // The co-debtor boxes are required only while the checkbox is checked; unchecked, leftover
        // or empty co-debtor text is ignored.
        if (checkCodeudor.IsChecked == true)
        {
            if (txtSexoCoDeudor.Text == string.Empty || txtCedulaCoDeduor.Text == string.Empty || txtOcupacionCoDeduor.Text == string.Empty ||
            txtDirCoDeduor.Text == string.Empty)
            {
                throw new Exception("Existen campos del Co-Deudor imcompletos. Favor de verificar...");
            }
        }

        if (txtMontoPrestamo.Text == string.Empty)
        {
            txtMontoPrestamo.Focus();
            throw new Exception("Debe ingresar el monto del Préstamo.");
        }

        if (txtMontoCuotas.Text == string.Empty)
        {
            txtMontoCuotas.Focus();
            throw new Exception("Debe ingresar el monto de las Cuotas.");
        }

        if(txtCantCuotas.Text == string.Empty)
        {
            txtCantCuotas.Focus();
            throw new Exception("Debe ingresar la cantidad de Cuotas.");
        }

        if(txtCantCuotaPenalidad.Text == string.Empty)
        {
            txtCantCuotaPenalidad.Focus();
            throw new Exception("Debe ingresar la cantidad de Cuotas de Penalidad.");
        }

        if(txtInteresPenalidad.Text == string.Empty)
        {
            txtInteresPenalidad.Focus();
            throw new Exception("Debe ingresar el interés de Penalidad.");
        }

        if(txtFechaPrestamo.SelectedDate is null)
        {
            txtFechaPrestamo.Focus();
            throw new Exception("Debe ingresar la fecha del Préstamo.");
        }

        if(txtFechaTerminoPrestamo.SelectedDate is null)
        {
            txtFechaTerminoPrestamo.Focus();
            throw new Exception("Debe ingresar la fecha de término del Préstamo.");
        }

        if(txtCedulaTestigo1.Text == string.Empty)
        {
            cmbTestigo1.Focus();
            throw new Exception("Cédula del Testigo No. 1 está vacía. Favor verificar...");
        }

        if(txtCedulaTestigo2.Text == string.Empty)
        {
            cmbTestigo2.Focus();
            throw new Exception("Cédula del Testigo No. 2 está vacía. Favor verificar...");
        }

        // Compares display names, not records, so two different witnesses sharing a NombreCompleto
        // are also rejected.
        if(Instance.Testigo1Selected.NombreCompleto == Instance.Testigo2Selected.NombreCompleto)
        {
            cmbTestigo2.Focus();
            throw new Exception("El Testigo No. 1 y el Testigo No. 2 no pueden ser la misma persona. Favor verificar...");
        }
    }

    /// <summary>
    /// Builds 29 report parameters. nameof ties each parameter's name to its PagareParams property,
    /// so renaming a property renames the parameter the report receives.
    /// </summary>
    public List<DevExpress.XtraReports.Parameters.Parameter> ToParameterList(PagareParams p) => new()
    {
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.Fecha), Value = p.Fecha },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.SexoNotario), Value = p.SexoNotario },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.Notario), Value = p.Notario },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.NoNotario), Value = p.NoNotario },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.DirNotario), Value = p.DirNotario },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.SexoAcreedor), Value = p.SexoAcreedor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.NombreAcreedor), Value = p.NombreAcreedor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.EstadoCivilAcreedor), Value = p.EstadoCivilAcreedor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CedulaAcreedor), Value = p.CedulaAcreedor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.DirAcreedor), Value = p.DirAcreedor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CoDeudor), Value = p.CoDeudor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.Sexo), Value = p.Sexo },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.NombreDeudor), Value = p.NombreDeudor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.EstadoCivilDeudor), Value = p.EstadoCivilDeudor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CedulaDeudor), Value = p.CedulaDeudor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.DirDeudor), Value = p.DirDeudor },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.MontoEnLetraYNumeroTotal), Value = p.MontoEnLetraYNumeroTotal },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.TiempoPrestamo), Value = p.TiempoPrestamo },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CantCuotas), Value = p.CantCuotas },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.MontoEnLetraYNumeroCuota), Value = p.MontoEnLetraYNumeroCuota },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.FechaTerminoPrestamo), Value = p.FechaTerminoPrestamo },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.PorCientoLetra), Value = p.PorCientoLetra },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.PorCientoNumero), Value = p.PorCientoNumero },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CantCuotaPenaLetra), Value = p.CantCuotaPenaLetra },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CantCuotaPenaNumero), Value = p.CantCuotaPenaNumero },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.Testigo1), Value = p.Testigo1 },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.Testigo2), Value = p.Testigo2 },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CedTestigo1), Value = p.CedTestigo1 },
        new DevExpress.XtraReports.Parameters.Parameter { Name = nameof(p.CedTestigo2), Value = p.CedTestigo2 }
    };

    /// <summary>
    /// Opens the card-data window modally; its result is ignored and nothing is read back from it.
    /// </summary>
    private void btnDatosTj_Click(object sender, RoutedEventArgs e)
    {
        var window = new DatosTarjetaView();
        window.Owner = this;
        window.ShowDialog();
    }
}
