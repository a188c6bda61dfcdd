/*
 * Required, together with new(), by IWebConfigManager.GenerateObjectFromConfig<T> for building
 * objects from configuration.
 */
using System.Configuration;

namespace ESRI.ArcGIS.Manager.Framework
{
    public interface IConfigInitializable
    {
        void LoadFromConfig(Configuration config);
    }
}
