/*
 * Shows a list of text, check box, read-only, drop-down and multiple-choice properties, and
 * applies the edits that the client sends back. Each kind of Property turns itself into a
 * dictionary through ToJson, tagged with its kind, and GetPropertiesAsJSON serializes the whole
 * list together with the panel's client ID. Multiple-choice properties carry groups of properties,
 * and groups can nest. When a change arrives, Property.Find searches the top-level list and every
 * nested group by ID, so a property inside a group is updated just like a top-level one. Every
 * kind stores its value as a string in TextBoxValue, which Value exposes to the panel.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using ESRI.ArcGIS.Manager.Framework.Controls;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Controls
{
    /// <summary>
    /// A list of editable properties. The client draws them from GetPropertiesAsJSON and sends
    /// each change back in a callback ("EventArg=propertyChange&amp;id=..&amp;value=.."), which
    /// raises PropertyChange with the old and new value; the properties are kept in the session.
    /// </summary>
    public class PropertyPanel : CompositeControl
    {
        public delegate void PropertyChangeEventHandler(object sender, PropertyChangeEventArgs args);

        public event PropertyChangeEventHandler PropertyChange;

        /// <summary>
        /// The properties shown.
        /// </summary>
        public List<Property> Properties
        {
            // The list comes back from StateManager as stored; a missing entry, or an object of
            // another type, reads as null.
            get { return StateManager.GetProperty("Properties") as List<Property>; }
            set { StateManager.SetProperty("Properties", value); }
        }

        /// <summary>
        /// The properties as the JSON array that the client draws.
        /// </summary>
        public string GetPropertiesAsJSON()
        {
            List<object> list = new List<object>();
            if (Properties != null)
                foreach (Property p in Properties)
                    list.Add(p.ToJson());
            // With client ID "p1" and one text property, the result is
            // {"id":"p1","properties":[{"id":..,"kind":"text","label":..,"help":..,"value":..}]};
            // with no properties the array is empty.
            Dictionary<string, object> json = new Dictionary<string, object>();
            json["id"] = ClientID;
            json["properties"] = list;
            return new JavaScriptSerializer().Serialize(json);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Writes an empty div and a global script function named after the client ID, such as
            // "p1_post", whose body is CallbackFunctionString with argument and a null context
            // declared for it. The doubled braces are literal braces in the format string.
            writer.Write("<div id=\"{0}\"></div><script type=\"text/javascript\">function {0}_post(argument){{var context=null;{1};}}</script>", ClientID, CallbackFunctionString);
        }

        /// <summary>
        /// Applies a changed value to its property and raises PropertyChange.
        /// </summary>
        public override string GetCallbackResult()
        {
            // A null argument parses as empty, so no key matches and nothing changes.
            System.Collections.Specialized.NameValueCollection args = HttpUtility.ParseQueryString(CallbackEventArgument ?? string.Empty);
            // Only "propertyChange" is handled; any other callback, and a panel with no
            // properties, go straight to the base result.
            if (args["EventArg"] == "propertyChange" && Properties != null)
            {
                // An unknown ID is ignored without error.
                Property property = Property.Find(Properties, args["id"]);
                if (property != null)
                {
                    // Read before the assignment so that the event can report both values; a
                    // missing "value" key sets the property to null.
                    string oldValue = property.Value;
                    property.Value = args["value"];
                    if (PropertyChange != null)
                        PropertyChange(this, new PropertyChangeEventArgs(Properties, property.PropertyID, oldValue, property.Value));
                }
            }
            return base.GetCallbackResult();
        }
    }

    /// <summary>
    /// A changed property: its ID, old and new value, and all the panel's properties.
    /// </summary>
    public class PropertyChangeEventArgs : EventArgs
    {
        public PropertyChangeEventArgs(List<Property> properties, string propertyID, string oldValue, string newValue)
        {
            Properties = properties;
            PropertyID = propertyID;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public List<Property> Properties { get; private set; }

        public string PropertyID { get; private set; }

        public string OldValue { get; private set; }

        public string NewValue { get; private set; }
    }

    /// <summary>
    /// A property edited as text.
    /// </summary>
    [Serializable]
    public class Property
    {
        public Property(string propertyID, string labelText, string textBoxValue, string helpText)
        {
            PropertyID = propertyID;
            LabelText = labelText;
            TextBoxValue = textBoxValue;
            HelpText = helpText;
        }

        public string PropertyID { get; set; }

        public string LabelText { get; set; }

        public string HelpText { get; set; }

        public string TextBoxValue { get; set; }

        /// <summary>The value as the client shows and sends it.</summary>
        internal virtual string Value
        {
            // ToJson and the panel read and write through Value; no kind in this file overrides
            // it, so every kind uses TextBoxValue.
            get { return TextBoxValue; }
            set { TextBoxValue = value; }
        }

        protected virtual string Kind
        {
            // Tells the client how to draw the property: "text" here, and "boolean", "readonly",
            // "dropdown" or "choice" in the subclasses.
            get { return "text"; }
        }

        internal virtual Dictionary<string, object> ToJson()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json["id"] = PropertyID;
            json["kind"] = Kind;
            json["label"] = LabelText;
            json["help"] = HelpText;
            json["value"] = Value;
            return json;
        }

        /// <summary>The property with the ID among the properties and their groups, or null.</summary>
        internal static Property Find(IEnumerable<Property> properties, string propertyID)
        {
            // A null list, such as a group with no properties, finds nothing.
            if (properties == null)
                return null;
            // Searches depth first in list order, checking each property before the groups of a
            // multiple-choice property; with duplicate IDs the first one met wins. For [A, C]
            // where C's group holds B, a search for "B" checks A, then C, then C's group, and
            // returns B.
            foreach (Property p in properties)
            {
                if (p.PropertyID == propertyID)
                    return p;
                MultipleChoiceProperty choice = p as MultipleChoiceProperty;
                if (choice != null)
                {
                    foreach (PropertyGroup group in choice.PropertyGroups)
                    {
                        Property found = group.Find(propertyID);
                        if (found != null)
                            return found;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A property edited with a check box; its value is "True" or "False".
    /// </summary>
    [Serializable]
    public class BooleanProperty : Property
    {
        /// <summary>
        /// bool.ToString gives "True" or "False", with a capital letter.
        /// </summary>
        public BooleanProperty(string propertyID, string labelText, string helpText, bool value)
            : base(propertyID, labelText, value.ToString(), helpText)
        {
        }

        protected override string Kind
        {
            get { return "boolean"; }
        }
    }

    /// <summary>
    /// A property shown but not edited.
    /// </summary>
    [Serializable]
    public class ReadOnlyProperty : Property
    {
        public ReadOnlyProperty(string propertyID, string labelText, string helpText, string value)
            : base(propertyID, labelText, value, helpText)
        {
        }

        protected override string Kind
        {
            get { return "readonly"; }
        }
    }

    /// <summary>
    /// A property picked from a list of options.
    /// </summary>
    [Serializable]
    public class DropDownProperty : Property
    {
        /// <summary>
        /// The base stores selectedOption as the value. A selectedIndex of 0 or more then replaces
        /// it with the option at that index, or with null when the index is past the end. With
        /// options {"A","B"} and selectedOption "A", index 1 gives "B" and index 5 gives null.
        /// </summary>
        public DropDownProperty(string propertyID, string labelText, string[] dropDownOptions, string selectedOption, string helpText, string width, int selectedIndex)
            : base(propertyID, labelText, selectedOption, helpText)
        {
            DropDownOptions = dropDownOptions;
            Width = width;
            SelectedOption = selectedOption;
            // DropDownOptions is set before this line; if it were still null here, the setter
            // would clear the selection.
            if (selectedIndex > -1)
                SelectedIndex = selectedIndex;
        }

        public string[] DropDownOptions { get; set; }

        public string Width { get; set; }

        public string SelectedOption
        {
            get { return TextBoxValue; }
            set { TextBoxValue = value; }
        }

        /// <summary>The index of the selected option, or -1.</summary>
        public int SelectedIndex
        {
            // Array.IndexOf also gives -1 when the value is not one of the options.
            get { return DropDownOptions == null ? -1 : Array.IndexOf(DropDownOptions, SelectedOption); }
            // A negative or too large index, or a missing options array, clears the selection to
            // null instead of throwing.
            set { SelectedOption = DropDownOptions != null && value > -1 && value < DropDownOptions.Length ? DropDownOptions[value] : null; }
        }

        protected override string Kind
        {
            get { return "dropdown"; }
        }

        internal override Dictionary<string, object> ToJson()
        {
            Dictionary<string, object> json = base.ToJson();
            json["options"] = DropDownOptions;
            json["width"] = Width;
            return json;
        }
    }

    /// <summary>
    /// A property whose value is one of several groups of properties; its value is the index
    /// of the group chosen.
    /// </summary>
    [Serializable]
    public class MultipleChoiceProperty : Property
    {
        /// <summary>
        /// The selected group's index is stored as text, so 2 becomes "2"; the list of groups
        /// starts empty and is filled through PropertyGroups.
        /// </summary>
        public MultipleChoiceProperty(string propertyID, string labelText, string helpText, int selectedIndex)
            : base(propertyID, labelText, selectedIndex.ToString(), helpText)
        {
            PropertyGroups = new List<PropertyGroup>();
        }

        public List<PropertyGroup> PropertyGroups { get; private set; }

        public int SelectedIndex
        {
            get
            {
                int index;
                // Text that is not an integer reads as 0, so "abc" gives 0; the index is not
                // checked against the number of groups.
                return int.TryParse(TextBoxValue, out index) ? index : 0;
            }
        }

        protected override string Kind
        {
            get { return "choice"; }
        }

        internal override Dictionary<string, object> ToJson()
        {
            Dictionary<string, object> json = base.ToJson();
            // Each group serializes its own properties and nested groups, so the client receives
            // the whole tree in one array.
            json["groups"] = PropertyGroups.ConvertAll(g => g.ToJson());
            return json;
        }
    }

    /// <summary>
    /// A labelled group of properties and of groups under it.
    /// </summary>
    [Serializable]
    public class PropertyGroup
    {
        public PropertyGroup(string groupID, string label)
        {
            GroupID = groupID;
            Label = label;
        }

        public string GroupID { get; set; }

        public string Label { get; set; }

        public List<Property> Properties { get; set; }

        public List<PropertyGroup> SubProperties { get; set; }

        public void AddProperty(Property property)
        {
            // Properties and SubProperties start as null and are created on the first add; Find
            // and ToJson treat null as empty.
            if (Properties == null)
                Properties = new List<Property>();
            Properties.Add(property);
        }

        public void AddPropertyGroup(PropertyGroup group)
        {
            if (SubProperties == null)
                SubProperties = new List<PropertyGroup>();
            SubProperties.Add(group);
        }

        internal Property Find(string propertyID)
        {
            // This group's own properties, including those inside their multiple-choice groups,
            // are searched first; the nested groups are then searched in order until one returns a
            // match.
            Property found = Property.Find(Properties, propertyID);
            if (found == null && SubProperties != null)
                foreach (PropertyGroup group in SubProperties)
                    if ((found = group.Find(propertyID)) != null)
                        break;
            return found;
        }

        internal Dictionary<string, object> ToJson()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json["id"] = GroupID;
            json["label"] = Label;
            // Null lists become empty arrays, so the client always receives both keys as arrays.
            json["properties"] = Properties == null ? new List<object>() : Properties.ConvertAll(p => (object)p.ToJson());
            json["groups"] = SubProperties == null ? new List<object>() : SubProperties.ConvertAll(g => (object)g.ToJson());
            return json;
        }
    }
}
