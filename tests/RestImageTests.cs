/*
 * Checks the image service jobs and a server object extension's calls through the REST handler,
 * reusing RestTests.Send and RestTests.Body for requests and status checks. The tests cover the
 * service description and its statistics, exported images with their sizes, extents, formats and
 * spatial references, pixel types, catalog items, raster downloads, and the extension's schema,
 * resources and operations.
 */
using System.Drawing;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The REST handler's image service jobs at /rest over the stand-in's raster (the service's
    /// description, exported images, catalog items and raster files) and its extension calls.
    /// </summary>
    [Collection("Manager site")]
    public class RestImageTests
    {
        private const string Service = "services/Samples/Elevation/ImageServer";

        private readonly ManagerSite site;

        public RestImageTests(ManagerSite site)
        {
            this.site = site;
        }

        private string Get(string path, HttpStatusCode status = HttpStatusCode.OK)
        {
            return RestTests.Body(RestTests.Send(site, path), status);
        }

        [Fact]
        public void ServiceStatisticsComeFromThePixels()
        {
            string json = Get(Service + "?f=json");
            Assert.Contains("\"bandCount\":1,\"pixelType\":\"PT_UCHAR\"", json);
            // Band statistics are computed from the raster's pixel values, and the HTML page links
            // an export of the full 0,0,80,80 extent.
            Assert.Contains("\"minValues\":[10],\"maxValues\":[96],\"meanValues\":[40.3492063492063", json);
            Assert.Contains("<a href=\"/rest/services/Samples/Elevation/ImageServer/exportImage?bbox=0,0,80,80&pixelType=PT_UCHAR\">", Get(Service));
        }

        [Fact]
        public void ExportedImageHasTheAskedSizeAndTheWidenedExtent()
        {
            string json = Get(Service + "/exportImage?bbox=0,0,80,40&size=100,100&f=json");
            // A bbox of 80 x 40 asked into a 100 x 100 image is widened to the image's square
            // shape on its short side: the height grows from 40 to 80 about its centre y 20,
            // giving ymin -20 and ymax 60, while x stays 0 to 80.
            Assert.Contains("\"width\":100,\"height\":100,\"extent\":{\"xmin\":0,\"ymin\":-20,\"xmax\":80,\"ymax\":60", json);
            string href = json.Substring(json.IndexOf("http://"), json.IndexOf(".png") + 4 - json.IndexOf("http://"));
            using (HttpClient client = new HttpClient())
                Assert.Equal("image/png", client.GetAsync(href).Result.Content.Headers.ContentType.MediaType);
            // With f=image the answer is the image itself, its type following format; without f,
            // the HTML page embeds the exported image.
            HttpResponseMessage image = RestTests.Send(site, Service + "/exportImage?bbox=0,0,80,80&size=30,20&format=jpg&f=image");
            Assert.Equal("image/jpeg", image.Content.Headers.ContentType.MediaType);
            Assert.Contains("<img src=\"http://", Get(Service + "/exportImage?bbox=0,0,80,80"));
            // A malformed bbox is reported inside an HTML page, while an inverted one (xmin 80
            // above xmax 0) asked in JSON is a 400 both in the body and in the HTTP status.
            Assert.Contains("Invalid value of parameter &#39;bbox&#39;.", Get(Service + "/exportImage?bbox=5,a,3"));
            Assert.Contains("\"code\":400", Get(Service + "/exportImage?bbox=80,0,0,80&f=json", HttpStatusCode.BadRequest));
        }

        [Fact]
        public void ExportImageTakesBboxSRAndImageSRInAnyOrder()
        {
            // The raster's extent, 0,0,80,80 in degrees, in web mercator.
            const string Mercator = "0,0,8905559.263,15538711.096";
            // The raster's extent given in web mercator still covers the whole image, so the
            // middle pixel is opaque; imageSR instead puts the answer's extent into web mercator.
            using (Bitmap image = new Bitmap(RestTests.Send(site, Service + "/exportImage?bboxSR=102100&bbox=" + Mercator + "&size=20,20&format=png&f=image").Content.ReadAsStreamAsync().Result))
                Assert.Equal(255, image.GetPixel(10, 10).A);
            string json = Get(Service + "/exportImage?imageSR=102100&bbox=0,0,80,80&size=20,20&f=json");
            Assert.Contains("\"ymax\":15538711.09", json);
            Assert.Contains("\"spatialReference\":{\"wkid\":102100}", json);
        }

        [Fact]
        public void PixelTypeIsTakenByNameOrCode()
        {
            // A pixel type is matched by its long name or by its short code, and the form
            // preselects the short code; an unknown name is reported in the page.
            Assert.Contains("<option value=\"F32\" selected='true'>", Get(Service + "/exportImage?bbox=0,0,80,80&pixelType=PT_FLOAT"));
            Assert.Contains("<option value=\"S16\" selected='true'>", Get(Service + "/exportImage?bbox=0,0,80,80&pixelType=S16"));
            Assert.Contains("Invalid value of parameter &#39;pixelType&#39;.", Get(Service + "/exportImage?bbox=0,0,80,80&pixelType=PT_BOGUS"));
        }

        [Fact]
        public void CatalogItemAndItsFile()
        {
            Assert.Equal("{\"attributes\":{\"OBJECTID\":2,\"Name\":\"South\"},\"geometry\":{\"rings\":[[[0,0],[0,40],[80,40],[80,0],[0,0]]],\"spatialReference\":{\"wkid\":4326}}}",
                Get(Service + "/2?f=json"));
            Get(Service + "/9?f=json", HttpStatusCode.NotFound);
            // The download is a TIFF attachment named for the raster, and its first byte 'I'
            // begins the little-endian TIFF byte-order mark. A missing rasterId is a 400, and so
            // is an unknown one.
            HttpResponseMessage file = RestTests.Send(site, Service + "/download?rasterId=1");
            Assert.Equal("image/tiff", file.Content.Headers.ContentType.MediaType);
            Assert.Contains("attachment; filename=\"north.tif\"", string.Join(",", file.Content.Headers.GetValues("Content-Disposition")));
            Assert.Equal((byte)'I', file.Content.ReadAsByteArrayAsync().Result[0]);
            Assert.Contains("Parameter &#39;rasterId&#39; is required.", Get(Service + "/download", HttpStatusCode.BadRequest));
            Assert.Contains("\"message\":\"Invalid value of parameter \\u0027rasterId\\u0027.\"", Get(Service + "/download?rasterId=9&f=json", HttpStatusCode.BadRequest));
        }

        [Fact]
        public void ExtensionSchemaResourcesAndOperations()
        {
            const string Soe = "services/World/MapServer/exts/Calculator";
            Assert.StartsWith("{\"name\":\"Calculator\",\"isCollection\":false,\"operations\":[", Get(Soe + "?f=schema"));
            Assert.Equal("{\"id\":2,\"name\":\"Countries\",\"featureCount\":2}", Get(Soe + "/layers/2?f=json"));
            // 2 + 3.5 gives 5.5; without f, the same JSON is shown inside a pre block with its
            // quotes encoded.
            Assert.Equal("{\"sum\":5.5}", Get(Soe + "/sum?a=2&b=3.5&f=json"));
            Assert.Contains("<pre>{&quot;sum&quot;:3}</pre>", Get(Soe + "/sum?a=1&b=2"));
            Assert.Contains("<a href=\"/rest/services/World/MapServer/exts/Calculator/layers\">layers</a>", Get(Soe));
            // buffer refuses GET with 405 and works as a form POST; a circle of radius 2 has area
            // π·4 ≈ 12.57, and the check keeps only "12.".
            Assert.Contains("POST http method only", Get(Soe + "/buffer?x=1&y=1&distance=2&f=json", HttpStatusCode.MethodNotAllowed));
            Assert.Contains("\"area\":12.", RestTests.Body(RestTests.Send(site, Soe + "/buffer", new System.Collections.Generic.Dictionary<string, string>
            {
                { "x", "1" }, { "y", "1" }, { "distance", "2" }, { "f", "json" }
            }), HttpStatusCode.OK));
            Assert.Contains("Invalid URL", Get(Soe + "/layers/2/nope?f=json", HttpStatusCode.BadRequest));
        }
    }
}
