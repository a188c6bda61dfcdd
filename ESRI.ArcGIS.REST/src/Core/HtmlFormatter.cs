/*
 * Renders REST responses as HTML pages. WriteResponse first has the subclass write its body into a
 * buffer, then reads Header and Title, so the body can affect them or add errors. It then writes
 * the page head, breadcrumbs, heading, each error and the buffered body directly to the handler.
 * Every helper goes through Write, which appends to the buffer while the body is being built and
 * writes to the handler otherwise, so the same helpers serve both stages. The other helpers turn
 * form rows, service properties and geometries into HTML fragments, formatting numbers in the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;

    /// <summary>
    /// Base of the HTML pages: title, breadcrumbs, header, the errors, the body (left out when there
    /// are errors unless <see cref="emptyBodyIfErrors"/> is false) and the help link. A
    /// <see cref="RestException"/>, set or thrown by the body, gives a page with its message and status.
    /// </summary>
    internal abstract class HtmlFormatter : ResponseFormatter
    {
        /// <summary>Whether the body is left out when there are errors.</summary>
        protected bool emptyBodyIfErrors = true;

        /// <summary>
        /// Not null only while WriteResponse builds the body; during that time output is held here
        /// so that errors found while writing can still be printed above it.
        /// </summary>
        private StringBuilder body;

        protected HtmlFormatter(RequestHandler handler)
            : base(handler)
        {
        }

        /// <summary>The page title.</summary>
        protected virtual string Title
        {
            // By default the title is the same text as the heading.
            get { return Header; }
        }

        /// <summary>The heading of the page.</summary>
        protected virtual string Header
        {
            // HTML-encoded here because the heading is written into the page without further
            // encoding.
            get { return HttpUtility.HtmlEncode(Handler.RawRestUri); }
        }

        /// <summary>Writes the body of the page.</summary>
        protected abstract void WriteBody();

        /// <summary>Writes links to each level above the page.</summary>
        protected virtual void WriteBreadcrumbs()
        {
            BreadcrumbWriter.Write(Handler);
        }

        protected override void WriteResponse()
        {
            // The content type is set before any output is written.
            Handler.Context.Response.ContentType = "text/html; charset=utf-8";
            string header, title;
            // From here until the body is finished, Write appends to this buffer.
            body = new StringBuilder();
            try
            {
                // An exception set earlier goes through the same catch as one thrown by WriteBody.
                if (RestException != null)
                    throw RestException;
                // With emptyBodyIfErrors and errors already present, WriteBody is not called at
                // all.
                if (Errors.Count == 0 || !emptyBodyIfErrors)
                    WriteBody();
                // Read after WriteBody so that values computed by the body are used; a
                // RestException thrown here also produces the error page.
                header = Header;
                title = Title;
            }
            catch (RestException e)
            {
                // The status comes from the exception; TrySkipIisCustomErrors keeps IIS from
                // replacing this page with its own error page for that status.
                Handler.Context.Response.StatusCode = (int)e.HttpStatusCode;
                Handler.Context.Response.TrySkipIisCustomErrors = true;
                // Anything the body wrote before failing is discarded; the message becomes the
                // first error, and the heading and title become the localized error text.
                body = null;
                Errors.Insert(0, e.Message);
                header = title = GetString("Rest_Error");
            }
            // Errors added while the body ran also drop it when emptyBodyIfErrors is set, so a
            // body that wrote partly and then added an error is not shown.
            string content = body == null || (emptyBodyIfErrors && Errors.Count > 0) ? "" : body.ToString();
            // After this, Write goes straight to the handler, so the head, breadcrumbs, heading
            // and errors come before the buffered content.
            body = null;
            Write(string.Format("<html><head><title>{0}</title></head><body>\n", title));
            WriteBreadcrumbs();
            WriteLine(string.Format("<h2>{0}</h2>", header));
            // Error texts are HTML-encoded; the body is written as its writers produced it.
            foreach (string error in Errors)
                WriteLine(string.Format("<div class=\"error\" style=\"color:#ff6666\">{0}</div>", HttpUtility.HtmlEncode(error)));
            Write(content);
            // The help page URL is written into the href as given.
            if (!string.IsNullOrEmpty(Handler.HelpPage))
                WriteLine(string.Format("<br/><a href=\"{0}\" target=\"_blank\">{1}</a>", Handler.HelpPage, GetString("Rest_Help")));
            WriteLine("</body></html>");
        }

        #region Output

        /// <summary>
        /// Writes to the body buffer while WriteResponse is building it, and to the handler the
        /// rest of the time.
        /// </summary>
        protected internal void Write(string text)
        {
            if (body != null)
                body.Append(text);
            else
                Handler.Write(text);
        }

        protected internal void WriteLine(string text)
        {
            Write(text + "\n");
        }

        protected void WriteBreakingLine()
        {
            WriteLine("<br/>");
        }

        protected void WriteBreakingLine(string text)
        {
            WriteLine(text + "<br/>");
        }

        /// <summary>Writes "label: value" with a localized label, on its own line.</summary>
        protected void WritePropertyLoc(string key, string value)
        {
            // The value is written as given, so it must already be HTML.
            WriteBreakingLine(string.Format("<b>{0}:</b> {1}", GetString(key), value));
        }

        /// <summary>Writes "label: value" as a list item.</summary>
        protected void WritePropertyNoBr(string label, string value)
        {
            // Neither the label nor the value is encoded here.
            WriteLine(string.Format("<li><b>{0}:</b> {1}</li>", label, value));
        }

        /// <summary>Writes a localized label.</summary>
        protected void WriteLabelLoc(string key)
        {
            Write(string.Format("<b>{0}:</b> ", GetString(key)));
        }

        #endregion

        #region Forms

        /// <summary>Writes a form row with a text input.</summary>
        protected void WriteTextInput(string key, string name, string value, string size)
        {
            // Only the value is escaped, because it goes inside an attribute; the label, name and
            // size are written as given.
            WriteLine(string.Format("<tr><td>{0}:</td><td><input type=\"text\" name=\"{1}\" value=\"{2}\" size=\"{3}\" /></td></tr>",
                GetString(key), name, RestUtils.EscapeFormat(value), size));
        }

        /// <summary>Writes a form row with true/false radio buttons.</summary>
        protected void WriteYesNoRadio(string key, string name, bool value)
        {
            // Both buttons share the name, and exactly one is marked checked depending on value,
            // so the form submits either "true" or "false".
            WriteLine(string.Format("<tr><td>{0}:</td><td><input type=\"radio\" name=\"{1}\" value=\"true\"{2} /> True &nbsp;<input type=\"radio\" name=\"{1}\" value=\"false\"{3} /> False</td></tr>",
                GetString(key), name, value ? " checked=\"true\"" : "", value ? "" : " checked=\"true\""));
        }

        /// <summary>Writes a form row to choose the format: HTML, JSON and, when asked, AMF.</summary>
        protected void WriteFormatComboBox(string format, bool includeAmf)
        {
            WriteLine(string.Format("<tr><td>{0}</td><td><select name=\"f\">", GetString("Rest_FormatLabel")));
            // The JSON option submits "pjson" but is selected when format is "json"; for a format
            // that matches no option, the browser selects the first option, HTML.
            WriteLine(string.Format("<option value=\"html\"{0}>{1}</option>", format == "html" ? " selected=\"true\"" : "", GetString("Rest_HTML")));
            WriteLine(string.Format("<option value=\"pjson\"{0}>{1}</option>", format == "json" ? " selected=\"true\"" : "", GetString("Rest_JSON")));
            if (includeAmf)
                WriteLine(string.Format("<option value=\"amf\"{0}>AMF</option>", format == "amf" ? " selected=\"true\"" : ""));
            WriteLine("</select></td></tr>");
        }

        /// <summary>Writes links to the operations (First: path and query below the page, Second: label).</summary>
        protected void WriteSupportedOperations(List<System.Web.UI.Pair> operations)
        {
            Write(string.Format("<b>{0}:</b> ", GetString("Rest_SupportedOperationsLabel")));
            foreach (System.Web.UI.Pair operation in operations)
                Write(string.Format("&nbsp;&nbsp;<a href=\"{0}/{1}/{2}\">{3}</a>", Handler.ServicesPath, Handler.RawRestUriEncoded, operation.First, operation.Second));
            WriteBreakingLine();
        }

        #endregion

        #region Service properties

        protected void WriteExtentPropertyLoc(string key, EnvelopeN extent)
        {
            WriteLabelLoc(key);
            WriteEnvelope(extent, true);
        }

        protected void WriteTimeInfoPropertyLoc(string key, TimeExtent timeExtent)
        {
            // The "u" format writes each time in universal sortable form ending in Z, without
            // converting the time to UTC.
            WritePropertyLoc(key, string.Format("{0:u} - {1:u}", timeExtent.StartTime, timeExtent.EndTime));
        }

        protected void WriteArrayPropertyLoc(string key, double[] values)
        {
            // A null array prints an empty value; numbers use the invariant culture, so {1.5, 2}
            // gives "1.5, 2" whatever the server's culture.
            WritePropertyLoc(key, values == null ? "" : string.Join(", ", values.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray()));
        }

        protected void WriteFieldsPropertyLoc(string key, Fields fields)
        {
            WriteLabelLoc(key);
            WriteLine("<ul>");
            // Null fields or a null array give an empty list instead of failing.
            if (fields != null && fields.FieldArray != null)
            {
                foreach (Field field in fields.FieldArray)
                    WriteLine(string.Format("<li>{0} <i>(Type: {1}, Alias: {2})</i></li>", field.Name, field.Type, field.AliasName));
            }
            WriteLine("</ul>");
        }

        /// <summary>Writes a geoprocessing value as a list item: its text, or its JSON for records and features.</summary>
        protected void WriteGPValueProperty(string label, object value)
        {
            // Strings and primitive values print as invariant text (2.5 as "2.5", true as "True");
            // any other value, such as a record or feature, is serialized to JSON. Either result
            // is HTML-escaped.
            WritePropertyNoBr(label, value == null ? "" : RestUtils.EscapeFormat(value is string || value.GetType().IsPrimitive
                ? Convert.ToString(value, CultureInfo.InvariantCulture) : new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(value)));
        }

        #endregion

        #region Images and geometry

        /// <summary>Shows an image beside the text of its properties.</summary>
        protected void DisplayImage(ImageResult image, string format, int width, int height, string properties)
        {
            // The URL, format and properties are written as given, so properties must already be
            // HTML.
            WriteLine(string.Format("<table><tr valign=\"top\"><td><img src=\"{0}\" width=\"{1}\" height=\"{2}\" alt=\"{3}\" /></td><td>{4}</td></tr></table>",
                image.ImageURL, width, height, format, properties));
        }

        /// <summary>The text of a coordinate system: its well-known ID.</summary>
        protected string SpatialReferenceToString(SpatialReference sr)
        {
            // Only the WKID is shown; a null reference gives an empty string.
            return sr == null ? "" : sr.WKID.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Writes an envelope's bounds, with its coordinate system when asked.</summary>
        protected void WriteEnvelope(EnvelopeN envelope, bool withSpatialReference)
        {
            WriteLine("<ul>");
            // The invariant culture keeps the decimal point as "." on any server culture.
            WriteLine(string.Format(CultureInfo.InvariantCulture, "XMin: {0}<br/>YMin: {1}<br/>XMax: {2}<br/>YMax: {3}<br/>",
                envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax));
            // The spatial reference line appears only when it is asked for and present;
            // WriteGeometry always passes false.
            if (withSpatialReference && envelope.SpatialReference != null)
                WriteLine(string.Format("Spatial Reference: {0}<br/>", SpatialReferenceToString(envelope.SpatialReference)));
            WriteLine("</ul>");
        }

        /// <summary>Writes a geometry's coordinates.</summary>
        protected void WriteGeometry(Geometry geometry)
        {
            // A null geometry or a geometry of any other type writes nothing.
            if (geometry is PolylineN)
                WritePolyline((PolylineN)geometry);
            else if (geometry is PolygonN)
                WritePolygon((PolygonN)geometry);
            else if (geometry is EnvelopeN)
                WriteEnvelope((EnvelopeN)geometry, false);
            else if (geometry is PointN)
                WriteBreakingLine(Coordinates(new Point[] { (PointN)geometry }));
            else if (geometry is MultipointN)
                WriteBreakingLine(Coordinates(((MultipointN)geometry).PointArray));
        }

        protected void WritePolyline(PolylineN polyline)
        {
            // One list item per path, e.g. two paths give "2 path(s)" followed by two items.
            WriteLine(string.Format("<b>Polyline:</b> {0} path(s)<ul>", polyline.PathArray.Length));
            foreach (Path path in polyline.PathArray)
                WriteLine(string.Format("<li>{0}</li>", Coordinates(path.PointArray)));
            WriteLine("</ul>");
        }

        protected void WritePolygon(PolygonN polygon)
        {
            WriteLine(string.Format("<b>Polygon:</b> {0} ring(s)<ul>", polygon.RingArray.Length));
            foreach (Ring ring in polygon.RingArray)
                WriteLine(string.Format("<li>{0}</li>", Coordinates(ring.PointArray)));
            WriteLine("</ul>");
        }

        private static string Coordinates(Point[] points)
        {
            // Cast throws InvalidCastException for any point that is not a PointN; the output
            // looks like "[1, 2], [3.5, 4]".
            return string.Join(", ", points.Cast<PointN>().Select(p => string.Format(CultureInfo.InvariantCulture, "[{0}, {1}]", p.X, p.Y)).ToArray());
        }

        #endregion
    }
}
