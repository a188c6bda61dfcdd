using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Design;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Design;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;

namespace Designer
{
    /// <summary>
    /// Does a form designer's part with the libraries' design-time editors: edits the page-layout
    /// control's resource, a local data source's identity and a geocode resource's definition,
    /// and prints each value returned.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            EditorService service = new EditorService();
            Console.WriteLine("PageLayoutResource: " + (EditPageLayoutResource(new PageLayout(), service) ?? "(none)"));
            Console.WriteLine("Identity: \"" + EditIdentity(new GISDataSourceLocal("Local", string.Empty, "localhost"), service) + "\"");
            Console.WriteLine("ResourceDefinition: " + EditGeocodeDefinition(new GeocodeResource { ResourceDefinition = "{\"Culture\":\"fr-FR\"}" }, service));
        }

        /// <summary>
        /// Edits the control's resource with the editor that the property names, sets the value
        /// returned and returns it.
        /// </summary>
        public static object EditPageLayoutResource(PageLayout layout, EditorService service)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(layout)["PageLayoutResource"];
            UITypeEditor editor = (UITypeEditor) property.GetEditor(typeof(UITypeEditor));
            object value = editor.EditValue(new EditorContext(layout, property), service, property.GetValue(layout));
            property.SetValue(layout, value);
            return value;
        }

        /// <summary>Edits the data source's identity with its drop-down editor.</summary>
        public static object EditIdentity(GISDataSourceLocal dataSource, EditorService service)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(dataSource)["Identity"];
            return new IdentityEditorLocal().EditValue(new EditorContext(dataSource, property), service, dataSource.Identity);
        }

        /// <summary>
        /// Shows the geocode resource's definition form and returns its value on OK, else the
        /// definition unchanged.
        /// </summary>
        public static object EditGeocodeDefinition(GeocodeResource resource, EditorService service)
        {
            using (VirtualEarthServiceGeocodeResourceDefinitionEditorForm form = new VirtualEarthServiceGeocodeResourceDefinitionEditorForm())
            {
                form.Initialize(resource, resource.ResourceDefinition);
                return service.ShowDialog(form) == DialogResult.OK ? form.Value : resource.ResourceDefinition;
            }
        }
    }
}
