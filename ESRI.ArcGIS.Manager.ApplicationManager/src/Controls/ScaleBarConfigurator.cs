/*
 * Builds the form that edits a scale bar's style, unit group, significant digits, label text and
 * two colors, and turns each change the client reports into a typed event. The row order comes
 * from CreateChildControls, the current values come from Settings, and OnChange converts one
 * posted string per change. The configurator never writes to Scalebar; whoever handles the events
 * applies the new value.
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
    /// Configures the scale bar: style, significant digits, label text, units, bar and text colors.
    /// </summary>
    public class ScaleBarConfigurator : MapElementConfigurator
    {
        /// <summary>
        /// Each delegate carries the value already converted from the posted string, so handlers
        /// never parse text themselves.
        /// </summary>
        public delegate void OnScaleBarStyleChanged(object sender, ScaleBarStyle style);
        public delegate void OnSignificantDigitsChanged(object sender, int significantDigits);
        public delegate void OnLabelTextChanged(object sender, string labelText);
        public delegate void OnScaleBarUnitConversionGroupChanged(object sender, ScaleBarUnitConversionGroup group);
        public delegate void OnBarColorChanged(object sender, System.Drawing.Color chosenColor);
        public delegate void OnForeColorChanged(object sender, System.Drawing.Color chosenColor);

        /// <summary>
        /// An event whose handler is null is skipped in OnChange, and the change is then dropped.
        /// </summary>
        public event OnScaleBarStyleChanged ScaleBarStyleChanged;
        public event OnSignificantDigitsChanged SignificantDigitsChanged;
        public event OnLabelTextChanged LabelTextChanged;
        public event OnScaleBarUnitConversionGroupChanged ScaleBarUnitConversionGroupChanged;
        public event OnBarColorChanged BarColorChanged;
        public event OnForeColorChanged ForeColorChanged;

        /// <summary>The page's scale bar, or null.</summary>
        public ScaleBar Scalebar { get; set; }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            // The two enum rows come first and the text boxes follow. The IDs given here must
            // match the names the client uses for its changes.
            AddRow(Resources.ManagerResources.ScaleBarStylePrompt, EnumList("scaleBarStyle", typeof(ScaleBarStyle)));
            AddRow(Resources.ManagerResources.UnitsPrompt, EnumList("unitConversionGroup", typeof(ScaleBarUnitConversionGroup)));
            AddRow(string.Empty, new TextBox { ID = "significantDigits" });
            AddRow(string.Empty, new TextBox { ID = "labelText" });
            AddRow(string.Empty, new TextBox { ID = "barColor" });
            AddRow(string.Empty, new TextBox { ID = "foreColor" });
        }

        protected override object Settings
        {
            get
            {
                // With no scale bar this returns null. Otherwise the enums go out as their names
                // and the colors as HTML strings: ColorTranslator.ToHtml turns a color built from
                // 255,0,0 into "#FF0000", and ToHtml gives a name instead for a named color.
                return Scalebar == null ? null : new
                {
                    ScaleBarStyle = Scalebar.ScaleBarStyle.ToString(),
                    ScaleBarUnitConversionGroup = Scalebar.ScaleBarUnitConversionGroup.ToString(),
                    Scalebar.SignificantDigits,
                    Scalebar.LabelText,
                    BarColor = System.Drawing.ColorTranslator.ToHtml(Scalebar.BarColor),
                    ForeColor = System.Drawing.ColorTranslator.ToHtml(Scalebar.ForeColor)
                };
            }
        }

        protected override void OnChange(string eventArg, NameValueCollection parms)
        {
            // Every change posts a single "value" string, and the case below decides how it is
            // converted.
            string value = parms["value"];
            switch (eventArg)
            {
                case "scaleBarStyleChanged":
                    // Enum.Parse needs a member name of ScaleBarStyle, such as one sent out by
                    // Settings. An unknown name or a null value throws.
                    if (ScaleBarStyleChanged != null) ScaleBarStyleChanged(this, (ScaleBarStyle)Enum.Parse(typeof(ScaleBarStyle), value));
                    break;
                case "unitConversionGroupChanged":
                    if (ScaleBarUnitConversionGroupChanged != null) ScaleBarUnitConversionGroupChanged(this, (ScaleBarUnitConversionGroup)Enum.Parse(typeof(ScaleBarUnitConversionGroup), value));
                    break;
                case "significantDigitsChanged":
                    // int.Parse throws on empty or non-numeric text, so a bad digit count raises
                    // no event and ends in an exception.
                    if (SignificantDigitsChanged != null) SignificantDigitsChanged(this, int.Parse(value));
                    break;
                case "labelTextChanged":
                    if (LabelTextChanged != null) LabelTextChanged(this, value);
                    break;
                case "barColorChanged":
                    // FromHtml accepts the form that Settings sends, so "#FF0000" comes back as
                    // red. An event name not matched by any case is ignored.
                    if (BarColorChanged != null) BarColorChanged(this, System.Drawing.ColorTranslator.FromHtml(value));
                    break;
                case "foreColorChanged":
                    if (ForeColorChanged != null) ForeColorChanged(this, System.Drawing.ColorTranslator.FromHtml(value));
                    break;
            }
        }
    }
}
