namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Services
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [GeneratedCode("wsdl", "2.0.50727.3038"), XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common"), Serializable]
    public enum AuthenticationResultCode
    {
        None,
        NoCredentials,
        ValidCredentials,
        InvalidCredentials,
        CredentialsExpired,
        NotAuthorized
    }

    [GeneratedCode("wsdl", "2.0.50727.3038"), Serializable, XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common")]
    public enum Confidence
    {
        High,
        Medium,
        Low
    }

    [Serializable, XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common"), GeneratedCode("wsdl", "2.0.50727.3038")]
    public enum DeviceType
    {
        Desktop,
        Mobile
    }

    [Serializable, XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common"), GeneratedCode("wsdl", "2.0.50727.3038")]
    public enum DistanceUnit
    {
        Kilometer,
        Mile
    }

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GeocodeCompletedEventHandler(object sender, GeocodeCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetImageryMetadataCompletedEventHandler(object sender, GetImageryMetadataCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetMapUriCompletedEventHandler(object sender, GetMapUriCompletedEventArgs e);

    [Serializable, XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common"), GeneratedCode("wsdl", "2.0.50727.3038")]
    public enum ImageType
    {
        Default,
        Png,
        Jpeg,
        Gif
    }

    [XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common"), GeneratedCode("wsdl", "2.0.50727.3038"), Serializable]
    public enum MapStyle
    {
        Road,
        Aerial,
        AerialWithLabels,
        Birdseye,
        BirdseyeWithLabels
    }

    [GeneratedCode("wsdl", "2.0.50727.3038"), XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common"), Serializable]
    public enum ResponseStatusCode
    {
        Success,
        BadRequest,
        ServerError
    }

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void ReverseGeocodeCompletedEventHandler(object sender, ReverseGeocodeCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038"), XmlType(Namespace="http://dev.virtualearth.net/webservices/v1/common"), Serializable]
    public enum UriScheme
    {
        Http,
        Https
    }
}
