// Stand-in for the vendor web framework's image data (ESRI.ArcGIS.ADF.Web): an image file's bytes
// kept in the session under a key, which MimeDataHandler (mapped to MimeData.ashx in every folder
// by Web.config) serves to the browser.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;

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
            MimeType = "application/octet-stream";
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
            {
                if (codec.FormatID == Format.Guid)
                    MimeType = codec.MimeType;
            }
        }

        /// <summary>
        /// Keeps the image in the session under the key.
        /// </summary>
        public void StoreMimeInSession(string key)
        {
            HttpContext.Current.Session[key] = this;
        }
    }
}
