// Stand-in for the generated proxies of the outside imagery and geocode web service that the
// web-service data source (006) calls. Built into DataSourcesWeb beside the proxies' enums
// (src/Services). The proxies stay SoapHttpClientProtocol subclasses but answer in process,
// from the request: imagery metadata by map style (tile URL template, tile size, zoom range),
// geocoding over a small made-up address table and reverse geocoding to its nearest address.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Services.Protocols;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services
{
    /// <summary>
    /// The imagery service: where the tiles of a map style are and which levels exist.
    /// </summary>
    [System.Web.Services.WebServiceBinding(Name = "BasicHttpBinding_IImageryService", Namespace = "urn:imagery")]
    public class BasicHttpBinding_IImageryService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Metadata of the requested style. The template keeps {subdomain}, {quadkey} and
        /// {culture} for the client and {token} for the caller to fill.
        /// </summary>
        public ImageryMetadataResponse GetImageryMetadata(ImageryMetadataRequest request)
        {
            // Any non-empty token is accepted here, whereas the real service rejects tokens it did
            // not issue or that have expired.
            AddressTable.CheckCredentials(request.Credentials);
            string prefix;
            int maxLevel;
            switch (request.StyleSpecified ? request.Style : MapStyle.Road)
            {
                case MapStyle.Road:
                    prefix = "r";
                    maxLevel = 19;
                    break;
                case MapStyle.Aerial:
                    prefix = "a";
                    maxLevel = 18;
                    break;
                case MapStyle.AerialWithLabels:
                    prefix = "h";
                    maxLevel = 18;
                    break;
                default:
                    throw new SoapException("The map style " + request.Style + " is not available.", SoapException.ClientFaultCode);
            }
            ImageryMetadataResult result = new ImageryMetadataResult();
            // The host lies under the reserved .invalid domain, which never resolves, so tile
            // requests built from this template fail, unlike those to the real service's tile
            // servers.
            result.ImageUri = "http://{subdomain}.tiles.example.invalid/tiles/" + prefix + "{quadkey}.png?mkt={culture}&token={token}";
            result.ImageUriSubdomains = new string[] { "t0", "t1", "t2", "t3" };
            result.ImageSize = new SizeOfint { Width = 256, Height = 256 };
            result.ZoomRange = new RangeOfint { From = 1, To = maxLevel };
            return new ImageryMetadataResponse { Results = new ImageryMetadataResult[] { result } };
        }
    }

    /// <summary>
    /// The geocode service over the made-up address table.
    /// </summary>
    [System.Web.Services.WebServiceBinding(Name = "BasicHttpBinding_IGeocodeService", Namespace = "urn:geocode")]
    public class BasicHttpBinding_IGeocodeService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The addresses that the free-text query names, best first. Each address part (street
        /// line, locality, district, postal code, country) matches when all its words are in the
        /// query; the whole street line weighs two, the street without its number one. A weight
        /// of 3 or more is High confidence, 2 Medium, 1 Low. The options' minimum confidence and
        /// count are honoured.
        /// </summary>
        public GeocodeResponse Geocode(GeocodeRequest request)
        {
            AddressTable.CheckCredentials(request.Credentials);
            HashSet<string> words = new HashSet<string>(AddressTable.Words(request.Query));
            Confidence minimum = Confidence.Low;
            int count = int.MaxValue;
            if (request.Options != null)
            {
                if (request.Options.Filters != null && request.Options.Filters.Length > 0 && request.Options.Filters[0].MinimumConfidenceSpecified)
                {
                    minimum = request.Options.Filters[0].MinimumConfidence;
                }
                if (request.Options.CountSpecified && request.Options.Count.HasValue)
                {
                    count = request.Options.Count.Value;
                }
            }
            List<KeyValuePair<int, string[]>> matches = new List<KeyValuePair<int, string[]>>();
            foreach (string[] row in AddressTable.Addresses)
            {
                int weight = 0;
                for (int part = 0; part < 5; part++)
                {
                    if (AddressTable.Words(row[part]).All(words.Contains))
                    {
                        weight += part == 0 ? 2 : 1;
                    }
                    else if (part == 0 && AddressTable.Words(row[0]).Skip(1).All(words.Contains))
                    {
                        weight += 1;
                    }
                }
                if (weight > 0 && AddressTable.ConfidenceOf(weight) <= minimum)
                {
                    matches.Add(new KeyValuePair<int, string[]>(weight, row));
                }
            }
            GeocodeResponse response = new GeocodeResponse();
            response.Results = matches.OrderByDescending(m => m.Key).Take(count)
                .Select(m => AddressTable.ToResult(m.Value, AddressTable.ConfidenceOf(m.Key))).ToArray();
            return response;
        }

        /// <summary>
        /// The address nearest to the location: High confidence within 100 m, Medium within 1 km,
        /// else Low.
        /// </summary>
        public GeocodeResponse ReverseGeocode(ReverseGeocodeRequest request)
        {
            AddressTable.CheckCredentials(request.Credentials);
            string[] nearest = null;
            double best = double.MaxValue;
            foreach (string[] row in AddressTable.Addresses)
            {
                double km = AddressTable.DistanceKm(request.Location.Latitude, request.Location.Longitude, AddressTable.Number(row[5]), AddressTable.Number(row[6]));
                if (km < best)
                {
                    best = km;
                    nearest = row;
                }
            }
            Confidence confidence = best < 0.1 ? Confidence.High : (best < 1.0 ? Confidence.Medium : Confidence.Low);
            return new GeocodeResponse { Results = new GeocodeResult[] { AddressTable.ToResult(nearest, confidence) } };
        }
    }

    /// <summary>
    /// The made-up address table and the rules both services share.
    /// </summary>
    internal static class AddressTable
    {
        /// <summary>
        /// Street line, locality, district, postal code, country, latitude, longitude.
        /// </summary>
        internal static readonly string[][] Addresses = new string[][]
        {
            new string[] { "12 Harbour Road", "Northport", "Westshire", "NP1 4AB", "Examplia", "51.5010", "-0.1250" },
            new string[] { "40 Harbour Road", "Northport", "Westshire", "NP1 4AD", "Examplia", "51.5032", "-0.1198" },
            new string[] { "3 Mill Lane", "Northport", "Westshire", "NP2 7QX", "Examplia", "51.4950", "-0.1402" },
            new string[] { "77 Station Street", "Eastfield", "Westshire", "EF4 1LM", "Examplia", "51.5600", "0.0410" },
            new string[] { "5 Market Square", "Eastfield", "Westshire", "EF4 2CD", "Examplia", "51.5588", "0.0455" },
            new string[] { "200 Lake Avenue", "Riverton", "Lakeland", "RV9 3ZZ", "Examplia", "53.4800", "-2.2400" },
            new string[] { "18 Mill Lane", "Riverton", "Lakeland", "RV9 5PQ", "Examplia", "53.4731", "-2.2517" },
        };

        internal static void CheckCredentials(Credentials credentials)
        {
            if (credentials == null || string.IsNullOrEmpty(credentials.Token))
            {
                throw new SoapException("Invalid credentials: no token was given.", SoapException.ClientFaultCode);
            }
        }

        internal static IEnumerable<string> Words(string text)
        {
            return (text ?? string.Empty).ToLowerInvariant()
                .Split(new char[] { ' ', ',', ';', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static Confidence ConfidenceOf(int weight)
        {
            return weight >= 3 ? Confidence.High : (weight == 2 ? Confidence.Medium : Confidence.Low);
        }

        internal static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        internal static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180.0;
            double dlat = (lat2 - lat1) * rad, dlon = (lon2 - lon1) * rad;
            double a = Math.Pow(Math.Sin(dlat / 2), 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin(dlon / 2), 2);
            return 6371.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        internal static GeocodeResult ToResult(string[] row, Confidence confidence)
        {
            Address address = new Address
            {
                AddressLine = row[0],
                Locality = row[1],
                AdminDistrict = row[2],
                PostalCode = row[3],
                CountryRegion = row[4],
                District = row[2],
                PostalTown = row[1],
                FormattedAddress = string.Format("{0}, {1}, {2} {3}, {4}", row[0], row[1], row[2], row[3], row[4]),
            };
            GeocodeLocation location = new GeocodeLocation { CalculationMethod = "Rooftop", Latitude = Number(row[5]), Longitude = Number(row[6]) };
            return new GeocodeResult { Address = address, Confidence = confidence, DisplayName = address.FormattedAddress, Locations = new GeocodeLocation[] { location } };
        }
    }

    [Serializable]
    public class Credentials
    {
        public string Token { get; set; }
    }

    [Serializable]
    public class ImageryMetadataRequest
    {
        public Credentials Credentials { get; set; }

        public MapStyle Style { get; set; }

        public bool StyleSpecified { get; set; }
    }

    [Serializable]
    public class ImageryMetadataResponse
    {
        public ImageryMetadataResult[] Results { get; set; }
    }

    [Serializable]
    public class ImageryMetadataResult
    {
        public string ImageUri { get; set; }

        public string[] ImageUriSubdomains { get; set; }

        public SizeOfint ImageSize { get; set; }

        public RangeOfint ZoomRange { get; set; }
    }

    [Serializable]
    public class SizeOfint
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    [Serializable]
    public class RangeOfint
    {
        public int From { get; set; }

        public int To { get; set; }
    }

    [Serializable]
    public class GeocodeRequest
    {
        public string Culture { get; set; }

        public Credentials Credentials { get; set; }

        public string Query { get; set; }

        public GeocodeOptions Options { get; set; }
    }

    [Serializable]
    public class GeocodeOptions
    {
        public ConfidenceFilter[] Filters { get; set; }

        public int? Count { get; set; }

        public bool CountSpecified { get; set; }
    }

    [Serializable]
    public class ConfidenceFilter
    {
        public Confidence MinimumConfidence { get; set; }

        public bool MinimumConfidenceSpecified { get; set; }
    }

    [Serializable]
    public class ReverseGeocodeRequest
    {
        public string Culture { get; set; }

        public Credentials Credentials { get; set; }

        public Location Location { get; set; }
    }

    [Serializable]
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool LatitudeSpecified { get; set; }

        public bool LongitudeSpecified { get; set; }
    }

    [Serializable]
    public class GeocodeResponse
    {
        public GeocodeResult[] Results { get; set; }
    }

    [Serializable]
    public class GeocodeResult
    {
        public Address Address { get; set; }

        public Confidence Confidence { get; set; }

        public string DisplayName { get; set; }

        public GeocodeLocation[] Locations { get; set; }
    }

    [Serializable]
    public class Address
    {
        public string AddressLine { get; set; }

        public string AdminDistrict { get; set; }

        public string CountryRegion { get; set; }

        public string District { get; set; }

        public string FormattedAddress { get; set; }

        public string Locality { get; set; }

        public string PostalCode { get; set; }

        public string PostalTown { get; set; }
    }

    [Serializable]
    public class GeocodeLocation
    {
        public string CalculationMethod { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    // The asynchronous variants are not stood in; their event arguments exist for the delegates.
    public class GeocodeCompletedEventArgs : EventArgs { }

    /// <summary>
    /// These event arguments are bare EventArgs with no Result, Error or Cancelled, unlike those of
    /// generated proxies, which derive from AsyncCompletedEventArgs and carry the call's result.
    /// </summary>
    public class GetImageryMetadataCompletedEventArgs : EventArgs { }

    public class GetMapUriCompletedEventArgs : EventArgs { }

    public class ReverseGeocodeCompletedEventArgs : EventArgs { }
}
