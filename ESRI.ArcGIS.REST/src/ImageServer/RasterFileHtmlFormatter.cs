/*
 * Sends a raster file to the client instead of rendering an HTML page. When there are no errors
 * and the handler has a file URL, it downloads that URL and copies the bytes straight into the
 * response stream as an attachment. The response headers are not set here; they are placed in
 * Context.Items under "rest_headers". WriteBody and WriteBreadcrumbs are empty, so no HTML is
 * produced. Any error recorded before or during the download ends in a 400 RestException that
 * carries the first message and the full list.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using System;
using System.Collections;
using System.Linq;
using System.Net;

namespace ESRI.ArcGIS.REST.ImageServer
{
    internal class RasterFileHtmlFormatter : HtmlFormatter
    {
        private RasterFileRequestHandler handler;

        public RasterFileHtmlFormatter(RasterFileRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            this.emptyBodyIfErrors = false;
        }

        protected override void WriteResponse()
        {
            System.IO.Stream fileStream = null;
            if (Errors.Count == 0 && handler.FileURL != null)
            {
                try
                {
                    HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(handler.FileURL);
                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                    fileStream = res.GetResponseStream();

                    // Falls back to a generic binary type when the remote response gives none. The
                    // file name is the URL text after the last slash, so ".../out/img1.tif" gives
                    // "img1.tif".
                    string contentType = res.ContentType == null ? "application/octet-stream" : res.ContentType;
                    string filename = handler.FileURL.Substring(handler.FileURL.LastIndexOf('/') + 1);
                    string contentDisposition = "attachment; filename=\"" + filename + "\"; ";

                    Hashtable headers = new Hashtable();
                    headers.Add("Content-Type", contentType);
                    headers.Add("Content-Disposition", contentDisposition);
                    // Lets clients cache the file for one day (86400 seconds).
                    headers.Add("Cache-Control", "max-age=86400");

                    handler.Context.Items["rest_headers"] = headers;

                    byte[] buffer = new byte[1024];
                    int bytesRead = 0;
                    // Copies the file in 1024-byte chunks until Read returns 0.
                    while ((bytesRead = fileStream.Read(buffer, 0, 1024)) > 0)
                    {
                        handler.Context.Response.OutputStream.Write(buffer, 0, bytesRead);
                    }

                    handler.Context.Response.OutputStream.Flush();
                    handler.Context.Response.OutputStream.Close();

                }
                catch (MatchingETagException e)
                {
                    // Rethrown so that an ETag match is not turned into a download failure by the
                    // general catch below.
                    throw e;
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged; the client gets a fixed message.
                    Logger.Append(ex.StackTrace, LogPriority.ERROR);
                    Errors.Add("Failed to download the file");

                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }
            // Errors go to the client as those of other jobs: status and message in the asked format.
            if (Errors.Count > 0)
                throw new RestException(Errors[0], Errors, HttpStatusCode.BadRequest);
        }


        protected override void WriteBody()
        {
        }

        protected override void WriteBreadcrumbs()
        {
        }
    }
}
