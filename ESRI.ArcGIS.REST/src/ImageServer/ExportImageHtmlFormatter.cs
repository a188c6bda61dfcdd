/*
 * Renders the HTML page for an image service's export image operation. If the handler produced an
 * image and no errors were recorded, the image is shown first with a summary of its properties.
 * After that a form is always written, filled in from the request, so the export can be changed
 * and run again. emptyBodyIfErrors is cleared so the form still appears when errors exist. The
 * form posts back to the handler's own REST URL, and its field names match the export request
 * parameters. GetPropertiesText builds the summary from the handler's GeoImageDescription extent
 * and size, plus the handler's scale.
 */
namespace ESRI.ArcGIS.REST.ImageServer
{
    using System;
    using System.Text;

    using ESRI.ArcGIS.ADF.ArcGISServer;

    class ExportImageHtmlFormatter : HtmlFormatter
    {
        /// <summary>
        /// Typed as ExportImageRequestHandler so the request inputs (InBboxStr, InSize,
        /// InImageFormat and so on) and the export results can be read.
        /// </summary>
        ExportImageRequestHandler handler;

        public ExportImageHtmlFormatter(ExportImageRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            // With this cleared, the base still calls WriteBody when errors exist, so the form can
            // be corrected and resubmitted.
            this.emptyBodyIfErrors = false;
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteImageServerBreadcrumbs(handler);
        }

        protected override string Header
        {
            get
            {
                return string.Format(GetString("Rest_ExportImageImageName"), handler.ServiceName);        
            }
        }

        protected override void WriteBody()
        {
            // Both conditions must hold: if errors were recorded, an image result is not
            // displayed. The display size comes from GeoImageDescription, not from the requested
            // size text.
            if (handler.ImageResult != null &&
                Errors.Count == 0)
            {
                DisplayImage(handler.ImageResult,
                    handler.ImageFormat,
                    handler.GeoImageDescription.Width,
                    handler.GeoImageDescription.Height, GetPropertiesText());
            }
            // Written in every case, including when there is no image or errors occurred.
            WriteForm();
        }

        private void WriteForm()
        {
            // The action joins the services path and the encoded raw REST URI. With no method
            // attribute the form submits by GET, unless the POST button changes it.
            WriteLine(string.Format("<form action=\"{0}/{1}\">",
                handler.ServicesPath, handler.RawRestUriEncoded));
            WriteLine("<table style=\"border:1px solid #000000;\">");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_BoundingBox");
            WriteLine("</td>");
            // Each field name matches an export parameter, and each value is the raw request text
            // escaped with EscapeFormat, so submitting unchanged repeats the same request.
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"75\"/></td>", "bbox", RestUtils.EscapeFormat(handler.InBboxStr)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_BoundingBoxSpatialReference");
            WriteLine("</td>");
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"75\"/></td>", "bboxSR", RestUtils.EscapeFormat(handler.InBboxSRStr)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_ImageSize");
            WriteLine("</td>");
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", "size", RestUtils.EscapeFormat(handler.InSize)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_ImageSpatialReference");
            WriteLine("</td>");
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"75\"/></td>", "imageSR", RestUtils.EscapeFormat(handler.InImageSR)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_Time");
            WriteLine("</td>");
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"50\"/></td>", "time", RestUtils.EscapeFormat(handler.InTime)));
            WriteLine("</tr>");

            WriteLine("<tr>");
            Write("<td>");
            Write(GetString("Rest_ImageFormat"));
            WriteLine("</td>");
            WriteLine("<td>");
            WriteLine(string.Format("<select name=\"{0}\">", "format"));
            {
                bool selected;
                string imageFormat;

                // One option is written per supported format. An option is selected when it equals
                // InImageFormat exactly, which is a case-sensitive comparison.
                for (int i = 0; i < handler.SupportedImageFormats.Count; i++)
                {
                    imageFormat = handler.SupportedImageFormats[i];
                    selected = handler.InImageFormat == imageFormat;

                    // The jpgpng entry, matched case-insensitively, becomes the selection when the
                    // request gave no format. For example, with supported formats png and jpgpng
                    // and an empty format, jpgpng is selected and png is not.
                    if (imageFormat.ToLower() == "jpgpng")
                    {
                        if (string.IsNullOrEmpty(handler.InImageFormat))
                        {
                            selected = true;
                        }
                    }

                    WriteLine(string.Format("<option value=\"{0}\"{1}>{0}</option>",
                        imageFormat, selected ? " selected='true'" : ""));
                }
            }
            WriteLine("</select>");
            WriteLine("</td>");
            WriteLine("</tr>");

            WriteLine("<tr>");
            Write("<td>");
            Write(GetString("Rest_PixelType"));
            WriteLine("</td>");
            WriteLine("<td>");
            WriteLine(string.Format("<select name=\"{0}\">", "pixelType"));

            // A fixed list of pixel type codes, each compared with handler.PixelType. Only the
            // matching code is marked, for example PT_USHORT selects U16 and PT_CHAR selects S8.
            WriteLine(string.Format("<option value=\"C128\"{0}>C128</option>",
                handler.PixelType == rstPixelType.PT_DCOMPLEX ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"C64\"{0}>C64</option>",
                handler.PixelType == rstPixelType.PT_COMPLEX ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"F32\"{0}>F32</option>",
                handler.PixelType == rstPixelType.PT_FLOAT ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"F64\"{0}>F64</option>",
                handler.PixelType == rstPixelType.PT_DOUBLE ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"S16\"{0}>S16</option>",
                handler.PixelType == rstPixelType.PT_SHORT ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"S32\"{0}>S32</option>",
                handler.PixelType == rstPixelType.PT_LONG ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"S8\"{0}>S8</option>",
                handler.PixelType == rstPixelType.PT_CHAR ? " selected='true'" : ""));


            WriteLine(string.Format("<option value=\"U1\"{0}>U1</option>",
                handler.PixelType == rstPixelType.PT_U1 ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"U16\"{0}>U16</option>",
                handler.PixelType == rstPixelType.PT_USHORT ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"U2\"{0}>U2</option>",
                handler.PixelType == rstPixelType.PT_U2 ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"U32\"{0}>U32</option>",
                handler.PixelType == rstPixelType.PT_ULONG ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"U4\"{0}>U4</option>",
                handler.PixelType == rstPixelType.PT_U4 ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"U8\"{0}>U8</option>",
                handler.PixelType == rstPixelType.PT_UCHAR ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"UNKNOWN\"{0}>UNKNOWN</option>",
                handler.PixelType == rstPixelType.PT_UNKNOWN ? " selected='true'" : ""));

            WriteLine("</select>");
            WriteLine("</td>");
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_NoData");
            WriteLine("</td>");
            // If the request gave no noData value, the field shows GeoImageDescription.NoData as
            // it stands. Otherwise it shows the request value escaped.
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", "noData", string.IsNullOrEmpty(handler.InNoData) ? handler.GeoImageDescription.NoData : RestUtils.EscapeFormat(handler.InNoData)));
            WriteLine("</tr>");

            WriteLine("<tr>");
            Write("<td>");
            Write(GetString("Rest_Interpolation"));
            WriteLine("</td>");
            WriteLine("<td>");
            WriteLine(string.Format("<select name=\"{0}\">", "interpolation"));

            // Four resampling types are listed, and the one equal to
            // GeoImageDescription.Interpolation is marked. If it holds any other value, none is
            // marked and the browser shows the first option.
            WriteLine(string.Format("<option value=\"RSP_BilinearInterpolation\"{0}>RSP_BilinearInterpolation</option>",
                handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_BilinearInterpolation ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"RSP_CubicConvolution\"{0}>RSP_CubicConvolution</option>",
                handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_CubicConvolution ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"RSP_Majority\"{0}>RSP_Majority</option>",
                handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_Majority ? " selected='true'" : ""));

            WriteLine(string.Format("<option value=\"RSP_NearestNeighbor\"{0}>RSP_NearestNeighbor</option>",
                handler.GeoImageDescription.Interpolation == rstResamplingTypes.RSP_NearestNeighbor ? " selected='true'" : ""));

            WriteLine("</select>");
            WriteLine("</td>");
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_CompressionQuality");
            WriteLine("</td>");
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", "compressionQuality", RestUtils.EscapeFormat(handler.InCompressionQuality)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_BandIDs");
            WriteLine("</td>");
            WriteLine(string.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>", "bandIds", RestUtils.EscapeFormat(handler.InBandIDs)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_MosaicRule");
            WriteLine("</td>");
            // The rule text is written between the textarea tags, escaped with EscapeFormat, so
            // multi-line JSON rules keep their line breaks.
            Write(string.Format("<td><textarea  name=\"{0}\" rows=\"5\" cols=\"55\">", "mosaicRule"));
            Write(RestUtils.EscapeFormat(handler.InMosaicRuleString));
            WriteLine("</textarea></td>");
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_RenderingRule");
            WriteLine("</td>");
            Write(string.Format("<td><textarea  name=\"{0}\" rows=\"5\" cols=\"55\">", "renderingRule"));
            Write(RestUtils.EscapeFormat(handler.InRenderingRuleString));
            WriteLine("</textarea></td>");
            WriteLine("</tr>");

            WriteLine("<tr>");
            Write("<td>");
            Write(GetString("Rest_FormatLabel"));
            WriteLine(" </td>");
            WriteLine("<td>");
            WriteLine(string.Format("<select name=\"{0}\">", "f"));
            // Output format choices are html, image, kmz when allowed, and pjson. Each option is
            // marked by comparing it with handler.Format.
            WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>",
                "html", handler.Format == "html" ? " selected='true'" : "", GetString("Rest_HTML")));

            WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>",
                "image", handler.Format == "image" ? " selected='true'" : "", GetString("Rest_Image")));

            // KMZ output is offered only when the service's REST info has AllowKml set.
            if (handler.ImageServiceRestInfo.AllowKml)
            {
                WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>",
                    "kmz", handler.Format == "kmz" ? " selected='true'" : "", GetString("Rest_KMZ")));
            }
            WriteLine(string.Format("<option value=\"{0}\"{1}>{2}</option>",
                "pjson", handler.Format =="json"? " selected='true'" : "",GetString("Rest_JSON")));
            WriteLine("</select>");
            WriteLine("</td>");
            WriteLine("</tr>");
            WriteLine("<tr>");
            WriteLine("<td colspan=\"2\" align=\"left\">");
            // Both buttons submit the same fields. The second one's onclick sets the form method
            // to post before submission, so the request goes as POST instead of GET.
            WriteLine(string.Format("<input type=\"submit\" value=\"{0}\" />", GetString("Rest_ExportMapImageGET")));
            WriteLine(string.Format("<input type=\"submit\" value=\"{0}\" onclick=\"this.form.method='post';\"/>", GetString("Rest_ExportMapImagePOST")));
            WriteLine("</td>");
            WriteLine("</tr>");
            WriteLine("</table>");
            WriteLine("</form>");
            WriteBreakingLine();
        }

        /// <summary>
        /// Builds the HTML summary shown beside the exported image: width and height, a list with
        /// XMin, YMin, XMax and YMax, the spatial reference when there is one, then the map scale.
        /// Each localized string is used as a format with one placeholder. The builder starts at
        /// 256 characters and grows as needed.
        /// </summary>
        private string GetPropertiesText()
        {
            StringBuilder properties = new StringBuilder(256);
            // The extent is cast to EnvelopeN so its four corner values can be read.
            EnvelopeN extent = (EnvelopeN)handler.GeoImageDescription.Extent;

            properties.AppendFormat(GetString("Rest_WidthValue"), handler.GeoImageDescription.Width);
            properties.Append("<br/>");
            properties.AppendFormat(GetString("Rest_HeightValue"), handler.GeoImageDescription.Height);
            properties.Append("<br/>");
            properties.AppendLine(GetString("Rest_ExtentLabel"));
            properties.AppendLine("<ul>");
            properties.AppendFormat(GetString("Rest_XMinValue"), extent.XMin); properties.Append("<br/>\n");
            properties.AppendFormat(GetString("Rest_YMinValue"), extent.YMin); properties.Append("<br/>\n");
            properties.AppendFormat(GetString("Rest_XMaxValue"), extent.XMax); properties.Append("<br/>\n");
            properties.AppendFormat(GetString("Rest_YMaxValue"), extent.YMax); properties.Append("<br/>\n");


            // The spatial reference line is left out when the extent carries none.
            if (extent.SpatialReference != null)
            {
                properties.AppendFormat(GetString("Rest_SpatialReferenceValue"), SpatialReferenceToString(extent.SpatialReference));
                properties.Append("<br/>\n");
            }

            // An extra break separates the extent values from the scale line inside the same list.
            properties.AppendLine("<br/>");
            properties.AppendFormat(GetString("Rest_MapScaleValue"), handler.Scale);

            properties.AppendLine("</ul>");
            properties.Append("<br/>\n");
            return properties.ToString();
        }
    }
}
