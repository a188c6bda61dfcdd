/*
 * Geocodes free-text addresses and reverse-geocodes points against a remote geocode web service,
 * using settings read from its resource. Forward geocoding takes the single Location address field
 * and builds a request with the culture from the resource definition, the resource token and a
 * confidence filter derived from the score settings. It flattens the response into a DataTable
 * with one row per returned location, and GeocodeAddress keeps only the first row's point.
 * ReverseGeocode converts a Web Mercator point to geographic coordinates and returns the first
 * result as name/value pairs. Both paths need Resource to be a GeocodeResource.
 */
namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    using ESRI.ArcGIS.ADF;
    using ESRI.ArcGIS.ADF.Web;
    using ESRI.ArcGIS.ADF.Web.DataSources;
    using ESRI.ArcGIS.ADF.Web.Geocode;
    using ESRI.ArcGIS.ADF.Web.Geometry;
    using ESRI.ArcGIS.ADF.Web.UI.WebControls;
    using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Web.UI.WebControls;
    using System.Xml.Serialization;

    [Serializable]
    public class GeocodeFunctionality : IGeocodeFunctionality, IGISFunctionality
    {
        [XmlIgnore]
        private IGISResource resource;
        /// <summary>
        /// Excluded from binary serialization, so a deserialized instance has a null WebControl
        /// until it is set again.
        /// </summary>
        [NonSerialized]
        private System.Web.UI.WebControls.WebControl webControl;
        /// <summary>
        /// Set by Initialize and cleared by Dispose; the geocode methods do not check it.
        /// </summary>
        private bool initialized;
        private string name = string.Empty;

        public GeocodeFunctionality()
        {
        }

        /// <summary>
        /// Score settings are copied once here, so later changes on the resource are not seen by
        /// this instance.
        /// </summary>
        public GeocodeFunctionality(string name, GeocodeResource resource)
        {
            this.name = name;
            this.resource = resource;
            this.MinCandidateScore = resource.MinCandidateScore;
            this.MinMatchScore = resource.MinMatchScore;
            this.ShowAllCandidates = resource.ShowAllCandidates;
        }

        public void Dispose()
        {
            // Only clears the initialized flag; the resource and web control stay assigned.
            this.initialized = false;
        }

        /// <summary>
        /// Shared worker behind FindAddressCandidates and GeocodeAddress; a maxCandidates above
        /// zero caps how many results the service returns.
        /// </summary>
        private DataTable findAddressCandidates(List<AddressValue> address, bool includeOIDField, bool includeGeometryField, Dictionary<string, object> propMods, int maxCandidates)
        {
            if (address == null)
            {
                return null;
            }
            string queryString = null;
            // When several values carry the Location field ID the last one wins; every other field
            // is skipped, matching the one field GetAddressFields publishes.
            foreach (AddressValue addressValue in address)
            {
                if (addressValue.FieldID == "Location")
                {
                    queryString = addressValue.Value;
                }
            }
            // A missing or empty Location gives null rather than an empty table.
            if (string.IsNullOrEmpty(queryString))
            {
                return null;
            }
            GeocodeRequest request = new GeocodeRequest();
            bool useStaging = this.GeocodeResource.UseStagingServer;
            CultureInfo culture = null;
            // Culture comes from parsing the resource definition string; the endpoint choice
            // further down reads UseStagingServer directly.
            GeocodeResource.FromResourceDefinition(this.GeocodeResource.ResourceDefinition, out culture, out useStaging);
            // The parsed culture's name, for example en-US, is sent as the request culture.
            request.Culture = culture.Name;
            Credentials credentials = new Credentials();
            // Every request carries the resource token as its credential.
            credentials.Token = this.GeocodeResource.Token;
            request.Credentials = credentials;
            request.Query = queryString;
            ConfidenceFilter[] filterArray = new ConfidenceFilter[] { new ConfidenceFilter() };
            // ShowAllCandidates picks the candidate threshold; otherwise the match threshold
            // applies.
            int minimumScore = this.ShowAllCandidates ? this.MinCandidateScore : this.MinMatchScore;
            // Scores map onto the service's three confidence levels: 0 to 30 gives Low, 31 to 60
            // Medium, above 60 High, so a score of 45 asks for at least Medium. A negative score
            // leaves the filter with no minimum.
            if (minimumScore >= 0)
            {
                if (minimumScore <= 30)
                {
                    filterArray[0].MinimumConfidence = ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services.Confidence.Low;
                }
                else if (minimumScore <= 60)
                {
                    filterArray[0].MinimumConfidence = ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services.Confidence.Medium;
                }
                else if (minimumScore > 60)
                {
                    filterArray[0].MinimumConfidence = ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services.Confidence.High;
                }
                // Under the XmlSerializer Specified convention, MinimumConfidence is only sent
                // when this flag is true.
                filterArray[0].MinimumConfidenceSpecified = true;
            }
            GeocodeOptions options = new GeocodeOptions();
            options.Filters = filterArray;
            // The public overloads pass -1, leaving the count unset so the service picks its own
            // limit; GeocodeAddress passes 1.
            if (maxCandidates > 0)
            {
                options.Count = new int?(maxCandidates);
                options.CountSpecified = true;
            }
            request.Options = options;
            // The proxy keeps its default endpoint unless the resource selects the staging server.
            BasicHttpBinding_IGeocodeServiceProxy proxy = new BasicHttpBinding_IGeocodeServiceProxy();
            if (this.GeocodeResource.UseStagingServer)
            {
                proxy.Url = "http://staging.dev.virtualearth.net/webservices/v1/geocodeservice/GeocodeService.svc";
            }
            GeocodeResponse response = proxy.Geocode(request);
            DataTable table = new DataTable();
            table.Columns.Add(new DataColumn("FormattedAddress", typeof(string)));
            table.Columns.Add(new DataColumn("AddressLine", typeof(string)));
            table.Columns.Add(new DataColumn("Locality", typeof(string)));
            table.Columns.Add(new DataColumn("AdminDistrict", typeof(string)));
            table.Columns.Add(new DataColumn("PostalCode", typeof(string)));
            table.Columns.Add(new DataColumn("CountryRegion", typeof(string)));
            table.Columns.Add(new DataColumn("District", typeof(string)));
            table.Columns.Add(new DataColumn("PostalTown", typeof(string)));
            table.Columns.Add(new DataColumn("CalculationMethod", typeof(string)));
            table.Columns.Add(new DataColumn("Confidence", typeof(string)));
            // Captions are assigned by column index, so they depend on the order of the ten Add
            // calls above.
            table.Columns[0].Caption = ResourceUtility.GetResourceString("Geocode_FormattedAddress");
            table.Columns[1].Caption = ResourceUtility.GetResourceString("Geocode_AddressLine");
            table.Columns[2].Caption = ResourceUtility.GetResourceString("Geocode_Locality");
            table.Columns[3].Caption = ResourceUtility.GetResourceString("Geocode_AdminDistrict");
            table.Columns[4].Caption = ResourceUtility.GetResourceString("Geocode_PostalCode");
            table.Columns[5].Caption = ResourceUtility.GetResourceString("Geocode_CountryRegion");
            table.Columns[6].Caption = ResourceUtility.GetResourceString("Geocode_District");
            table.Columns[7].Caption = ResourceUtility.GetResourceString("Geocode_PostalTown");
            table.Columns[8].Caption = ResourceUtility.GetResourceString("Geocode_CalculationMethod");
            table.Columns[9].Caption = ResourceUtility.GetResourceString("Geocode_Confidence");
            // The geometry column is appended after the ten string columns, at index 10.
            if (includeGeometryField)
            {
                table.Columns.Add(new DataColumn("ADF Geometry", typeof(ESRI.ArcGIS.ADF.Web.Geometry.Point)));
            }
            // Each result can carry several locations, and every location becomes its own row that
            // repeats the result's address and confidence but has its own calculation method and
            // point; a result with two locations yields two rows.
            for (int i = 0; i < response.Results.Length; i++)
            {
                foreach (GeocodeLocation location in response.Results[i].Locations)
                {
                    DataRow row = table.NewRow();
                    GeocodeResult result = response.Results[i];
                    row["FormattedAddress"] = result.Address.FormattedAddress;
                    row["AddressLine"] = result.Address.AddressLine;
                    row["Locality"] = result.Address.Locality;
                    row["AdminDistrict"] = result.Address.AdminDistrict;
                    row["PostalCode"] = result.Address.PostalCode;
                    row["CountryRegion"] = result.Address.CountryRegion;
                    row["District"] = result.Address.District;
                    row["PostalTown"] = result.Address.PostalTown;
                    row["Confidence"] = result.Confidence;
                    row["CalculationMethod"] = location.CalculationMethod;
                    if (includeGeometryField)
                    {
                        // The service gives longitude and latitude, which become X and Y, and the
                        // point is then projected to Web Mercator.
                        ESRI.ArcGIS.ADF.Web.Geometry.Point point = new ESRI.ArcGIS.ADF.Web.Geometry.Point(location.Longitude, location.Latitude);
                        row["ADF Geometry"] = Transform.GeographicToWebMercator(point);
                    }
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        public DataTable FindAddressCandidates(List<AddressValue> address, bool includeOIDField, bool includeGeometryField)
        {
            return this.FindAddressCandidates(address, includeOIDField, includeGeometryField, null);
        }

        public DataTable FindAddressCandidates(List<AddressValue> address, bool includeOIDField, bool includeGeometryField, Dictionary<string, object> propMods)
        {
            // Passing -1 asks for no candidate limit.
            return this.findAddressCandidates(address, includeOIDField, includeGeometryField, propMods, -1);
        }

        public List<Field> GetAddressFields()
        {
            List<Field> list = new List<Field>();
            Field item = new Field();
            item.AliasName = ResourceUtility.GetResourceString("LocationFieldAlias");
            // This name is the FieldID that findAddressCandidates searches for.
            item.Name = "Location";
            item.Description = ResourceUtility.GetResourceString("LocationFieldDescription");
            list.Add(item);
            return list;
        }

        public Dictionary<string, object> GetLocatorProperties()
        {
            // Returns a new empty dictionary on each call, so no locator properties are exposed.
            return new Dictionary<string, object>();
        }

        public void Initialize()
        {
            // Only sets the flag; no connection or request is made here.
            this.initialized = true;
        }

        public void LoadState()
        {
        }

        public Point GeocodeAddress(List<AddressValue> address)
        {
            return this.GeocodeAddress(address, null);
        }

        public Point GeocodeAddress(List<AddressValue> address, Dictionary<string, object> propMods)
        {
            // Requests a single candidate with geometry; the result is the first row's Web
            // Mercator point, or null when the query is empty or nothing matched.
            DataTable table = this.findAddressCandidates(address, true, true, propMods, 1);
            if (table == null)
            {
                return null;
            }
            if (table.Rows == null)
            {
                return null;
            }
            if (table.Rows.Count < 1)
            {
                return null;
            }
            DataRow row = table.Rows[0];
            if (table.Columns["ADF Geometry"] == null)
            {
                return null;
            }
            return (row["ADF Geometry"] as Point);
        }

        /// <summary>
        /// 反向计算地理位置所对应的地理编码。
        /// </summary>
        /// <param name="location">输入的地理坐标位置。</param>
        /// <param name="bReturnIntersection">此实现中未使用。</param>
        /// <param name="propMods">此实现中未使用。</param>
        /// <returns>反向计算出的对应地理编码所构成的值列表。</returns>
        public List<AddressValue> ReverseGeocode(Point location, bool bReturnIntersection, Dictionary<string, object> propMods)
        {
            // Input is expected in Web Mercator, the same space GeocodeAddress returns, and is
            // converted to geographic longitude and latitude.
            Point point = Transform.WebMercatorToGeographic(location);  //转换坐标系
            CultureInfo culture = null;
            bool useStaging = this.GeocodeResource.UseStagingServer;
            // Only the culture from the definition is used; the endpoint choice below again reads
            // UseStagingServer.
            GeocodeResource.FromResourceDefinition(this.GeocodeResource.ResourceDefinition, out culture, out useStaging);
            ReverseGeocodeRequest request = new ReverseGeocodeRequest();  //进行实例化
            request.Culture = culture.Name;
            Credentials credentials = new Credentials();
            credentials.Token = this.GeocodeResource.Token;
            request.Credentials = credentials;
            ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services.Location serviceLocation = new ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services.Location();
            serviceLocation.Longitude = point.X;
            serviceLocation.Latitude = point.Y;
            // Without the Specified flags the serializer leaves the coordinates out of the
            // request.
            serviceLocation.LongitudeSpecified = true;
            serviceLocation.LatitudeSpecified = true;
            request.Location = serviceLocation;
            BasicHttpBinding_IGeocodeServiceProxy proxy = new BasicHttpBinding_IGeocodeServiceProxy();
            if (this.GeocodeResource.UseStagingServer)
            {
                proxy.Url = "http://staging.dev.virtualearth.net/webservices/v1/geocodeservice/GeocodeService.svc";
            }
            GeocodeResponse response = proxy.ReverseGeocode(request);
            List<AddressValue> list = new List<AddressValue>();
            // Only the first result is returned; no results give an empty list, not null.
            if (response.Results.Length > 0)
            {
                GeocodeResult result;
                result = response.Results[0];
                list.Add(new AddressValue("DisplayName", result.DisplayName));
                list.Add(new AddressValue("AddressLine", result.Address.AddressLine));
                list.Add(new AddressValue("AdminDistrict", result.Address.AdminDistrict));
                list.Add(new AddressValue("CountryRegion", result.Address.CountryRegion));
                list.Add(new AddressValue("District", result.Address.District));
                list.Add(new AddressValue("Locality", result.Address.Locality));
                list.Add(new AddressValue("PostalCode", result.Address.PostalCode));
                list.Add(new AddressValue("PostalTown", result.Address.PostalTown));
                // Confidence is not a string in the response, so it is formatted to text to fit an
                // AddressValue.
                list.Add(new AddressValue("Confidence", string.Format("{0}", result.Confidence)));
                list.Add(new AddressValue("FormattedAddress", result.Address.FormattedAddress));
            }
            return list;
        }

        //函数：此处调用重载的函数，this.ReverseGeocode(location, bReturnIntersection, null)
        public List<AddressValue> ReverseGeocode(Point location, bool bReturnIntersection)
        {
            // Forwards with no property modifications.
            return this.ReverseGeocode(location, bReturnIntersection, null);
        }
     

        public void SaveState()
        {
        }

        public bool Supports(string operation)
        {
            // Reports every operation name as supported.
            return true;
        }

        [XmlIgnore]
        public System.Web.UI.WebControls.WebControl WebControl
        {
            get
            {
                return this.webControl;
            }
            set
            {
                this.webControl = value;
            }
        }

        public GeocodeResource GeocodeResource
        {
            get
            {
                // Null when Resource holds any other IGISResource type.
                return (this.resource as GeocodeResource);
            }
        }

        /// <summary>
        /// Threshold used when ShowAllCandidates is true; findAddressCandidates maps it to a
        /// confidence level.
        /// </summary>
        public int MinCandidateScore { get; set; }

        /// <summary>
        /// Threshold used when ShowAllCandidates is false, with the same mapping to confidence
        /// levels.
        /// </summary>
        public int MinMatchScore { get; set; }

        public bool ShowAllCandidates { get; set; }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public IGISResource Resource
        {
            get
            {
                return this.resource;
            }
            set
            {
                this.resource = value;
            }
        }

        public bool Initialized
        {
            get
            {
                return this.initialized;
            }
        }
    }
}
