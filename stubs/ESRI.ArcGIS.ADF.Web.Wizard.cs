// Stand-in for the vendor web framework's image data (ESRI.ArcGIS.ADF.Web): an image file's bytes
// kept in the session under a key and served to the browser by MimeDataHandler, which Web.config
// maps to MimeData.ashx in every folder.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.SessionState;

namespace ESRI.ArcGIS.ADF.Web
{
    public partial class MimeData
    {
        /// <summary>
        /// The bytes of an image file, in the file's own format.
        /// </summary>
        public MimeData(string filePath)
        {
            Bytes = File.ReadAllBytes(filePath);
            using (Image image = Image.FromStream(new MemoryStream(Bytes)))
                Format = image.RawFormat;
        }

        /// <summary>
        /// The media type of the image's format.
        /// </summary>
        public string MimeType
        {
            get
            {
                foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
                {
                    if (codec.FormatID == Format.Guid)
                        return codec.MimeType;
                }
                return "application/octet-stream";
            }
        }

        /// <summary>
        /// Keeps the image in the session under the key.
        /// </summary>
        public void StoreMimeInSession(string key)
        {
            HttpContext.Current.Session[key] = this;
        }

        /// <summary>
        /// The URL, relative to the page's folder, at which the image kept under the key is served.
        /// </summary>
        public static string GetMimeUrl(string key, int cacheTimeLimit, bool removeAfterUse, bool cacheOnClient)
        {
            return "MimeData.ashx?key=" + HttpUtility.UrlEncode(key);
        }
    }

    /// <summary>
    /// Serves an image kept in the session by MimeData.StoreMimeInSession.
    /// </summary>
    public class MimeDataHandler : IHttpHandler, IReadOnlySessionState
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            MimeData data = context.Session[context.Request.QueryString["key"] ?? string.Empty] as MimeData;
            if (data == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = data.MimeType;
            context.Response.BinaryWrite(data.Bytes);
        }
    }
}
