/*
 * Renders the HTML page for the reshape operation. The page holds a form that echoes the submitted
 * sr, target and reshaper values, with a format selector and a submit button. After the form, it
 * draws the handler's result, choosing a drawing method by the handler's GeometryType. The base
 * flag emptyBodyIfErrors is turned off in the constructor.
 */
using System;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;

    /// <summary>
    /// Formats result of the reshape operation as HTML.
    /// </summary>
    internal class ReshapeGeometryHtmlFormatter : GeometryServerHtmlFormatter
    {
        ReshapeGeometryRequestHandler handler;
        /// <summary>
        /// Creates new instance of the formatter.
        /// </summary>
        /// <param name="handler">Request handler.</param>
        public ReshapeGeometryHtmlFormatter(ReshapeGeometryRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            emptyBodyIfErrors = false;
        }

        /// <summary>
        /// Gets the html header.
        /// </summary>
        protected override string Header
        {
            get { return string.Format(GetString("Rest_ReshapeHeader"),
                handler.GeometryServiceName); }
        }

        /// <summary>
        /// Writes HTML body.
        /// </summary>
        protected override void WriteBody()
        {
            WriteLine(@"<form>");
            WriteLine("<table style=\"border:1px solid #000000;\">");

            WriteLine("<tr>");
            WriteLine(String.Format("<td>{0}</td>", GetString("Rest_SpatialRefLabel")));
            // The sr text is passed through RestUtils.EscapeFormat before it goes into the value
            // attribute. This lets the form keep the user's previous input.
            WriteLine(String.Format("<td><input type=\"text\" name=\"sr\" value=\"{0}\" /></td>",
                RestUtils.EscapeFormat(handler.SpatialReferenceString)));
            WriteLine("</tr>");

            // The target and reshaper text areas are prefilled with the raw strings the handler
            // kept, so invalid input reappears for editing.
            HtmlUtils.WriteTextArea(this, "Rest_TargetLabel", 
                "target", handler.TargetString, "10", "50");
            HtmlUtils.WriteTextArea(this, "Rest_ReshaperLabel",
                "reshaper", handler.ReshaperString, "10", "50");

            WriteLine("<tr>");
            WriteLine(String.Format("<td>{0}</td>", GetString("Rest_FormatLabel")));
            // The first option has no value attribute, so by HTML rules it submits its displayed
            // text as "f". The second option submits "pjson".
            WriteLine(String.Format("<td><select name=\"f\"><option>{0}</option> <option value=\"pjson\">{1}</option> </select></td>",
                GetString("Rest_HTML"), GetString("Rest_JSON")));
            WriteLine("</tr>");

            WriteLine(String.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr>",
                GetString("Rest_Reshape")));
            WriteLine("</table>");
            WriteLine("</form>");

            Geometry result = handler.Result;
            if (result != null)
            {
                // A null GeometryType is treated as an envelope, and the cast throws if the result
                // is not an EnvelopeN.
                if (handler.GeometryType == null)
                {
                    WriteEnvelope((EnvelopeN)result, false);
                }
                else
                {
                    // Only polylines and polygons are drawn. A result of any other type produces
                    // the form alone.
                    switch (handler.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPolyline:
                            WritePolyline((PolylineN)result);
                            break;
                        case esriGeometryType.esriGeometryPolygon:
                            WritePolygon((PolygonN)result);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
