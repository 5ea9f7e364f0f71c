// Stand-in for the Crystal Reports runtime, a report engine and renderer that can't be had here:
// the document holds the loaded report file's bytes until it is closed, and the viewer shows a
// plain placeholder for it. No report is rendered.
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : System.ComponentModel.Component
    {
        internal byte[] Content = new byte[0];

        public void Load(string filename)
        {
            Content = File.ReadAllBytes(filename);
        }

        public void Close()
        {
            Content = new byte[0];
        }
    }
}

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        public object ReportSource { get; set; }
        public bool ReuseParameterValuesOnRefresh { get; set; }
        public bool HasRefreshButton { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ReportDocument report = ReportSource as ReportDocument;
            writer.WriteEncodedText("Report of " + (report == null ? 0 : report.Content.Length) + " bytes");
            if (HasRefreshButton)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, "Refresh");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
        }
    }
}
