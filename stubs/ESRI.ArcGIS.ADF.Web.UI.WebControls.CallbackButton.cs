// Stand-in for the vendor web framework's callback button (ESRI.ArcGIS.ADF.Web.UI.WebControls):
// a button whose click posts an ASP.NET client callback to its server Click handlers and returns
// the CallbackResults they add, which the client applies. The client side is the Manager's
// ~/Framework/javascript/ESRI.ArcGIS.Manager.Framework.Controls.js (processCallbackResult).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// A button that raises Click in a client callback. Script sets the element's
    /// "callbackArguments" attribute ("name=value&amp;...") before clicking it; the form's
    /// client-only inputs go with them by id.
    /// </summary>
    public class CallbackButton : WebControl, ICallbackEventHandler
    {
        private readonly CallbackResultCollection callbackResults = new CallbackResultCollection();
        private NameValueCollection callbackArguments = new NameValueCollection();

        /// <summary>
        /// Text of the button.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The arguments of the current callback by name (names are not case-sensitive).
        /// </summary>
        public NameValueCollection CallbackArguments
        {
            get { return callbackArguments; }
        }

        /// <summary>
        /// The results that the current callback sends back to the client.
        /// </summary>
        public CallbackResultCollection CallbackResults
        {
            get { return callbackResults; }
        }

        /// <summary>
        /// Raised in the callback that a click sends.
        /// </summary>
        public event EventHandler Click;

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Input; }
        }

        /// <summary>
        /// The click script is in Attributes["onclick"] from the load on, where the page's own
        /// scripts can take it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string callbackReference = Page.ClientScript.GetCallbackEventReference(this, "argument", "ESRI.ArcGIS.Manager.Framework.Controls.processCallbackResult", "context",
                "ESRI.ArcGIS.Manager.Framework.Controls.processCallbackError", true);
            // The arguments are the button's own, then the values of the form's inputs that have
            // an id and no name (client-only fields that the form's post data leaves out).
            Attributes["onclick"] = "var button=document.getElementById('" + ClientID + "');var argument=button.getAttribute('callbackArguments')||'';"
                + "var inputs=button.form?button.form.elements:[];for(var i=0;i<inputs.length;i++){var input=inputs[i];"
                + "if(input.id&&!input.name&&input.type!='button'&&('&'+argument).indexOf('&'+input.id+'=')<0)argument+=(argument?'&':'')+input.id+'='+encodeURIComponent(input.value);}"
                + "var context=null;" + callbackReference + ";return false;";
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptInclude(typeof(CallbackButton), "Controls", ResolveClientUrl("~/Framework/javascript/ESRI.ArcGIS.Manager.Framework.Controls.js"));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? string.Empty);
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            callbackArguments = HttpUtility.ParseQueryString(eventArgument ?? string.Empty);
        }

        public string GetCallbackResult()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
            return callbackResults.ToString();
        }
    }

    /// <summary>
    /// One instruction to the client: run script ("javascript"), or replace an element's content
    /// ("innercontent") or the element itself ("content").
    /// </summary>
    public class CallbackResult
    {
        public CallbackResult(string controlType, string controlID, string eventArg, object[] parameters)
        {
            ControlType = controlType;
            ControlID = controlID;
            EventArg = eventArg;
            Parameters = parameters;
        }

        /// <summary>
        /// An instruction about the control's element.
        /// </summary>
        public CallbackResult(Control control, string eventArg, object[] parameters)
            : this(control.GetType().Name, control.ClientID, eventArg, parameters)
        {
        }

        public string ControlType { get; private set; }

        public string ControlID { get; private set; }

        public string EventArg { get; private set; }

        public object[] Parameters { get; private set; }

        /// <summary>
        /// An instruction that runs the script on the client.
        /// </summary>
        public static CallbackResult CreateJavaScript(string script)
        {
            return new CallbackResult((string)null, (string)null, "javascript", new object[] { script });
        }
    }

    /// <summary>
    /// The results of a callback, sent as a JSON array of {id, type, action, params}.
    /// </summary>
    public class CallbackResultCollection : List<CallbackResult>
    {
        /// <summary>
        /// Appends the other collection's results.
        /// </summary>
        public void CopyFrom(CallbackResultCollection results)
        {
            AddRange(results);
        }

        public override string ToString()
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (CallbackResult result in this)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                item["id"] = result.ControlID;
                item["type"] = result.ControlType;
                item["action"] = result.EventArg;
                item["params"] = result.Parameters;
                list.Add(item);
            }
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            return serializer.Serialize(list);
        }
    }
}
