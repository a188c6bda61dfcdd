// Stand-in for types of the vendor web framework's ESRI.ArcGIS.ADF.Web namespace that the
// application builder's map services step uses: the image formats offered for a service, feature
// types, the choices of a configuration parameter, the spatial-reference error and an envelope's
// copy. Only the members that are used.
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ADF.Web
{
    /// <summary>Image formats a web map offers.</summary>
    public enum WebImageFormat
    {
        GIF,
        JPG,
        PNG,
        PNG24,
        WBMP,
        KMZ
    }

    /// <summary>Kinds of layer features.</summary>
    public enum FeatureType
    {
        Point,
        Line,
        Polygon,
        Table
    }

    public partial class UIParameter
    {
        /// <summary>The index of the choice in force.</summary>
        public int ChoiceSelectedIndex { get; set; }

        /// <summary>The width of the parameter's input, as markup gives it.</summary>
        public string Width { get; set; }

        /// <summary>The parameters under this one.</summary>
        public UIParameter[] SubParameters { get; set; }
    }

    /// <summary>
    /// One choice of a parameter as its text gives it: plain text, or a parameter of its own
    /// (text written by UIParameterChoice.ToString).
    /// </summary>
    public abstract class Choice
    {
        private const string ParameterPrefix = "UIParameterChoice:";

        public static Choice Parse(string text)
        {
            if (text != null && text.StartsWith(ParameterPrefix, StringComparison.Ordinal))
            {
                UIParameterChoice choice = new UIParameterChoice();
                Dictionary<string, object> json = new JavaScriptSerializer().DeserializeObject(text.Substring(ParameterPrefix.Length)) as Dictionary<string, object>;
                if (json != null)
                    choice.ChoiceParameter = ToParameter(json);
                return choice;
            }
            return new StringChoice { Text = text };
        }

        internal static string Format(UIParameter parameter)
        {
            return ParameterPrefix + new JavaScriptSerializer().Serialize(ToJson(parameter));
        }

        private static Dictionary<string, object> ToJson(UIParameter p)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            if (p == null)
                return json;
            json["label"] = p.Label;
            json["help"] = p.Help;
            json["value"] = p.DefaultValue;
            json["choices"] = p.Choices;
            json["index"] = p.ChoiceSelectedIndex;
            if (p.SubParameters != null)
                json["sub"] = Array.ConvertAll(p.SubParameters, ToJson);
            return json;
        }

        private static UIParameter ToParameter(Dictionary<string, object> json)
        {
            if (!json.ContainsKey("label"))
                return null;
            UIParameter p = new UIParameter(true, json["label"] as string, json["help"] as string, json["value"] as string);
            object[] choices = json["choices"] as object[];
            if (choices != null)
                p.Choices = Array.ConvertAll(choices, c => c as string);
            p.ChoiceSelectedIndex = Convert.ToInt32(json["index"]);
            object sub;
            if (json.TryGetValue("sub", out sub) && sub is object[])
                p.SubParameters = Array.ConvertAll((object[])sub, s => ToParameter((Dictionary<string, object>)s));
            return p;
        }
    }

    /// <summary>A choice of plain text.</summary>
    public class StringChoice : Choice
    {
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>A choice that is a parameter of its own.</summary>
    public class UIParameterChoice : Choice
    {
        public UIParameter ChoiceParameter { get; set; }

        public override string ToString()
        {
            return Format(ChoiceParameter);
        }
    }

    /// <summary>
    /// Raised when a resource's spatial reference cannot be shown with the map's.
    /// </summary>
    public class UnsupportedSpatialReferenceException : Exception
    {
        public UnsupportedSpatialReferenceException(string message)
            : base(message)
        {
        }
    }
}
