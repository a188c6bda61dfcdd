/*
 * Tests the local GIS data source three ways: through the rendered example page, through a probe
 * page whose session is ended, and in process on the classes themselves. ExamplesSiteCollection
 * lets every class in the "Examples site" collection share one DataSourcesWebExample host.
 * LocalExampleTests reads the page's definition-list entries and its embedded base64 PNG images.
 * LocalSessionEndTests ends a session and polls until its contexts are reported released.
 * LocalRuleTests creates resources directly and reaches the converter's non-public methods through
 * reflection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using Xunit;

namespace Tests
{
    /// <summary>The example pages' host, shared: one runtime compiles the examples folder.</summary>
    [CollectionDefinition("Examples site")]
    public class ExamplesSiteCollection : ICollectionFixture<DataSourcesWebExample> { }

    /// <summary>
    /// The local data source (005) as its example page drives it over the GIS server
    /// stand-in.
    /// </summary>
    [Collection("Examples site")]
    public class LocalExampleTests
    {
        /// <summary>
        /// Static because xUnit makes a new instance for each fact. The first constructor fetches
        /// the page, and the "??" lets later instances reuse it.
        /// </summary>
        private static string page;
        private readonly DataSourcesWebExample site;

        public LocalExampleTests(DataSourcesWebExample site)
        {
            this.site = site;
            // Decoding entities lets the entries below be matched as plain text.
            page = page ?? WebUtility.HtmlDecode(site.Get("examples/DataSourcesLocal.aspx"));
        }

        /// <summary>
        /// The dt and dd must be adjacent with nothing between them. An empty value matches an
        /// empty dd.
        /// </summary>
        private void Shows(string name, string value)
        {
            Assert.Contains("<dt>" + name + "</dt><dd>" + value + "</dd>", page);
        }

        private static Bitmap Picture(string html, string image)
        {
            // Takes the first img whose alt is followed directly by a PNG data URI. If there is no
            // match, the group is empty, so the decoded array is empty and the Bitmap constructor
            // throws.
            string data = Regex.Match(html, "alt=\"" + image + "\" src=\"data:image/png;base64,([^\"]+)\"").Groups[1].Value;
            return new Bitmap(new MemoryStream(Convert.FromBase64String(data)));
        }

        private Color Pixel(string image, int x, int y)
        {
            // The bitmap is disposed once the pixel is read; the Color value does not depend on
            // it.
            using (Bitmap bitmap = Picture(page, image))
                return bitmap.GetPixel(x, y);
        }

        [Fact]
        public void DrawsPooledAndNonPooledMapsAtTheExtent()
        {
            Shows("World pooled", "True");
            Shows("Samples/Towns pooled", "False");
            Shows("World extent", "0 0 50 50");
            // Comparing ToArgb integers ignores the name state that Color equality also compares.
            Assert.Equal(Color.FromArgb(0xC0, 0, 0).ToArgb(), Pixel("World image", 80, 80).ToArgb());
            Assert.Equal(Color.FromArgb(0x80, 0x40, 0).ToArgb(), Pixel("Samples/Towns image", 100, 100).ToArgb());
        }

        [Fact]
        public void NonPooledServiceKeepsTheAppliedDescriptionUntilDisposed()
        {
            // The applied description narrows the server extent to 0–500. It stays until dispose,
            // which puts back the full 0–1000 extent.
            Shows("Server extent after apply", "0 0 500 500");
            Shows("Same context", "True");
            Shows("Server extent after dispose", "0 0 1000 1000");
        }

        [Fact]
        public void ScreenAndMapPointsRoundTrip()
        {
            // Screen (80, 80) maps to (20, 30) and back to (80, 80), so the two conversions invert
            // each other.
            Shows("Screen 80 80 on the map", "20 30");
            Shows("Back on the screen", "80 80");
            Shows("Envelope through the server", "1 2 3 4 wkid 4326");
        }

        [Fact]
        public void ScaleBarIsSupportedAndCreated()
        {
            Shows("Supported", "True");
            Shows("Created", "ScaleBarFunctionalityLocal of (default)@World");
        }

        [Fact]
        public void ListsAndDrawsDataFrames()
        {
            Shows("World", "World");
            Shows("Samples/Towns", "Towns, World");
            // The World frame of Samples/Towns, drawn by name: the city Avon at (20, 30).
            Assert.Equal(Color.FromArgb(0xC0, 0, 0).ToArgb(), Pixel("World@Samples/Towns image", 80, 80).ToArgb());
        }

        [Fact]
        public void GeocodesRunsATaskAndDrawsAnImage()
        {
            Shows("Geocode Match_addr", "12 Mill Rd, Brill, 10002");
            Shows("Geocode Shape", "35 15");
            Shows("Cities in Westland", "2");
            Assert.Equal(Color.White.ToArgb(), Pixel("Elevation image", 55, 35).ToArgb());
        }

        [Fact]
        public void TakesTheTaskInputAndTheImageRequestFromTheQuery()
        {
            // The "+" in the query stands for a space, so imageextent reads "0 40 40 80", with a
            // 40 x 20 image.
            string other = site.Get("examples/DataSourcesLocal.aspx?country=Eastland&imageextent=0+40+40+80&imagewidth=40&imageheight=20");
            Assert.Contains("<dt>Cities in Eastland</dt><dd>1</dd>", other);
            // The raster's north-west quarter at 40 x 20: its cell at column 3, row 3 is at
            // (35, 17), where the whole raster at 80 x 80 has it at (35, 35).
            using (Bitmap image = Picture(other, "Elevation image"))
            {
                Assert.Equal(new Size(40, 20), image.Size);
                // Both pixels come from GetPixel, so comparing the Color values directly is enough
                // here.
                Assert.Equal(Pixel("Elevation image", 35, 35), image.GetPixel(35, 17));
            }
        }

        [Fact]
        public void ReleasesTheSessionsNonPooledContexts()
        {
            // Before lists the two non-pooled context keys; After is an empty dd.
            Shows("Before", "servercontext_Local_Samples/Towns_Map, servercontext_Local_Addresses_GC");
            Shows("After", "");
        }
    }

    /// <summary>The Applications module releases the session's non-pooled contexts at its end.</summary>
    [Collection("Probe site")]
    public class LocalSessionEndTests
    {
        private readonly ProbeSite site;

        public LocalSessionEndTests(ProbeSite site)
        {
            this.site = site;
        }

        [Fact]
        public void SessionEndReleasesNonPooledContexts()
        {
            using (HttpClient client = site.CreateClient())
            {
                client.GetStringAsync("Probe/LocalSession.aspx?context=1").Wait();
                Assert.Equal("Samples/Towns", client.GetStringAsync("Probe/LocalSession.aspx?check=1").Result.Trim());
                client.GetStringAsync("Probe/LocalSession.aspx?abandon=1").Wait();
                string state = null;
                // Checks up to 20 times, 250 ms apart (about 5 s in all), until the state reads
                // released. The sleep sits in the increment, so it comes after each check.
                for (int i = 0; i < 20 && state != "released"; i++, Thread.Sleep(250))
                    state = client.GetStringAsync("Probe/LocalSession.aspx?check=1").Result.Trim();
                Assert.Equal("released", state);
            }
        }
    }

    /// <summary>
    /// Rules the jobs rest on: shared contexts are counted per resource and a pooled one is
    /// given back with the last resource, a non-pooled one is kept; conversions of formats and units.
    /// </summary>
    [Collection("In process")]
    public class LocalRuleTests
    {
        [Fact]
        public void SharedContextsAreCountedAndPooledOnesReleasedWithTheLast()
        {
            // Initialize runs before any resource is created from the data source.
            GISDataSourceLocal dataSource = new GISDataSourceLocal("Rules", String.Empty, "localhost");
            dataSource.Initialize();
            MapResourceLocal first = (MapResourceLocal)dataSource.CreateResource("(default)@World", "A");
            MapResourceLocal second = (MapResourceLocal)dataSource.CreateResource("(default)@World", "B");
            first.Initialize();
            second.Initialize();
            // Two resources on the same "(default)@World" get the very same ServerContextInfo
            // object.
            Assert.Same(first.ServerContextInfo, second.ServerContextInfo);
            ServerContextInfo shared = first.ServerContextInfo;
            // The context survives the first dispose because the second resource still holds it.
            // Only the last dispose clears ServerContext.
            first.Dispose();
            Assert.NotNull(shared.ServerContext.ServerObject);
            second.Dispose();
            Assert.Null(shared.ServerContext);

            MapResourceLocal towns = (MapResourceLocal)dataSource.CreateResource("(default)@Samples/Towns", "T");
            // Turning off sharing before Initialize gives the resource its own non-pooled context,
            // whose server object is still there after dispose.
            towns.IsServerContextShared = false;
            towns.Initialize();
            ServerContextInfo own = towns.ServerContextInfo;
            Assert.False(own.IsServerContextPooled);
            towns.Dispose();
            Assert.NotNull(own.ServerContext.ServerObject);
        }

        [Fact]
        public void ConvertsImageFormatsAndUnits()
        {
            Type converter = typeof(ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local.Converter);
            // Looks up a static non-public method by name, invokes it with no target, and compares
            // the returned value as a string.
            Func<string, object[], string> call = (name, args) => converter.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args).ToString();
            Assert.Equal("esriImagePNG24", call("ToEsriImageFormat", new object[] { ESRI.ArcGIS.ADF.Web.ImageFormat.PNG32 }));
            Assert.Equal("esriImageGIF", call("ToEsriImageFormat", new object[] { ESRI.ArcGIS.ADF.Web.ImageFormat.IMAGE }));
            Assert.Equal("esriImagePNG", call("ToEsriImageFormat", new object[] { ESRI.ArcGIS.ADF.Web.ImageFormat.PNG8 }));
            Assert.Equal("esriImageSVGZ", call("ToEsriImageFormat", new object[] { ESRI.ArcGIS.ADF.Web.ImageFormat.SVGZ }));
            Assert.Equal("esriKilometers", call("ToESRIUnits", new object[] { ESRI.ArcGIS.ADF.Web.ScaleBarUnits.Kilometers }));
        }
    }
}
