/*
 * Builds DevExpress reports from saved layout files, fills in their data and company-detail
 * parameters, and then previews them, exports them to PDF or only generates their pages.
 * MostrarReporte loads the layout into the static xtraReport, and AsignarValoresParametros then
 * fills that same static report, so calls must run in that order and never overlap.
 * MostrarMultiplesReportes renders each report through MostrarReporte and merges the pages into
 * one document.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace SybeNix
{
    public class ImpresionReporte
    {
        /// <summary>
        /// Shared by all methods; MostrarReporte replaces it on each call, and
        /// AsignarValoresParametros writes to whatever report it currently holds.
        /// </summary>
        public static XtraReport xtraReport = new XtraReport();

        /// <summary>
        /// Holds the settings of the last MostrarReporte call, which MostrarMultiplesReportes uses
        /// for its window and output path.
        /// </summary>
        public static SettingsReport settings = new SettingsReport();

        public class SettingsReport
        {
            public bool ImpresionDirecta { get; set; }
            public Window Window { get; set; }
            public object DataSource { get; set; }
            public object DataSourceSubReport { get; set; }
            public string Name { get; set; }
            public string ReportPath { get; set; }
            public int Copias { get; set; }
            /// <summary>
            /// Evaluated each time a SettingsReport is created, so creating one also creates the
            /// Desktop Reporte folder if it is missing.
            /// </summary>
            public string PdfPath { get; set; } = GetReportsFolderPath();

        }

        private class ParametrosGenerales
        {
            public string NombreEmpresa { get; set; } = string.Empty;
            public string TelefonoEmpresa { get; set; } = string.Empty;
            public string RNCEmpresa { get; set; } = string.Empty;
            public string DireccionEmpresa { get; set; } = string.Empty;
            public string EmailEmpresa { get; set; } = string.Empty;
        }

        /// <summary>
        /// tipo 1 opens a ribbon print preview owned by settings.Window, tipo 2 writes a PDF, and
        /// any other value only builds the document pages for later use.
        /// </summary>
        public static XtraReport MostrarReporte(SettingsReport _settings, int tipo,List<Parameter> parametroLista = null)
        {

            xtraReport = new XtraReport();
            settings = _settings;
            xtraReport.LoadLayout(settings.ReportPath);

            xtraReport.DataSource = settings.DataSource;
            xtraReport.Name = settings.Name;
            xtraReport.DisplayName = settings.Name;

            AsignarValoresParametros(parametroLista);
            // The parameters are already filled, so the report is told not to prompt the user for
            // them.
            xtraReport.RequestParameters = false;
            // Searches nested controls for a subreport named subreport1; data is attached to it
            // only when both the control and DataSourceSubReport exist.
            var subreporte = xtraReport.FindControl("subreport1", true) as XRSubreport;
            if (settings.DataSourceSubReport != null && subreporte != null)
            {
                XtraReport reportSub = new XtraReport
                {
                    DataSource = settings.DataSourceSubReport
                };
                subreporte.ReportSource = reportSub;
            }

            if (tipo == 1)
            {
                try
                {
                    PrintHelper.ShowRibbonPrintPreview(settings.Window, xtraReport);
                }
                catch (System.Exception)
                {
                    throw;
                }
            }
            else if (tipo == 2)
            {
                PdfExportOptions pdfOptions = xtraReport.ExportOptions.Pdf;
                
                xtraReport.ExportToPdf(settings.PdfPath + settings.Name + ".pdf ", pdfOptions);
                // After the export the static field is replaced, so the caller receives a fresh
                // empty report instead of the exported one.
                xtraReport = new XtraReport();
            }
            else
            {
                xtraReport.CreateDocument();
            }

            return xtraReport;

        }
        public static void MostrarMultiplesReportes(List<SettingsReport> listaSettings,int tipo)
        {
            List<XtraReport> listaXtraReport = new List<XtraReport>();
            // Each report is rendered with tipo 0 so that its pages exist before merging; this
            // also leaves the static settings set to the last list item.
            foreach (SettingsReport settings in listaSettings)
            {
                listaXtraReport.Add(MostrarReporte(settings,0));
            }
            // An empty list throws here. With three settings, the pages of the second and third
            // reports are appended to the first.
            xtraReport = listaXtraReport[0];
            for (int i = 1; i < listaXtraReport.Count; i++)
            {
                xtraReport.ModifyDocument(x => {
                    x.AddPages(listaXtraReport[i].Pages);
                });
            }
            if (tipo == 1)
            {
                PrintHelper.ShowRibbonPrintPreview(settings.Window, xtraReport);
            }
            else if (tipo == 2)
            {
                PdfExportOptions pdfOptions = xtraReport.ExportOptions.Pdf;
                xtraReport.ExportToPdf(settings.PdfPath + settings.Name + ".pdf ", pdfOptions);
                xtraReport = new XtraReport();
            }

        }
        /// <summary>
        /// Appends the caller's parameters to the static report, then fills every parameter whose
        /// name matches a company field; other parameters keep their values.
        /// </summary>
        public static void AsignarValoresParametros(List<Parameter> parametroLista = null)
        {
            ParametrosGenerales datos = new ParametrosGenerales
            {
                DireccionEmpresa = "Calle Ejemplo No. 1",
                NombreEmpresa = "EMPRESA DEMO",
                TelefonoEmpresa = "000-000-0000",
                RNCEmpresa = "00000000",
                EmailEmpresa = "contacto@empresa.example",
            };
            if (parametroLista != null)
            {
                foreach (var item in parametroLista)
                {
                    xtraReport.Parameters.Add(item);
                }
            }
            foreach (Parameter parameter in xtraReport.Parameters)
            {
                switch (parameter.Name)
                {
                    case "DireccionEmpresa":
                        parameter.Value = datos.DireccionEmpresa;
                        break;
                    case "NombreEmpresa":
                        parameter.Value = datos.NombreEmpresa;
                        break;
                    case "TelefonoEmpresa":
                        parameter.Value = datos.TelefonoEmpresa;
                        break;
                    case "RNCEmpresa":
                        parameter.Value = datos.RNCEmpresa;
                        break;
                    case "EmailEmpresa":
                        parameter.Value = datos.EmailEmpresa;
                        break;
                }
            }
        }
        public static string GetReportsFolderPath()
        {
            // The trailing backslash lets callers append a file name directly, as PdfPath + Name
            // does.
            string reportsPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), @"Reporte\");

            if (!System.IO.Directory.Exists(reportsPath))
            {
                System.IO.Directory.CreateDirectory(reportsPath);
            }

            return reportsPath;
        }
    }
}
