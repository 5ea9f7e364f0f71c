/*
 * Streams an image file to the response from a temp folder named after the current site's host
 * name and port, using the dynamicimage query value as the file name.
 */
using System;
using CustomCRWP;
using Microsoft.SharePoint.WebControls;

public class CrystalImageHandler : System.Web.UI.Page
{
    protected void Page_Load(object sender, System.EventArgs e)
    {
        string dynamicimage = Request.QueryString["dynamicimage"];
        // Without a dynamicimage parameter, no file is sent.
        if (dynamicimage != null)
        {
            Microsoft.SharePoint.SPWeb objweb = SPControl.GetContextWeb(Context);
            string hostname = objweb.Site.HostName;
            string portid = Convert.ToString(objweb.Site.Port);
            // GetFileName keeps only the last path segment, so "a\b.png" becomes "b.png" and the
            // file must sit directly in that folder.
            Response.TransmitFile("C:\\WINDOWS\\Temp\\cr_tmp_image__" + hostname + portid + "\\" + System.IO.Path.GetFileName(dynamicimage));
        }
    }
}
