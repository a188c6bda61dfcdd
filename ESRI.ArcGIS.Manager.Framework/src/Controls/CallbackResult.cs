namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// One instruction that a callback sends back to the client: for the element ControlClientID
    /// of type ControlType, the action EventArg ("javascript": run Parameters[0]; "content":
    /// replace the element with the HTML Parameters[0]) with its parameters.
    /// </summary>
    public class CallbackResult
    {
        private string _controlType;
        private string _controlClientID;
        private string _eventArg;
        private object[] _parameters;
        private int _priority;

        public CallbackResult(string controlType, string controlClientID, string eventArg, object[] parameters)
        {
            _controlType = controlType;
            _controlClientID = controlClientID;
            _eventArg = eventArg;
            _parameters = parameters;
        }

        /// <summary>
        /// A result that runs the script on the client.
        /// </summary>
        public static CallbackResult CreateJavaScript(string script)
        {
            return new CallbackResult(null, null, "javascript", new object[] { script });
        }

        /// <summary>
        /// A result of the web framework's controls (map, callback button) as one of these.
        /// </summary>
        public static implicit operator CallbackResult(ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult result)
        {
            return new CallbackResult(result.ControlType, result.ControlID, result.EventArg, result.Parameters);
        }

        public string ControlType
        {
            get { return _controlType; }
        }

        public string ControlClientID
        {
            get { return _controlClientID; }
        }

        public string EventArg
        {
            get { return _eventArg; }
        }

        public object[] Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Order among the results: lower runs first.
        /// </summary>
        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
    }
}
