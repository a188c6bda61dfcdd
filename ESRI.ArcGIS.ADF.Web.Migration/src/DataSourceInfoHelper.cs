/*
 * Writes a DataSourceInfoCollection to a file path by handing the path to the collection's own
 * Serialize method.
 */
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.ADF.Web.Migration
{
    public class DataSourceInfoHelper
    {
        public static void SerializeDataSourceInfoCollection(string filePath, DataSourceInfoCollection coll)
        {
            coll.Serialize(filePath);
        }
    }
}
