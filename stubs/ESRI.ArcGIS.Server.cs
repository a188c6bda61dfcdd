// Stand-in for the GIS server's administration interfaces (namespace ESRI.ArcGIS.Server), as
// COM-style interfaces that the server stand-in's objects (stubs/Server) implement. Only the
// members that are used.
namespace ESRI.ArcGIS.Server
{
    /// <summary>Administration of the server's objects.</summary>
    public interface IServerObjectAdmin
    {
    }

    /// <summary>Administration of the server's objects: security.</summary>
    public interface IServerObjectAdmin4 : IServerObjectAdmin
    {
        /// <summary>Whether the server checks who calls its services.</summary>
        bool IsSecurityEnabled { get; }
    }
}
