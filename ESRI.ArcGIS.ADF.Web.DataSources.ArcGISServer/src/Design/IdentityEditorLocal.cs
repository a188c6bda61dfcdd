/*
 * A design-time drop-down editor for the Windows Forms property grid. When the grid supplies a
 * context with an instance, GetEditStyle asks for a drop-down. EditValue then shows a one-item
 * list box through the editor service and returns the chosen item, or the original value. The
 * IDesignEditorForm members report no current value, no use, and a resource string as the default.
 */
namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Design
{
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Drawing.Design;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;	
  
  public class IdentityEditorLocal : UITypeEditor, IDesignEditorForm
  {

    public IdentityEditorLocal() : base() {}

    /// <summary>
    /// Held only for the length of one EditValue call; the finally block clears it so the editor
    /// never keeps the service between edits.
    /// </summary>
    private IWindowsFormsEditorService fEdSvc;
    public override object EditValue(ITypeDescriptorContext pContext, IServiceProvider pProvider, object pValue)
    {
      // Without a context, an instance or a provider there is nothing to show, so the value passes
      // through unchanged.
      if(pContext == null || pContext.Instance == null || pProvider == null)
        return pValue;

      try
      {
        fEdSvc = (IWindowsFormsEditorService) pProvider.GetService(typeof(IWindowsFormsEditorService));
        ListBox listBox = new ListBox();
        listBox.BorderStyle = BorderStyle.None;
        listBox.HorizontalScrollbar = true;
        listBox.Items.Add("");  // Determines what the dropdown will look like.
        listBox.SelectedIndex = 0;
        // DropDownControl returns only once the drop-down closes, so SelectedItem is read after
        // the user's choice.
        fEdSvc.DropDownControl(listBox); // Causes launch of editor service and puts the listBox into the dropdown.
        return (listBox.SelectedItem != null) ? listBox.SelectedItem : pValue; // Just return original value if the names aren't loaded.
      }
      finally
      {
        fEdSvc = null;
      }
    }  // end of EditValue

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext pContext)
    {
      if(pContext != null && pContext.Instance != null)
        return UITypeEditorEditStyle.DropDown;
      // Falls back to the base style, which is None, so no drop-down arrow appears when the
      // instance is unknown.
      return base.GetEditStyle(pContext);
    }

    public void Initialize(object contextInstance, object value) {}

    public bool PropertyInUse
    {
      get
      {
        return false;
      }
    }

    public object Value
    {
      get
      {
        return null;
      }
    }

    public object DefaultValue
    {
      get
      {
        return ResourceUtility.GetResourceString("IdentityEditorRightClickProjectAndAddArcGISIdentity");
      }
    }

  }
}
