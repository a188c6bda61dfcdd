using System;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// The base of the functionalities of a map resource: name, resource, web control and the
    /// initialized flag. The map resource keeps all state; a functionality keeps none.
    /// </summary>
    [Serializable]
    public abstract class GISFunctionality : IGISFunctionality
    {
        [XmlIgnore]
        private IGISResource resource;
        [NonSerialized]
        private System.Web.UI.WebControls.WebControl webControl;
        private bool initialized;
        private string name = string.Empty;

        /// <summary>
        /// Initializes a functionality of the map resource.
        /// </summary>
        protected GISFunctionality(string name, MapResource resource)
        {
            this.name = name;
            this.resource = resource;
        }

        /// <summary>
        /// Gets the map resource, or null when Resource is another kind.
        /// </summary>
        public MapResource MapResource
        {
            get { return resource as MapResource; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IGISResource Resource
        {
            get { return resource; }
            set { resource = value; }
        }

        [XmlIgnore]
        public System.Web.UI.WebControls.WebControl WebControl
        {
            get { return webControl; }
            set { webControl = value; }
        }

        public bool Initialized
        {
            get { return initialized; }
        }

        public void Initialize()
        {
            initialized = true;
        }

        public void LoadState()
        {
        }

        public void SaveState()
        {
        }

        public void Dispose()
        {
            initialized = false;
        }

        public bool Supports(string operation)
        {
            return true;
        }
    }
}
