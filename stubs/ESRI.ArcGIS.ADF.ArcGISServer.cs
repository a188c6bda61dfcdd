// Stand-in for the GIS server's value objects (namespace ESRI.ArcGIS.ADF.ArcGISServer): geometry,
// spatial references, records, data objects, service descriptions and image results, as the
// project's code and the server stand-in (stubs/Server) pass them. Only the members that are used.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    #region Geometry

    /// <summary>Kinds of geometry, by the names that requests and responses carry.</summary>
    public enum esriGeometryType
    {
        esriGeometryPoint,
        esriGeometryMultipoint,
        esriGeometryPolyline,
        esriGeometryPolygon,
        esriGeometryEnvelope
    }

    /// <summary>A coordinate system given by its well-known ID.</summary>
    public class SpatialReference
    {
        /// <summary>The well-known ID, such as 4326.</summary>
        public int WKID { get; set; }

        /// <summary>Whether <see cref="WKID"/> is set.</summary>
        public bool WKIDSpecified { get; set; }
    }

    /// <summary>Base of every geometry.</summary>
    public abstract class Geometry
    {
        /// <summary>The coordinate system of the coordinates.</summary>
        public SpatialReference SpatialReference { get; set; }
    }

    /// <summary>A point.</summary>
    public abstract class Point : Geometry
    {
    }

    /// <summary>A point given by its coordinates.</summary>
    public class PointN : Point
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    /// <summary>Several points.</summary>
    public class MultipointN : Geometry
    {
        public Point[] PointArray { get; set; }
    }

    /// <summary>A sequence of points.</summary>
    public class Path
    {
        public Point[] PointArray { get; set; }
    }

    /// <summary>A closed sequence of points.</summary>
    public class Ring
    {
        public Point[] PointArray { get; set; }
    }

    /// <summary>A line made of paths.</summary>
    public class PolylineN : Geometry
    {
        public Path[] PathArray { get; set; }
    }

    /// <summary>An area made of rings.</summary>
    public class PolygonN : Geometry
    {
        public Ring[] RingArray { get; set; }
    }

    /// <summary>An axis-aligned rectangle.</summary>
    public abstract class Envelope : Geometry
    {
    }

    /// <summary>A rectangle given by its bounds.</summary>
    public class EnvelopeN : Envelope
    {
        public double XMin { get; set; }

        public double YMin { get; set; }

        public double XMax { get; set; }

        public double YMax { get; set; }
    }

    #endregion

    #region Records and data objects

    /// <summary>Types of a field's values.</summary>
    public enum esriFieldType
    {
        esriFieldTypeSmallInteger,
        esriFieldTypeInteger,
        esriFieldTypeSingle,
        esriFieldTypeDouble,
        esriFieldTypeString,
        esriFieldTypeDate,
        esriFieldTypeOID,
        esriFieldTypeGeometry
    }

    /// <summary>A column of a table.</summary>
    public class Field
    {
        public string Name { get; set; }

        public string AliasName { get; set; }

        public esriFieldType Type { get; set; }
    }

    /// <summary>The columns of a table.</summary>
    public class Fields
    {
        public Field[] FieldArray { get; set; }
    }

    /// <summary>One row: its values in the order of the fields.</summary>
    public class Record
    {
        public object[] Values { get; set; }
    }

    /// <summary>Rows with their fields.</summary>
    public class RecordSet
    {
        public Fields Fields { get; set; }

        public Record[] Records { get; set; }
    }

    /// <summary>One named value.</summary>
    public class PropertySetProperty
    {
        public string Key { get; set; }

        public object Value { get; set; }
    }

    /// <summary>Named values.</summary>
    public class PropertySet
    {
        public PropertySetProperty[] PropertyArray { get; set; }
    }

    /// <summary>A row of a table as named values.</summary>
    public class DataObject
    {
        public PropertySet Properties { get; set; }
    }

    /// <summary>A row of a layer: named values and a geometry.</summary>
    public class GraphicFeature : DataObject
    {
        public Geometry Geometry { get; set; }
    }

    /// <summary>Rows to add or rows found.</summary>
    public class DataObjects
    {
        public DataObject[] DataObjectArray { get; set; }
    }

    /// <summary>The rows related to one object.</summary>
    public class DataObjectGroup
    {
        public int GroupID { get; set; }

        public DataObject[] DataObjectArray { get; set; }
    }

    /// <summary>Related rows grouped by the object they belong to.</summary>
    public class DataObjectGroups
    {
        public DataObjectGroup[] DataObjectGroupArray { get; set; }
    }

    /// <summary>A relationship from a table to another.</summary>
    public class RelateInfo
    {
        public int RelationshipID { get; set; }

        public int RelatedTableID { get; set; }

        public string Name { get; set; }
    }

    /// <summary>A table of a feature service.</summary>
    public class DataObjectTable
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string OIDPropName { get; set; }

        public Fields Fields { get; set; }

        public RelateInfo[] Relations { get; set; }
    }

    /// <summary>A table of a feature service whose rows have a geometry.</summary>
    public class GraphicFeatureLayer : DataObjectTable
    {
        public string GeometryFieldName { get; set; }

        public esriGeometryType GeometryType { get; set; }
    }

    /// <summary>What a feature service offers.</summary>
    public class FeatureServiceInfo
    {
        public string Description { get; set; }

        public bool CanEdit { get; set; }

        public bool CanQuery { get; set; }

        public GraphicFeatureLayer[] GraphicFeatureLayers { get; set; }

        public DataObjectTable[] DataObjectTables { get; set; }

        /// <summary>The layer or table with the ID, or null.</summary>
        public DataObjectTable GetDataObjectTable(int id)
        {
            foreach (DataObjectTable table in GraphicFeatureLayers)
                if (table.ID == id)
                    return table;
            foreach (DataObjectTable table in DataObjectTables)
                if (table.ID == id)
                    return table;
            return null;
        }
    }

    /// <summary>The outcome of adding one row.</summary>
    public class EditResult
    {
        public int OID { get; set; }

        public bool Succeeded { get; set; }

        public int Code { get; set; }

        public string Description { get; set; }
    }

    /// <summary>The time zone in which times are asked for.</summary>
    public class TimeReference
    {
        public string TimeZoneNameID { get; set; }
    }

    /// <summary>How a result travels.</summary>
    public enum esriTransportType
    {
        esriTransportTypeEmbedded,
        esriTransportTypeUrl
    }

    /// <summary>The form in which a result is asked for: "Native", "JSON" or "AMF".</summary>
    public class ServiceDataOptions
    {
        public string Format { get; set; }

        public esriTransportType TransportType { get; set; }

        public bool TransportTypeSpecified { get; set; }
    }

    /// <summary>A result: encoded bytes or the objects themselves.</summary>
    public class ServiceData
    {
        public byte[] EmbeddedData { get; set; }

        public object Object { get; set; }
    }

    #endregion

    #region Map services

    /// <summary>How a layer's popups are made.</summary>
    public enum esriServerHTMLPopupType
    {
        esriServerHTMLPopupTypeNone,
        esriServerHTMLPopupTypeAsTable,
        esriServerHTMLPopupTypeAsHTMLText
    }

    /// <summary>A layer of a map.</summary>
    public class MapLayerInfo
    {
        public int LayerID { get; set; }

        public string Name { get; set; }

        public esriServerHTMLPopupType HTMLPopupType { get; set; }

        public Fields Fields { get; set; }
    }

    /// <summary>A map of a map service.</summary>
    public partial class MapServerInfo
    {
        public string Name { get; set; }

        public Envelope FullExtent { get; set; }

        public SpatialReference SpatialReference { get; set; }

        public MapLayerInfo[] MapLayerInfos { get; set; }
    }

    /// <summary>Which rows a query selects.</summary>
    public class QueryFilter
    {
        public string WhereClause { get; set; }
    }

    /// <summary>One class of a layer's legend and its symbol's image.</summary>
    public class MapServerLegendClass
    {
        public string Label { get; set; }

        public ImageResult SymbolImage { get; set; }
    }

    /// <summary>The legend of one layer.</summary>
    public class MapServerLegendInfo
    {
        public int LayerID { get; set; }

        public MapServerLegendClass[] LegendClasses { get; set; }
    }

    #endregion

    #region Geoprocessing

    /// <summary>How a geoprocessing service runs its tasks.</summary>
    public enum esriExecutionType
    {
        esriExecutionTypeSynchronous,
        esriExecutionTypeAsynchronous
    }

    /// <summary>Whether a parameter goes into or comes out of a task.</summary>
    public enum esriGPParameterDirection
    {
        esriGPParameterDirectionInput,
        esriGPParameterDirectionOutput
    }

    /// <summary>Whether a parameter must be given.</summary>
    public enum esriGPParameterType
    {
        esriGPParameterTypeRequired,
        esriGPParameterTypeOptional,
        esriGPParameterTypeDerived
    }

    /// <summary>A parameter of a geoprocessing task.</summary>
    public class GPParameterInfo
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string DataType { get; set; }

        public esriGPParameterDirection Direction { get; set; }

        public esriGPParameterType ParamType { get; set; }

        public string Category { get; set; }

        /// <summary>The default value, or null.</summary>
        public object Value { get; set; }

        /// <summary>The values allowed, or null for any.</summary>
        public string[] ChoiceList { get; set; }
    }

    /// <summary>A geoprocessing task's tool.</summary>
    public class GPToolInfo
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Category { get; set; }

        public string Help { get; set; }

        public GPParameterInfo[] ParameterInfo { get; set; }
    }

    #endregion

    #region Images

    /// <summary>A span of time.</summary>
    public class TimeExtent
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }

    /// <summary>An image made by the server: its bytes or where to fetch it, and its size.</summary>
    public class ImageResult
    {
        public byte[] ImageData { get; set; }

        public string ImageURL { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }
    }

    #endregion
}
