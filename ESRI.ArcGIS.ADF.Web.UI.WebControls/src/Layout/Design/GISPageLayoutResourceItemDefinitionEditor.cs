namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Design
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout.Design;

    /// <summary>
    /// The property editor of a page-layout resource: shows the resource definition form as a
    /// dialog of the designer.
    /// </summary>
    public class GISPageLayoutResourceItemDefinitionEditor : UITypeEditor
    {
        /// <summary>The editor shows a modal dialog.</summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Shows the form with the current definition through the designer's editor service;
        /// returns the form's definition on OK, else the value unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }
            using (GISPageLayoutResourceItemDefinitionEditorForm form = new GISPageLayoutResourceItemDefinitionEditorForm(value as GISResourceItemDefinition))
            {
                if (service.ShowDialog(form) == DialogResult.OK)
                {
                    return form.Value;
                }
            }
            return value;
        }
    }
}
