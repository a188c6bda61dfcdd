// Stand-in for the GIS server's context interfaces (namespace ESRI.ArcGIS.Server), implemented by
// the server stand-in (stubs/Server/MapServerObjects.cs). Only the members that are used.
namespace ESRI.ArcGIS.Server
{
    /// <summary>Hands out contexts that hold a server object of a service.</summary>
    public interface IServerObjectManager
    {
        /// <summary>A context for the service ("name" or "folder/name") of the type.</summary>
        IServerContext CreateServerContext(string serverObjectName, string serverObjectType);
    }

    /// <summary>A service's server object.</summary>
    public interface IServerObject
    {
        string ConfigurationName { get; }

        string TypeName { get; }
    }

    /// <summary>A session with a server object, in which the client creates objects.</summary>
    public interface IServerContext
    {
        IServerObject ServerObject { get; }

        /// <summary>A new object of the program ID ("library.Class").</summary>
        object CreateObject(string progId);

        void RemoveAll();

        void ReleaseContext();

        /// <summary>The object as text, which LoadObject turns back into a copy.</summary>
        string SaveObject(object obj);

        object LoadObject(string text);
    }
}
