/*
 * Drives the REST handler over HTTP and checks its exact answers: geometry operations, feature
 * edits, related records, popups and symbol images, path resolution, formats and ETags, concurrent
 * requests, geoprocessing pages and login. Send and Body are internal static so that
 * RestImageTests reuses them. AMF answers are read back into JSON by a small AMF3 reader and
 * compared with the server's JSON for the same query.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The REST handler at /rest, over the GIS server stand-in: geometry, feature and map jobs and
    /// the rules they rest on (paths, formats, errors, ETags).
    /// </summary>
    [Collection("Manager site")]
    public class RestTests
    {
        /// <summary>
        /// Square1 is sent as a geometries array and Square2 as a single geometry; the two overlap
        /// in the unit square from (1,1) to (2,2), which is the expected intersection.
        /// </summary>
        private const string Square1 = "{\"geometryType\":\"esriGeometryPolygon\",\"geometries\":[{\"rings\":[[[0,0],[2,0],[2,2],[0,2],[0,0]]]}]}";
        private const string Square2 = "{\"geometryType\":\"esriGeometryPolygon\",\"geometry\":{\"rings\":[[[1,1],[3,1],[3,3],[1,3],[1,1]]]}}";

        private readonly ManagerSite site;

        public RestTests(ManagerSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Each call creates and disposes its own client; a form makes it a POST, and an etag goes
        /// out as If-None-Match, which is how FormatsPrettyAndETags gets a 304.
        /// </summary>
        internal static HttpResponseMessage Send(SiteHost site, string path, Dictionary<string, string> form = null, string etag = null)
        {
            using (HttpClient client = site.CreateClient())
            {
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, "rest/" + path);
                if (form != null)
                    request.Content = new FormUrlEncodedContent(form);
                if (etag != null)
                    request.Headers.TryAddWithoutValidation("If-None-Match", etag);
                return client.SendAsync(request).Result;
            }
        }

        /// <summary>
        /// The body is read before the status is checked, so a wrong status shows the server's
        /// answer in the assertion message.
        /// </summary>
        internal static string Body(HttpResponseMessage response, HttpStatusCode status)
        {
            string body = response.Content.ReadAsStringAsync().Result;
            Assert.True(status == response.StatusCode, response.StatusCode + ": " + body);
            return body;
        }

        private string Get(string path, HttpStatusCode status = HttpStatusCode.OK)
        {
            return Body(Send(site, path), status);
        }

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        [Fact]
        public void IntersectGivesTheCommonSquare()
        {
            string query = "services/Geometry/GeometryServer/intersect?sr=4326&geometries=" + Q(Square1) + "&geometry=" + Q(Square2);
            Assert.Equal("{\"geometryType\":\"esriGeometryPolygon\",\"geometries\":[{\"rings\":[[[1,2],[2,2],[2,1],[1,1],[1,2]]]}]}",
                Get(query + "&f=json"));
            Assert.Contains("\n  \"geometries\" : [", Get(query + "&f=pjson"));
            string html = Get(query + "&f=HTML");
            Assert.Contains("# Intersecting geometries: 1", html);
            Assert.Contains("[1, 2], [2, 2], [2, 1], [1, 1], [1, 2]", html);
            Assert.Contains("Parameter \\u0027sr\\u0027 is not specified.", Get("services/Geometry/GeometryServer/intersect?f=json&sr=&geometries=" + Q(Square1), HttpStatusCode.InternalServerError));
            Assert.Contains("Parameter &#39;geometry&#39; has an invalid value.", Get("services/Geometry/GeometryServer/intersect?sr=4326&geometry=" + Q("{\"geometryType\":\"esriGeometryPolygon\"}")));
        }

        [Fact]
        public void ReshapeReplacesThePartBetweenTheCrossings()
        {
            // The target is the square from 0 to 4. The reshaper starts inside at (2,1), leaves
            // through the bottom edge at (2,0), loops outside and re-enters through the right edge
            // at (4,2), ending inside at (3,2). The boundary from (2,0) by (4,0) to (4,2) is
            // replaced by the loop, and the ends lying inside are dropped.
            string html = Get("services/Geometry/GeometryServer/reshape?sr=4326&target="
                + Q("{\"geometryType\":\"esriGeometryPolygon\",\"geometry\":{\"rings\":[[[0,0],[4,0],[4,4],[0,4],[0,0]]]}}")
                + "&reshaper=" + Q("{\"paths\":[[[2,1],[2,-2],[6,-2],[6,2],[3,2]]]}"));
            Assert.Contains("[2, 0], [2, -2], [6, -2], [6, 2], [4, 2], [4, 4], [0, 4], [0, 0], [2, 0]", html);
        }

        [Fact]
        public void AddedFeaturesGetNewIdsAndCanBeRead()
        {
            Assert.Contains("\"layers\":[{\"id\":0,\"name\":\"Cities\"},", Get("services/World/FeatureServer?f=json"));
            // Two features go in one form post: the first is added and gets a new objectId, while
            // the second names an unknown field and fails on its own with code 1000.
            string added = Body(Send(site, "services/World/FeatureServer/0/addFeatures", new Dictionary<string, string>
            {
                { "f", "json" },
                { "features", "[{\"geometry\":{\"x\":40,\"y\":40},\"attributes\":{\"NAME\":\"Dunn\",\"COUNTRY\":2}},{\"attributes\":{\"BAD\":1}}]" }
            }), HttpStatusCode.OK);
            string id = System.Text.RegularExpressions.Regex.Match(added, "\"objectId\":(\\d+),\"success\":true").Groups[1].Value;
            Assert.Contains("\"success\":false,\"error\":{\"code\":1000,\"description\":\"Unknown field: BAD\"}", added);
            string feature = Get("services/World/MapServer/0/" + id + "?f=json");
            Assert.Contains("\"NAME\":\"Dunn\"", feature);
            Assert.Contains("\"geometry\":{\"x\":40,\"y\":40,\"spatialReference\":{\"wkid\":4326}}", feature);
            // addFeatures sent as a GET with the features in the query is a 400, and a service
            // without feature editing answers "not supported".
            Get("services/World/FeatureServer/0/addFeatures?f=json&features=" + Q("[{\"attributes\":{\"NAME\":\"X\"}}]"), HttpStatusCode.BadRequest);
            Assert.Contains("not supported", Get("services/Samples/Towns/FeatureServer/0/addFeatures?f=json", HttpStatusCode.BadRequest));
        }

        [Fact]
        public void QueryRelatedRecordsFollowsTheRelationship()
        {
            // objectIds 1 and 2 each give a group of related records; the definitionExpression
            // keeps only records with YEAR from 2009 on, and outFields sets both the attributes
            // and the fields list.
            string query = "services/World/FeatureServer/2/queryRelatedRecords?objectIds=1,2&relationshipId=1&outFields=YEAR,NOTE&definitionExpression=" + Q("YEAR >= 2009");
            Assert.Equal("{\"fields\":[{\"name\":\"YEAR\",\"type\":\"esriFieldTypeInteger\",\"alias\":\"YEAR\"},{\"name\":\"NOTE\",\"type\":\"esriFieldTypeString\",\"alias\":\"NOTE\"}],"
                + "\"relatedRecordGroups\":[{\"objectId\":1,\"relatedRecords\":[{\"attributes\":{\"YEAR\":2009,\"NOTE\":\"Autumn\"}}]},"
                + "{\"objectId\":2,\"relatedRecords\":[{\"attributes\":{\"YEAR\":2009,\"NOTE\":\"Summer\"}}]}]}", Get(query + "&f=json"));
            string html = Get(query);
            Assert.Contains("<b>Related record groups:</b> 2", html);
            Assert.Contains("<li><b>NOTE:</b> Summer</li>", html);
            Assert.Contains("Invalid value of parameter &#39;relationshipId&#39;.", Get("services/World/FeatureServer/2/queryRelatedRecords?objectIds=1&relationshipId=7"));
            Assert.DoesNotContain("geometry", Get("services/World/FeatureServer/0/queryRelatedRecords?objectIds=1&relationshipId=0&outFields=*&returnGeometry=false&f=json"));
        }

        [Fact]
        public void QueryRelatedRecordsAsAmfHoldTheRecords()
        {
            string query = "services/World/FeatureServer/0/queryRelatedRecords?objectIds=1,2&relationshipId=0&outFields=*";
            // The AMF answer must decode to exactly the JSON text that the same query gives, so
            // both encodings carry the same records in the same order.
            HttpResponseMessage amf = Send(site, query + "&f=amf");
            Assert.Equal("application/x-amf", amf.Content.Headers.ContentType.MediaType);
            using (BinaryReader reader = new BinaryReader(amf.Content.ReadAsStreamAsync().Result))
                Assert.Equal(Get(query + "&f=json"), AmfAsJson(reader));
        }

        /// <summary>An AMF3 value (null, booleans, numbers, strings, dense arrays, anonymous objects) as JSON text.</summary>
        private static string AmfAsJson(BinaryReader reader)
        {
            // Reads an inline string: its U29 header holds the byte length shifted left past the
            // inline flag, so a header of 11 means 5 bytes. An empty string, with header 1, ends
            // an object's member list.
            Func<string> text = () => Encoding.UTF8.GetString(reader.ReadBytes(U29(reader) >> 1));
            switch (reader.ReadByte())
            {
                case 1: return "null";
                case 2: return "false";
                case 3: return "true";
                // Integers are 29-bit two's complement: shifting left by 3 moves bit 28 into the
                // sign bit, and the arithmetic shift back extends it, so 0x1FFFFFFF becomes -1.
                case 4: return (U29(reader) << 3 >> 3).ToString(CultureInfo.InvariantCulture);
                // AMF doubles are big-endian, so the bytes are reversed for BitConverter on a
                // little-endian host; "R" keeps the digits needed to round-trip.
                case 5: return BitConverter.ToDouble(reader.ReadBytes(8).Reverse().ToArray(), 0).ToString("R", CultureInfo.InvariantCulture);
                case 6: return "\"" + text() + "\"";
                case 9:
                    // A dense array's header is its length shifted left past the inline flag; the
                    // byte read next is the empty name that closes the associative part, and the
                    // elements follow.
                    int count = U29(reader) >> 1;
                    reader.ReadByte();
                    return "[" + string.Join(",", Enumerable.Range(0, count).Select(i => AmfAsJson(reader)).ToArray()) + "]";
                case 10:
                    // The two skipped bytes are the traits header of a dynamic anonymous object
                    // and its empty class name; the members then follow as name and value pairs
                    // until an empty name.
                    reader.ReadBytes(2);
                    List<string> members = new List<string>();
                    for (string name = text(); name != ""; name = text())
                        members.Add("\"" + name + "\":" + AmfAsJson(reader));
                    return "{" + string.Join(",", members) + "}";
            }
            throw new InvalidDataException();
        }

        /// <summary>
        /// Reads AMF3's variable-length integer: each of up to three bytes gives 7 bits while its
        /// high bit is set, and a fourth byte gives a full 8. For example, bytes 0x81 0x00 give 1,
        /// then 1 &lt;&lt; 7 | 0 = 128.
        /// </summary>
        private static int U29(BinaryReader reader)
        {
            int value = 0;
            for (int i = 0; i < 3; i++)
            {
                byte b = reader.ReadByte();
                value = value << 7 | b & 0x7F;
                if (b < 0x80)
                    return value;
            }
            return value << 8 | reader.ReadByte();
        }

        [Fact]
        public void MapFeaturePopupsAndSymbolImages()
        {
            Assert.Contains("\"attributes\":{\"OBJECTID\":2,\"NAME\":\"Eastland\",\"CODE\":\"EL\"}", Get("services/World/MapServer/2/2?f=json"));
            Assert.Contains("Unable to find the feature.", Get("services/World/MapServer/2/99?f=json", HttpStatusCode.BadRequest));
            Assert.Equal("<b>Eastland</b> (EL)", Get("services/World/MapServer/2/2/htmlPopup?f=html"));
            Assert.Contains("<tr><td>NAME</td><td>Brill</td></tr>", Get("services/World/MapServer/0/2/htmlPopup"));
            Assert.Contains("{\"content\":\"\\u003ctable\\u003e", Get("services/World/MapServer/0/2/htmlPopup?f=json"));
            Assert.Contains("Unable to get the HTML popup", Get("services/World/MapServer/0/99/htmlPopup?f=json", HttpStatusCode.BadRequest));
            HttpResponseMessage image = Send(site, "services/World/MapServer/0/images/0.png");
            Assert.Equal("image/png", image.Content.Headers.ContentType.MediaType);
            // 0x89 is the first byte of the PNG signature; a symbol index beyond the layer's
            // symbols is a 404.
            Assert.Equal(0x89, image.Content.ReadAsByteArrayAsync().Result[0]);
            Assert.Contains("Invalid URL", Get("services/World/MapServer/0/images/5.png", HttpStatusCode.NotFound));
        }

        [Fact]
        public void PathsNameFoldersAndUnknownPathsGive404()
        {
            // A service inside a folder is found only by its folder path; the same name at the
            // root is not available.
            Assert.Contains("\"OWNER\":\"Innes\"", Get("services/Samples/Towns/MapServer/1/2?f=json"));
            Assert.Contains("Service Towns/MapServer is not available.", Get("services/Towns/MapServer/1/2?f=json", HttpStatusCode.NotFound));
            Assert.Equal("{\"error\":{\"code\":404,\"message\":\"Invalid URL\",\"details\":[]}}", Get("services/World/MapServer/0/1/nothing?f=json", HttpStatusCode.NotFound));
            Get("nothing", HttpStatusCode.NotFound);
            Get("services/World/FeatureServer/9/addFeatures?f=json", HttpStatusCode.NotFound);
        }

        [Fact]
        public void FormatsPrettyAndETags()
        {
            // pretty=true indents the JSON, and sending back that answer's ETag as If-None-Match
            // gives 304 Not Modified; an unknown f value is a 400.
            HttpResponseMessage first = Send(site, "services/World/FeatureServer?f=json&pretty=true");
            Assert.StartsWith("{\n  \"currentVersion\" : 10.01,\n  \"serviceDescription\"", Body(first, HttpStatusCode.OK));
            Assert.StartsWith("{\"currentVersion\":10.01,\"serviceDescription\":", Get("services/World/FeatureServer?f=json"));
            Assert.Equal(HttpStatusCode.NotModified, Send(site, "services/World/FeatureServer?f=json&pretty=true", null, first.Headers.ETag.Tag).StatusCode);
            Assert.Equal("{\"error\":{\"code\":400,\"message\":\"Invalid format.\",\"details\":[]}}", Get("services/World/FeatureServer?f=xml", HttpStatusCode.BadRequest));
            Assert.StartsWith("{\"feature\":", Get("services/World/MapServer/2/2?f=json"));
        }

        [Fact]
        public async Task ConcurrentRequestsKeepTheirOwnVersionPrefix()
        {
            string[] paths = { "services/World/FeatureServer?f=json", "services/Samples/Elevation/ImageServer?f=json", "services/World/MapServer/2/2?f=json" };
            SemaphoreSlim clients = new SemaphoreSlim(16);
            using (HttpClient client = site.CreateClient())
            {
                // 16 clients at a time, awaited rather than waited on from pool threads, which
                // starved Mono's thread pool.
                string[] answers = await Task.WhenAll(Enumerable.Range(0, 1000).Select(async i =>
                {
                    string path = "rest/" + paths[i % 3];
                    await clients.WaitAsync();
                    try { return await client.GetStringAsync(path); }
                    // fastcgi-mono-server4 (the host) now and then closes a connection before the
                    // body has gone (nginx: "upstream prematurely closed"); that request goes again.
                    catch (Exception e) when (e is IOException || e is HttpRequestException) { return await client.GetStringAsync(path); }
                    finally { clients.Release(); }
                }));
                // Paths cycle by i % 3: indexes 0 and 1 are service descriptions that begin with
                // currentVersion, and index 2 is a feature that must not, so an answer given
                // another request's prefix shows up here.
                Assert.Empty(answers.Where((answer, i) => answer.StartsWith("{\"currentVersion\"") != (i % 3 < 2)));
            }
        }
    
        [Fact]
        public void GeoprocessingTaskPage()
        {
            // A task page shows its execution type, its help URL as a link and list items such as
            // Flat; an unknown task is a 404.
            string html = Get("services/Tools/GPServer/BufferPoints");
            Assert.Contains("<b>Execution Type:</b> esriExecutionTypeSynchronous", html);
            Assert.Contains("<b>Execution Type:</b> esriExecutionTypeAsynchronous", Get("services/Tools/GPServer/CountCities"));
            Assert.Contains("<a target=\"_blank\" href=\"http://localhost/help/BufferPoints.htm\">http://localhost/help/BufferPoints.htm</a>", html);
            Assert.Contains("<li>Flat</li>", html);
            Assert.Contains("Task &#39;Nope&#39; is not available.", Get("services/Tools/GPServer/Nope", HttpStatusCode.NotFound));
        }

        [Fact]
        public void LoginSetsTheTokenAndKeepsTheRedirectOnThisHost()
        {
            // A successful login answers 302 and sets the token in an HttpOnly agstoken cookie; a
            // redirect to another host is replaced by /rest/services on this host.
            HttpResponseMessage ok = Send(site, "login", new Dictionary<string, string>
            {
                { "username", "viewer" }, { "password", "View#2010" }, { "redirect", "http://elsewhere.invalid/x" }
            });
            Assert.Equal(HttpStatusCode.Found, ok.StatusCode);
            Assert.Equal("/rest/services", ok.Headers.Location.OriginalString);
            Assert.Contains(ok.Headers.GetValues("Set-Cookie"), c => c.StartsWith("agstoken=") && c.Contains("HttpOnly"));
            // Without any redirect, the Location is the absolute services URL, while a ReturnUrl
            // in the query is kept as given.
            Assert.Equal(new Uri(site.BaseUri, "rest/services"), Send(site, "login", new Dictionary<string, string> { { "username", "viewer" }, { "password", "View#2010" } }).Headers.Location);
            Assert.Equal("/rest/services/World/MapServer", Send(site, "login?ReturnUrl=/rest/services/World/MapServer", new Dictionary<string, string>
            {
                { "username", "viewer" }, { "password", "View#2010" }
            }).Headers.Location.OriginalString);
            // A failed login answers 200 with the form again and keeps the redirect in its
            // redirect field, so the next try goes to the same place.
            string failed = Body(Send(site, "login?redirect=/rest/services/World/MapServer", new Dictionary<string, string>
            {
                { "username", "viewer" }, { "password", "wrong" }
            }), HttpStatusCode.OK);
            Assert.Contains("Invalid user name or password.", failed);
            Assert.Contains("name=\"redirect\" value=\"/rest/services/World/MapServer\"", failed);
            // The admin login keeps its own accounts: the viewer account that logs in at
            // /rest/login is refused there.
            Assert.Equal(HttpStatusCode.Found, Send(site, "admin/login", new Dictionary<string, string> { { "username", "gisadmin" }, { "password", "Admin#2010" } }).StatusCode);
            Assert.Contains("Invalid user name or password.", Body(Send(site, "admin/login", new Dictionary<string, string>
            {
                { "username", "viewer" }, { "password", "View#2010" }
            }), HttpStatusCode.OK));
        }
    }
}
