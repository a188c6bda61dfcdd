/*
 * Renders the HTML page for a geometry service intersect operation. The page is a form that is
 * refilled with the spatial reference, input geometries and intersecting geometry the handler
 * received, followed by any results. emptyBodyIfErrors is cleared so the form is still drawn when
 * the request produced errors, and the user can change the input and submit again. When results
 * exist, their count is printed and each one is written either as an envelope or as a general
 * geometry, depending on whether the handler has a geometry type.
 */
namespace ESRI.ArcGIS.REST.GeometryServer
{
    using System.Collections.Generic;
    using ESRI.ArcGIS.ADF.ArcGISServer;

    class IntersectGeometryHtmlFormatter : GeometryServerHtmlFormatter
    {
        IntersectGeometryRequestHandler handler;
        public IntersectGeometryHtmlFormatter(IntersectGeometryRequestHandler handler) : base(handler)
        {
            this.handler = handler;
            this.emptyBodyIfErrors = false;
        }

        protected override string Header
        {
            get
            {
                return string.Format(GetString("Rest_IntersectHeader"), this.handler.GeometryServiceName);
            }
        }

        protected override void WriteBody()
        {
            WriteLine("<form>");
            WriteLine("<table style=\"border:1px solid #000000;\">");

            WriteLine("<tr>");
            WriteLine(string.Format("<td>{0}</td>", GetString("Rest_SpatialRefLabel")));
            // The previous sr value is escaped with EscapeFormat, so the field shows what was
            // sent.
            WriteLine(string.Format("<td><input type=\"text\" name=\"sr\" value=\"{0}\" /></td>", RestUtils.EscapeFormat(handler.SpatialReferenceString)));
            WriteLine("</tr>");

            // Both text areas are 10 rows by 50 columns. Their names, geometries and geometry,
            // become request parameters when the form is submitted.
            HtmlUtils.WriteTextArea(this, "Rest_InputGeometriesLabel", "geometries", handler.InGeometriesString, "10", "50");
            HtmlUtils.WriteTextArea(this, "Rest_IntersectGeometryLabel", "geometry", handler.InGeometry2String, "10", "50");
 
            WriteLine("<tr>");
            WriteLine(string.Format("<td>{0}</td>", GetString("Rest_FormatLabel")));
            // The first option has no value attribute, so the browser submits its localized text;
            // the second option sends pjson.
            WriteLine(string.Format("<td><select name=\"f\"><option>{0}</option> <option value=\"pjson\">{1}</option> </select></td>", GetString("Rest_HTML"), GetString("Rest_JSON")));
            WriteLine("</tr>");

            WriteLine(string.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr>", GetString("Rest_Intersect")));
            WriteLine("</table>");
            WriteLine("</form>");
            
            Geometry[] results = handler.Results;
            // A null result means nothing was computed, so only the form appears. An empty array
            // still prints a count of 0.
            if (results != null)
            {
                WriteBreakingLine(string.Format("&nbsp;(<i># Intersecting geometries: {0}</i>)<br/>", results.Length));
                
                // With no geometry type, every result is read as an envelope by casting it to
                // EnvelopeN.
                if (!handler.GeometryType.HasValue)
                {
                    foreach (Geometry geometry in (IEnumerable<Geometry>)results)
                    {
                        WriteEnvelope((EnvelopeN)geometry, false);
                    }
                }
                else
                {
                    foreach (Geometry geometry in (IEnumerable<Geometry>)results)
                    {
                        WriteGeometry(geometry);
                    }
                }
            }
        }
    }
}
