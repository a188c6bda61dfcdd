/*
 * Edits the north arrow of the page's navigation control, which is shown either as an image or as
 * one character of a font. CreateChildControls adds a check box for the display type and text
 * boxes for the font name and the character index. Settings reports the current image URL and
 * character, together with the folder paths that uploads use. OnChange maps three client event
 * names to the three events and ignores any other name. Switching the display type is a round
 * trip: the subscriber returns the folder, images folder, file name and character for the new
 * type, and these go back to the client component as a script call.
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
    /// Configures the navigation control's north arrow: an image (uploaded into the web
    /// application's images folder) or a character of a font.
    /// </summary>
    public class NavigationConfigurator : MapElementConfigurator
    {
        public delegate void OnDisplayCharacterChanged(object sender, DisplayCharacter displayCharacter);
        public delegate void OnDisplayImageChanged(object sender, string displayImageUrl);
        /// <summary>
        /// The handler must assign all four out values; they are what the client receives after the
        /// display type changes.
        /// </summary>
        public delegate void OnNavigationDisplayTypeChanged(object sender, bool useDisplayImage, out string displayImageDirectoyPhysicalPath, out string displayImagesFolder, out string fileName, out DisplayCharacter displayCharacter);

        public event OnDisplayCharacterChanged DisplayCharacterChanged;
        public event OnDisplayImageChanged DisplayImageChanged;
        public event OnNavigationDisplayTypeChanged NavigationDisplayTypeChanged;

        /// <summary>The page's navigation control, or null.</summary>
        public Navigation Navigation { get; set; }

        /// <summary>The web application's folder, where uploaded images go.</summary>
        public string NavigationImagesDirectoryPath { get; set; }

        /// <summary>The images folder under the web application's folder.</summary>
        public string ImagesFolderName { get; set; }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            AddRow(string.Empty, new CheckBox { ID = "useDisplayImage" });
            AddRow(string.Empty, new TextBox { ID = "fontName" });
            AddRow(string.Empty, new TextBox { ID = "characterIndex" });
        }

        protected override object Settings
        {
            get
            {
                // Each Navigation value is null when no navigation control is set; the two folder
                // properties are passed as they stand.
                return new
                {
                    DisplayImageUrl = Navigation == null ? null : Navigation.DisplayImageUrl,
                    DisplayCharacter = Navigation == null ? null : Navigation.DisplayCharacter,
                    NavigationImagesDirectoryPath,
                    ImagesFolderName
                };
            }
        }

        protected override void OnChange(string eventArg, NameValueCollection parms)
        {
            switch (eventArg)
            {
                case "displayCharacterChanged":
                    if (DisplayCharacterChanged != null)
                        DisplayCharacterChanged(this, new DisplayCharacter { FontName = parms["fontName"], CharacterIndex = int.Parse(parms["characterIndex"]) });
                    break;
                case "displayImageChanged":
                    if (DisplayImageChanged != null) DisplayImageChanged(this, parms["value"]);
                    break;
                case "navigationDisplayTypeChanged":
                    if (NavigationDisplayTypeChanged != null)
                    {
                        string directory, folder, fileName;
                        DisplayCharacter character;
                        // Convert.ToBoolean accepts "true" or "false" in any case and gives false
                        // for a missing value; any other text throws.
                        NavigationDisplayTypeChanged(this, Convert.ToBoolean(parms["value"]), out directory, out folder, out fileName, out character);
                        JavaScriptSerializer s = new JavaScriptSerializer();
                        // Each value is serialized to a JSON literal, so strings arrive quoted and
                        // escaped and a null arrives as null. The script is queued in
                        // CallbackResults to run on the client component that $find locates by
                        // ClientID.
                        CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$find('{0}')._onDisplayTypeChanged({1},{2},{3},{4});",
                            ClientID, s.Serialize(directory), s.Serialize(folder), s.Serialize(fileName), s.Serialize(character))));
                    }
                    break;
            }
        }
    }
}
