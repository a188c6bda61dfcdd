// Stand-in for the GIS server's JSON reader (namespace ESRI.ArcGIS.esriSystem), as the REST
// handler reads an extension's schema with it: the text is parsed by System.Web.Extensions'
// serializer. Only the members that are used.
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>Reads JSON text.</summary>
    public interface JSONReader
    {
        /// <summary>Takes the text to read.</summary>
        void ReadFromString(string json);

        /// <summary>The text's value: dictionaries for objects, arrays for arrays, numbers, strings, booleans or null.</summary>
        object ReadValue();
    }

    /// <summary>The JSON reader.</summary>
    public class JSONReaderClass : JSONReader
    {
        private string text;

        public void ReadFromString(string json)
        {
            text = json;
        }

        public object ReadValue()
        {
            return new JavaScriptSerializer().DeserializeObject(text);
        }
    }
}
