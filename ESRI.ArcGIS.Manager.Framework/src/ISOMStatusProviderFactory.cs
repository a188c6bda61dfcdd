using System;
namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Interface for providing status of SOM
    /// </summary>
    public interface ISOMStatusProviderFactory
    {
        /// <summary>
        /// Determine whether SOM is up or not
        /// </summary>
        /// <returns>true if SOM is connected to server, false otherwise</returns>
        bool IsSOMOnline();

        /// <summary>
        /// Stores whether or  not the SOM is up (online) in a persisted file on disk.
        /// </summary>
        void StoreSOMStatus();

        /// <summary>
        /// This method returns the start up date and time of the SOM.
        /// </summary>
        /// <returns>start up date and time</returns>
        DateTime GetStartDateTime();
    }
}
