// Stand-in for SharePoint, the host program that serves the web part and the image page; not
// SharePoint itself. The web of a request is the web application's root directory: its folders
// are the directories there, its files their files, and its site the request URL's host and port.
using System;
using System.Collections;
using System.IO;
using System.Web;

namespace Microsoft.SharePoint
{
    public class SPSite
    {
        public string HostName { get; internal set; }
        public int Port { get; internal set; }
    }

    public class SPWeb
    {
        internal string Root;

        public SPSite Site { get; internal set; }

        public SPFolder GetFolder(string name)
        {
            return new SPFolder(new DirectoryInfo(Path.Combine(Root, name)));
        }
    }

    public class SPFolder
    {
        readonly DirectoryInfo dir;

        internal SPFolder(DirectoryInfo dir) { this.dir = dir; }

        public bool Exists { get { return dir.Exists; } }

        public SPFileCollection Files { get { return new SPFileCollection(dir); } }
    }

    public class SPFileCollection : IEnumerable
    {
        readonly DirectoryInfo dir;

        internal SPFileCollection(DirectoryInfo dir) { this.dir = dir; }

        public SPFile this[string name]
        {
            get { return new SPFile(new FileInfo(Path.Combine(dir.FullName, name))); }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (FileInfo file in dir.GetFiles())
                yield return new SPFile(file);
        }
    }

    public class SPFile
    {
        readonly FileInfo file;

        internal SPFile(FileInfo file) { this.file = file; }

        public string Name { get { return file.Name; } }

        public byte[] OpenBinary() { return File.ReadAllBytes(file.FullName); }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class SPControl
    {
        public static SPWeb GetContextWeb(HttpContext context)
        {
            Uri url = context.Request.Url;
            SPWeb web = new SPWeb();
            web.Root = context.Request.PhysicalApplicationPath;
            web.Site = new SPSite { HostName = url.Host, Port = url.Port };
            return web;
        }
    }
}
