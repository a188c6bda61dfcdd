// Stand-in for types of the vendor web framework's ESRI.ArcGIS.ADF.Web namespace that the
// web-service data source (006) uses: configuration parameters, the image descriptor and the
// design-time editor contract. Classes are partial so that other parts can add the members they call.
using System;

namespace ESRI.ArcGIS.ADF.Web
{
    /// <summary>
    /// A configuration parameter that a data source offers for a resource: label, help, the
    /// value given or in force, and the choices where the value is picked from a list.
    /// </summary>
    [Serializable]
    public partial class UIParameter
    {
        public UIParameter(bool required, string label, string help, string defaultValue)
        {
            Required = required;
            Label = label;
            Help = help;
            DefaultValue = defaultValue;
        }

        public bool Required { get; set; }

        public string Label { get; set; }

        public string Help { get; set; }

        /// <summary>
        /// The value in force; a host writes the user's value here before applying it.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// The values to pick from, or null for free text.
        /// </summary>
        public string[] Choices { get; set; }
    }

    /// <summary>
    /// The size and resolution of the images a resource makes.
    /// </summary>
    [Serializable]
    public partial class ImageDescriptor
    {
        public ImageDescriptor()
        {
            Dpi = 96;
        }

        /// <summary>
        /// Dots per inch (96 unless set).
        /// </summary>
        public int Dpi { get; set; }
    }

    /// <summary>
    /// A design-time editor form of a property value.
    /// </summary>
    public interface IDesignEditorForm
    {
        void Initialize(object contextInstance, object value);

        bool PropertyInUse { get; }

        object Value { get; }

        object DefaultValue { get; }
    }

    /// <summary>
    /// Design-time help of the development environment, which is not present here: showing a help
    /// topic does nothing.
    /// </summary>
    public static partial class VSUtility
    {
        public static void DisplayMSHelp2(IServiceProvider serviceProvider, string url)
        {
        }
    }
}
