// Stand-in for the GIS server's administration interfaces (namespace ESRI.ArcGIS.Server), as
// COM-style interfaces that the server stand-in's objects (stubs/Server) implement. Only the
// members that are used.
using System;

namespace ESRI.ArcGIS.Server
{
    /// <summary>Administration of the server's objects.</summary>
    public interface IServerObjectAdmin
    {
        /// <summary>The machines that run the server's objects.</summary>
        IEnumServerMachine GetMachines();

        /// <summary>When the server started.</summary>
        DateTime StartTime { get; }
    }

    /// <summary>Administration of the server's objects: security.</summary>
    public interface IServerObjectAdmin4 : IServerObjectAdmin
    {
        /// <summary>Whether the server checks who calls its services.</summary>
        bool IsSecurityEnabled { get; }
    }

    /// <summary>The machines of a server, one after the other.</summary>
    public interface IEnumServerMachine
    {
        /// <summary>The next machine, or null after the last.</summary>
        IServerMachine Next();
    }

    /// <summary>A machine that runs the server's objects.</summary>
    public interface IServerMachine
    {
        string Name { get; }
    }
}
