/*
 * Builds the server-browser tree for map services and the HTML detail panel for a selected map
 * resource. GetDataSourceInfo reads the service catalog into a DataSourceInfoTree, placing
 * services under folder nodes and optionally under data-frame groups. ToTreeViewPlusNode then
 * turns that tree into TreeViewPlusNode controls, giving unloaded folders a placeholder child.
 * GetResourceDetails asks the map server for its data frames and renders one HTML fragment per
 * frame: a preview image, the spatial reference and the full extent. It also emits a script that
 * swaps those fragments when the user picks another frame. Resource definitions use the form
 * "frame@service" throughout, with "(default)" standing for the server's default map.
 */
namespace ESRI.ArcGIS.Manager.Framework
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using System.Web;
    using System.Web.UI;
    using ESRI.ArcGIS.ADF;
    using ESRI.ArcGIS.ADF.ArcGISServer;
    using ESRI.ArcGIS.ADF.Web;
    using ESRI.ArcGIS.ADF.Web.DataSources;
    using ESRI.ArcGIS.ADF.Web.Geometry;

    using ESRI.ArcGIS.ADF.Web.SpatialReference;
    using ESRI.ArcGIS.ADF.Web.UI.WebControls;

    using ESRI.ArcGIS.Manager.Framework.Controls;
    /// <summary>
    /// Stateless helpers; the two constants are the only shared values, and every tree or string is
    /// built fresh per call.
    /// </summary>
    public static class ArcGISServerServicesDiscovery
    {
        /// <summary>
        /// Service type string matched against ServiceDescription.Type; MapResource is the only
        /// resource type mapped to it, so other services are skipped.
        /// </summary>
        private const string AGS_MAPSERVER_TYPE = "MapServer";
        /// <summary>
        /// Pseudo data-frame name used in resource definitions and as the first dropdown option to
        /// mean the server's default map.
        /// </summary>
        private const string DEFAULT_FOCUS_MAP = "(default)";

        public static TreeViewPlusNode CreateNewDataSourceNode(DataSourceInfo dsi, string nodeText)
        {
            // Stays null when there is no identity or its user name is empty, which selects the
            // label forms without an account part.
            string user = null;
            TreeViewPlusNode node = null;
            if (dsi != null)
            {
                if (dsi.Identity != null &&
                    !string.IsNullOrEmpty(dsi.Identity.UserName))
                {
                    if (!string.IsNullOrEmpty(dsi.Identity.Domain))
                        user = string.Format("{0}\\{1}", dsi.Identity.Domain, dsi.Identity.UserName);
                    else
                        user = dsi.Identity.UserName;
                }

                // True when no caller text was given, so the label leads with the data source type
                // instead of "text - type".
                bool redefinedNode = String.IsNullOrEmpty(nodeText);
                if (!string.IsNullOrEmpty(user))
                {
                    if (!redefinedNode)
                        node = new TreeViewPlusNode(String.Format("{0} - {1} ({2})", nodeText, dsi.DataSourceType, user));
                    else
                        node = new TreeViewPlusNode(String.Format("{0} ({1})", dsi.DataSourceType, user));
                }
                else
                {
                    if (!redefinedNode)
                        node = new TreeViewPlusNode(String.Format("{0} - {1}", nodeText, dsi.DataSourceType));
                    else
                        node=new TreeViewPlusNode(String.Format("{0}",dsi.DataSourceType ));
                }

                // Only reached when dsi is non-null, so the root carries its DataSourceInfo for
                // later selection handling.
                node.Data = dsi;
            }
            else
            {
                // With no DataSourceInfo the label is the raw nodeText, which may itself be null
                // or empty.
                node = new TreeViewPlusNode(nodeText);
            }
            // Applied to both branches, so the root is always selectable and never shows a
            // checkbox.
            node.ClickBehavior = TreeViewPlusNodeClickBehavior.Selectable;
            node.ShowCheckBox = false;
            return node;
        }

        /// <summary>
        /// Entry point for turning a discovered DataSourceInfoTree into control nodes; it returns
        /// null for a null tree. The root comes from CreateNewDataSourceNode, and children are
        /// converted recursively by addNodes.
        /// </summary>
        public static TreeViewPlusNode ToTreeViewPlusNode(DataSourceInfoTree dsTree, WebResourceLocation webResourceLocation, Page page)
        {
            if (dsTree == null)
                return null;

            // dsTree.Data and dsTree.Text are the DataSourceInfo and the definition string that
            // GetDataSourceInfo stores at its end.
            TreeViewPlusNode node = CreateNewDataSourceNode(dsTree.Data, dsTree.Text);
            node.LegendCollapsedImage = dsTree.CollapsedImage;
            node.LegendExpandedImage = dsTree.ExpandedImage;
            // Skipping the empty case leaves a root with no children rather than calling addNodes
            // on an empty list.
            if (dsTree.Nodes.Count > 0)
            {
                addNodes(node, dsTree.Nodes, webResourceLocation, page);
            }
            return node;
        }

        /// <summary>
        /// Depth-first conversion of each ResourceInfo tree node into a TreeViewPlusNode. Each
        /// child is fully built, including its own subtree, before it is appended to the parent, so
        /// the output keeps the order of the input lists.
        /// </summary>
        private static void addNodes(TreeViewPlusNode node, List<TreeNode<ResourceInfo>> nodes, WebResourceLocation webResourceLocation, Page page)
        {
            foreach (TreeNode<ResourceInfo> childNode in nodes)
            {
                TreeViewPlusNode tvpNode = createNode(childNode.Text, 
                    childNode.Data, 
                    TreeViewPlusNodeClickBehavior.Selectable, 
                    false, 
                    childNode.CollapsedImage, 
                    childNode.ExpandedImage);
                // Folder nodes expand and collapse instead of being selected, and they carry the
                // FolderNode itself as Data rather than a ResourceInfo.
                if (childNode is FolderNode<ResourceInfo>)
                {
                    tvpNode.ClickBehavior = TreeViewPlusNodeClickBehavior.ExpandCollapse;
                    FolderNode<ResourceInfo> folderNode = childNode as FolderNode<ResourceInfo>;
                    // Replaces the ResourceInfo that createNode assigned, so handlers can read the
                    // folder's name and Populated state from the node.
                    tvpNode.Data = folderNode;
                    // A folder built from GetFolders without its services (Populated false) gets
                    // one non-clickable child showing the activity indicator. The folder therefore
                    // still has something to display under it until its contents are filled in.
                    if (!folderNode.Populated )
                    {
                        // Resolved against the page so the app-relative path works from whatever
                        // page hosts the tree.
                        string callbackImage = page.ResolveClientUrl("~/Framework/images/ServicesBrowser/callbackActivityIndicator.gif");
                        TreeViewPlusNode callbackNode = createNode(String.Empty,
                            null,
                            TreeViewPlusNodeClickBehavior.None,
                            false,
                            callbackImage,
                            callbackImage);
                        tvpNode.Nodes.Add(callbackNode);
                    }
                }
                // Recurses before the node is added; populated folders and service groups carry
                // their services and data frames this way.
                if (childNode.Nodes.Count > 0)
                    addNodes(tvpNode, childNode.Nodes, webResourceLocation, page);
                node.Nodes.Add(tvpNode);
            }
        }

        /// <summary>
        /// A null input passes through as null rather than becoming an empty string.
        /// </summary>
        private static string htmlEncode(string value)
        {
            if (value == null)
                return null;
            // HtmlEncode is followed by replacing apostrophes with &#39; because the generated
            // markup uses single-quoted attributes.
            return HttpUtility.HtmlEncode(value).Replace("'", "&#39;");
        }

        /// <summary>
        /// Small factory that sets every display property at once; addNodes uses it for real nodes
        /// and for the loading placeholder.
        /// </summary>
        private static TreeViewPlusNode createNode(string text, object data, TreeViewPlusNodeClickBehavior clickBehavior, Boolean showCheckbox, string collapsedImage, string expandedImage)
        {
            return new TreeViewPlusNode(text) 
                    { 
                        Data = data, 
                        ClickBehavior = clickBehavior, 
                        ShowCheckBox = showCheckbox, 
                        LegendCollapsedImage = collapsedImage, 
                        LegendExpandedImage = expandedImage 
                    };
        }

        public static string MapResourceBaseToResourceDefinition(string service, string dataFrame)
        {
            // A missing frame name falls back to "(default)", so a definition always has a
            // non-empty part before the '@'.
            if (dataFrame == null || dataFrame.Length < 1)
                dataFrame = DEFAULT_FOCUS_MAP;
            // Service names containing a folder keep their slash, for example "Folder/Svc",
            // because the whole name is passed to the map server.
            if (service != null && service.Length > 0)
                return string.Format("{0}@{1}", dataFrame, service);
            else
                return string.Empty;
        }

        /// <summary>
        /// Produces the detail panel for a map resource: a service line, a data-frame dropdown and
        /// a contents div holding the fragment for the default frame. It also returns, through
        /// scriptsRequiredByHtml, a dataFrameChange script that swaps in the fragment for whichever
        /// frame is picked. It returns null for non-map resources, for definitions not of the form
        /// "frame@service", and when the server reports no data frames.
        /// </summary>
        public static string GetResourceDetails(ResourceInfo resourceInfo, WebResourceLocation webResourceLocation, out ScriptTag[] scriptsRequiredByHtml, string dataSourceDefinition, Identity identity, Page page)
        {
            // The out parameter must be assigned on every path, including the early null returns.
            scriptsRequiredByHtml = null;
            if (resourceInfo != null && resourceInfo.Type == ResourceType.MapResource)
            {
                if (resourceInfo.ResourceDefinition != null)
                {
                    // Splitting on '@' must yield exactly two parts; a definition with no '@' or
                    // with more than one is rejected below.
                    string[] bits = resourceInfo.ResourceDefinition.Split(new char[] { '@' });
                    // With exactly two parts, bits[0] is the frame and bits[1] is the service.
                    if (bits.Length == 2)
                    {
                        string dataFrame = bits[bits.Length - 2];
                        string service = bits[bits.Length - 1];
                        // dataSourceDefinition is passed as the server argument, and the server's
                        // default frame name comes back through the out parameter.
                        string[] dataFrames = ArcGISServerServicesDiscovery.MapResourceGetDataFrames(dataSourceDefinition, service, identity, out string defaultDataFrame);
                        // Null here also covers a failure inside MapResourceGetDataFrames before
                        // it allocated its array.
                        if (dataFrames == null || dataFrames.Length < 1)  
                            return null;
                        // code[i] holds the HTML fragment for dataFrames[i]; an entry may be null
                        // if rendering that frame failed.
                        string[] code = new string[dataFrames.Length];
                        int selectedIndex = 0;
                        StringBuilder codeBuilder = new StringBuilder();
                        // The loop below rewrites ResourceDefinition for each frame, so the
                        // caller's value is saved here and put back after the loop.
                        string originalResourceDefinition = resourceInfo.ResourceDefinition;
                        codeBuilder.Append("function dataFrameChange(selectedIndex){");
                        codeBuilder.Append("var contents = document.getElementById('contents');");
                        codeBuilder.Append(" if (contents != null){");

                        // Emits an if/else-if chain in which dropdown index i+1 shows frame i,
                        // because index 0 is the "(default)" option. For example, with frames
                        // ["A","B"] and default "B" the chain is "if (selectedIndex == 1) ... else
                        // if (selectedIndex == 0 || selectedIndex == 2) ...".
                        for (int i = 0; i < dataFrames.Length; i++)
                        {
                            // The private overload is handed a resourceInfo whose definition
                            // points at this frame.
                            resourceInfo.ResourceDefinition = MapResourceBaseToResourceDefinition(service, dataFrames[i]);
                            // An empty resourceDefinitionLine means no leading definition line is
                            // added to the fragment.
                            code[i] = GetResourceDetails(dataFrames[i], dataSourceDefinition, service, identity, resourceInfo, string.Empty, out scriptsRequiredByHtml, page);

                            if (i != 0)
                                codeBuilder.Append(" else ");
                            // The server's default frame also answers dropdown index 0, and its
                            // position becomes the fragment shown first.
                            if (dataFrames[i] == defaultDataFrame)
                            {
                                selectedIndex = i;
                                // The index is offset by one to account for the "(default)" option
                                // at the top of the dropdown.
                                codeBuilder.AppendFormat(" if (selectedIndex == 0 || selectedIndex == {0})", i + 1);
                            }
                            else
                                codeBuilder.AppendFormat(" if (selectedIndex == {0})", i + 1);

                            // Opens a double-quoted JavaScript string literal into which the
                            // fragment is inlined below.
                            codeBuilder.AppendFormat("contents.innerHTML = \"");
                            // A double quote is escaped for the double-quoted JavaScript string
                            // literal. The fragments use single quotes for attributes, except the
                            // onclick handlers on the spatial reference and full extent images.
                            string newCode = (code[i] ?? string.Empty).Replace("\"", "\\\"");
                            // A null fragment becomes an empty string, so choosing that frame
                            // clears the contents div.
                            codeBuilder.Append(newCode);

                            codeBuilder.Append("\";");
                        }
                        // Closes both the "contents != null" check and the function body.
                        codeBuilder.Append("}}");
                        // Put back so the caller's ResourceInfo ends with its own definition once
                        // the loop has finished.
                        resourceInfo.ResourceDefinition = originalResourceDefinition;

                        // The script is registered under the key "mapdetails" and defines the
                        // dataFrameChange function that the dropdown's onchange handler calls.
                        ScriptTag newScriptTag = new ScriptTag("mapdetails", "javascript", null, codeBuilder.ToString(), null, null, null);

                        // Any tags already held in the out array are copied first, so the new
                        // script tag comes last.
                        if (scriptsRequiredByHtml != null && scriptsRequiredByHtml.Length > 0)
                        {
                            ScriptTag[] newScriptTags = new ScriptTag[scriptsRequiredByHtml.Length + 1];
                            scriptsRequiredByHtml.CopyTo(newScriptTags, 0);
                            newScriptTags[scriptsRequiredByHtml.Length] = newScriptTag;
                            scriptsRequiredByHtml = newScriptTags;
                        }
                        else
                            scriptsRequiredByHtml = new ScriptTag[] { newScriptTag };

                        // Labels come from the localized resource strings, and the service name is
                        // HTML-encoded before insertion.
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("<b>{0}:&nbsp;</b>{1}<br/>" +            //the word 'Service'
                                        "<br/><b>{2}:</b>&nbsp;",                //the word 'Data frame'
                            ResourceUtility.GetResourceString("Service"),
                            htmlEncode(service),
                            ResourceUtility.GetResourceString("Data frame"));
                        // Attributes here are single-quoted, which keeps this markup apart from
                        // the double-quoted script literal built above.
                        sb.Append("<select onchange='dataFrameChange(this.selectedIndex);'>");
                        // Option 0 is "(default)" and is preselected when the definition's frame
                        // part is "(default)".
                        sb.AppendFormat("<option {0}>{1}</option>", (DEFAULT_FOCUS_MAP == dataFrame ? "selected='true'" : string.Empty), DEFAULT_FOCUS_MAP);
                        // The comparison uses the raw frame name while the option text is encoded,
                        // so the frame that matches the definition is the one marked selected.
                        for (int i = 0; i < dataFrames.Length; i++)
                        {
                            sb.AppendFormat("<option {0}>{1}</option>", (dataFrames[i] == dataFrame ? "selected='true'" : string.Empty), htmlEncode(dataFrames[i]));
                        }
                        sb.AppendFormat("</select><br/><br/>");
                        // The initial contents match what dataFrameChange would show for the
                        // default frame. selectedIndex stays 0 when no frame equals the default
                        // name.
                        sb.AppendFormat("<div id ='contents'>{0}</div>", code[selectedIndex]);

                        return sb.ToString();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Opens a proxy to the service, reads the default map name and then each map name by
        /// index. The proxy is disposed when the using block ends.
        /// </summary>
        public static string[] MapResourceGetDataFrames(string server, string service, Identity identity, out string defaultDataFrame)
        {
            string[] results = null;
            defaultDataFrame = null;
            // The proxy is created outside the try, so an exception from Create propagates to the
            // caller instead of being swallowed.
            using (MapServerProxy proxy = MapServerProxy.Create(server, service, identity))
            {
                try
                {
                    // defaultDataFrame is set before the count is read, so it can hold a value
                    // even when a later call fails.
                    defaultDataFrame = proxy.GetDefaultMapName();
                    int dataFrameCount = proxy.GetMapCount();
                    results = new string[dataFrameCount];
                    for (int index = 0; index < dataFrameCount; index++)
                    {
                        results[index] = proxy.GetMapName(index);
                    }
                    // On success this returns an array with one name per map, in the server's
                    // index order.
                    return results;
                }
                catch (Exception)
                {
                }
            }
            // Reached only after an exception; results is then null if the failure came before
            // allocation, or a partly filled array.
            return results;
        }

        /// <summary>
        /// Reads the catalog at dataSourceDefinition and builds the resource tree filtered to
        /// resourceTypes. On any failure it returns null and puts a message in error; on success
        /// error stays null. With populateFolders set, every service is read and folders are built
        /// from the service names. Otherwise newer servers list folders as unpopulated nodes and
        /// return only the root-level services.
        /// </summary>
        public static DataSourceInfoTree GetDataSourceInfo(String dataSourceDefinition, String dataSourceType, Identity identity, ResourceType[] resourceTypes, WebResourceLocation webResourceLocation, Boolean populateFolders, Page page, out String error)
        {
            error = null;
            // The tree is filled in stages: folder nodes first, then service nodes, and finally
            // the root data and images.
            DataSourceInfoTree dsTree = new DataSourceInfoTree();

            ServiceDescription[] serviceDescriptions = null;
            try
            {
                using (Catalog catalog = GetCatalog(dataSourceDefinition, identity))
                {
                    serviceDescriptions = null;
                    try
                    {
                        // A flat list means fetching every service in one call and deriving
                        // folders from "folder/service" names.
                        Boolean useFlatServiceList = false; 

                        // Without populateFolders, only the three listed message versions use the
                        // flat list; any other version goes down the folder path.
                        if (!populateFolders)
                        {
                            string messageVersion = ESRI.ArcGIS.ADF.ArcGISServer.Converter.GetMessageVersion(catalog).ToString();
                            // The message version is compared as its enum name string.
                            if (messageVersion == "esriArcGISVersion83" ||
                                messageVersion == "esriArcGISVersion90" ||
                                messageVersion == "esriArcGISVersion91" )
                            {
                                useFlatServiceList = true;
                            }
                        }
                        else
                            useFlatServiceList = true;

                        // populateFolders already forces useFlatServiceList to true, so this
                        // condition comes down to the flat-list flag.
                        if (populateFolders || useFlatServiceList)
                        {
                            serviceDescriptions = catalog.GetServiceDescriptions();
                        }
                        else
                        {
                            // Each folder becomes an empty node with Populated false, so addNodes
                            // gives it a loading placeholder.
                            string[] folderNames = catalog.GetFolders();
                            // An empty folder name requests only the services at the catalog root.
                            serviceDescriptions = catalog.GetServiceDescriptionsEx(String.Empty);
                            // A null folder list leaves only root services in the tree.
                            if (folderNames != null)
                            {
                                foreach (string folderName in folderNames)
                                    addFolderNode(dsTree, folderName, webResourceLocation, false, page);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catalog query failures are reported with the localized format, which
                        // receives the exception message.
                        error = String.Format(ResourceUtility.GetResourceString("DatasourceDiscoveryExceptionWhileGettingResourceInformation"), ex.Message);
                        return null;
                    }
                    // Root-level names from GetServiceDescriptionsEx carry no '/', so those
                    // services land at the top of the tree.
                    if (serviceDescriptions != null)
                        createResourceNodes(serviceDescriptions, dsTree, null, resourceTypes, webResourceLocation, identity, page);
                }
            }
            catch (TokenRequestException)
            {
                // Token failures get a dedicated localized message instead of the exception text.
                error = ResourceUtility.GetResourceString("TokenRequestException");
                return null;
            }
            catch (Exception tex)
            {
                // This also catches failures while creating or disposing the catalog and while
                // building the resource nodes.
                error = tex.Message;
                return null;
            }

            // The root node text is the definition string, and its Data lets
            // CreateNewDataSourceNode build the root label.
            dsTree.Data = new DataSourceInfo(dataSourceDefinition, identity, dataSourceType);
            dsTree.Text = dataSourceDefinition;
            dsTree.CollapsedImage = page.ResolveClientUrl("~/Framework/images/ServicesBrowser/DataSources/DataSource.gif");
            dsTree.ExpandedImage = dsTree.CollapsedImage;
            return dsTree;
        }

        /// <summary>
        /// The only place a Catalog is created from the definition and identity; GetDataSourceInfo
        /// disposes it.
        /// </summary>
        private static Catalog GetCatalog(string dataSourceDefinition, Identity identity)
        {
            return Catalog.Create(dataSourceDefinition, identity);
        }

        /// <summary>
        /// Returns the existing folder of that name or inserts a new one, so repeated services in
        /// one folder share a single node.
        /// </summary>
        private static FolderNode<ResourceInfo> addFolderNode(DataSourceInfoTree tree, string folderName, WebResourceLocation webResourceLocation, Boolean populated, Page page)
        {
            int index;
            // When no folder is found, index is the position where the new folder is inserted.
            FolderNode<ResourceInfo> folderNode = tree.FindFolderNode(folderName, out index);
            if (folderNode == null)
            {
                folderNode = new FolderNode<ResourceInfo>();
                folderNode.CollapsedImage = page.ResolveClientUrl("~/Framework/images/ServicesBrowser/folder.gif");
                folderNode.ExpandedImage = page.ResolveClientUrl("~/Framework/images/ServicesBrowser/folderOpen.gif");
                folderNode.Text = folderName;
                folderNode.Populated = populated;
                // The populated flag is only set at creation; a later lookup returns the existing
                // node with its flag unchanged.
                tree.Nodes.Insert(index, folderNode);
            }
            return folderNode;
        }

        /// <summary>
        /// Places one resource node: under its folder when the service name has a "folder/" prefix,
        /// and under a per-service group node when a data-frame name is given.
        /// </summary>
        private static void addResourceNode(DataSourceInfoTree tree, ResourceInfo resourceInfo, WebResourceLocation webResourceLocation, string nodeImage, String serviceName, String dataFrameName, Page page)
        {
            string folderName;
            // createResourceNode splits off the folder part, so node.Text is the bare service
            // name.
            TreeNode<ResourceInfo> node = createResourceNode(resourceInfo, webResourceLocation, nodeImage, serviceName, out folderName);
            List<TreeNode<ResourceInfo>> currentTreeNodes = tree.Nodes;
            FolderNode<ResourceInfo> folderNode = null;
            // Folders found this way are created with Populated true, because their services are
            // being added right here.
            if (!string.IsNullOrEmpty(folderName))
            {
                folderNode = addFolderNode(tree, folderName, webResourceLocation, true, page);
                currentTreeNodes = folderNode.Nodes;
            }

            // A null frame name means the service is a single node added directly to the root or
            // to its folder.
            if (dataFrameName == null)
            {
                currentTreeNodes.Add(node);
                return;
            }
            TreeNode<ResourceInfo> parentNode = null;
            // The service group is keyed by the bare service name, so every frame of one service
            // goes under the same parent.
            string serviceNodeKey = node.Text;
            if (folderNode != null)
                parentNode = folderNode.FindNode(serviceNodeKey);
            else
                parentNode = tree.FindNode(serviceNodeKey);
            // The first frame of a service creates the group node, which has no Data, with the
            // map-resource image.
            if (parentNode == null)
            {
                parentNode = new TreeNode<ResourceInfo>();
                parentNode.CollapsedImage = page.ResolveClientUrl("~/Framework/images/ServicesBrowser/DataSources/MapResource.gif");
                parentNode.ExpandedImage = parentNode.CollapsedImage;
                parentNode.Text = serviceNodeKey;

                if (folderNode != null)
                    folderNode.Nodes.Add(parentNode);
                else
                    tree.Nodes.Add(parentNode);
            }
            // The frame name replaces the service name as the child's label, for example a
            // "Layers" child under "Svc".
            node.Text = dataFrameName;
            parentNode.Nodes.Add(node);
            return;
        }

        /// <summary>
        /// Keeps only the catalog services whose type matches a requested resource type, which here
        /// means MapServer for MapResource. Each kept service is added to the tree, or to folder
        /// when tree is null.
        /// </summary>
        private static void createResourceNodes(ServiceDescription[] serviceDescriptions,
            DataSourceInfoTree tree,
            FolderNode<ResourceInfo> folder,
            ResourceType[] resourceTypes,
            WebResourceLocation webResourceLocation,
            Identity identity,
            Page page)
        {
            // Resource types other than MapResource add nothing, so a request without MapResource
            // produces no nodes.
            List<string> serviceTypes = new List<string>();
            foreach (ResourceType type in resourceTypes) 
            {
                switch (type)
                {
                    case ResourceType.MapResource:
                        serviceTypes.Add(AGS_MAPSERVER_TYPE);
                        break;
                    default:
                        break;
                }
            }
            // Each service description is checked against the allowed types in catalog order.
            for (int index = 0; index < serviceDescriptions.Length; index++)
            {
                if (serviceTypes.Contains(serviceDescriptions[index].Type))
                {
                    if (serviceDescriptions[index].Type == AGS_MAPSERVER_TYPE)
                    {
                        // Only the "(default)" frame is passed, so each map service becomes one
                        // node whose definition is "(default)@name".
                        String[] dataFrames = new string[]{DEFAULT_FOCUS_MAP};
                        // With a tree, the service goes through folder and frame grouping;
                        // otherwise it is appended to the given folder.
                        if (tree != null)
                            addResourceNode(tree, 
                                ResourceType.MapResource, 
                                serviceDescriptions[index].Name, 
                                webResourceLocation, 
                                dataFrames, 
                                 page);
                        else
                        {
                            // The folder name from the split is not used on this branch; the node
                            // goes straight into the supplied folder.
                            string folderName;
                            TreeNode<ResourceInfo> node1 = createResourceNode(new ResourceInfo(MapResourceBaseToResourceDefinition(serviceDescriptions[index].Name, dataFrames[0]), 
                                ResourceType.MapResource,
                                true,
                                true),
                                webResourceLocation,
                                page.ResolveClientUrl("~/Framework/images/ServicesBrowser/DataSources/MapResource.gif"),
                                serviceDescriptions[index].Name, out folderName);
                               
                            // In this branch folder must be non-null, because it is the only
                            // target for the node.
                            folder.Nodes.Add(node1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates a ResourceInfo tree node using one image for both states and splits the service
        /// name at its first '/'. For example, "Folder/Svc" gives folderName "Folder" and text
        /// "Svc". A name starting with '/' is not split, because the index must be above 0, and its
        /// text keeps the slash.
        /// </summary>
        private static TreeNode<ResourceInfo> createResourceNode(
                                    ResourceInfo resourceInfo,
                                    WebResourceLocation webResourceLocation,
                                    string nodeImage,
                                    String serviceName,
                                    out string folderName)
        {
            folderName = null;
            TreeNode<ResourceInfo> node = new TreeNode<ResourceInfo>();
            node.Data = resourceInfo;
            node.CollapsedImage = nodeImage;
            node.ExpandedImage = node.CollapsedImage;
            string folder = serviceName;
            // Only the first slash is used, so "A/B/C" gives folder "A" and text "B/C".
            if (serviceName.IndexOf("/") > 0)
            {
                folderName = serviceName.Substring(0, serviceName.IndexOf("/"));
                folder = serviceName.Substring(serviceName.IndexOf("/") + 1);
            }
            node.Text = folder;
            return node;
        }

        /// <summary>
        /// Expands one map service into tree nodes. With more than one frame, each frame gets its
        /// own data-frame node grouped under the service. With exactly one frame, the service is a
        /// single map-resource node. A null or empty array adds nothing.
        /// </summary>
        private static void addResourceNode(
            DataSourceInfoTree tree,
            ResourceType type,
            String serviceName, 
            WebResourceLocation webResourceLocation,
            String[] availableDataFrames,
            Page page)
        {
            switch (type)
            {
                case ResourceType.MapResource:
                    {
                        if (availableDataFrames != null)
                        {
                            // From createResourceNodes the array has one entry, so that path
                            // always takes the single-node branch.
                            Boolean loadDataFrames = availableDataFrames.Length > 1;                            

                            foreach (String availableDataFrame in availableDataFrames)
                            {
                                if (loadDataFrames)
                                {
                                    addResourceNode(tree, 
                                        new ResourceInfo(
                                            MapResourceBaseToResourceDefinition(serviceName, availableDataFrame),
                                            ResourceType.MapResource,
                                            false,
                                            true),
                                        webResourceLocation,
                                        page.ResolveClientUrl("~/Framework/images/ServicesBrowser/DataSources/DataFrame.gif"), 
                                        serviceName,
                                        availableDataFrame,
                                        page);
                                }
                                else {
                                    // The null frame name sends the node straight into its folder
                                    // or the root, with no group node.
                                    addResourceNode(tree, 
                                        new ResourceInfo(
                                            MapResourceBaseToResourceDefinition(serviceName, availableDataFrame), 
                                            ResourceType.MapResource, 
                                            false, 
                                            true), 
                                        webResourceLocation, 
                                        page.ResolveClientUrl("~/Framework/images/ServicesBrowser/DataSources/MapResource.gif"), 
                                        serviceName, (string) null, page);
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Renders the HTML fragment for one frame: an optional definition line, a 200 by 200
        /// preview image, and collapsible spatial reference and full extent sections. Any
        /// exception, including a failed server call, makes it return null, as does a non-map
        /// resource. scriptsRequiredByHtml is set to null here and left that way.
        /// </summary>
        private static string GetResourceDetails(
            string dataFrame,
            string dataSourceDefinition, 
            string service,
            Identity identity,
            ResourceInfo resourceInfo,
            String resourceDefinitionLine,
            out ScriptTag[] scriptsRequiredByHtml, 
            Page page)
        {
            scriptsRequiredByHtml = null;
            if (resourceInfo != null && resourceInfo.Type == ResourceType.MapResource)
            {
                StringBuilder resultDetails = new StringBuilder();
                try
                {
                    // The public overload passes an empty string, so it adds no definition line.
                    if (!string.IsNullOrEmpty(resourceDefinitionLine))
                        resultDetails.AppendFormat("{0}<br/>", resourceDefinitionLine);

                    //get preview image and additional details (if available)
                    MapServerProxy server = MapServerProxy.Create(dataSourceDefinition,
                        service, identity);
                    // An empty frame name falls back to the server's default map name.
                    MapServerInfo info = server.GetServerInfo(string.IsNullOrEmpty(dataFrame) ? server.GetDefaultMapName() : dataFrame);
                    MapDescription mapDescription = info.DefaultMapDescription;
                    // A JPG returned as a URL lets the fragment reference the image with a plain
                    // img tag.
                    ImageType imageType = new ImageType();
                    imageType.ImageFormat = esriImageFormat.esriImageJPG;
                    imageType.ImageReturnType = esriImageReturnType.esriImageReturnURL;

                    ImageDisplay imageDisplay = new ImageDisplay();
                    // The preview is 200 by 200 pixels at 96 DPI, drawn from the frame's default
                    // map description.
                    imageDisplay.ImageHeight = 200;
                    imageDisplay.ImageWidth = 200;
                    imageDisplay.ImageDPI = 96.0;

                    ImageDescription imageDescription = new ImageDescription();
                    imageDescription.ImageDisplay = imageDisplay;
                    imageDescription.ImageType = imageType;

                    // The image URL comes from the server, and it is HTML-encoded before it goes
                    // into the src attribute.
                    ESRI.ArcGIS.ADF.ArcGISServer.MapImage mapImage = server.ExportMapImage(mapDescription, imageDescription);

                    // A missing image or empty URL leaves out the preview, but the other sections
                    // still render.
                    if (mapImage != null)
                    {
                        string imageUrl = null;
                        if (!String.IsNullOrEmpty(mapImage.ImageURL))
                            imageUrl = mapImage.ImageURL;
                        if (!string.IsNullOrEmpty(imageUrl))
                            resultDetails.AppendFormat("<img src='{0}'/><br/>", htmlEncode(imageUrl));
                    }
                    // These icons are passed to the toggle handler as its collapsed and expanded
                    // images.
                    string minusImage = page.ResolveClientUrl("~/Framework/images/ServicesBrowser/minus.gif");
                    string plusImage = page.ResolveClientUrl("~/Framework/images/ServicesBrowser/plus.gif");
                    //spatial reference
                    if (info.SpatialReference != null)
                    {
                        // The section is written only if the spatial reference converts to a
                        // non-null value.
                        ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference sr = ESRI.ArcGIS.ADF.ArcGISServer.Converter.ToAdfSpatialReference(info.SpatialReference);

                        if (sr != null)
                        {
                            // The onclick is double-quoted, and the public overload escapes these
                            // quotes when it inlines the fragment into its script string.
                            resultDetails.AppendFormat("<img id='srImg' src='{0}' onclick=\"expandCollapseElement('srImg', 'sr', '{0}', '{1}');\"/>", plusImage, minusImage);
                            resultDetails.AppendFormat("<b>{0}:</b><br/>&nbsp;<div id='sr' style='display:none; font-weight:normal; padding-left:20px;'>{1}</div><br/><br/>", Resources.ManagerResources.SpatialReference, htmlEncode(sr.CoordinateSystem.ToString().Replace(",", ", ")));
                        }
                    }

                    //full extent
                    if (info.FullExtent != null)
                    {
                        // The extent is cast to EnvelopeN before conversion; if the cast or
                        // conversion yields null, the section is left out.
                        ESRI.ArcGIS.ADF.Web.Geometry.Envelope fullExtent = ESRI.ArcGIS.ADF.ArcGISServer.Converter.ToAdfEnvelope(info.FullExtent as EnvelopeN);

                        if (fullExtent != null)
                        {
                            resultDetails.AppendFormat("<img id='feImg' src='{0}' onclick=\"expandCollapseElement('feImg', 'fe', '{0}', '{1}');\"/>", plusImage, minusImage);
                            resultDetails.AppendFormat("<b>{0}:</b><br/>&nbsp;<div id='fe' style='display:none; font-weight:normal; padding-left:20px;'>{1}</div><br/>", Resources.ManagerResources.FullExtent, htmlEncode(fullExtent.ToString()));
                        }
                    }
                    // Every part is optional, so a server without an image, spatial reference or
                    // extent returns an empty string, not null.
                    return resultDetails.ToString();
                }
                catch
                {
                }
            }
            // Null here tells the caller that no fragment is available for this frame.
            return null;
        }
    }
}
