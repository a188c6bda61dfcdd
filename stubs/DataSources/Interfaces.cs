// Stand-in for the vendor web framework's data-source contracts (ESRI.ArcGIS.ADF.Web.DataSources):
// the interfaces that a data source, its resources and their functionalities implement, with the
// members that the libraries and their hosts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    /// <summary>
    /// A source of GIS resources, with state that the host keeps between requests.
    /// </summary>
    public interface IGISDataSource
    {
        System.Web.UI.Page Page { get; set; }

        string Name { get; set; }

        string DataSourceDefinition { get; set; }

        string Identity { get; set; }

        GISResourceCollection Resources { get; set; }

        bool Initialized { get; }

        Hashtable State { get; }

        void LoadState(Hashtable state);

        void Initialize();

        Hashtable SaveState();

        void Dispose();

        string[] GetAvailableResourceDefinitions(Type resourceType);

        IGISResource CreateResource(string resourceDefinition, string name);
    }

    /// <summary>
    /// Lists what a data source holds and configures the resources made from it.
    /// </summary>
    public interface IDataSourceDiscovery
    {
        DataSourceInfoTree GetDataSourceInfo(ResourceType[] resourceTypes, WebResourceLocation webResourceLocation, bool populateFolders, out string error);

        void GetResourcesInFolder(FolderNode<ResourceInfo> folder, ResourceType[] resourceTypes, WebResourceLocation webResourceLocation, out string error);

        string GetResourceDetails(ResourceInfo resourceInfo, WebResourceLocation webResourceLocation, out ScriptTag[] scriptsRequiredByHtml);

        IGISResource CreateResource(ResourceInfo resourceInfo, string name);

        Dictionary<string, UIParameter> GetResourceConfigParameters(ResourceInfo resourceInfo);

        Dictionary<string, string> GetResourceProperties(ResourceInfo resourceInfo);

        void ApplyResourceConfiguration(ResourceInfo resourceInfo, Dictionary<string, UIParameter> configParameters);
    }

    /// <summary>
    /// A resource of a data source: made, initialized, asked for functionalities, saved, disposed.
    /// </summary>
    public interface IGISResource
    {
        string Name { get; set; }

        IGISDataSource DataSource { get; set; }

        string ResourceDefinition { get; set; }

        bool Initialized { get; }

        void Initialize();

        void SaveState();

        void ClearState();

        void Dispose();

        bool SupportsFunctionality(Type functionalityType);

        IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName);
    }

    /// <summary>
    /// A resource that draws a map.
    /// </summary>
    public interface IMapResource : IGISResource
    {
        IMapInformation MapInformation { get; set; }

        DisplaySettings DisplaySettings { get; set; }
    }

    /// <summary>
    /// A resource that geocodes addresses.
    /// </summary>
    public interface IGeocodeResource : IGISResource
    {
        int MinCandidateScore { get; set; }

        int MinMatchScore { get; set; }

        bool ShowAllCandidates { get; set; }
    }

    /// <summary>
    /// A resource whose service is checked as often as the interval says.
    /// </summary>
    public interface IValidationSettings
    {
        ValidationInterval ValidationInterval { get; set; }
    }

    /// <summary>
    /// What a map resource tells about its map.
    /// </summary>
    public interface IMapInformation
    {
        TileCacheInfo TileCacheInfo { get; set; }

        string DataFrame { get; }

        SpatialReference.SpatialReference DefaultSpatialReference { get; }

        Envelope DefaultExtent { get; }

        Envelope FullExtent { get; }
    }

    /// <summary>
    /// An operation set of a resource, bound to the web control that uses it.
    /// </summary>
    public interface IGISFunctionality
    {
        string Name { get; set; }

        IGISResource Resource { get; set; }

        System.Web.UI.WebControls.WebControl WebControl { get; set; }

        bool Initialized { get; }

        void Initialize();

        void LoadState();

        void SaveState();

        void Dispose();

        bool Supports(string operation);
    }

    /// <summary>
    /// Map display of a map resource.
    /// </summary>
    public interface IMapFunctionality : IGISFunctionality
    {
        DisplaySettings DisplaySettings { get; set; }

        /// <summary>
        /// Draws the map at the extent with the display settings' image descriptor.
        /// </summary>
        MapImage DrawExtent(Envelope extent);
    }

    /// <summary>
    /// Table of contents of a map resource.
    /// </summary>
    public interface IMapTocFunctionality : IGISFunctionality
    {
    }

    /// <summary>
    /// Cached tiles of a map resource.
    /// </summary>
    public interface ITileFunctionality : IGISFunctionality
    {
        /// <summary>
        /// The URL of the tile at the given level, row and column.
        /// </summary>
        string GetTileUrl(int level, int row, int column);

        /// <summary>
        /// A client script function (level, column, row) that returns a tile's URL.
        /// </summary>
        string GetTileUrlFunction();

        /// <summary>
        /// The tile of the map functionality at the column, row and level.
        /// </summary>
        MapImage Draw(string mapFunctionalityName, int column, int row, int level);
    }

    /// <summary>
    /// Geocoding: address values to candidates or a point, and a point back to address values.
    /// </summary>
    public interface IGeocodeFunctionality : IGISFunctionality
    {
        int MinCandidateScore { get; set; }

        int MinMatchScore { get; set; }

        bool ShowAllCandidates { get; set; }

        DataTable FindAddressCandidates(List<AddressValue> address, bool includeOIDField, bool includeGeometryField);

        DataTable FindAddressCandidates(List<AddressValue> address, bool includeOIDField, bool includeGeometryField, Dictionary<string, object> propMods);

        List<Field> GetAddressFields();

        Dictionary<string, object> GetLocatorProperties();

        Point GeocodeAddress(List<AddressValue> address);

        Point GeocodeAddress(List<AddressValue> address, Dictionary<string, object> propMods);

        List<AddressValue> ReverseGeocode(Point location, bool bReturnIntersection);

        List<AddressValue> ReverseGeocode(Point location, bool bReturnIntersection, Dictionary<string, object> propMods);
    }
}
