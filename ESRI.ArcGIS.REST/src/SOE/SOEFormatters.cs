/*
 * Three formatters write the answer of an SOERESTRequestHandler in the form the request asks for.
 * The JSON formatter writes either the extension's schema or its raw result bytes. The response
 * formatter passes the result through with the content type the handler reports, and turns a
 * RestException into a JSON error. The HTML formatter builds a browsable page with the decoded
 * result, links to child resources, the operation list, and, for an operation, a form that calls
 * it again. Each one reads Result only after CanExecute returns true, so nothing from the result
 * is written when the handler cannot run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace ESRI.ArcGIS.REST.SOE
{
    /// <summary>
    /// Writes an extension's answer as JSON (f=json or pjson), or its schema (f=schema).
    /// </summary>
    internal class SOERESTJsonFormatter : JsonFormatter
    {
        private readonly SOERESTRequestHandler handler;

        public SOERESTJsonFormatter(SOERESTRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            // A schema request is answered before CanExecute is reached, so the schema is written
            // even when the operation itself could not run.
            if (handler.Format == "schema")
                Handler.Write(handler.Schema);
            else if (handler.CanExecute())
                WriteBytes(handler.Result, (string)handler.ResponseProperties["Content-Type"]);
        }
    }

    /// <summary>
    /// Writes an extension's answer as it comes, with the content type it gives (formats that the
    /// operation declares besides JSON and HTML).
    /// </summary>
    internal class SOERESTResponseFormatter : ResponseFormatter
    {
        private readonly SOERESTRequestHandler handler;

        public SOERESTResponseFormatter(SOERESTRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteResponse()
        {
            // A pending RestException and any RestException raised while executing both end in the
            // catch below, whatever format the operation declared.
            try
            {
                if (RestException != null)
                    throw RestException;
                if (handler.CanExecute())
                    WriteBytes(handler.Result, (string)handler.ResponseProperties["Content-Type"]);
            }
            catch (RestException e)
            {
                // The error is written through JsonFormatter's static writer, so a failing request
                // for a non-JSON format still gets a JSON error body.
                JsonFormatter.WriteError(handler, e);
            }
        }
    }

    /// <summary>
    /// The page of an extension's resource or operation: the answer, the child resources and the
    /// operations, and for an operation a form with its parameters.
    /// </summary>
    internal class SOEHtmlFormatter : HtmlFormatter
    {
        private readonly SOERESTRequestHandler handler;

        public SOEHtmlFormatter(SOERESTRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override string Header
        {
            get
            {
                // The title names the operation when there is one, otherwise the resource, and
                // falls back to the map service name when both are empty.
                string name = string.IsNullOrEmpty(handler.SOEOperation) ? handler.ResourceName : handler.SOEOperation;
                // The whole formatted title is HTML-encoded, so a character such as < in any of
                // the names shows as text instead of starting a tag.
                return HttpUtility.HtmlEncode(string.Format(GetString("Rest_ParenDescription"), handler.SOEName, string.IsNullOrEmpty(name) ? handler.MapServiceName : name));
            }
        }

        protected override void WriteBody()
        {
            // The result bytes are decoded as UTF-8 and then HTML-encoded, so a JSON answer
            // appears as literal text inside the pre block.
            if (handler.CanExecute())
                WriteLine(string.Format("<pre>{0}</pre>", HttpUtility.HtmlEncode(Encoding.UTF8.GetString(handler.Result))));
            // An operation page ends after its form; the child resource links and the operation
            // list are written only for a resource page.
            if (!string.IsNullOrEmpty(handler.SOEOperation))
            {
                // FindOperation must find the current operation, because WriteForm reads the
                // returned schema's members without a null check.
                WriteForm(handler.SchemaObject.FindOperation(handler.SOEOperation));
                return;
            }
            ResourceSchema resource = handler.CurrentSchema;
            if (resource.Resources.Count > 0)
            {
                WriteLabelLoc("Rest_ChildResources");
                // Each link appends the child's name to the current encoded REST path, so path a/b
                // with child c links to ServicesPath/a/b/c and shows c as its text.
                foreach (ResourceSchema child in resource.Resources)
                    Write(string.Format("&nbsp;&nbsp;<a href=\"{0}/{1}/{2}\">{2}</a>", handler.ServicesPath, handler.RawRestUriEncoded, child.Name));
                WriteBreakingLine();
            }
            if (resource.Operations.Count > 0)
                WriteSupportedOperations(resource.Operations.Select(o => new System.Web.UI.Pair(o.Name, o.Name)).ToList());
        }

        private void WriteForm(OperationSchema operation)
        {
            // The form submits to the current operation's own URL, using post only when the
            // operation is marked post-only and get otherwise.
            WriteLine(string.Format("<form action=\"{0}/{1}\" method=\"{2}\"><table>", handler.ServicesPath, handler.RawRestUriEncoded, operation.IsPostOnly ? "post" : "get"));
            // Each parameter gets a text box prefilled with the value the current request carried
            // under that name, so a submitted form shows its inputs again.
            foreach (string parameter in operation.Parameters)
            {
                WriteLine(string.Format("<tr><td>{0}:</td><td><input type=\"text\" name=\"{0}\" value=\"{1}\" /></td></tr>",
                    parameter, RestUtils.EscapeFormat(Handler.Context.Request.Params[parameter])));
            }
            WriteFormatComboBox(Handler.Format, false);
            WriteLine(string.Format("<tr><td colspan=\"2\"><input type=\"submit\" value=\"{0}\" /></td></tr></table></form>", operation.Name));
        }
    }
}
