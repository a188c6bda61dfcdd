/*
 * String constants shared across the namespace, such as service type names, setting keys, a file
 * name and a coordinate-system identifier. GeoprocessingResourceLocal passes one of them when it
 * creates a new server context.
 */
namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
	/// <summary>
	/// Repository for default values (string constants etc.) that are used throughout the project.
	/// </summary>
	internal class Constants
	{
		internal const string DEFAULT_FOCUS_MAP = "(default)";
		internal const string AGS_GEOCODE_TYPE = "GeocodeServer";
		internal const string AGS_MAPSERVER_TYPE = "MapServer";
		/// <summary>
		/// Passed as the service type when a geoprocessing resource has to create a new
		/// ServerContextInfo.
		/// </summary>
		internal const string AGS_GP_TYPE = "GPServer";
		internal const string AGS_IMAGESERVER_TYPE = "ImageServer";
		internal const string KEY_DATAFRAME = "dataframe";
		
		internal const string MIN_MATCH = "MinimumMatchScore";
		internal const string MIN_CANDIDATE = "MinimumCandidateScore";

		internal const string CXN_MGR_FILENAME = "ConnectionManager.xml";
	
		internal const string UNKNOWN_COORD_SYS = "{B286C06B-0879-11D2-AACA-00C04FA33C20}";
		internal const string FIELD_DEFINITION = "FieldDefinition";
		internal const string ArcGISServerInternet = "ArcGIS Server Internet";
		internal const string ArcGISServerLocal = "ArcGIS Server Local";
	}
}
