using System;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// A membership or role provider listed in a web application's configuration.
    /// </summary>
    [Serializable]
    public class ProviderListItem
    {
    }
}
