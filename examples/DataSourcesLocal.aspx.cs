/*
 * Builds one HTML report by running a local data source through a fixed series of steps, each of
 * which appends its results to a shared StringBuilder. Render reads query values, falling back to
 * defaults, and initializes the data source. It then draws map resources through Draw, converts
 * between screen and map points, creates a scale bar and lists data frames. Next it calls the
 * geocode, geoprocessing and image proxies, and finally disposes the resources and releases the
 * session's contexts. Section, Item and Image are the only writers to the builder. The order
 * matters: World's map functionality comes from Draw, and the Towns resource is disposed and
 * recreated before the contexts are compared.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Server;
using Envelope = ESRI.ArcGIS.ADF.Web.Geometry.Envelope;
using LocalConverter = ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter;

namespace Examples
{
    /// <summary>
    /// Does what the web framework does with the local data source (DataSourcesLocal) and shows
    /// each result: maps of a pooled and a non-pooled service drawn at an extent and size, the
    /// server-side description of a non-pooled service, screen/map conversion, the scale bar,
    /// data frames, geocoding, geoprocessing and an image service, and the release of the
    /// session's non-pooled contexts. The query may set extent ("xmin ymin xmax ymax"), width,
    /// height, x, y (a screen point), street, city, zip, country (the task's input), and
    /// imageextent, imagewidth and imageheight (the image service's request).
    /// </summary>
    public class DataSourcesLocalPage : Page
    {
        /// <summary>
        /// Holds the whole body; Render writes it once, after every step has appended to it.
        /// </summary>
        private readonly StringBuilder html = new StringBuilder();

        protected override void Render(HtmlTextWriter writer)
        {
            // With no extent value this uses 0 0 50 50; a non-numeric part makes Parse throw, and
            // fewer than four numbers make the indexing throw.
            double[] bounds = Bounds("extent", "0 0 50 50");
            Envelope extent = new Envelope(bounds[0], bounds[1], bounds[2], bounds[3]);
            // Both sizes default to 200; a value that is not an integer makes Int32.Parse throw,
            // and nothing here limits the sizes.
            int width = Int32.Parse(Request.QueryString["width"] ?? "200"), height = Int32.Parse(Request.QueryString["height"] ?? "200");

            GISDataSourceLocal dataSource = new GISDataSourceLocal("Local", String.Empty, "localhost");
            // The data source gets empty state, and then Initialize runs; this happens before any
            // CreateResource call.
            dataSource.LoadState(new Hashtable());
            dataSource.Initialize();

            Section("maps", "Maps drawn at an extent and size");
            MapResourceLocal world = Draw(dataSource, "(default)@World", extent, width, height);
            // Each coordinate of the request extent is multiplied by ten, so the default 0 0 50 50
            // becomes 0 0 500 500.
            MapResourceLocal towns = Draw(dataSource, "(default)@Samples/Towns", new Envelope(extent.XMin * 10, extent.YMin * 10, extent.XMax * 10, extent.YMax * 10), width, height);

            Section("state", "Server-side description of the non-pooled service");
            // Sends the resource's map description to the server and then refreshes, so the extent
            // read next is the server's default description after the apply.
            towns.ApplyMapDescriptionToServer();
            towns.RefreshServerObjects();
            Item("Server extent after apply", Text(towns.MapServerInfo.DefaultMapDescription));
            // The same definition is then created again, so the next two items compare its server
            // context with the one stored in session under that key and read its extent once more.
            towns.Dispose();
            MapResourceLocal again = (MapResourceLocal)dataSource.CreateResource("(default)@Samples/Towns", "Towns again");
            again.Initialize();
            Item("Same context", (again.ServerContextInfo.ServerContext == Session["servercontext_Local_Samples/Towns_Map"]).ToString());
            Item("Server extent after dispose", Text(again.MapServerInfo.DefaultMapDescription));

            Section("convert", "Screen and map");
            // Index 0 is the map functionality that Draw added for World.
            MapFunctionality worldMap = (MapFunctionality)world.Functionalities[0];
            IServerContext context = world.ServerContextInfo.ServerContext;
            // The value-object description and a display of the requested size at 96 DPI become
            // COM objects in World's context, which the converter calls below take.
            IMapDescription description = (IMapDescription)ESRI.ArcGIS.ADF.ArcGISServer.Converter.ValueObjectToComObject(worldMap.MapDescription, context);
            IImageDisplay display = (IImageDisplay)ESRI.ArcGIS.ADF.ArcGISServer.Converter.ValueObjectToComObject(new ESRI.ArcGIS.ADF.ArcGISServer.ImageDisplay { ImageWidth = width, ImageHeight = height, ImageDPI = 96 }, context);
            int x = Int32.Parse(Request.QueryString["x"] ?? "80"), y = Int32.Parse(Request.QueryString["y"] ?? "80");
            // Screen point x, y (80, 80 by default) goes to map coordinates, and then back to the
            // screen, to show the round trip.
            ESRI.ArcGIS.Geometry.IPoint mapPoint = LocalConverter.ToMapPoint(context, world.MapServer, description, display, x, y);
            Item(String.Format("Screen {0} {1} on the map", x, y), String.Format(CultureInfo.InvariantCulture, "{0} {1}", mapPoint.X, mapPoint.Y));
            System.Drawing.Point screen = LocalConverter.FromMapPoint(context, world.MapServer, description, display, mapPoint);
            Item("Back on the screen", screen.X + " " + screen.Y);
            // Envelope 1 2 3 4 with WKID 4326 goes to the server form and back, to show whether
            // its coordinates and spatial reference survive.
            Envelope copy = LocalConverter.FromIEnvelope(LocalConverter.ToIEnvelope(new Envelope(1, 2, 3, 4) { SpatialReference = new ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference(4326, null) }, context));
            Item("Envelope through the server", copy + " wkid " + copy.SpatialReference.WKID);

            Section("scalebar", "Scale bar");
            Item("Supported", world.SupportsFunctionality(typeof(IScaleBarFunctionality)).ToString());
            // The item shows the type that was created and the name of the resource it belongs to.
            IGISFunctionality scaleBar = world.CreateFunctionality(typeof(IScaleBarFunctionality), "scalebar");
            Item("Created", scaleBar.GetType().Name + " of " + scaleBar.Resource.Name);

            Section("frames", "Data frames");
            // Frame names of each service on localhost, joined with commas.
            Item("World", String.Join(", ", MapResourceLocal.GetDataFrames("localhost", "World")));
            Item("Samples/Towns", String.Join(", ", MapResourceLocal.GetDataFrames("localhost", "Samples/Towns")));
            // A frame other than the service's first, drawn by name at the extent asked of World.
            Draw(dataSource, "World@Samples/Towns", extent, width, height).Dispose();

            Section("services", "Geocoding, geoprocessing and images");
            GeocodeResourceLocal geocoder = (GeocodeResourceLocal)dataSource.CreateResource("Addresses", "Geocode");
            geocoder.Initialize();
            // Address fields come from the query; ZIP defaults to an empty string.
            PropertySet address = new PropertySet { PropertyArray = new[] { Property("Street", Request.QueryString["street"] ?? "12 Mill Rd"), Property("City", Request.QueryString["city"] ?? "Brill"), Property("ZIP", Request.QueryString["zip"] ?? "") } };
            foreach (PropertySetProperty p in geocoder.GeocodeServerProxy.GeocodeAddress(address, null).PropertyArray)
            {
                // Point values show as "X Y", and any other value goes through invariant
                // Convert.ToString.
                PointN point = p.Value as PointN;
                Item("Geocode " + p.Key, point == null ? Convert.ToString(p.Value, CultureInfo.InvariantCulture) : String.Format(CultureInfo.InvariantCulture, "{0} {1}", point.X, point.Y));
            }
            GeoprocessingResourceLocal tools = (GeoprocessingResourceLocal)dataSource.CreateResource("Tools", "Tools");
            tools.Initialize();
            string country = Request.QueryString["country"] ?? "Westland";
            PropertySet outputs = tools.GPServerProxy.Execute("CountCities", new PropertySet { PropertyArray = new[] { Property("Country", country) } });
            // Only the first output is shown, and indexing throws if there is none.
            Item("Cities in " + country, Convert.ToString(outputs.PropertyArray[0].Value, CultureInfo.InvariantCulture));
            ImageResourceLocal elevation = (ImageResourceLocal)dataSource.CreateResource("Samples/Elevation", "Elevation");
            elevation.Initialize();
            // The image extent defaults to 0 0 80 80, and the image size to 80 by 80.
            double[] imageBounds = Bounds("imageextent", "0 0 80 80");
            EnvelopeN imageExtent = new EnvelopeN { XMin = imageBounds[0], YMin = imageBounds[1], XMax = imageBounds[2], YMax = imageBounds[3] };
            ImageResult raster = elevation.ImageServerProxy.ExportImage(imageExtent, Int32.Parse(Request.QueryString["imagewidth"] ?? "80"), Int32.Parse(Request.QueryString["imageheight"] ?? "80"));
            Image("Elevation image", raster.ImageData);

            Section("release", "Release of the session's non-pooled contexts");
            // Lists the session keys with the context prefix, so the After item shows what the
            // release removed.
            Item("Before", String.Join(", ", ContextKeys()));
            again.Dispose();
            geocoder.Dispose();
            dataSource.Dispose();
            // Runs after the resources and the data source are disposed.
            GISDataSourceLocal.ReleaseNonPooledContexts(Session);
            Item("After", String.Join(", ", ContextKeys()));

            writer.Write("<!DOCTYPE html><html><head><title>Local data source</title></head><body>");
            // Closes the list opened by the last Section call, which no later Section closes.
            writer.Write(html.Append("</dl>").ToString());
            writer.Write("</body></html>");
        }

        /// <summary>Creates and initializes a map resource, and draws it with its map functionality.</summary>
        private MapResourceLocal Draw(GISDataSourceLocal dataSource, string definition, Envelope extent, int width, int height)
        {
            // The definition is used both as the resource's definition and as its name.
            MapResourceLocal resource = (MapResourceLocal)dataSource.CreateResource(definition, definition);
            resource.Initialize();
            MapFunctionality map = (MapFunctionality)resource.CreateFunctionality(typeof(IMapFunctionality), "map");
            map.Initialize();
            // Render later reads World's map functionality at index 0 of this collection.
            resource.Functionalities.Add(map);
            // The size is set before DrawExtent so that the image is drawn at it.
            map.DisplaySettings.ImageDescriptor.Width = width;
            map.DisplaySettings.ImageDescriptor.Height = height;
            ESRI.ArcGIS.ADF.Web.MapImage image = map.DrawExtent(extent);
            // The extent that was drawn is reported, and it may differ from the extent that was
            // asked for.
            Envelope drawn = image.ImageExtent;
            // Removes the default-frame prefix, so "(default)@World" becomes "World", while
            // "World@Samples/Towns" stays whole.
            string label = definition.Replace("(default)@", String.Empty);
            Item(label + " pooled", resource.ServerContextInfo.IsServerContextPooled.ToString());
            Item(label + " extent", Text(new EnvelopeN { XMin = drawn.XMin, YMin = drawn.YMin, XMax = drawn.XMax, YMax = drawn.YMax }));
            Image(label + " image", image.MimeData.Bytes);
            // The caller owns the resource and disposes it.
            return resource;
        }

        private string[] ContextKeys()
        {
            ArrayList keys = new ArrayList();
            // Keys are listed in the order Session.Keys gives them.
            foreach (string key in Session.Keys)
            {
                if (key.StartsWith("servercontext_"))
                    keys.Add(key);
            }
            return (string[])keys.ToArray(typeof(string));
        }

        private static PropertySetProperty Property(string key, object value)
        {
            return new PropertySetProperty { Key = key, Value = value };
        }

        private static double Number(string text)
        {
            // Invariant culture makes "." the decimal separator whatever the server's culture.
            return Double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>The numbers "xmin ymin xmax ymax" of the query's value, or of the default.</summary>
        private double[] Bounds(string name, string fallback)
        {
            // Splits on single spaces, so two spaces in a row leave an empty part that makes Parse
            // throw.
            return Array.ConvertAll((Request.QueryString[name] ?? fallback).Split(' '), Number);
        }

        private static string Text(ESRI.ArcGIS.ADF.ArcGISServer.MapDescription description)
        {
            // Casts MapArea to MapExtent and its Extent to EnvelopeN; any other type throws
            // InvalidCastException.
            return Text((EnvelopeN)((ESRI.ArcGIS.ADF.ArcGISServer.MapExtent)description.MapArea).Extent);
        }

        private static string Text(EnvelopeN e)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", e.XMin, e.YMin, e.XMax, e.YMax);
        }

        private void Section(string id, string title)
        {
            // The first call finds the builder empty and opens without closing anything; every
            // later call first closes the previous list. Id and title are not encoded.
            html.AppendFormat("{0}<h2 id=\"{1}\">{2}</h2><dl>", html.Length == 0 ? String.Empty : "</dl>", id, title);
        }

        private void Item(string name, string value)
        {
            // Both name and value are HTML-encoded before they are appended.
            html.AppendFormat("<dt>{0}</dt><dd>{1}</dd>", HttpUtility.HtmlEncode(name), HttpUtility.HtmlEncode(value));
        }

        private void Image(string name, byte[] png)
        {
            // The bytes become a base64 data URI labeled as PNG, and the encoded name is used
            // again as alt text.
            html.AppendFormat("<dt>{0}</dt><dd><img alt=\"{0}\" src=\"data:image/png;base64,{1}\" /></dd>", HttpUtility.HtmlEncode(name), Convert.ToBase64String(png));
        }
    }
}
