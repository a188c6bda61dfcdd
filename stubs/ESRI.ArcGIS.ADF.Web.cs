// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web namespace: the framework's own
// localized messages. Only the members that the project's code calls.
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.Web
{
    /// <summary>
    /// Looks up the framework's messages by key.
    /// </summary>
    public static class ResourceUtility
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "WebUtilityExceptionUrl", "url" },
            { "WebUtilityExceptionUrlCannotBeNull", "The url cannot be null." },
            { "DatasourceDiscoveryExceptionWhileGettingResourceInformation", "An error occurred while getting the resources of the data source: {0}" },
            { "TokenRequestException", "A token could not be obtained for the data source." },
        };

        /// <summary>
        /// Returns the message of the key, or the key itself where there is none.
        /// </summary>
        public static string GetResourceString(string key)
        {
            string text;
            return strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
