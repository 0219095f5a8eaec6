/*
 * A report class whose bands, labels, pIdCliente parameter and SQL data source are bound from an
 * embedded layout resource.
 */
using DevExpress.DataAccess.Sql;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace SybeNix
{
    public class PruebaReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private XRLabel label5;
        private XRLabel label4;
        private XRLabel label3;
        private XRLabel label2;
        private XRLabel label1;
        private Parameter pIdCliente;
        private SqlDataSource sqlDataSource1;

        public PruebaReport()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Fields are looked up by name in the embedded SybeNix.PruebaReport.repx layout, so
        /// renaming a control there needs the same change here.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "SybeNix.PruebaReport.repx");
            Detail = initializer.GetControl<DetailBand>("Detail");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            label5 = initializer.GetControl<XRLabel>("label5");
            label4 = initializer.GetControl<XRLabel>("label4");
            label3 = initializer.GetControl<XRLabel>("label3");
            label2 = initializer.GetControl<XRLabel>("label2");
            label1 = initializer.GetControl<XRLabel>("label1");
            pIdCliente = initializer.GetParameter("pIdCliente");
            sqlDataSource1 = initializer.GetDataSource<SqlDataSource>("sqlDataSource1");
        }

    }
}
