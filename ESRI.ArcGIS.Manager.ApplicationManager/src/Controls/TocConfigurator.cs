/*
 * Builds the form for a table of contents, with a type list and a layer check box option, and
 * raises a typed event for each change the client reports. Settings sends out the current values,
 * or null when no Toc is set.
 */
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
    /// Configures the table of contents: its type and whether it shows layer check boxes.
    /// </summary>
    public class TocConfigurator : MapElementConfigurator
    {
        public delegate void OnTocTypeChanged(object sender, TocType tocType);
        public delegate void OnShowLayerCheckboxesChanged(object sender, bool showLayerCheckboxes);

        public event OnTocTypeChanged TocTypeChanged;
        public event OnShowLayerCheckboxesChanged ShowLayerCheckboxesChanged;

        /// <summary>The page's table of contents, or null.</summary>
        public Toc Toc { get; set; }

        /// <summary>
        /// The row IDs "tocType" and "showLayerCheckboxes" must match the names the client uses for
        /// its changes.
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();
            AddRow(Resources.ManagerResources.TableOfContents, EnumList("tocType", typeof(TocType)));
            AddRow(string.Empty, new CheckBox { ID = "showLayerCheckboxes" });
        }

        protected override object Settings
        {
            // TocType goes out as its name so that the client's list can select it, and
            // ShowLayerCheckBoxes goes out as a bool.
            get { return Toc == null ? null : new { TocType = Toc.TocType.ToString(), Toc.ShowLayerCheckBoxes }; }
        }

        protected override void OnChange(string eventArg, NameValueCollection parms)
        {
            // The value is parsed only when a handler is attached. Convert.ToBoolean accepts
            // "true" or "False" in any case and returns false for null, but throws on text such as
            // "on". Any other event name does nothing.
            if (eventArg == "tocTypeChanged" && TocTypeChanged != null)
                TocTypeChanged(this, (TocType)Enum.Parse(typeof(TocType), parms["value"]));
            else if (eventArg == "showLayerCheckboxesChanged" && ShowLayerCheckboxesChanged != null)
                ShowLayerCheckboxesChanged(this, Convert.ToBoolean(parms["value"]));
        }
    }
}
