/*
 * Provides a design-time dialog that edits a geocode resource definition string, where the only
 * setting the user can change is the culture. Initialize parses the incoming definition into the
 * culture and staging-flag fields. The Load handler then fills the culture list from the culture
 * field and selects the matching entry. Value rebuilds a definition from the chosen culture and
 * the unchanged staging flag. Initialize therefore has to run before the form is shown, or the
 * list starts on the constructor's en-US default.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using ESRI.ArcGIS.ADF.Web;
using System.ComponentModel;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.Design
{
  public class VirtualEarthServiceGeocodeResourceDefinitionEditorForm : System.Windows.Forms.Form, IDesignEditorForm
  {
    /// <summary>
    /// Staging flag parsed from the definition in Initialize; the dialog has no control for it, so
    /// it passes through to Value unchanged.
    /// </summary>
    bool useStaging;
    /// <summary>
    /// Culture the list is built and preselected from; replaced by Initialize, read by the Load
    /// handler.
    /// </summary>
    CultureInfo culture;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Label labelTitleDescription;
    private System.Windows.Forms.Label labelTitle;
    private System.Windows.Forms.Button buttonHelp;
    private System.Windows.Forms.GroupBox groupBox1;
    private PictureBox pictureBox1;
    private ComboBox comboBoxCulture;
    private Label labelCulture;
    private Label label1;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public VirtualEarthServiceGeocodeResourceDefinitionEditorForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Fallback culture the Load handler uses when Initialize has not replaced it.
      culture = new CultureInfo("en-US");
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources;
      resources = new System.ComponentModel.ComponentResourceManager(typeof(VirtualEarthServiceGeocodeResourceDefinitionEditorForm));
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.labelTitleDescription = new System.Windows.Forms.Label();
      this.labelTitle = new System.Windows.Forms.Label();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.comboBoxCulture = new System.Windows.Forms.ComboBox();
      this.labelCulture = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";
      // 
      // labelTitleDescription
      // 
      this.labelTitleDescription.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.labelTitleDescription, "labelTitleDescription");
      this.labelTitleDescription.Name = "labelTitleDescription";
      // 
      // labelTitle
      // 
      resources.ApplyResources(this.labelTitle, "labelTitle");
      this.labelTitle.BackColor = System.Drawing.Color.White;
      this.labelTitle.Name = "labelTitle";
      // 
      // buttonHelp
      // 
      resources.ApplyResources(this.buttonHelp, "buttonHelp");
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // pictureBox1
      // 
      this.pictureBox1.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // comboBoxCulture
      // 
      this.comboBoxCulture.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxCulture, "comboBoxCulture");
      this.comboBoxCulture.Name = "comboBoxCulture";
      // 
      // labelCulture
      // 
      this.labelCulture.CausesValidation = false;
      resources.ApplyResources(this.labelCulture, "labelCulture");
      this.labelCulture.Name = "labelCulture";
      // 
      // label1
      //
      this.label1.CausesValidation = false;
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // VirtualEarthServiceGeocodeResourceDefinitionEditorForm
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.label1);
      this.Controls.Add(this.comboBoxCulture);
      this.Controls.Add(this.labelCulture);
      this.Controls.Add(this.buttonHelp);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.labelTitleDescription);
      this.Controls.Add(this.labelTitle);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.pictureBox1);
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "VirtualEarthServiceGeocodeResourceDefinitionEditorForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Load += new System.EventHandler(this.VirtualEarthDataSourceDefinitionEditorForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
     

    #region IDesignEditorForm implementation

    public void Initialize(object contextInstance, object value)
    {
      // Overwrites both culture and useStaging from the definition text; a value that is not a
      // string reaches the parser as null through the as cast.
      GeocodeResource.FromResourceDefinition(value as string, out culture, out useStaging);
    }

    public bool PropertyInUse
    {
      get { return true; }
    }

    public object Value
    {
        get 
        {
            // With no ValueMember set, SelectedValue is the selected CultureInfo item itself, and
            // null when nothing is selected.
            CultureInfo culture = this.comboBoxCulture.SelectedValue as CultureInfo;
            // The definition is rebuilt with the staging flag that Initialize read.
            return GeocodeResource.ToResourceDefinition(useStaging, culture);
        }
    }

    public object DefaultValue
    {
      get 
      {
        return null;
      }
    }

    //Populating the culture comboBox with the known supported geocode locales
    private void VirtualEarthDataSourceDefinitionEditorForm_Load(object sender, EventArgs e)
    {
            List<CultureInfo> supportedCultures = GeocodeResource.GetKnownSupportedMapLabelCultures();
            
            //Check if previous culture is supported, this might not be the case if using the staging server
            if (supportedCultures.Find(c => c.Name == culture.Name) == null)
            {
                // Matching is by culture name, so a culture from the definition that the known
                // list lacks is still offered and can remain selected.
                supportedCultures.Add(culture);
            }

            // Sorting runs after the add, so an added culture lands in alphabetical place by
            // display name rather than at the end.
            supportedCultures.Sort((CultureInfo c1, CultureInfo c2) => { return c1.DisplayName.CompareTo(c2.DisplayName); });
           
            // Binding the whole list shows each CultureInfo by its DisplayName.
            comboBoxCulture.DataSource = supportedCultures;
            comboBoxCulture.DisplayMember = "DisplayName";
           
            // Selects the entry equal to the current culture; SelectedIndex stays negative when
            // none matches.
            for (int i = 0; i < supportedCultures.Count; i++)
            {
                if (culture.Equals(supportedCultures[i]))
                {
                    this.comboBoxCulture.SelectedIndex = i;
                    break;
                }
            }

            //Current language is not in the supported list, for a custom locale or if there was an error when initialzing the supported languages
            if (this.comboBoxCulture.SelectedIndex < 0 && culture != null)
            {
                this.comboBoxCulture.Items.Add(culture);
                this.comboBoxCulture.SelectedIndex = this.comboBoxCulture.Items.Count - 1;
            }
    }
    #endregion

    private void buttonHelp_Click(object sender, EventArgs e)
    {
      VSUtility.DisplayMSHelp2(null, "ms-help://Mapdocs.EDNv10.0/NET_Server/5437dc74-e870-462f-a8d6-dc2891507fa1.htm");
    }
  }
}
