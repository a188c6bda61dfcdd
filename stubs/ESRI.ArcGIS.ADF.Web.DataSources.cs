// Stand-in for the vendor web framework's discovery value types (ESRI.ArcGIS.ADF.Web.DataSources):
// resource and data-source descriptions and the discovery tree. Placeholder with the members
// that 006 calls, until the lead's file of the same name replaces it.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    /// <summary>
    /// The kinds of resource.
    /// </summary>
    public enum ResourceType
    {
        MapResource,
        GeocodeResource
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
    /// A data source: its definition, identity and type.
    /// </summary>
    [Serializable]
    public class DataSourceInfo
    {
        public DataSourceInfo(string dataSourceDefinition, Identity identity, string dataSourceType)
        {
            DataSourceDefinition = dataSourceDefinition;
            Identity = identity;
            DataSourceType = dataSourceType;
        }

        public string DataSourceDefinition { get; set; }

        public Identity Identity { get; set; }

        public string DataSourceType { get; set; }
    }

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
    }

    /// <summary>
    /// A folder of the discovery tree.
    /// </summary>
    public class FolderNode<T> : TreeNode<T>
    {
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
    }
}
