using System;
using System.Collections.Generic;
using System.Resources;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
  [Serializable]
  internal class ResourceUtility
  {
    /// <summary>
    /// Caches one ResourceManager per base name; the dictionary is shared by all threads and
    /// accessed under a lock.
    /// </summary>
    private static Dictionary<String, ResourceManager> resourceMgrs = new Dictionary<String, ResourceManager>();

    internal static String GetResourceString(String name)
    {
      return GetString(typeof(ResourceUtility).Namespace + ".Resources.Resources", name, typeof(ResourceUtility));
    }

    private static String GetString(String baseName, String name, Type type)
    {
      ResourceManager rsrcMgr = null;
      lock (resourceMgrs)
      {
        if (resourceMgrs.ContainsKey(baseName))
          rsrcMgr = resourceMgrs[baseName];
        else
        {
          rsrcMgr = new ResourceManager(baseName, type.Assembly);
          resourceMgrs[baseName] = rsrcMgr;
        }
      }
      // Returns null when the name is absent from the resources.
      return rsrcMgr.GetString(name);
    }
  }
}
