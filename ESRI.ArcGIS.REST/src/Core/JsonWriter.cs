using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;

    /// <summary>
    /// Writes JSON into a buffer that goes to the response when the writer is disposed. "Write"
    /// members start a value or property without a separator, "Append" members put a comma first;
    /// "Indented" members start a new line when the output is pretty.
    /// </summary>
    internal sealed class JsonWriter : IDisposable
    {
        /// <summary>
        /// Text written right after the first "{" of the next writer created, such as the current
        /// version property; the writer takes it and clears it, so it goes into one response only.
        /// Each thread has its own: a request sets it and creates the writer on the same thread.
        /// </summary>
        [ThreadStatic]
        public static string PrependString;

        private static readonly JavaScriptSerializer serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        private readonly StringBuilder json = new StringBuilder();
        private readonly Action<string> output;
        private readonly bool pretty;
        private string prepend;
        private int depth;

        /// <summary>Creates a writer that hands its text to output when disposed.</summary>
        public JsonWriter(Action<string> output, bool pretty)
        {
            this.output = output;
            this.pretty = pretty;
            prepend = PrependString;
            PrependString = null;
        }

        /// <summary>The text written so far.</summary>
        public override string ToString()
        {
            return json.ToString();
        }

        public void Dispose()
        {
            output(json.ToString());
            json.Length = 0;
        }

        #region Structure

        private void NewLine()
        {
            if (pretty && json.Length > 0)
                json.Append('\n').Append(' ', depth * 2);
        }

        public void StartObject()
        {
            json.Append('{');
            depth++;
            if (!string.IsNullOrEmpty(prepend))
            {
                NewLine();
                json.Append(prepend);
                prepend = null;
            }
        }

        public void StartObjectIndented()
        {
            NewLine();
            StartObject();
        }

        public void StartAppendObjectIndented()
        {
            AddSeparator();
            StartObjectIndented();
        }

        public void EndObjectIndented()
        {
            depth--;
            NewLine();
            json.Append('}');
        }

        public void StartArray()
        {
            json.Append('[');
            depth++;
        }

        public void StartArrayIndented()
        {
            StartArray();
        }

        public void EndArrayIndented()
        {
            depth--;
            NewLine();
            json.Append(']');
        }

        /// <summary>Writes the value of an array property that has no array.</summary>
        public void WriteNullArrayValue()
        {
            json.Append("null");
        }

        public void AddSeparator()
        {
            json.Append(',');
        }

        /// <summary>Starts a property: its name; its value follows.</summary>
        public void StartPropertyIndented(string name)
        {
            NewLine();
            json.Append(serializer.Serialize(name)).Append(pretty ? " : " : ":");
        }

        public void StartAppendPropertyIndented(string name)
        {
            AddSeparator();
            StartPropertyIndented(name);
        }

        #endregion

        #region Properties

        public void WritePropertyIndented(string name, object value)
        {
            StartPropertyIndented(name);
            WriteValue(value);
        }

        public void AppendPropertyIndented(string name, object value)
        {
            AddSeparator();
            WritePropertyIndented(name, value);
        }

        public void AppendExtentProperty(string name, EnvelopeN extent)
        {
            StartAppendPropertyIndented(name);
            WriteGeometryValue(extent, true);
        }

        public void AppendTimeExtentProperty(string name, TimeExtent timeExtent)
        {
            StartAppendPropertyIndented(name);
            json.Append(string.Format("{{\"timeExtent\":[{0},{1}]}}", Epoch(timeExtent.StartTime), Epoch(timeExtent.EndTime)));
        }

        /// <summary>Writes an array property (null when there is no list), one value a line when indented.</summary>
        public void AppendArrayProperty<T>(string name, List<T> values, bool indented)
        {
            StartAppendPropertyIndented(name);
            if (values == null)
            {
                json.Append("null");
                return;
            }
            StartArray();
            for (int i = 0; i < values.Count; i++)
            {
                if (i > 0)
                    AddSeparator();
                if (indented)
                    NewLine();
                WriteValue(values[i]);
            }
            depth--;
            json.Append(']');
        }

        /// <summary>Writes fields as [{name, type, alias}].</summary>
        public void AppendFieldsProperty(string name, Fields fields)
        {
            StartAppendPropertyIndented(name);
            WriteFields(fields);
        }

        private void WriteFields(Fields fields)
        {
            StartArray();
            Field[] array = fields == null || fields.FieldArray == null ? new Field[0] : fields.FieldArray;
            for (int i = 0; i < array.Length; i++)
            {
                if (i > 0)
                    AddSeparator();
                NewLine();
                json.Append(serializer.Serialize(new Dictionary<string, object>
                {
                    { "name", array[i].Name }, { "type", array[i].Type.ToString() }, { "alias", array[i].AliasName ?? array[i].Name }
                }));
            }
            EndArrayIndented();
        }

        #endregion

        #region Geometry and records

        /// <summary>
        /// Writes a geometry: as a property when a name is given, else as a value; after a comma
        /// when appending; with its spatial reference when asked.
        /// </summary>
        public void WriteGeometry(string name, Geometry geometry, bool append, bool withSpatialReference)
        {
            if (append)
                AddSeparator();
            if (name != null)
                StartPropertyIndented(name);
            else
                NewLine();
            WriteGeometryValue(geometry, withSpatialReference);
        }

        public void WritePointPropertyIndented(string name, PointN point)
        {
            WriteGeometry(name, point, false, true);
        }

        public void WritePolylinePropertyIndented(string name, PolylineN polyline)
        {
            WriteGeometry(name, polyline, false, true);
        }

        public void WritePolygonPropertyIndented(string name, PolygonN polygon)
        {
            WriteGeometry(name, polygon, false, true);
        }

        /// <summary>Writes a record as {"attributes":{...}, "geometry":{...}}; the geometry when its index is not -1.</summary>
        public void WriteRecord(Record record, Field[] fields, List<int> attributeIndices, int geometryIndex)
        {
            StartObject();
            StartPropertyIndented("attributes");
            StartObject();
            bool first = true;
            foreach (int i in attributeIndices)
            {
                if (!first)
                    AddSeparator();
                WritePropertyIndented(fields[i].Name, record.Values[i]);
                first = false;
            }
            EndObjectIndented();
            if (geometryIndex != -1 && record.Values[geometryIndex] is Geometry)
                WriteGeometry("geometry", (Geometry)record.Values[geometryIndex], true, true);
            EndObjectIndented();
        }

        private void WriteGeometryValue(Geometry geometry, bool withSpatialReference)
        {
            Dictionary<string, object> value = RestUtils.GeometryToJson(geometry);
            if (withSpatialReference && geometry != null && geometry.SpatialReference != null)
                value["spatialReference"] = new Dictionary<string, object> { { "wkid", geometry.SpatialReference.WKID } };
            json.Append(geometry == null ? "null" : serializer.Serialize(value));
        }

        #endregion

        private void WriteValue(object value)
        {
            if (value == null)
                json.Append("null");
            else if (value is Geometry)
                WriteGeometryValue((Geometry)value, true);
            else if (value is DateTime)
                json.Append(Epoch((DateTime)value));
            else if (value is Enum)
                json.Append(serializer.Serialize(value.ToString()));
            else if (value is double && (double.IsNaN((double)value) || double.IsInfinity((double)value)))
                json.Append("\"NaN\"");
            else if (value is IFormattable && !(value is string))
                json.Append(((IFormattable)value).ToString(value is double || value is float ? "R" : null, CultureInfo.InvariantCulture));
            else
                json.Append(serializer.Serialize(value));
        }

        private static string Epoch(DateTime time)
        {
            return ((long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
        }
    }
}
