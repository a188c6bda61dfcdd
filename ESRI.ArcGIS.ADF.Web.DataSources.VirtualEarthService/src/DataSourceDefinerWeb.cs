using System.Web;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// Helper class for the Bing Maps DataSource
    /// </summary>
    public class DataSourceDefinerWeb : ESRI.ArcGIS.ADF.Web.UI.WebControls.DataSourceDefinerWeb
    {
		/// <summary>
		/// Gets or sets the definition string of the DataSource
		/// </summary>
        public override string Definition
        {
            // The getter always returns this fixed name, whatever was assigned to Definition.
            get
            {
              return "Bing Maps";
            }
            // The setter discards the assigned value, so Definition always reads back as "Bing
            // Maps".
            set
            {
            }
        }
    }
}
