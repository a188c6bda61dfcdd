using System;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// A connection string of a web application's configuration.
    /// </summary>
    [Serializable]
    public class ConnectionStringInfo
    {
    }
}
