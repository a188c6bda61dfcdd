/*
 * Pairs a resource's info with its data source's info in one serializable object; the constructor
 * sets both public fields.
 */
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
  [System.Serializable()]
  public class ResourceAndDataSourceInfo
  {
    public ResourceInfo ResourceInfo;
    public DataSourceInfo DataSourceInfo;

    public ResourceAndDataSourceInfo(ResourceInfo resourceInfo, DataSourceInfo dataSourceInfo)
    {
      ResourceInfo = resourceInfo;
      DataSourceInfo = dataSourceInfo;
    }
  }
}
