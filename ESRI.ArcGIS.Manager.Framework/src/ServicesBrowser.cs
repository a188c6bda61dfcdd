using ESRI.ArcGIS.Manager.Framework.HelperClasses;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// The services browser as the data source dialog of the wizard hosts it: the GIS server
    /// browser, limited to internet connections where asked.
    /// </summary>
    public class ServicesBrowser : ArcGISServerServicesBrowser
    {
        /// <summary>Only GIS server connections; the browser lists no others.</summary>
        public bool ArcGISServerOnly { get; set; }

        /// <summary>Only connections to GIS servers over the internet.</summary>
        public bool ArcGISServerInternetOnly { get; set; }

        /// <summary>Whether map services of other kinds (WMS) may be listed; the browser lists none.</summary>
        public bool Include_OGC_WMS_DataSources { get; set; }

        protected override bool ShowsDataSourceType(string dataSourceType)
        {
            return ArcGISServerInternetOnly ? dataSourceType == InternetDataSourceType : base.ShowsDataSourceType(dataSourceType);
        }
    }
}
