namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// IServerManagerFactoryHelper
    /// </summary>
    public interface IServerManagerFactoryHelper
    {
        /// <summary>
        /// Reads from the server.xml in ArcGIS\Server\Config folder. 
        /// </summary>
        /// <returns>true if the workstation has machines configured for SOC, false otherwise. </returns>
        bool HasSOCMachines();

        /// <summary>
        /// Try to connect to ArcGIS Server HTTP endpoint
        /// </summary>
        /// <param name="ArcGISServer">ArcGIS Server machine name or IP address</param>
        /// <returns>True if able to connect</returns>
        bool TryServerConnection(string ArcGISServer);
    }
}
