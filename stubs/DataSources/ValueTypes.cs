// Stand-in for the vendor web framework's data-source value types (ESRI.ArcGIS.ADF.Web.DataSources):
// resource collections, tile cache levels, display settings, address values and the discovery
// helpers, with the members that the libraries call.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    /// <summary>
    /// The resources of a data source.
    /// </summary>
    [Serializable]
    public class GISResourceCollection : Collection<IGISResource>
    {
    }

    /// <summary>
    /// How often a resource checks its service.
    /// </summary>
    public enum ValidationInterval
    {
        Always,
        SessionStartup
    }

    /// <summary>
    /// The layout of a tile cache: tile size, resolution, origin (upper left) and levels.
    /// </summary>
    [Serializable]
    public class TileCacheInfo
    {
        public TileCacheInfo(int width, int height, int dpi, Point origin, LodInfo[] levels)
        {
            Width = width;
            Height = height;
            Dpi = dpi;
            Origin = origin;
            Levels = levels;
        }

        /// <summary>Tile width in pixels.</summary>
        public int Width { get; private set; }

        /// <summary>Tile height in pixels.</summary>
        public int Height { get; private set; }

        /// <summary>Dots per inch that the scales assume.</summary>
        public int Dpi { get; private set; }

        /// <summary>The map point of the upper left corner of tile row 0, column 0.</summary>
        public Point Origin { get; private set; }

        /// <summary>The levels of detail.</summary>
        public LodInfo[] Levels { get; private set; }
    }

    /// <summary>
    /// One level of a tile cache.
    /// </summary>
    [Serializable]
    public class LodInfo
    {
        public LodInfo(int levelID, double resolution, double scale, int columns, int rows, double tileExtentWidth, double tileExtentHeight)
        {
            LevelID = levelID;
            Resolution = resolution;
            Scale = scale;
            Columns = columns;
            Rows = rows;
            TileExtentWidth = tileExtentWidth;
            TileExtentHeight = tileExtentHeight;
        }

        public int LevelID { get; private set; }

        /// <summary>Map units per pixel.</summary>
        public double Resolution { get; private set; }

        /// <summary>Scale denominator.</summary>
        public double Scale { get; private set; }

        /// <summary>Tiles per row of the level.</summary>
        public int Columns { get; private set; }

        /// <summary>Tiles per column of the level.</summary>
        public int Rows { get; private set; }

        /// <summary>Width of one tile in map units.</summary>
        public double TileExtentWidth { get; private set; }

        /// <summary>Height of one tile in map units.</summary>
        public double TileExtentHeight { get; private set; }
    }

    /// <summary>
    /// How a map resource's images are made and shown; its text form
    /// ("Dpi=96;Visible=True;Transparency=0;ImageFormat=PNG8;...") is the markup attribute of a
    /// resource item and survives state storage.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(DisplaySettingsConverter))]
    public class DisplaySettings
    {
        public DisplaySettings()
        {
            ImageDescriptor = new ImageDescriptor();
            Visible = true;
        }

        /// <summary>
        /// Reads the settings from the text that ToString gave.
        /// </summary>
        public DisplaySettings(string settings)
            : this()
        {
            foreach (string pair in settings.Split(';'))
            {
                string[] parts = pair.Split('=');
                if (parts.Length != 2)
                    continue;
                switch (parts[0])
                {
                    case "Dpi": ImageDescriptor.Dpi = int.Parse(parts[1], CultureInfo.InvariantCulture); break;
                    case "Visible": Visible = bool.Parse(parts[1]); break;
                    case "Transparency": Transparency = float.Parse(parts[1], CultureInfo.InvariantCulture); break;
                    case "ImageFormat": ImageDescriptor.ImageFormat = (ImageFormat)Enum.Parse(typeof(ImageFormat), parts[1]); break;
                    case "TransparentBackground": ImageDescriptor.TransparentBackground = bool.Parse(parts[1]); break;
                    case "EnableDynamicTiling": EnableDynamicTiling = bool.Parse(parts[1]); break;
                }
            }
        }

        public ImageDescriptor ImageDescriptor { get; set; }

        public bool Visible { get; set; }

        /// <summary>Transparency in percent (0 opaque).</summary>
        public float Transparency { get; set; }

        public bool? EnableDynamicTiling { get; set; }

        public override string ToString()
        {
            string text = string.Format(CultureInfo.InvariantCulture, "Dpi={0};Visible={1};Transparency={2};ImageFormat={3};TransparentBackground={4}",
                ImageDescriptor.Dpi, Visible, Transparency, ImageDescriptor.ImageFormat, ImageDescriptor.TransparentBackground);
            return EnableDynamicTiling.HasValue ? text + ";EnableDynamicTiling=" + EnableDynamicTiling.Value : text;
        }
    }

    /// <summary>
    /// Converts display settings to and from their text form.
    /// </summary>
    public class DisplaySettingsConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            return text != null ? new DisplaySettings(text) : base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// One value of an address, by field.
    /// </summary>
    [Serializable]
    public class AddressValue
    {
        public AddressValue(string fieldID, string value)
        {
            FieldID = fieldID;
            Value = value;
        }

        public string FieldID { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// A field of a geocoder's address.
    /// </summary>
    [Serializable]
    public class Field
    {
        public string Name { get; set; }

        public string AliasName { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// A script that the details HTML of a resource needs.
    /// </summary>
    public class ScriptTag
    {
        public ScriptTag()
        {
        }

        /// <summary>A script with its id and language, its source URL or its text.</summary>
        public ScriptTag(string id, string language, string src, string text, string type, string charset, string defer)
        {
            Id = id;
            Language = language;
            Src = src;
            Text = text;
        }

        public string Id { get; set; }

        public string Language { get; set; }

        public string Src { get; set; }

        /// <summary>The script's code, where it is given inline.</summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// The images of the discovery tree.
    /// </summary>
    public enum DataSourceDiscoveryImage
    {
        Folder,
        Map,
        Geocode
    }

    /// <summary>
    /// Helpers that data sources use to fill the discovery tree and the details view.
    /// </summary>
    public static class DataSourceDiscoveryUtility
    {
        /// <summary>
        /// The URL of the tree image of the given kind.
        /// </summary>
        public static string GetImage(DataSourceDiscoveryImage image, WebResourceLocation webResourceLocation)
        {
            return "images/" + image.ToString().ToLowerInvariant() + ".png";
        }

        /// <summary>
        /// The details HTML of a resource: the data source's own HTML in a block; no scripts.
        /// </summary>
        public static string GetResourceDetails(IDataSourceDiscovery dataSource, ResourceInfo resourceInfo, string html, WebResourceLocation webResourceLocation, out ScriptTag[] scriptsRequiredByHtml)
        {
            scriptsRequiredByHtml = new ScriptTag[0];
            return "<div class=\"resourceDetails\">" + html + "</div>";
        }
    }
}
