// Stand-in for the vendor web framework's spatial reference (ESRI.ArcGIS.ADF.Web.SpatialReference):
// a well-known ID and/or a definition string.
using System;

namespace ESRI.ArcGIS.ADF.Web.SpatialReference
{
    /// <summary>
    /// A coordinate system named by its well-known ID and its definition text.
    /// </summary>
    [Serializable]
    public class SpatialReference
    {
        /// <summary>
        /// Creates the reference with the given well-known ID and definition (either may be empty).
        /// </summary>
        public SpatialReference(int wkid, string definition)
        {
            WKID = wkid;
            Definition = definition;
        }

        /// <summary>
        /// The well-known ID, or 0 where there is none.
        /// </summary>
        public int WKID { get; private set; }

        /// <summary>
        /// The definition text (well-known text), or null.
        /// </summary>
        public string Definition { get; private set; }

        /// <summary>
        /// The coordinate system as text: the definition, else the well-known ID.
        /// </summary>
        public string CoordinateSystem
        {
            get { return string.IsNullOrEmpty(Definition) ? "WKID=" + WKID : Definition; }
        }

        /// <summary>
        /// True when the other reference names the same system: the same ID where both have one,
        /// else the same definition.
        /// </summary>
        public bool Compare(SpatialReference other)
        {
            if (other == null)
            {
                return false;
            }
            if (WKID != 0 && other.WKID != 0)
            {
                return WKID == other.WKID;
            }
            return !string.IsNullOrEmpty(Definition) && Definition == other.Definition;
        }
    }
}
