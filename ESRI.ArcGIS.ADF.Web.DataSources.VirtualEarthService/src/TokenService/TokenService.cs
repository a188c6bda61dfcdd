namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.TokenService
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Flags, GeneratedCode("wsdl", "2.0.50727.3038"), Serializable, XmlType(Namespace="http://s.mappoint.net/mappoint-30/")]
    public enum DataSourceCapability
    {
        CanDrawMaps = 1,
        CanFindPlaces = 2,
        CanFindNearby = 4,
        CanRoute = 8,
        CanFindAddress = 0x10,
        HasIcons = 0x20,
        DataServiceQuery = 0x40
    }

    [GeneratedCode("wsdl", "2.0.50727.3038"), Serializable, XmlType(Namespace="http://s.mappoint.net/mappoint-30/")]
    public enum DistanceUnit
    {
        Kilometer,
        Mile
    }

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetClientTokenCompletedEventHandler(object sender, GetClientTokenCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetCountryRegionInfoCompletedEventHandler(object sender, GetCountryRegionInfoCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetDataSourceInfoCompletedEventHandler(object sender, GetDataSourceInfoCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetEntityTypesCompletedEventHandler(object sender, GetEntityTypesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetGreatCircleDistancesCompletedEventHandler(object sender, GetGreatCircleDistancesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetVersionInfoCompletedEventHandler(object sender, GetVersionInfoCompletedEventArgs e);
}
