/*
 * Wires the page-layout control up as the page lifecycle runs. OnPreInit gives the control its
 * resource and tools before the base PreInit runs. OnLoad applies a layer switch, and the click
 * handlers, which come after it, run toolbar commands through a toolbar built on the fly.
 * OnPreRender then rebuilds the frame list and the table of contents and appends the point round
 * trip. OpenLayout opens a new server context and WebPageLayout on each call, and each caller
 * disposes it with using.
 */
using System;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Tools;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Server;
using Toolbar = ESRI.ArcGIS.ADF.Web.UI.WebControls.Toolbar;

namespace Examples
{
    /// <summary>
    /// Hosts the page-layout control (PageLayout) on the page layout of the "World" map service
    /// with a toolbar of its tools, as the web framework does: the tools' client gestures come back
    /// as callbacks that the control dispatches to the tools' server actions; the toolbar's
    /// commands (full size, map full extent of the frame picked) run on postback. It also shows
    /// the table of contents with legend swatches and layer switches ("layer=ID&amp;visible=...",
    /// also on the query), an exported page URL, and a page/map point conversion round trip.
    /// </summary>
    public class PageLayoutPage : Page
    {
        protected PageLayout PageLayout1;
        protected DropDownList Frames;
        protected Literal Toc;
        protected Literal Result;

        protected override void OnPreInit(EventArgs e)
        {
            PageLayout1.PageLayoutResource = new GISResourceItemDefinition { DataSourceDefinition = "localhost", ResourceDefinition = "(default)@World" };
            // The three Page tools act on the whole page image and the three PageMap tools on a
            // map frame. Both pairs share the zoom server actions; only the pan action differs.
            AddTool("PageZoomIn", PageClientToolAction.DragRectangle, new PageMapZoomIn());
            AddTool("PageZoomOut", PageClientToolAction.DragRectangle, new PageMapZoomOut());
            AddTool("PagePan", PageClientToolAction.DragImage, new PageCenterAt());
            AddTool("PageMapZoomIn", PageClientToolAction.MapDragRectangle, new PageMapZoomIn());
            AddTool("PageMapZoomOut", PageClientToolAction.MapDragRectangle, new PageMapZoomOut());
            AddTool("PageMapPan", PageClientToolAction.MapDragImage, new PageMapCenterAt());
            base.OnPreInit(e);
        }

        private void AddTool(string name, PageClientToolAction action, IPageServerToolAction serverAction)
        {
            PageLayout1.ToolItems.Add(new PageToolItem { Name = name, ClientToolAction = action, ShowLoading = true, ServerToolAction = serverAction });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string layer = Request.Params["layer"];
            // Request.Params reads the query, form, cookies and server variables. Callbacks are
            // skipped, so only a normal request or postback applies the switch. The layer belongs
            // to the first frame, and it becomes visible only when visible is exactly "true".
            if (layer != null && !IsCallback)
                PageLayout1.SetLayerVisibility(PageLayout1.LayoutImage.Maps[0].Name, int.Parse(layer, CultureInfo.InvariantCulture), Request.Params["visible"] == "true");
        }

        protected void FullSize_Click(object sender, EventArgs e)
        {
            new PageFullSize().ServerAction(ToolbarInfo());
        }

        protected void MapFullExtent_Click(object sender, EventArgs e)
        {
            new PageMapFullExtent().ServerAction(ToolbarInfo());
        }

        /// <summary>The toolbar as a command sees it: its frame list and the page layout.</summary>
        private ToolbarItemInfo ToolbarInfo()
        {
            Toolbar toolbar = new Toolbar();
            // With nothing selected, SelectedIndex is -1, which Math.Max clamps to 0 so the first
            // frame is used.
            DropDownBox frames = new DropDownBox { SelectedIndex = Math.Max(Frames.SelectedIndex, 0) };
            // The frame names are copied in the same order, so the selected index points at the
            // same frame in both lists.
            foreach (ListItem item in Frames.Items)
                frames.Items.Add(item.Text);
            toolbar.ToolbarItems.Add(frames);
            return new ToolbarItemInfo(toolbar, new Control[] { PageLayout1 });
        }

        protected void Export_Click(object sender, EventArgs e)
        {
            using (WebPageLayout layout = OpenLayout())
                Result.Text = string.Format("<p>Export: <a id=\"export\" href=\"{0}\">{0}</a></p>", HttpUtility.HtmlEncode(layout.Export()));
        }

        private WebPageLayout OpenLayout()
        {
            AGSServerConnection connection = new AGSServerConnection(PageLayout1.Host, PageLayout1.PageEncryptIdentity, true);
            IServerContext context = connection.ServerObjectManager.CreateServerContext(PageLayout1.ServerObject, "MapServer");
            // Copied into a local variable because the WebPageLayout constructor takes the control
            // by ref.
            PageLayout control = PageLayout1;
            return new WebPageLayout(context, ref control);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Callbacks and a control with no layout image yet skip all of the rendering below.
            if (IsCallback || PageLayout1.LayoutImage == null)
                return;
            LayoutImage image = PageLayout1.LayoutImage;
            // The list is rebuilt on every render. Click handlers run before PreRender, so they
            // still read the selection the user posted.
            Frames.Items.Clear();
            StringBuilder toc = new StringBuilder("<ul id=\"toc\">");
            if (image.Maps != null)
            {
                foreach (LayoutImageDataFrameInfo frame in image.Maps)
                    Frames.Items.Add(frame.Name);
                foreach (TocDataFrame dataFrame in PageLayout1.getMapContents())
                    foreach (TocLayer map in dataFrame)
                        foreach (TocLayer layer in map.Layers)
                        {
                            // Each link flips the layer's state. For example, visible layer 3
                            // shows [x] and links to ?layer=3&amp;visible=false.
                            toc.AppendFormat("<li><a href=\"?layer={0}&amp;visible={1}\">{2} {3}</a>", layer.ID, layer.Visible ? "false" : "true", layer.Visible ? "[x]" : "[ ]", HttpUtility.HtmlEncode(layer.Name));
                            foreach (TocSymbolGroup group in layer.SymbolGroups)
                                foreach (TocSymbol symbol in group)
                                    toc.AppendFormat(" <img class=\"swatch\" alt=\"{0}\" src=\"data:{1};base64,{2}\" />", HttpUtility.HtmlEncode(symbol.Label), symbol.Image.MimeData.MimeType, Convert.ToBase64String(symbol.Image.MimeData.Bytes));
                            toc.Append("</li>");
                        }
            }
            // The list is still closed when there are no maps, which gives an empty table of
            // contents.
            Toc.Text = toc.Append("</ul>").ToString();
            using (WebPageLayout layout = OpenLayout())
            {
                // Converts pixel (100,200) on the image to page coordinates and back, so the two
                // pixel pairs can be compared.
                IPoint page = layout.ToPagePoint(100, 200);
                System.Drawing.Point back = layout.FromPagePoint(page);
                LayoutImageDataFrameInfo frame = image.Maps == null ? null : image.Maps[0];
                string map = "";
                if (frame != null)
                {
                    // x and y are the image-pixel position of the frame-relative point (20,30) and
                    // are used only in the displayed text.
                    int x = frame.VisibleLocationOnImage.Left + 20, y = frame.VisibleLocationOnImage.Top + 30;
                    // The layout converts pixels within the frame.
                    IPoint mapPoint = layout.ToMapPoint(frame, layout.MapDescription(frame), 20, 30);
                    System.Drawing.Point mapBack = layout.FromMapPoint(frame, layout.MapDescription(frame), mapPoint);
                    // FromMapPoint returns a frame-relative pixel, so adding the frame's visible
                    // location puts it back in image pixels to compare with (x,y).
                    mapBack.Offset(frame.VisibleLocationOnImage.Location);
                    map = string.Format(CultureInfo.InvariantCulture, "; map ({0},{1}) -&gt; {2:0.###} {3:0.###} -&gt; ({4},{5})", x, y, mapPoint.X, mapPoint.Y, mapBack.X, mapBack.Y);
                }
                // Uses += so the text follows any export link that Export_Click set earlier in the
                // same postback.
                Result.Text += string.Format(CultureInfo.InvariantCulture, "<p id=\"points\">page (100,200) -&gt; {0:0.###} {1:0.###} -&gt; ({2},{3}){4}</p>", page.X, page.Y, back.X, back.Y, map);
            }
        }
    }
}
