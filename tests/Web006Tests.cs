/*
 * Tests the web-service data source in two ways. End to end, it reads the example page that a
 * DataSourcesWebExample fixture fetched and decoded once. In process, it builds GISDataSource
 * objects, their resources and their functionalities directly. The page tests match
 * definition-list entries, a dt name followed directly by its dd value, so they depend on the
 * page's exact markup. The rule tests cover configuration parameters and their culture lists, JSON
 * definitions, tokens from a key or an account, quadkey tile URLs with their range checks, and
 * geocode score filtering.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The host serving the web-service data source's example page once. Its Manager root is a
    /// copy, so that it does not compile the same folder at the same time as the other fixtures.
    /// </summary>
    public class DataSourcesWebExample : SiteHost
    {
        /// <summary>
        /// HTML-decoded once in the constructor, so every test reads the same text with entities
        /// turned back into characters. This is why Shows can match raw quotes inside JSON.
        /// </summary>
        public readonly string Page;

        public DataSourcesWebExample()
            : base(CopyWebRoot("probe"))
        {
            // This one request drives the whole example page, so every check in Web006ExampleTests
            // reads its output, except the one with an empty address query.
            Page = WebUtility.HtmlDecode(Get("examples/DataSourcesWeb.aspx"));
        }
    }

    /// <summary>
    /// The web-service data source (006) as its example page drives it.
    /// </summary>
    [Collection("Examples site")]
    public class Web006ExampleTests
    {
        /// <summary>
        /// Kept for the one test that needs a second request with a different query string.
        /// </summary>
        private readonly DataSourcesWebExample site;
        private readonly string page;

        public Web006ExampleTests(DataSourcesWebExample site)
        {
            this.site = site;
            page = site.Page;
        }

        private void Shows(string name, string value)
        {
            // The dt and dd must be adjacent with no whitespace between them, and the value must
            // match in full.
            Assert.Contains("<dt>" + name + "</dt><dd>" + value + "</dd>", page);
        }

        [Fact]
        public void DiscoversResourcesAndAppliesCulture()
        {
            Shows("MapResource Aerial with labels", "{\"MapStyle\":\"AerialWithLabels\"}");
            Shows("GeocodeResource Bing Maps", "{}");
            // Only the start of the culture entry is matched; what follows "of " is not checked.
            Assert.Contains("<dt>Culture</dt><dd>English (United States) of ", page);
            Shows("Configured", "{\"MapStyle\":\"Road\",\"Culture\":\"fr-FR\"}");
        }

        [Fact]
        public void MapResourcesGiveMapInformation()
        {
            // 102100 is the spatial reference number that the page prints for the Road style.
            Shows("Road spatial reference", "102100");
            // The expected resolutions halve with each level: 78271.52 / 2^18 ≈ 0.2986 m/px at
            // level 19, and / 2^17 ≈ 0.5972 at level 18.
            Shows("Road tiles", "256x256 px, levels 1-19, level 1: 78271.52 m/px, 1:295828764; level 19: 0.2986 m/px");
            Shows("Aerial tiles", "256x256 px, levels 1-18, level 1: 78271.52 m/px, 1:295828764; level 18: 0.5972 m/px");
        }

        [Fact]
        public void TileFunctionalityGivesTileUrls()
        {
            // In the culture that the page configures (fr-FR unless the query names another).
            Shows("Level 3 row 2 column 5", "http://t3.tiles.example.invalid/tiles/r121.png?mkt=fr-FR&token=example-key");
            // The client layer gets a URL template with {subdomain} and {quadkey} placeholders
            // plus the four subdomains t0 to t3, instead of fixed tile URLs.
            Assert.Contains("new ESRI.ADF.Layers.VirtualEarth(\"http://{subdomain}.tiles.example.invalid/tiles/r{quadkey}.png?mkt=fr-FR&token=example-key\",[\"t0\",\"t1\",\"t2\",\"t3\"])", page);
        }

        [Fact]
        public void GeocodesAndReverseGeocodes()
        {
            Assert.Contains("<dt>Candidate</dt><dd>12 Harbour Road, Northport, Westshire NP1 4AB, Examplia (High, Rooftop) at -13914.93", page);
            Assert.Contains("<dt>Candidate</dt><dd>40 Harbour Road, Northport, Westshire NP1 4AD, Examplia (Medium, Rooftop)", page);
            Assert.Contains("<dt>Best match</dt><dd>-13914.93", page);
            Shows("Reverse AddressLine", "12 Harbour Road");
            Shows("Reverse Confidence", "High");
        }

        [Fact]
        public void AnEmptyAddressGivesNoCandidates()
        {
            // A separate request, because the fixture's page was rendered with the default
            // address.
            string empty = site.Get("examples/DataSourcesWeb.aspx?address=");
            // An empty address yields "none" and no candidate rows, not an error.
            Assert.Contains("<dt>Best match</dt><dd>none</dd>", empty);
            Assert.DoesNotContain("<dt>Candidate</dt>", empty);
        }

        [Fact]
        public void ValidatesAndRestoresState()
        {
            Shows("Without a token, initialized", "False");
            Shows("Without a token, again", "The map service was not valid earlier in the session.");
            Shows("Restored dpi", "120");
            Shows("Restored levels", "19");
        }
    }

    /// <summary>
    /// The rules under those jobs: culture lists, definitions, credentials, tiles and matching.
    /// </summary>
    [Collection("In process")]
    public class Web006RuleTests
    {
        /// <summary>
        /// A Road map definition shared by tests that only read parameters and never apply them.
        /// </summary>
        private static readonly ResourceInfo Road = new ResourceInfo("{\"MapStyle\":\"Road\"}", ResourceType.MapResource, true, true);

        /// <summary>
        /// Builds a fresh data source for each call. The "as" cast returns null when the resource
        /// has another type, so a wrong T shows up later as a NullReferenceException rather than
        /// here.
        /// </summary>
        private static T Create<T>(string identity, string definition, ResourceType type) where T : class
        {
            return new GISDataSource("ds", identity, "").CreateResource(new ResourceInfo(definition, type, true, true), "r") as T;
        }

        [Fact]
        public void CultureListsKeepTheCurrentCultureAndOldAccountsChooseTheService()
        {
            GISDataSource keyed = new GISDataSource("ds", "key=k", "");
            Dictionary<string, UIParameter> map = keyed.GetResourceConfigParameters(Road);
            // A keyed source offers eight cultures and no ServiceType choice.
            Assert.Equal(8, map["Culture"].Choices.Length);
            Assert.False(map.ContainsKey("ServiceType"));
            ResourceInfo british = new ResourceInfo("{\"Culture\":\"en-GB\"}", ResourceType.GeocodeResource, false, true);
            UIParameter culture = keyed.GetResourceConfigParameters(british)["Culture"];
            // A definition's culture becomes the default as its display name and must appear among
            // the choices, even for a culture outside the standard list.
            Assert.Equal(CultureInfo.GetCultureInfo("en-GB").DisplayName, culture.DefaultValue);
            Assert.Contains(culture.DefaultValue, culture.Choices);
            Dictionary<string, UIParameter> old = new GISDataSource("ds", "user=u;pwd=p", "").GetResourceConfigParameters(Road);
            // An account identity (user and pwd) adds the Production or Staging service choice.
            Assert.Equal(new[] { "Production", "Staging" }, old["ServiceType"].Choices);
        }

        [Fact]
        public void DefinitionsAreReadAndWrittenAsJson()
        {
            GISDataSource keyed = new GISDataSource("ds", "key=k", "");
            ResourceInfo staged = new ResourceInfo("{\"Culture\":\"de-DE\",\"Staging\":true}", ResourceType.GeocodeResource, false, true);
            Dictionary<string, UIParameter> parameters = keyed.GetResourceConfigParameters(staged);
            // An emptied Culture value keeps the existing de-DE, and a keyed source does not write
            // Staging back into the definition.
            parameters["Culture"].DefaultValue = "";
            keyed.ApplyResourceConfiguration(staged, parameters);
            Assert.Equal("{\"Culture\":\"de-DE\"}", staged.ResourceDefinition);
            ScriptTag[] scripts;
            // An unknown MapStyle such as "Nope" is reported as Road in the details.
            Assert.Contains("Map style:</b>&nbsp;Road", keyed.GetResourceDetails(new ResourceInfo("{\"MapStyle\":\"Nope\"}", ResourceType.MapResource, true, true), ESRI.ArcGIS.ADF.Web.UI.WebControls.WebResourceLocation.Server, out scripts));
            Assert.True(Create<MapResource>("key=k", "{\"Staging\":true}", ResourceType.MapResource).UseStagingServer);
            // A definition that is not JSON is read as the defaults, without staging and without
            // throwing.
            Assert.False(Create<MapResource>("key=k", "not json", ResourceType.MapResource).UseStagingServer);
        }

        [Fact]
        public void TokensComeFromKeyOrAccount()
        {
            // A key identity gives the key itself as the token.
            Assert.Equal("k", Create<MapResource>("key=k", "{}", ResourceType.MapResource).Token);
            string token = Create<MapResource>("user=u;pwd=p", "{}", ResourceType.MapResource).Token;
            // An account gives a 32-character token that changes with the password.
            Assert.Equal(32, token.Length);
            Assert.NotEqual(token, Create<MapResource>("user=u;pwd=q", "{}", ResourceType.MapResource).Token);
            // A user without a password gives no token.
            Assert.Null(Create<MapResource>("user=u", "{}", ResourceType.MapResource).Token);
            GISDataSource source = new GISDataSource("ds", "key=k", "");
            source.Initialize();
            source.Dispose();
            // Dispose leaves the source uninitialized again.
            Assert.False(source.Initialized);
        }

        [Fact]
        public void TileUrlsFollowTheQuadkeyWithinTheLevels()
        {
            MapResource aerial = Create<MapResource>("key=k", "{\"MapStyle\":\"Aerial\",\"Culture\":\"fr-FR\"}", ResourceType.MapResource);
            ITileFunctionality tiles = (ITileFunctionality)aerial.CreateFunctionality(typeof(ITileFunctionality), "t");
            // Arguments run level, row, column. At level 1, row 1 and column 0 give the quadkey
            // digit column bit + 2 × row bit = 2, so the URL is "a2". The same rule gives "121"
            // for level 3, row 2, column 5 on the page.
            Assert.Equal("http://t1.tiles.example.invalid/tiles/a2.png?mkt=fr-FR&token=k", tiles.GetTileUrl(1, 1, 0));
            // Level 4, row 7, column 7: both are 0111 in four bits, so the digits are 0, 3, 3, 3
            // and the quadkey is "0333".
            Assert.Equal("http://t2.tiles.example.invalid/tiles/a0333.png?mkt=fr-FR&token=k", tiles.GetTileUrl(4, 7, 7));
            // Aerial stops at level 18, so level 19 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => tiles.GetTileUrl(19, 0, 0));
            // Level 2 has rows 0 to 3, so row 4 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => tiles.GetTileUrl(2, 4, 0));
        }

        [Fact]
        public void GeocodingHonoursScoresAndCounts()
        {
            GeocodeResource resource = Create<GeocodeResource>("key=k", "{}", ResourceType.GeocodeResource);
            // With a minimum of 61, neither Mill Lane candidate passes; at 0 both are returned.
            resource.MinMatchScore = 61;
            IGeocodeFunctionality geocoder = (IGeocodeFunctionality)resource.CreateFunctionality(typeof(IGeocodeFunctionality), "g");
            List<AddressValue> mill = new List<AddressValue> { new AddressValue("Location", "Mill Lane") };
            Assert.Equal(0, geocoder.FindAddressCandidates(mill, false, true).Rows.Count);
            geocoder.MinMatchScore = 0;
            DataTable both = geocoder.FindAddressCandidates(mill, false, false);
            // The candidate table always has ten columns.
            Assert.Equal(10, both.Columns.Count);
            Assert.Equal(2, both.Rows.Count);
            // An address with no match gives null from GeocodeAddress.
            Assert.Null(geocoder.GeocodeAddress(new List<AddressValue> { new AddressValue("Location", "Nowhere") }));
            // A list without a Location value gives null rather than an empty table.
            Assert.Null(geocoder.FindAddressCandidates(new List<AddressValue> { new AddressValue("City", "Northport") }, false, true));
        }
    }
}
