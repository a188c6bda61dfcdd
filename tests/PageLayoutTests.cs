using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The page-layout control (008) on its example page, driven as a browser does: its
    /// tools' gestures as client callbacks, the toolbar's commands and the export as postbacks.
    /// </summary>
    [Collection("Examples site")]
    public class PageLayoutTests
    {
        private const string Url = "examples/PageLayout.aspx";
        private readonly HttpClient client;
        private string page;

        public PageLayoutTests(DataSourcesWebExample site)
        {
            client = site.CreateClient();
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 Chrome/120.0");
            page = Send(HttpMethod.Get, Url, null);
        }

        private string Send(HttpMethod method, string url, Dictionary<string, string> form)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, url);
            if (form != null)
            {
                foreach (string field in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                    form[field] = WebUtility.HtmlDecode(Regex.Match(page, "id=\"" + field + "\" value=\"([^\"]*)\"").Groups[1].Value);
                request.Content = new FormUrlEncodedContent(form);
            }
            return client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A callback to the control; gives its answer (or the page's, for a postback).</summary>
        private string Callback(string argument)
        {
            return Send(HttpMethod.Post, Url, new Dictionary<string, string> { { "__CALLBACKID", "PageLayout1" }, { "__CALLBACKPARAM", argument } });
        }

        private string Drag(string eventArg, string mode, int minx, int miny, int maxx, int maxy, int frame = 0)
        {
            return Callback(string.Format("EventArg={0}&minx={1}&miny={2}&maxx={3}&maxy={4}&dataframeIndex={5}&PageLayout1_mode={6}", eventArg, minx, miny, maxx, maxy, frame, mode));
        }

        private string Postback(string button, string query = "")
        {
            page = Send(HttpMethod.Post, Url + query, new Dictionary<string, string> { { button, button } });
            return page;
        }

        /// <summary>The frame's place on the image ("left,top,width,height") in a page or an answer.</summary>
        private static string Frame(string text)
        {
            return Regex.Match(text.Replace("\\u0027", "'"), @"DataFrameObject\('PageLayout1',0,(\d+,\d+,\d+,\d+)").Groups[1].Value;
        }

        /// <summary>The map coordinates that the image's point (50, 98) converts to.</summary>
        private string MapPoint()
        {
            return Regex.Match(Send(HttpMethod.Get, Url, null), @"map \(\d+,\d+\) -&gt; ([-\d.]+ [-\d.]+)").Groups[1].Value;
        }

        private Bitmap Image(string url)
        {
            return new Bitmap(new MemoryStream(client.GetByteArrayAsync(url).Result));
        }

        [Fact]
        public void DrawsThePageWithItsMapFrameFittedToTheImage()
        {
            // An 8.5 x 11 page in a 400 x 500 image: the page's extent is widened to the image's aspect.
            Assert.Equal("30,68,340,341", Frame(page));
            using (Bitmap image = Image(Regex.Match(page, "\"imageUrl\":\"([^\"]+)\"").Groups[1].Value))
            {
                Assert.Equal(new Size(400, 500), image.Size);
                Assert.Equal(Color.FromArgb(255, 211, 211, 211).ToArgb(), image.GetPixel(2, 250).ToArgb());
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(20, 250).ToArgb());
            }
        }

        [Fact]
        public void ZoomsPansAndResetsThePage()
        {
            Assert.Equal("0,0,400,500", Frame(Drag("dragrectangle", "PageZoomIn", 100, 100, 300, 300)));
            Assert.Equal("0,52,400,448", Frame(Drag("dragrectangle", "PageZoomOut", 50, 62, 350, 437)));
            Assert.Equal("30,68,340,341", Frame(Callback("EventArg=ZoomToFullExtent")));
            // The page centred 100 pixels left of its middle: the frame moves right by 100.
            Drag("dragimage", "PagePan", 100, 250, 0, 0);
            Assert.Equal("130,68,270,341", Frame(Callback("EventArg=DrawPageLayout")));
            // Full size: the page at its own size, larger than the image.
            Assert.Equal("51,0,349,500", Frame(Postback("FullSize")));
        }

        /// <summary>The colour of the page image at the frame's middle, image pixel (200, 238).</summary>
        private int FrameMiddle()
        {
            using (Bitmap image = Image(Regex.Match(Send(HttpMethod.Get, Url, null), "\"imageUrl\":\"([^\"]+)\"").Groups[1].Value))
                return image.GetPixel(200, 238).ToArgb();
        }

        [Fact]
        public void ZoomsPansAndResetsTheMapInItsFrame()
        {
            // Pixels within the frame (at 30,68 on the image, 340 x 341), as the page's script sends
            // them; a drag sends the frame's centre less the drag. Cities are red dots.
            int city = Color.FromArgb(192, 0, 0).ToArgb();
            string full = MapPoint();
            // Avon, at image pixel (97,306), dragged to the frame's middle.
            Drag("mapdragimage", "PageMapPan", 67, 239, 0, 0);
            Assert.Equal(city, FrameMiddle());
            Postback("MapFullExtent");
            // A box around Corde, at image pixel (268,204.5): Corde comes to the frame's middle.
            Drag("mapdragrectangle", "PageMapZoomIn", 218, 116, 258, 157);
            Assert.Equal(city, FrameMiddle());
            // A map-center click without drag, then a zoom out, keep it there.
            Drag("mapdragimage", "PageMapPan", 170, 171, 0, 0);
            Drag("mapdragrectangle", "PageMapZoomOut", 85, 85, 255, 256);
            Assert.Equal(city, FrameMiddle());
            Postback("MapFullExtent");
            Assert.Equal(full, MapPoint());
            // The same centring sent as a plain postback, as a tool that posts back sends it.
            page = Send(HttpMethod.Post, Url, new Dictionary<string, string> { { "__EVENTTARGET", "PageLayout1" }, { "__EVENTARGUMENT", "MapDragImage" },
                { "minx", "67" }, { "miny", "239" }, { "mapIndex", "0" }, { "PageLayout1_mode", "PageMapPan" } });
            Assert.Equal(city, FrameMiddle());
        }

        [Fact]
        public void ShowsLegendSwatchesAndSwitchesLayers()
        {
            Assert.Equal(3, Regex.Matches(page, "class=\"swatch\"").Count);
            Assert.Contains("[x] Cities", page);
            Assert.Contains("[ ] Cities", Send(HttpMethod.Get, Url + "?layer=0&visible=false", null));
            Assert.Contains("[x] Cities", Send(HttpMethod.Get, Url + "?layer=0&visible=true", null));
        }

        [Fact]
        public void ExportsThePageToAnImageUrl()
        {
            string url = Regex.Match(Postback("Export"), "id=\"export\" href=\"([^\"]+)\"").Groups[1].Value;
            using (Bitmap image = Image(url))
                Assert.Equal(new Size(816, 1056), image.Size);
        }

        [Fact]
        public void ConvertsPageAndMapPointsBothWays()
        {
            // The frame is at (30,68) and shows the map from x 0 at 3.4 pixels a unit.
            Assert.Contains("page (100,200) -&gt; 2.05 6.6 -&gt; (100,200); map (50,98) -&gt; 5.882 91.324 -&gt; (50,98)", page);
        }

        [Fact]
        public void TheConverterTurnsImagePointsToPagePointsAndBack()
        {
            AGSServerConnection connection = new AGSServerConnection("localhost", null, true);
            using (WebPageLayout layout = new WebPageLayout(connection.ServerObjectManager.CreateServerContext("World", "MapServer"), "localhost", null))
            {
                layout.ImageDescriptor = new ImageDescriptor { Width = 400, Height = 500 };
                System.Type converter = typeof(WebPageLayout).Assembly.GetType("ESRI.ArcGIS.ADF.Web.UI.WebControls.PageConverter");
                IPoint page = (IPoint)converter.GetMethod("ToMapPoint", new[] { typeof(WebPageLayout), typeof(int), typeof(int) }).Invoke(null, new object[] { layout, 100, 200 });
                Assert.Equal(layout.ToPagePoint(100, 200).X, page.X);
                Assert.Equal(new System.Drawing.Point(100, 200), converter.GetMethod("FromMapPoint").Invoke(null, new object[] { layout, page }));
            }
        }

        [Fact]
        public void IgnoresUnknownToolsAndFramesOutOfRange()
        {
            // No tool of that name: no server action runs and the page stays as it is.
            Assert.Equal("30,68,340,341", Frame(Drag("dragrectangle", "NoSuchTool", 100, 100, 300, 300)));
            // A frame index beyond the image's frames picks no frame instead of failing.
            Assert.Equal("30,68,340,341", Frame(Drag("mapdragrectangle", "PageMapZoomIn", 30, 68, 200, 238, 5)));
        }
    }
}
