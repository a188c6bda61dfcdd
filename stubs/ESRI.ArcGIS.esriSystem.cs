// Stand-in for the GIS server's system objects (namespace ESRI.ArcGIS.esriSystem), as COM-style
// interfaces with plain in-process classes that server contexts create (stubs/Server). Only the
// members that are used.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>Units of length.</summary>
    public enum esriUnits
    {
        esriUnknownUnits,
        esriFeet,
        esriMiles,
        esriMeters,
        esriKilometers
    }

    /// <summary>A list of integers.</summary>
    public interface ILongArray
    {
        int Count { get; }

        int get_Element(int index);

        void Add(int value);
    }

    /// <summary>Named values.</summary>
    public interface IPropertySet
    {
        object GetProperty(string name);

        void SetProperty(string name, object value);
    }

    /// <summary>A list of integers.</summary>
    public class LongArray : ILongArray
    {
        private readonly List<int> values = new List<int>();

        public int Count
        {
            get { return values.Count; }
        }

        public int get_Element(int index)
        {
            return values[index];
        }

        public void Add(int value)
        {
            values.Add(value);
        }
    }

    /// <summary>Named values; a name that is not set gives null.</summary>
    public class PropertySet : IPropertySet
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

        public object GetProperty(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, object value)
        {
            values[name] = value;
        }
    }
}
