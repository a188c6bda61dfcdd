using System;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.Serialization;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.Graphic;
using ESRI.ArcGIS.ADF.Web.DisplaySource;
using ESRI.ArcGIS.ADF.Web.SpatialReference;

using ESRI.ArcGIS.ADF.Web.ArcGISServerRestSchema;
using ESRI.ArcGIS.ADF.Web.RestUtilities;
using ESRI.ArcGIS.ADF.Web.RestEndPoint;
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
	/// <summary>
	/// Summary MapInformation.
	/// </summary>
	[Serializable]
	public class MapInformation : IMapInformation
	{
		/// <summary>
		/// These stay null when the parameterless constructor is used, so callers must handle null
		/// extents and spatial reference.
		/// </summary>
		private SpatialReference.SpatialReference defaultSpatialReference = null;
		private Geometry.Envelope defaultExtent = null;
		private Geometry.Envelope fullExtent = null;

		/// <summary>
		/// Nothing here sets this, so DataFrame always returns an empty string.
		/// </summary>
		private string dataFrame = String.Empty;

		/// <summary>
		/// This is the only field settable after construction. It stays null until a caller assigns
		/// the tile layout.
		/// </summary>
		private TileCacheInfo tileCacheInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="MapInformation"/> class.
		/// </summary>
		public MapInformation()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapInformation"/> class.
		/// </summary>
		/// <param name="defaultspatialreference">The defaultspatialreference.</param>
		/// <param name="defaultextent">The defaultextent.</param>
		/// <param name="fullextent">The fullextent.</param>
		public MapInformation(SpatialReference.SpatialReference defaultspatialreference, Geometry.Envelope defaultextent,
			Geometry.Envelope fullextent)
		{
			// References are stored as given, not copied, so later edits to the caller's envelopes
			// show through these properties.
			defaultSpatialReference = defaultspatialreference;
			defaultExtent = defaultextent;
			fullExtent = fullextent;
		}

		#region accessors
		/// <summary>
		/// Gets or sets the tile cache info.
		/// </summary>
		/// <value>The tile cache info.</value>
		public TileCacheInfo TileCacheInfo
		{
			get { return tileCacheInfo; }
			set { tileCacheInfo = value; }
		}

		/// <summary>
		/// Gets the data frame.
		/// </summary>
		/// <value>The data frame.</value>
		public string DataFrame
		{
			get { return dataFrame; }
		}

		/// <summary>
		/// Gets the default spatial reference.
		/// </summary>
		/// <value>The default spatial reference.</value>
		public SpatialReference.SpatialReference DefaultSpatialReference
		{
			get { return defaultSpatialReference; }
		}

		/// <summary>
		/// Gets the default extent.
		/// </summary>
		/// <value>The default extent.</value>
		public Geometry.Envelope DefaultExtent
		{
			get { return defaultExtent; }
		}

		/// <summary>
		/// Gets the full extent.
		/// </summary>
		/// <value>The full extent.</value>
		public Geometry.Envelope FullExtent
		{
			get { return fullExtent; }
		}
		#endregion accessors
	}
}
