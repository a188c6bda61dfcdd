using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Windows.Forms;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Core;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout
{
    /// <summary>
    /// A class for ADF utility methods.
    /// </summary>
    internal class Utility: ESRI.ArcGIS.ADF.Web.UI.WebControls.Utility
    {
        /// <summary>
        /// Gets the temporary filename.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        internal static string GetTempFileName(String folder, String extension)
        {
            // Path.GetRandomFileName gives an 8.3-style random name that includes a dot, and it
            // does not create a file.
            string randFilename = Path.GetRandomFileName();       
        
            // The dot is replaced so the caller's extension is the only one. For example,
            // "name.abc" becomes "name_abc", and adding ".png" gives "name_abc.png".
            randFilename = randFilename.Replace(".","_");
            randFilename = Path.Combine(folder, randFilename);
            // The extension is appended as given, so it must include its own leading dot.
            randFilename += extension;
            return randFilename;
        }

        /// <summary>
        /// Provides a server-based mechanism to get the actual file name
        /// </summary>
        /// <param name="virtualPath">The virtual path.</param>
        /// <returns></returns>
        internal static string MapPath(string virtualPath)
        {
            // Stays null when there is no current HTTP context, for example on a background thread
            // or at design time.
            string realPath = null;
            try
            {
                if (HttpContext.Current != null &&
                    HttpContext.Current.Server != null)
                {
                    realPath = HttpContext.Current.Server.MapPath(virtualPath);
                }
            }
            catch { }
            return realPath;
        }
        private static Hashtable m_mapList = new Hashtable(3);
    }
}
