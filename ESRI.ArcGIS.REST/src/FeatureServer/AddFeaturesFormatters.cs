/*
 * Renders the outcome of an add-features request in two ways, and both run the shared handler
 * through ExecuteRequest before reading its addResults and Errors. The JSON formatter turns any
 * failure into a 400 and otherwise writes one entry per result, in the handler's order. The HTML
 * formatter always draws the post form, and runs the handler only when a features string was sent.
 */
using System.Net;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    /// <summary>
    /// Writes the results of adding features: {"addResults":[{"objectId", "success"[, "error"]}]}.
    /// </summary>
    internal class AddFeaturesJsonFormatter : JsonFormatter
    {
        private readonly AddFeaturesRequestHandler handler;

        public AddFeaturesJsonFormatter(AddFeaturesRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            handler.ExecuteRequest();
            // Any handler error, or no results at all, becomes a 400 whose message is the first
            // error and which carries the full list. The fallback message covers null results with
            // an empty error list.
            if (handler.Errors.Count > 0 || handler.addResults == null)
                throw new RestException(handler.Errors.Count > 0 ? handler.Errors[0] : GetString("Rest_UnableToAddFeatures"), handler.Errors, HttpStatusCode.BadRequest);
            using (JsonWriter json = GetJsonWriter())
            {
                json.StartObject();
                json.StartPropertyIndented("addResults");
                json.StartArray();
                for (int i = 0; i < handler.addResults.Length; i++)
                {
                    EditResult result = handler.addResults[i];
                    // Only the first object opens without a leading separator; later ones use the
                    // Append form so the array stays valid, e.g. three results give
                    // {..},{..},{..}.
                    if (i == 0)
                        json.StartObjectIndented();
                    else
                        json.StartAppendObjectIndented();
                    json.WritePropertyIndented("objectId", result.OID);
                    json.AppendPropertyIndented("success", result.Succeeded);
                    // The error object is written only for failed edits, using the code and
                    // description the result carries.
                    if (!result.Succeeded)
                    {
                        json.StartAppendPropertyIndented("error");
                        json.StartObject();
                        json.WritePropertyIndented("code", result.Code);
                        json.AppendPropertyIndented("description", result.Description);
                        json.EndObjectIndented();
                    }
                    json.EndObjectIndented();
                }
                json.EndArrayIndented();
                json.EndObjectIndented();
            }
        }
    }

    /// <summary>
    /// The add features page: a form to post features and the results of the post.
    /// </summary>
    internal class AddFeaturesHtmlFormatter : FeatureLayerHtmlFormatter
    {
        private readonly AddFeaturesRequestHandler handler;

        public AddFeaturesHtmlFormatter(AddFeaturesRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            // With this flag off, the body is not emptied on errors, so the form and its echoed
            // features stay on the page for another post.
            emptyBodyIfErrors = false;
        }

        protected override string Header
        {
            get { return string.Format(GetString("Rest_AddFeaturesHeader"), handler.FeatureServiceInfo.GetDataObjectTable(handler.TableID).Name, handler.FeatureServiceName); }
        }

        protected override void WriteBody()
        {
            WriteLine("<form method=\"post\">");
            WriteLine("<table class='formTable'>");
            HtmlUtils.WriteTextArea(this, "Rest_Features", "features", handler.inFeatureStr, "10", "60");
            WriteFormatComboBox(handler.Format, false);
            WriteLine(string.Format("<tr><td colspan='2' align='left'><input type='submit' value='{0}' /></td></tr>", GetString("Rest_AddFeatures")));
            WriteLine("</table>");
            WriteLine("</form>");
            // A null features string means nothing was posted, so the page shows only the empty
            // form and the handler never executes.
            if (handler.inFeatureStr == null)
                return;
            handler.ExecuteRequest();
            // Null results end the body right after the form.
            if (handler.addResults == null)
                return;
            foreach (EditResult result in handler.addResults)
            {
                // Each result gets one line: the new object id on success, or the escaped error
                // description otherwise.
                WriteBreakingLine(result.Succeeded
                    ? string.Format("{0}: {1}", GetString("Rest_ObjectIdAdded"), result.OID)
                    : string.Format("{0}: {1}", GetString("Rest_Error"), RestUtils.EscapeFormat(result.Description)));
            }
        }
    }
}
