using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Web;

namespace CustomCRWP
{
    [Guid("beaaf3b3-b1cd-4862-bd13-54a49e4407d4")]
    public class CustomCrystalReportWP : System.Web.UI.WebControls.WebParts.WebPart
    {
        string strReportName = "";
        ReportSourcePart edPart = new ReportSourcePart();

        /// <summary>
        /// Shared scope means one report choice is stored for every user of the page, not per user.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        public string ReportSource
        {
            get { return strReportName; }
            set { strReportName = value; }
        }

        /// <summary>
        /// Create all your controls here for rendering.
        /// Try to avoid using the RenderWebPart() method.
        /// </summary>
        protected override void CreateChildControls()
        {
            CrystalReportViewer rptViewer = new CrystalReportViewer();
            ReportDocument rptReport=new ReportDocument();
            this.Unload += delegate { rptReport.Close(); rptReport.Dispose(); };

            this.SetPersonalizationDirty();
            base.CreateChildControls();

            //added for personalization, so that once a report is selected, this web part doesn't
            //get blank again.
            if (strReportName.Length > 0)
            {
                SPWeb web = SPControl.GetContextWeb(this.Context);
                SPFolder folder = web.GetFolder("Crystal Reports rpt Files");

                if (folder.Exists)
                {
                    SPFileCollection filecol = folder.Files;
                    // A renamed or removed file leaves the web part blank instead of failing the page.
                    bool found = false;
                    foreach (SPFile f in filecol)
                        found |= string.Compare(f.Name, strReportName, true) == 0;
                    if (!found)
                        return;
                    SPFile file = filecol[strReportName];
                    byte[] bin = file.OpenBinary();

                    //rpt files need .rpt extensions while they are getting loaded.
                    DirectoryInfo di = new DirectoryInfo(Context.Server.MapPath("~/temp"));
                    if (!di.Exists)
                        di.Create();

                    // Each render writes its own file, so two web parts or requests rendering at
                    // once don't share one temp file.
                    string tempFile = Path.Combine(di.FullName, Guid.NewGuid() + ".rpt");
                    if(File.Exists(tempFile))
                        File.Delete(tempFile);

                    BinaryWriter bw = new BinaryWriter(File.Open(tempFile, FileMode.Create));
                    bw.Write(bin);
                    bw.Close();
                    
                    // Load happens before the file is deleted below; the viewer must get its
                    // source from the loaded document, not the file path.
                    rptReport.Load(tempFile);
                    rptViewer.ReportSource = rptReport;

                    //must add, or other users' sessions may lead to a crash
                    rptViewer.ReuseParameterValuesOnRefresh = false;

                    // Refresh reruns the report against its data source instead of keeping the
                    // first rendering.
                    rptViewer.HasRefreshButton = true;

                    Controls.Add(rptViewer);

                    // The report is already held in memory by the document, so the temp copy is
                    // only needed for the load call.
                    File.Delete(tempFile);
                }         
            }
        }
        public override EditorPartCollection CreateEditorParts()
        {
            ArrayList editorArray = new ArrayList();

            // Suffixing the part's own ID keeps editor IDs distinct when several of these web
            // parts share a page.
            edPart.ID = this.ID + "RptSrcEditorPart";

            editorArray.Add(edPart);

            return new EditorPartCollection(editorArray);
        }

        //helper class for custom editor part.
        private class ReportSourcePart : EditorPart
        {
            DropDownList rptslist = new DropDownList();

            public override void SyncChanges()
            {
                CustomCrystalReportWP prt = (CustomCrystalReportWP)this.WebPartToEdit;
            }

            public override bool ApplyChanges()
            {
               CustomCrystalReportWP prt = (CustomCrystalReportWP)this.WebPartToEdit;
               // The dropdown holds file names, which is the key the render step uses to look the
               // file up in the folder.
               prt.strReportName = rptslist.SelectedValue;
               return true;
            }

            protected override void CreateChildControls()
            {
                this.Title = "Crystal Reports List";
                
                SPWeb web = SPControl.GetContextWeb(this.Context);
                SPFolder folder = web.GetFolder("Crystal Reports rpt Files");
                SPFileCollection filecol = folder.Files;

                foreach(SPFile file in filecol)
                {
                    rptslist.Items.Add(file.Name);
                }
                
                Controls.Add(rptslist);

                // Marked created before the base call so the base does not build the children a
                // second time.
                ChildControlsCreated = true;
                base.CreateChildControls();
            }

            
        }
    }


}
