// Stand-in for the vendor web framework's ESRI.ArcGIS.ADF.Web.DataSources namespace: saved data
// source connections, the events of the control that defines one, and the resource descriptions
// and discovery tree that data sources list. Only the members that the project's code calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public delegate void DataSourceDefinitionCompletedEventHandler(object sender, EventArgs e);

    public delegate void DataSourceDefinitionCanceledEventHandler(object sender, EventArgs e);

    /// <summary>
    /// A connection to a data source: its definition (host or url), type and identity.
    /// </summary>
    [Serializable]
    public class DataSourceInfo
    {
        private string _dataSourceDefinition;
        private Identity _identity;
        private string _dataSourceType;

        public DataSourceInfo(string dataSourceDefinition, Identity identity, string dataSourceType)
        {
            _dataSourceDefinition = dataSourceDefinition;
            _identity = identity;
            _dataSourceType = dataSourceType;
        }

        public string DataSourceDefinition
        {
            get { return _dataSourceDefinition; }
        }

        public string DataSourceType
        {
            get { return _dataSourceType; }
        }

        public Identity Identity
        {
            get { return _identity; }
            set { _identity = value; }
        }
    }

    /// <summary>
    /// A list of data source connections kept in an XML file.
    /// </summary>
    [Serializable]
    public class DataSourceInfoCollection : List<DataSourceInfo>
    {
        public DataSourceInfoCollection()
        {
        }

        /// <summary>
        /// Reads the connections from the file; a missing file gives an empty list.
        /// </summary>
        public DataSourceInfoCollection(string fileName)
        {
            if (!File.Exists(fileName))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            foreach (XmlElement element in doc.SelectNodes("/DataSources/DataSource"))
            {
                Identity identity = null;
                if (element.HasAttribute("userName"))
                    identity = new Identity(element.GetAttribute("userName"), element.GetAttribute("password"), element.GetAttribute("domain"));
                Add(new DataSourceInfo(element.GetAttribute("definition"), identity, element.GetAttribute("type")));
            }
        }

        /// <summary>
        /// Writes the connections to the file.
        /// </summary>
        public void Serialize(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DataSources");
            doc.AppendChild(root);
            foreach (DataSourceInfo info in this)
            {
                XmlElement element = doc.CreateElement("DataSource");
                element.SetAttribute("definition", info.DataSourceDefinition);
                element.SetAttribute("type", info.DataSourceType);
                if (info.Identity != null)
                {
                    element.SetAttribute("userName", info.Identity.UserName);
                    element.SetAttribute("password", info.Identity.Password);
                    element.SetAttribute("domain", info.Identity.Domain);
                }
                root.AppendChild(element);
            }
            doc.Save(fileName);
        }
    }

    /// <summary>
    /// The kinds of resource.
    /// </summary>
    public enum ResourceType
    {
        MapResource,
        GeocodeResource,
        GeoprocessingResource,
        ImageResource,
        Any
    }

    /// <summary>
    /// A resource as the discovery tree lists it: its definition and type.
    /// </summary>
    [Serializable]
    public class ResourceInfo
    {
        public ResourceInfo(string resourceDefinition, ResourceType type, bool isFolder, bool isSelectable)
        {
            ResourceDefinition = resourceDefinition;
            Type = type;
        }

        public string ResourceDefinition { get; set; }

        public ResourceType Type { get; set; }
    }

    /// <summary>
    /// The root of a data source's discovery tree, holding its resources.
    /// </summary>
    public class DataSourceInfoTree
    {
        public DataSourceInfoTree()
        {
            Nodes = new List<TreeNode<ResourceInfo>>();
        }

        public DataSourceInfo Data { get; set; }

        public string Text { get; set; }

        public string CollapsedImage { get; set; }

        public string ExpandedImage { get; set; }

        public List<TreeNode<ResourceInfo>> Nodes { get; private set; }

        /// <summary>The top node with the text, or null.</summary>
        public TreeNode<ResourceInfo> FindNode(string text)
        {
            return Nodes.Find(n => n.Text == text);
        }

        /// <summary>
        /// The folder with the name, or null; index is where a new folder of that name goes:
        /// after the folders that sort before it, folders ahead of the other nodes.
        /// </summary>
        public FolderNode<ResourceInfo> FindFolderNode(string name, out int index)
        {
            index = 0;
            foreach (TreeNode<ResourceInfo> node in Nodes)
            {
                FolderNode<ResourceInfo> folder = node as FolderNode<ResourceInfo>;
                if (folder == null)
                    break;
                int order = string.Compare(folder.Text, name, StringComparison.OrdinalIgnoreCase);
                if (order == 0)
                    return folder;
                if (order > 0)
                    break;
                index++;
            }
            return null;
        }
    }
}

// The discovery tree's nodes are of the framework's ESRI.ArcGIS.ADF.Web namespace.
namespace ESRI.ArcGIS.ADF.Web
{
    using System.Collections.Generic;

    /// <summary>
    /// A node of the discovery tree.
    /// </summary>
    public class TreeNode<T>
    {
        public TreeNode()
        {
            Nodes = new List<TreeNode<T>>();
        }

        public T Data { get; set; }

        public string Text { get; set; }

        public string CollapsedImage { get; set; }

        public string ExpandedImage { get; set; }

        public List<TreeNode<T>> Nodes { get; private set; }

        /// <summary>The child node with the text, or null.</summary>
        public TreeNode<T> FindNode(string text)
        {
            return Nodes.Find(n => n.Text == text);
        }
    }

    /// <summary>
    /// A folder of the discovery tree.
    /// </summary>
    public class FolderNode<T> : TreeNode<T>
    {
        /// <summary>Whether the folder's resources have been listed.</summary>
        public bool Populated { get; set; }
    }
}
