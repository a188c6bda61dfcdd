using System;
using System.Text;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// The tile functionality of a map resource: the URLs of the service's tiles, filled in from
    /// the URI template of the imagery metadata, the one that MapResource.GetJavaScriptMapMethod
    /// hands to the client.
    /// </summary>
    [Serializable]
    public class TileFunctionality : GISFunctionality, ITileFunctionality
    {
        public TileFunctionality(string name, MapResource resource)
            : base(name, resource)
        {
        }

        /// <summary>
        /// The URL of a tile. Levels count from 1, where 2 x 2 tiles cover the world; row and
        /// column count from the upper left. The tile's quadkey has one digit per level (column
        /// bit plus twice the row bit, highest bit first), and the subdomain is picked by
        /// (row + column) modulo the number of subdomains.
        /// </summary>
        public string GetTileUrl(int level, int row, int column)
        {
            MapResource.RequiresInitProps props = MapResource.InitProps;
            LodInfo[] levels = props.MapInformation.TileCacheInfo.Levels;
            if (level < levels[0].LevelID || level > levels[levels.Length - 1].LevelID)
            {
                throw new ArgumentOutOfRangeException("level");
            }
            if (row < 0 || row >= (1 << level) || column < 0 || column >= (1 << level))
            {
                throw new ArgumentOutOfRangeException(row < 0 || row >= (1 << level) ? "row" : "column");
            }
            StringBuilder quadKey = new StringBuilder(level);
            for (int i = level; i > 0; i--)
            {
                int mask = 1 << (i - 1);
                quadKey.Append((char)('0' + ((column & mask) != 0 ? 1 : 0) + ((row & mask) != 0 ? 2 : 0)));
            }
            string[] subdomains = props.ImageUriSubdomains;
            return props.UriTemplate.Replace("{culture}", props.Culture.Name)
                .Replace("{subdomain}", subdomains[(row + column) % subdomains.Length])
                .Replace("{quadkey}", quadKey.ToString());
        }

        /// <summary>
        /// The client function (level, column, row) that returns a tile's URL.
        /// </summary>
        public string GetTileUrlFunction()
        {
            return MapResource.GetJavaScriptMapMethod();
        }

        /// <summary>
        /// Tiles are fetched by the client from their URLs (GetTileUrl); they are not drawn here.
        /// </summary>
        public MapImage Draw(string mapFunctionalityName, int column, int row, int level)
        {
            throw new NotSupportedException();
        }
    }
}
