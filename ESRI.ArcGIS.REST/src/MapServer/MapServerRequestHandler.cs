using System;
using System.Linq;
using System.Net;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    /// <summary>
    /// Base of the handlers of a map service.
    /// </summary>
    internal abstract class MapServerRequestHandler : RequestHandler
    {
        private readonly string mapServiceName;
        private string mapName;

        protected MapServerRequestHandler(HttpContext context, string folder, string mapServiceName)
            : base(context, folder)
        {
            this.mapServiceName = ServiceName(folder, mapServiceName);
        }

        /// <summary>The name of the service, with its folder.</summary>
        public string MapServiceName
        {
            get { return mapServiceName; }
        }

        /// <summary>The name of the service's map; an unknown service gives 404.</summary>
        public string MapName
        {
            get
            {
                if (mapName == null)
                {
                    try
                    {
                        using (MapServerProxy proxy = GetProxy())
                        {
                            mapName = proxy.GetDefaultMapName();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Map service not available: " + mapServiceName, e);
                        throw new RestException(string.Format(GetString("Rest_ServiceNotAvailable"), mapServiceName, "MapServer"), null, HttpStatusCode.NotFound);
                    }
                }
                return mapName;
            }
        }

        /// <summary>The map's layers and their symbol images.</summary>
        public virtual MapInfo MapInfo
        {
            get { return new MapInfo(this, null); }
        }

        /// <summary>A proxy of the service on the GIS server.</summary>
        public MapServerProxy GetProxy()
        {
            return new MapServerProxy(ServiceUrl(mapServiceName, "MapServer"));
        }
    }

    /// <summary>
    /// Base of the handlers of one layer of a map service; an unknown layer gives 404.
    /// </summary>
    internal abstract class MapLayerRequestHandler : MapServerRequestHandler
    {
        private readonly int layerID;
        private readonly MapLayerInfo layerInfo;

        protected MapLayerRequestHandler(HttpContext context, string folder, string mapServiceName, int layerID)
            : base(context, folder, mapServiceName)
        {
            this.layerID = layerID;
            using (MapServerProxy proxy = GetProxy())
            {
                layerInfo = proxy.GetServerInfo(MapName).MapLayerInfos.FirstOrDefault(l => l.LayerID == layerID);
            }
            if (layerInfo == null)
                throw new RestException(GetString("Rest_InvalidURL"), null, HttpStatusCode.NotFound);
        }

        public int LayerID
        {
            get { return layerID; }
        }

        /// <summary>The layer's description.</summary>
        public MapLayerInfo LayerInfo
        {
            get { return layerInfo; }
        }

        /// <summary>The layer and its symbol images.</summary>
        public override MapInfo MapInfo
        {
            get { return new MapInfo(this, layerID); }
        }
    }

    /// <summary>
    /// The symbol images of a map's layers (or of one layer), named "{index}.png" after the
    /// position of their class in the layer's legend.
    /// </summary>
    internal class MapInfo
    {
        private readonly MapServerRequestHandler handler;
        private readonly int? layerID;

        public MapInfo(MapServerRequestHandler handler, int? layerID)
        {
            this.handler = handler;
            this.layerID = layerID;
        }

        /// <summary>The PNG bytes of the symbol image with the name, or null.</summary>
        public byte[] GetSymbolImageData(string imageName)
        {
            using (MapServerProxy proxy = handler.GetProxy())
            {
                int[] layers = layerID.HasValue ? new[] { layerID.Value }
                    : proxy.GetServerInfo(handler.MapName).MapLayerInfos.Select(l => l.LayerID).ToArray();
                foreach (MapServerLegendInfo legend in proxy.QueryLegendInfo(handler.MapName, layers))
                {
                    for (int i = 0; i < legend.LegendClasses.Length; i++)
                    {
                        if (imageName == i + ".png")
                            return legend.LegendClasses[i].SymbolImage.ImageData;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The result of a feature query: the record set.
    /// </summary>
    internal class MapFeatureResult
    {
        public RecordSet recordSet;
    }

    /// <summary>
    /// Handler of one feature of a map layer: its attributes and geometry as JSON.
    /// </summary>
    internal class MapFeatureRequestHandler : MapLayerRequestHandler
    {
        private readonly int featureID;
        internal MapFeatureResult result;

        public MapFeatureRequestHandler(HttpContext context, string folder, string mapServiceName, int layerID, int featureID)
            : base(context, folder, mapServiceName, layerID)
        {
            this.featureID = featureID;
        }

        public int FeatureID
        {
            get { return featureID; }
        }

        /// <summary>How the layer's popups are made.</summary>
        public esriServerHTMLPopupType HTMLPopupType
        {
            get { return LayerInfo.HTMLPopupType; }
        }

        public override string HelpPage
        {
            get { return RestConfig.Help.MapService.Feature; }
        }

        protected override ResponseFormatter GetFormatter()
        {
            if (Format == "json")
                return new MapFeatureJsonFormatter(this);
            return new MapFeatureJsonFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
        }

        /// <summary>Queries the feature by its object ID.</summary>
        protected internal virtual void ExecuteRequest()
        {
            try
            {
                Field oid = LayerInfo.Fields.FieldArray.First(f => f.Type == esriFieldType.esriFieldTypeOID);
                using (MapServerProxy proxy = GetProxy())
                {
                    result = new MapFeatureResult
                    {
                        recordSet = proxy.QueryFeatureData(MapName, LayerID, new QueryFilter { WhereClause = string.Format("{0} = {1}", oid.Name, featureID) })
                    };
                }
            }
            catch (Exception e)
            {
                Logger.Error("Feature query failed", e);
                Errors.Add(GetString("Rest_CanNotFindFeature"));
            }
        }
    }
}
