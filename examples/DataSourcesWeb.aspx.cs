/*
 * Render does all the work in one pass and only writes to the response at the end. Section and
 * Item append definition lists to the html buffer while the data source is discovered, configured,
 * turned into map and geocode resources, and saved. The Road map resource is kept from the style
 * loop for the tile and state sections. A second data source is then loaded from the first one's
 * saved state, and a keyless data source is used to show what Initialize does without a token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace Examples
{
    /// <summary>
    /// Does what the web framework does with the web-service data source (DataSourcesWeb) and
    /// shows each result: discovery and configuration, a map resource per style with its map
    /// information, tile URLs, geocoding, validation, and state saved and restored. The query
    /// may set key, culture, level, row, column and address.
    /// </summary>
    public class DataSourcesWebPage : Page
    {
        /// <summary>
        /// Holds the whole body until the end of Render. Section checks whether it is still empty
        /// to decide whether a list must be closed first.
        /// </summary>
        private readonly StringBuilder html = new StringBuilder();

        protected override void Render(HtmlTextWriter writer)
        {
            string key = Request.QueryString["key"] ?? "example-key";
            // The state starts empty, so the first data source loads nothing saved. The restored
            // data source further down is given a real saved state instead.
            Hashtable state = new Hashtable();
            GISDataSource dataSource = new GISDataSource("Web maps", "key=" + key, String.Empty);
            dataSource.LoadState(state);
            dataSource.Initialize();

            Section("discovery", "Discovery and configuration");
            string error;
            DataSourceInfoTree tree = dataSource.GetDataSourceInfo(new ResourceType[] { ResourceType.MapResource, ResourceType.GeocodeResource }, WebResourceLocation.Server, true, out error);
            Item("Data source", tree.Text);
            foreach (TreeNode<ResourceInfo> node in tree.Nodes)
            {
                Item(node.Data.Type + " " + node.Text, node.Data.ResourceDefinition);
            }
            // Takes the first discovered node as the map resource, so the map type must be listed
            // first. An empty tree makes this index throw.
            ResourceInfo mapInfo = tree.Nodes[0].Data;
            Dictionary<string, UIParameter> parameters = dataSource.GetResourceConfigParameters(mapInfo);
            // Shows the default culture followed by every choice, joined with " | ".
            Item("Culture", parameters["Culture"].DefaultValue + " of " + String.Join(" | ", parameters["Culture"].Choices));
            // Defaults to fr-FR. An unknown culture name in the query makes GetCultureInfo throw a
            // CultureNotFoundException.
            CultureInfo culture = CultureInfo.GetCultureInfo(Request.QueryString["culture"] ?? "fr-FR");
            parameters["Culture"].DefaultValue = culture.DisplayName;
            dataSource.ApplyResourceConfiguration(mapInfo, parameters);
            Item("Configured", mapInfo.ResourceDefinition);
            ScriptTag[] scripts;
            // The details come back as markup and are appended as is, not HTML-encoded the way
            // Item encodes its values.
            html.Append(dataSource.GetResourceDetails(mapInfo, WebResourceLocation.Server, out scripts));

            Section("maps", "Map resources");
            MapResource road = null;
            foreach (string style in new string[] { "Road", "Aerial" })
            {
                // Builds the definition as a small JSON string, for example
                // {"MapStyle":"Aerial","Culture":"fr-FR"}, and names the resource after its style.
                MapResource map = (MapResource)dataSource.CreateResource(new ResourceInfo("{\"MapStyle\":\"" + style + "\",\"Culture\":\"" + culture.Name + "\"}", ResourceType.MapResource, true, true), style);
                map.Initialize();
                IMapInformation information = map.MapInformation;
                TileCacheInfo tiles = information.TileCacheInfo;
                // Indexing the first and last levels assumes the tile cache has at least one
                // level.
                LodInfo first = tiles.Levels[0], last = tiles.Levels[tiles.Levels.Length - 1];
                Item(style + " spatial reference", information.DefaultSpatialReference.WKID.ToString());
                Item(style + " full extent", information.FullExtent.ToString());
                // Uses the invariant culture so resolutions always print with a decimal point. {2}
                // and {3} each appear twice, so the same level numbers label both the range and
                // the resolution shown for that level.
                Item(style + " tiles", String.Format(CultureInfo.InvariantCulture, "{0}x{1} px, levels {2}-{3}, level {2}: {4:F2} m/px, 1:{5:F0}; level {3}: {6:F4} m/px", tiles.Width, tiles.Height, first.LevelID, last.LevelID, first.Resolution, first.Scale, last.Resolution));
                // The ?? keeps the first map built, Road, so the later Aerial pass does not
                // replace it.
                road = road ?? map;
            }

            Section("tiles", "Tile URLs");
            ITileFunctionality tileFunctionality = (ITileFunctionality)road.CreateFunctionality(typeof(ITileFunctionality), "tiles");
            tileFunctionality.Initialize();
            // Each value defaults to 3, 2 and 5. A non-numeric query value makes Int32.Parse throw
            // a FormatException.
            int level = Int32.Parse(Request.QueryString["level"] ?? "3"), row = Int32.Parse(Request.QueryString["row"] ?? "2"), column = Int32.Parse(Request.QueryString["column"] ?? "5");
            Item(String.Format("Level {0} row {1} column {2}", level, row, column), tileFunctionality.GetTileUrl(level, row, column));
            Item("Client function", tileFunctionality.GetTileUrlFunction());

            Section("geocode", "Geocoding");
            // The geocode resource always uses en-US, not the culture taken from the query.
            GeocodeResource geocodeResource = (GeocodeResource)dataSource.CreateResource(new ResourceInfo("{\"Culture\":\"en-US\"}", ResourceType.GeocodeResource, false, true), "Geocode");
            geocodeResource.Initialize();
            IGeocodeFunctionality geocoder = (IGeocodeFunctionality)geocodeResource.CreateFunctionality(typeof(IGeocodeFunctionality), "geocode");
            geocoder.Initialize();
            List<AddressValue> address = new List<AddressValue>();
            address.Add(new AddressValue("Location", Request.QueryString["address"] ?? "12 Harbour Road, Northport"));
            DataTable candidates = geocoder.FindAddressCandidates(address, false, true);
            // An empty location gives no table.
            if (candidates != null)
            {
                foreach (DataRow candidate in candidates.Rows)
                {
                    // Reads the columns by name. A table without one of these columns makes the
                    // DataRow indexer throw an ArgumentException.
                    Item("Candidate", String.Format("{0} ({1}, {2}) at {3}", candidate["FormattedAddress"], candidate["Confidence"], candidate["CalculationMethod"], candidate["ADF Geometry"]));
                }
            }
            Point best = geocoder.GeocodeAddress(address);
            Item("Best match", best == null ? "none" : best.ToString());
            // Reverse geocoding runs only when a best match was found, and each returned field
            // becomes its own item.
            if (best != null)
            {
                foreach (AddressValue value in geocoder.ReverseGeocode(best, false))
                {
                    Item("Reverse " + value.FieldID, value.Value);
                }
            }

            Section("validation", "Validation and state");
            // This data source has an empty connection string, so no key reaches the resource. The
            // resource is created without initializing the data source.
            MapResource keyless = (MapResource)new GISDataSource("No key", String.Empty).CreateResource(new ResourceInfo("{\"MapStyle\":\"Road\"}", ResourceType.MapResource, true, true), "NoKey");
            keyless.ValidationInterval = ValidationInterval.SessionStartup;
            keyless.Initialize();
            Item("Without a token, initialized", keyless.Initialized.ToString());
            // Initialize is called a second time. Only if that call throws is an item written,
            // holding the exception message; otherwise the section shows just the first result.
            try
            {
                keyless.Initialize();
            }
            catch (Exception ex)
            {
                Item("Without a token, again", ex.Message);
            }
            // The dpi is changed before the Road resource saves its state, and road.SaveState runs
            // before dataSource.SaveState is read, so the restored resource can show whether the
            // value came through.
            road.DisplaySettings.ImageDescriptor.Dpi = 120;
            road.SaveState();
            GISDataSource restored = new GISDataSource("Web maps", "key=" + key, String.Empty);
            restored.LoadState(dataSource.SaveState());
            // Uses the same name and definition as the Road resource built in the style loop.
            MapResource again = (MapResource)restored.CreateResource(new ResourceInfo("{\"MapStyle\":\"Road\",\"Culture\":\"" + culture.Name + "\"}", ResourceType.MapResource, true, true), "Road");
            Item("Restored dpi", again.DisplaySettings.ImageDescriptor.Dpi.ToString());
            Item("Restored levels", again.MapInformation.TileCacheInfo.Levels.Length.ToString());
            road.Dispose();
            geocodeResource.Dispose();
            dataSource.Dispose();

            writer.Write("<!DOCTYPE html><html><head><title>Web-service data source</title></head><body>");
            // Closes the last section's list. The buffer is never empty here because Section has
            // already run five times.
            writer.Write(html.Append("</dl>").ToString());
            writer.Write("</body></html>");
        }

        private void Section(string id, string title)
        {
            // The first call, with the buffer empty, only opens a list; every later call first
            // closes the previous one. The id and title are not encoded, and every caller passes
            // literals.
            html.AppendFormat("{0}<h2 id=\"{1}\">{2}</h2><dl>", html.Length == 0 ? String.Empty : "</dl>", id, title);
        }

        private void Item(string name, string value)
        {
            // Both the name and the value are encoded, so markup coming from the query or from
            // library results shows as text.
            html.AppendFormat("<dt>{0}</dt><dd>{1}</dd>", HttpUtility.HtmlEncode(name), HttpUtility.HtmlEncode(value));
        }
    }
}
