/*
 * Collects a client, an amount and a loan date, then fills a DevExpress report with values derived
 * from them. The amount box is limited to digits with at most one dot, both for typed keys and for
 * pastes. GenerarReporte reads the selected entity's Indice from the view model to choose the
 * entity name and address text. It validates the amount, builds the named report parameters from
 * the selected Persona, and passes them to ImpresionReporte. A client must be chosen before
 * generating, because almost every parameter reads Instance.Persona.
 */
using MahApps.Metro.Controls;
using Odin.Core.Exceptions;
using SybeNix.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SybeNix.Views.Oposicion
{
    /// <summary>
    /// Interaction logic for Oposicion.xaml
    /// </summary>
    public partial class Oposicion : MetroWindow
    {
        public OposicionViewModel Instance { get; set; }
        public Oposicion()
        {
            InitializeComponent();
            Instance = new OposicionViewModel();
            DataContext = Instance;
            Loaded += Oposicion_Loaded;
        }

        private void Oposicion_Loaded(object sender, RoutedEventArgs e)
        {
            // Selects the first loan type so the combo never starts with no selection.
            cmbTipoPrestamo.SelectedIndex = 0;
        }

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // The check appends the typed characters to the end of the current text, whatever the
            // caret position or selection.
            string inputText = (sender as TextBox).Text + e.Text;
            // Setting Handled rejects the keystroke. For example, with "12.5" in the box a typed
            // "." gives "12.5.", which fails the pattern, while "3" gives "12.53" and passes.
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(inputText, @"^\d*\.?\d*$");
        }

        private void btnBuscarCliente_Click(object sender, RoutedEventArgs e)
        {
            var view = new ConsultaDeClientes();
            // Owner keeps the search dialog above this window.
            view.Owner = this;
            if(view.ShowDialog().GetValueOrDefault())
            {
                Instance.Persona = view.Instance.PersonaSelected;
                txtmonto.Focus();
            }
        }
        /// <summary>
        /// Pastes of anything but text are cancelled. Text is accepted only if the box's text with
        /// the paste in place of the selection is digits with at most one dot.
        /// </summary>
        private void TextBox_Pegado(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var caja = (TextBox)sender;
                // Builds the text as it would look after the paste. For example, "1299" with
                // SelectionStart 2 and SelectionLength 2, pasting "50", gives "1250".
                string text = caja.Text.Remove(caja.SelectionStart, caja.SelectionLength)
                    .Insert(caja.SelectionStart, (string)e.DataObject.GetData(typeof(string)));
                if (!System.Text.RegularExpressions.Regex.IsMatch(text, @"^[0-9]*\.?[0-9]*$"))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void btnGenerar_Click(object sender, RoutedEventArgs e)
		{
            GenerarReporte();
		}

		private void btnCancelar_Click(object sender, RoutedEventArgs e)
		{

		}

		#region Reportes
		public void GenerarReporte()
        {
            string reporteSeleccionar = string.Empty;
            string cooperativa = string.Empty;
            string direccion = string.Empty;
            // The report path, entity name and address stay string.Empty unless Indice is 1, 2 or
            // 3. All three branches use the same .repx file and differ only in the text.
            if (Instance.EntidadSelected.Indice == 1)
            {
                reporteSeleccionar = $@".\Reportes\OposicionReport.repx";
                cooperativa = $@"LA ENTIDAD FINANCIERA EJEMPLO UNO (EFEU)";
                direccion = $@"a la calle primera, No.______, del sector centro, de esta ciudad de Villa Ejemplo";
            }
            else if(Instance.EntidadSelected.Indice == 2)
            {
				reporteSeleccionar = $@".\Reportes\OposicionReport.repx";
				cooperativa = $@"LA ENTIDAD FINANCIERA EJEMPLO DOS INC";
				direccion = $@"a la calle segunda, plaza ejemplo, No.______, del sector norte, de esta ciudad  de Villa Ejemplo";
			}
			else if (Instance.EntidadSelected.Indice == 3)
			{
				reporteSeleccionar = $@".\Reportes\OposicionReport.repx";
				cooperativa = $@"LA ENTIDAD FINANCIERA EJEMPLO TRES INC. (EFET)";
				direccion = $@"a la calle ______________, número _________, del sector ___________________, de esta ciudad de Villa Ejemplo, municipio de Villa Ejemplo";
			}

			var settings = new ImpresionReporte.SettingsReport
            {
                ReportPath = reporteSeleccionar,
                Window = this,
            };

            // TryParse uses the current culture. The amount is checked only after the report path
            // has been chosen, and an empty or non-numeric box stops generation with this
            // ExceptionOdin.
            if (!decimal.TryParse(txtmonto.Text, out decimal monto))
                throw new ExceptionOdin("Debe de digitar el monto.");

            // Cedula is split 3-7-1 from its first 11 characters, so "00112345671" becomes
            // "001-1234567-1"; a shorter value makes Substring throw. Every gendered word depends
            // on an exact match with "MASCULINO", and any other Sexo value gets the feminine form.
            // The year is sent both in words through Convertir and as a number. MontoEnNumeros
            // uses N2, so 1500 becomes "1,500.00" under an en-US culture.
            var parameters = new List<DevExpress.XtraReports.Parameters.Parameter>
            {
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "NombreCliente", Value = Instance.Persona.NombreCompleto },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "Cedula", Value = $"{Instance.Persona.Cedula.Substring(0,3)}-{Instance.Persona.Cedula.Substring(3,7)}-{Instance.Persona.Cedula.Substring(10,1)}" },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "Portador", Value = Instance.Persona.Sexo == "MASCULINO" ? "portador" : "portadora" },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "Ocupacion", Value = Instance.Persona.POcupacion.NombreOcupacion.ToLower() },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "EstadoCivil", Value = Instance.Persona.EstadoCivil.ToLower() },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "Nacionalidad", Value = Instance.Persona.Sexo == "MASCULINO" ? "dominicano" : "dominicana" },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "Sexo", Value = Instance.Persona.Sexo == "MASCULINO" ? "EL SR." : "LA SRA." },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "DirCooperativa", Value = direccion },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "SDeudor", Value = Instance.Persona.Sexo == "MASCULINO" ? "DEUDOR" : "DEUDORA" },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "FechaPrestamo", Value = txtFechaPrestamo.Text },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "AnoLetras", Value = Odin.Core.Metodos.MetodosGenerales.Convertir(DateTime.Now.Year) },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "AnoNumero", Value = DateTime.Now.Year },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "CooperativaDesc", Value = cooperativa },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "MontoEnLetras", Value = Odin.Core.Metodos.MetodosGenerales.Convertir(monto) },
                new DevExpress.XtraReports.Parameters.Parameter() { Name = "MontoEnNumeros", Value = monto.ToString("N2") }
            };

            ImpresionReporte.MostrarReporte(settings, 1, parameters);
        }
        #endregion
    }
}
