using System;
using System.Collections.Specialized;
using System.Text;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework.Controls;
using CompositeControl = ESRI.ArcGIS.Manager.Framework.Controls.CompositeControl;
using CallbackResult = ESRI.ArcGIS.Manager.Framework.Controls.CallbackResult;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
    /// <summary>
    /// Configures the map's copyright text: the label and the description shown in its callout.
    /// </summary>
    public class MapCopyrightTextConfigurator : MapElementConfigurator
    {
        public delegate void OnLabelTextChanged(object sender, string text);
        public delegate void OnDescriptionTextChanged(object sender, string text);

        public event OnLabelTextChanged LabelTextChanged;
        public event OnDescriptionTextChanged DescriptionTextChanged;

        /// <summary>The page's copyright text, or null.</summary>
        public MapCopyrightText MapCopyrightText { get; set; }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            AddRow(Resources.ManagerResources.MapCopyrightTextDescription, null);
            AddRow(string.Empty, new TextBox { ID = "labelText" });
            AddRow(string.Empty, new TextBox { ID = "descriptionText", TextMode = TextBoxMode.MultiLine });
        }

        protected override object Settings
        {
            get { return MapCopyrightText == null ? null : new { MapCopyrightText.Text, MapCopyrightText.CopyrightText }; }
        }

        protected override void OnChange(string eventArg, NameValueCollection parms)
        {
            // Other event names, and events with no subscriber, are ignored; a missing "value"
            // parameter is passed on as null.
            if (eventArg == "labelTextChanged" && LabelTextChanged != null)
                LabelTextChanged(this, parms["value"]);
            else if (eventArg == "descriptionTextChanged" && DescriptionTextChanged != null)
                DescriptionTextChanged(this, parms["value"]);
        }
    }
}
