using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// Defines a Virtual Earth GeocodeResource.  This resource supports 
    /// GeocodeFunctionality.
    /// </summary>
    [Serializable]
    public class GeocodeResource : GISResource, IGeocodeResource
    {
        /// <summary>
        /// Array of supported Find culture identifiers for Virtual Earth
        /// </summary>
        private static string[] supportedFindCultures = new string[] { "en-US", "cs-CZ", "da-DK", "nl-NL", "en-CA", "fi-FI", "fr-CA", "fr-FR", "de-DE", "it-IT", "ja-JP", "nb-NO", "Pt-BR", "pt-PT", "es-ES", "es-US", "sv-SE" };

        #region Constructor
        /// <summary>
        /// Initializes a new instance of a Virtual Earth GeocodeResource.
        /// </summary>
        public GeocodeResource()
        {
        }

        /// <summary>
        /// Initializes a new instance of a Virtual Earth GeocodeResource.
        /// </summary>
        /// <param name="name">The name of the GeocodeResource</param>
        /// <param name="dataSource">The Virtual Earth GISDataSource</param>
        public GeocodeResource(string name, GISDataSource dataSource)
        {
            Name = name;
            DataSource = dataSource;
        }
        #endregion

        #region IGeocodeResource Members

        /// <summary>
        /// Gets or sets the minimum candidate score for results returned from geocoding in
        /// the range of 0 to 1.
        /// </summary>
        public int MinCandidateScore { get; set; }

        /// <summary>
        /// Gets or sets the minimum match score for results returned from geocoding in
        /// the range of 0 to 1.
        /// </summary>
        public int MinMatchScore { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether or not to return all geocoding results
        /// with the result that best matches the geocoding search criteria.
        /// </summary>
        public bool ShowAllCandidates { get; set; }
        #endregion

        /// <summary>
        /// Determines if the specified type of functionality is supported.
        /// </summary>
        /// <param name="functionalityType"></param>
        /// <returns></returns>
        public override bool SupportsFunctionality(Type functionalityType)
        {
            // This uses exact type equality, so a type derived from IGeocodeFunctionality is
            // reported as unsupported.
            if (functionalityType == typeof(IGeocodeFunctionality))
                return true;
            return false;
        }

        /// <summary>
        /// Creates a new IGISFunctionality.
        /// </summary>
        /// <param name="functionalityType"></param>
        /// <param name="functionalityName"></param>
        /// <returns></returns>
        public override IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName)
        {
            if (functionalityType == typeof(IGeocodeFunctionality))
            {
                // The functionality keeps a reference to this resource, which carries the culture
                // and staging settings.
                return new GeocodeFunctionality(functionalityName, this);
            }
            // Any other functionality type yields null, matching SupportsFunctionality returning
            // false.
            return null;
        }

        #region Internal methods for serializing and deserializing the resource definition
        /// <summary>
        /// Serializes the culture and useStaging properties into the internal resource definition.
        /// </summary>
        /// <param name="useStaging">If true, use staging.bing.net URLs to access Find data</param>
        /// <param name="culture">The CultureInfo to use with the Virtual Earth search engine</param>
        /// <returns>A string containing the serialized resource definition</returns>
        internal static string ToResourceDefinition(bool useStaging, CultureInfo culture)
        {
            // Keys are added only when they carry information. With a null culture and no staging,
            // the result is "{}", and FromResourceDefinition reads that back as en-US.
            Dictionary<string, object> definitions = new Dictionary<string, object>(2);
            if (culture != null)
                definitions.Add("Culture", culture.Name);
            // Staging is written only when true, so a missing key means false.
            if (useStaging == true)
                definitions.Add("Staging", useStaging);

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // As an example, a culture of fr-FR with staging set serializes to
            // {"Culture":"fr-FR","Staging":true}.
            string resourceDefinition = serializer.Serialize(definitions);

            return resourceDefinition;
        }

        /// <summary>
        /// Deserializes the definition parameter into culture and staging information.  If
        /// the culture information is not defined, this method will return the "en-US"
        /// CultureInfo.
        /// </summary>
        /// <param name="resourceDefinition">The string containing the serialized resource definition</param>
        /// <param name="culture">The CultureInfo</param>
        /// <param name="useStaging">If true, use staging.bing.net URLs to access Find data</param>
        internal static void FromResourceDefinition(string resourceDefinition, out CultureInfo culture, out bool useStaging)
        {
            // The base class extracts useStaging. This method reads only the Culture key itself.
            GISResource.FromResourceDefinition(resourceDefinition, out useStaging);

            //deserialize the resourceDefinition and retrieve the culture information
            Dictionary<string, object> definitions = null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            // Any exception during deserialization, whether from malformed JSON or null input, is
            // swallowed. Definitions then stays null, and the culture falls back to en-US.
            try
            {
                // The "as" cast leaves definitions null if the JSON is not an object, for example
                // a bare array or string.
                definitions = serializer.DeserializeObject(resourceDefinition) as Dictionary<string, object>;
            }
            catch
            {
            }

            culture = null;
            if (definitions != null && definitions.ContainsKey("Culture"))
            {
                // A non-string Culture value becomes null here and is treated like a missing key.
                string cultureName = definitions["Culture"] as string;
                if (!String.IsNullOrEmpty(cultureName))
                {
                    // An unknown culture name makes GetCultureInfo throw, and nothing in this
                    // method catches it.
                    culture = CultureInfo.GetCultureInfo(cultureName);
                }
            }

            //if for some reason culture information could not be retrieved, default to en-US
            if (culture == null)
            {
                // This is the default for a missing, empty or unparseable culture. For example,
                // "{}" and {"Culture":""} both produce en-US.
                culture = new CultureInfo("en-US");
            }
        }
        #endregion

        #region Get Supported Cultures
        /// <summary>
        /// Returns a List of CultureInfos that can be used to access Bing Map Find
        /// data.
        /// </summary>
        /// <returns></returns>
        internal static List<CultureInfo> GetKnownSupportedMapLabelCultures()
        {
            // The result follows the order of supportedFindCultures and may be shorter than that
            // array.
            var supportedCultures = new List<CultureInfo>();
            CultureInfo culture;
            foreach (var cultureName in supportedFindCultures)
            {
                try
                {
                    // A name the runtime cannot construct throws, and the catch below skips that
                    // entry, so one bad name never prevents the rest from being returned.
                    culture = new CultureInfo(cultureName);
                    if (culture != null)
                        supportedCultures.Add(culture);
                }
                catch
                {
                }
            }
            return supportedCultures;
        }
        #endregion
    }
}
