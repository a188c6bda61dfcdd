// Stand-in for the vendor web framework's spatial reference (ESRI.ArcGIS.ADF.Web.SpatialReference):
// the coordinate system as an unknown one, a well-known ID or a definition, as the local data
// source reads and sets it; it stays in step with WKID and Definition.
using System;

namespace ESRI.ArcGIS.ADF.Web.SpatialReference
{
    public partial class SpatialReference
    {
        /// <summary>Creates a reference to an unknown coordinate system.</summary>
        public SpatialReference()
        {
        }

        /// <summary>The coordinate system, by ID, by definition, or unknown.</summary>
        public SpatialReferenceInfo CoordinateSystem
        {
            get
            {
                if (WKID != 0)
                    return new IDSpatialReferenceInfo(WKID);
                if (!string.IsNullOrEmpty(Definition))
                    return new DefinitionSpatialReferenceInfo(Definition);
                return new UnknownSpatialReferenceInfo();
            }
            set
            {
                IDSpatialReferenceInfo id = value as IDSpatialReferenceInfo;
                DefinitionSpatialReferenceInfo definition = value as DefinitionSpatialReferenceInfo;
                WKID = id == null ? 0 : id.ID;
                Definition = definition == null ? null : definition.Definition;
            }
        }
    }

    /// <summary>How a coordinate system is given.</summary>
    [Serializable]
    public abstract class SpatialReferenceInfo
    {
    }

    /// <summary>An unknown coordinate system.</summary>
    [Serializable]
    public class UnknownSpatialReferenceInfo : SpatialReferenceInfo
    {
    }

    /// <summary>A coordinate system by well-known ID.</summary>
    [Serializable]
    public class IDSpatialReferenceInfo : SpatialReferenceInfo
    {
        public IDSpatialReferenceInfo(int id)
        {
            ID = id;
        }

        public int ID { get; private set; }

        public override string ToString()
        {
            return "WKID=" + ID;
        }
    }

    /// <summary>A coordinate system by its definition text.</summary>
    [Serializable]
    public class DefinitionSpatialReferenceInfo : SpatialReferenceInfo
    {
        public DefinitionSpatialReferenceInfo(string definition)
        {
            Definition = definition;
        }

        public string Definition { get; private set; }

        public override string ToString()
        {
            return Definition;
        }
    }
}
