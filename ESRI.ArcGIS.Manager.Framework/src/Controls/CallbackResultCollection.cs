using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// The results of a callback, written to the client as a JSON array.
    /// </summary>
    public class CallbackResultCollection : List<CallbackResult>
    {
        /// <summary>
        /// Adds a result for the control, with one parameter.
        /// </summary>
        public void Add(Control control, string eventArg, string argument)
        {
            Add(new CallbackResult(control.GetType().Name, control.ClientID, eventArg, new object[] { argument }));
        }

        /// <summary>
        /// The results ordered by priority as a JSON array of {id,type,action,params}.
        /// </summary>
        /// <summary>
        /// Adds the results of one of the web framework's controls.
        /// </summary>
        public void CopyFrom(ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection results)
        {
            foreach (ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult result in results)
                Add(result);
        }

        /// <summary>
        /// The results as a collection of the web framework's controls.
        /// </summary>
        public static implicit operator ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection(CallbackResultCollection results)
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection converted = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection();
            foreach (CallbackResult result in results)
                converted.Add(new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult(result.ControlType, result.ControlClientID, result.EventArg, result.Parameters));
            return converted;
        }

        public override string ToString()
        {
            List<CallbackResult> ordered = new List<CallbackResult>(this);
            ordered.Sort(delegate(CallbackResult a, CallbackResult b) { return a.Priority.CompareTo(b.Priority); });
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            serializer.RegisterConverters(new JavaScriptConverter[] { new JsonCallbackResultConverter() });
            return serializer.Serialize(ordered);
        }
    }
}
