/*
 * A design-time dialog for editing a GISResourceItemDefinition: it shows the definition's host and
 * service, lets the user change them, and on OK replaces Value with a new definition. Load copies
 * Value into the text box and combo box. The service list is fetched either when the combo box is
 * clicked for the loaded host, or when the text box loses focus holding a different host. A fetch
 * connects to the host, keeps only names that open as map services, and reselects the stored
 * service. Host, persistedServerName and retrievingSOs carry this state between the event
 * handlers.
 */
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout.Design
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Design-time editor that picks an ArcGIS Server host and one of its map services for a page
    /// layout resource.
    /// </summary>
    public class GISPageLayoutResourceItemDefinitionEditorForm : Form
    {
        private Button btnCancel;
        private Button btnHelp;
        private Button btnOK;
        private ComboBox cmbSO;
        private IContainer components;
        private GroupBox groupBox1;
        /// <summary>
        /// Every definition built on OK gets this fixed type, whatever host was entered.
        /// </summary>
        private readonly string serverType = "ArcGIS Server Local";
        private HelpProvider helpProvider1;
        /// <summary>
        /// Host text last read by a handler and passed to fillSODropDown. It is set to null after a
        /// failed connection.
        /// </summary>
        private string Host;
        private Label labelTitle;
        private Label labelTitleDescription;
        private Label lblDataSource;
        private Label lblResource;
        /// <summary>
        /// Host loaded from Value. Handlers compare it with the text box to tell a loaded host from
        /// a newly typed one.
        /// </summary>
        private string persistedServerName = "";
        private PictureBox pictureBox1;
        /// <summary>
        /// True only while fillSODropDown is running, from before the connection until it succeeds
        /// or fails.
        /// </summary>
        private bool retrievingSOs;
        private TextBox txtDataSource;
        /// <summary>
        /// Public result that the caller reads after the dialog closes. It stays the constructor's
        /// argument unless OK is pressed.
        /// </summary>
        public GISResourceItemDefinition Value;

        /// <summary>
        /// Value may be null. Load then leaves both fields blank.
        /// </summary>
        public GISPageLayoutResourceItemDefinitionEditorForm(GISResourceItemDefinition value)
        {
            this.InitializeComponent();
            this.btnHelp.Text = ResourceUtility.GetStringResource("WebControlHelp");
            this.btnOK.Text = ResourceUtility.GetStringResource("WebControlOk");
            this.btnCancel.Text = ResourceUtility.GetStringResource("WebControlCancel");
            this.Value = value;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.persistedServerName = this.txtDataSource.Text;
            // A new definition replaces Value only on OK. Cancel leaves Value as passed to the
            // constructor.
            this.Value = new GISResourceItemDefinition(null);
            // Host and service are stored in separate fields: the host text as
            // DataSourceDefinition, the service in ResourceDefinition.
            this.Value.DataSourceType = this.serverType;
            this.Value.DataSourceDefinition = this.txtDataSource.Text;
            // No selection stores an empty resource definition, which GetServiceName maps back to
            // empty.
            if (System.String.IsNullOrEmpty(this.cmbSO.Text))
            {
                this.Value.ResourceDefinition = System.String.Empty;
            }
            else
            {
                // The stored resource is "(default)@" plus the chosen service name, e.g.
                // "(default)@World". GetServiceName reads it back when the dialog reopens.
                this.Value.ResourceDefinition = "(default)@" + this.cmbSO.Text;
            }
            // Setting DialogResult tells the caller that Value was replaced.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            VSUtility.DisplayMSHelp2(null, @"ms-help://ESRI.EDNv10.0/NET_Server/8d377eb7-fbed-42e3-a65b-46e63a69ad8b.htm");
        }

        private void cmbSO_Click(object sender, EventArgs e)
        {
            this.Host = this.txtDataSource.Text;
            // Lists services lazily for the host loaded from Value. A host typed in the box is
            // listed on focus loss instead, and a list that is already filled is not fetched
            // again.
            if ((!string.IsNullOrEmpty(this.Host) && (this.Host == this.persistedServerName)) && (this.cmbSO.Items.Count == 0))
            {
                this.fillSODropDown();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void fillSODropDown()
        {
            // The host is copied before the list is cleared and the connection opened.
            string remoteHost = this.Host;
            // Clearing first means a failed connection leaves no stale services from an earlier
            // host.
            this.cmbSO.Items.Clear();
            ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection conn = null;
            try
            {
                this.retrievingSOs = true;
                conn = new ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection(remoteHost, null);
                conn.Connect();
                ESRI.ArcGIS.ADF.Connection.AGS.ServerObjectName[] sons = conn.GetServerObjectNames();
                bool selectCurrentSO = false;
                // isItemValid opens and releases a server context for each name, so the time taken
                // grows with the number of services on the host.
                for (int i = 0; i < sons.Length; i++)
                {
                    if (this.isItemValid(conn, sons[i]))
                    {
                        this.cmbSO.Items.Add(sons[i].Name);
                        if ((this.Value != null) && (this.GetServiceName(this.Value.ResourceDefinition.ToString()) == sons[i].Name))
                        {
                            selectCurrentSO = true;
                            this.cmbSO.Text = sons[i].Name;
                        }
                    }
                }
                // If the stored service is not among the listed ones, the selection is cleared.
                if (!selectCurrentSO)
                {
                    this.cmbSO.Text = string.Empty;
                }
                // A successful fetch re-enables the list, even if an earlier failure disabled it.
                this.cmbSO.Enabled = true;
                this.retrievingSOs = false;
            }
            catch (Exception)
            {
                this.retrievingSOs = false;
                // On failure the host is forgotten and the list stays empty and disabled until
                // another host is entered.
                this.Host = null;
                MessageBox.Show(ResourceUtility.GetStringResource("PageLayoutEditorErrorUnableToConnectToSpecifiedHost"), ResourceUtility.GetStringResource("PageLayoutResourceDefinitionEditor"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                conn = null;
                this.cmbSO.Enabled = false;
            }
        }

        private string GetServiceName(string resDefinition)
        {
            if (string.IsNullOrEmpty(resDefinition))
            {
                return string.Empty;
            }
            string[] strArray = resDefinition.Split(new char[] { '@' });
            // Expects the "(default)@service" form written by btnOK_Click and returns the text
            // between the first and second '@', so "(default)@World" gives "World".
            return strArray[1].ToString();
        }

        private void GISPageLayoutResourceItemDefinitionEditorForm_Load(object sender, EventArgs e)
        {
            // The text box gets focus first, so leaving it is what triggers
            // txtDataSource_LostFocus.
            this.txtDataSource.Focus();
            if (this.Value != null)
            {
                this.txtDataSource.Text = this.Value.DataSourceDefinition;
                // The stored service name is shown as text before any list is fetched, so an
                // untouched dialog keeps it without connecting.
                this.cmbSO.Text = this.GetServiceName(this.Value.ResourceDefinition.ToString());
                // Records the loaded host so that focus loss does not refetch until the host text
                // changes.
                this.persistedServerName = this.txtDataSource.Text;
            }
        }

        /// <summary>
        /// Applies the localized layout resources and wires the handlers. The OK click runs
        /// btnOK_Click, which AcceptButton also ties to Enter. Cancel closes through its
        /// DialogResult and CancelButton without touching Value.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(GISPageLayoutResourceItemDefinitionEditorForm));
            this.lblDataSource = new Label();
            this.lblResource = new Label();
            this.txtDataSource = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pictureBox1 = new PictureBox();
            this.labelTitle = new Label();
            this.labelTitleDescription = new Label();
            this.groupBox1 = new GroupBox();
            this.btnHelp = new Button();
            this.helpProvider1 = new HelpProvider();
            this.cmbSO = new ComboBox();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.lblDataSource, "lblDataSource");
            this.lblDataSource.Name = "lblDataSource";
            manager.ApplyResources(this.lblResource, "lblResource");
            this.lblResource.Name = "lblResource";
            manager.ApplyResources(this.txtDataSource, "txtDataSource");
            this.txtDataSource.Name = "txtDataSource";
            this.txtDataSource.LostFocus += new EventHandler(this.txtDataSource_LostFocus);
            manager.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            manager.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            manager.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.BackColor = Color.White;
            this.labelTitle.Name = "labelTitle";
            this.labelTitleDescription.BackColor = Color.White;
            manager.ApplyResources(this.labelTitleDescription, "labelTitleDescription");
            this.labelTitleDescription.Name = "labelTitleDescription";
            manager.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            manager.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            this.cmbSO.FormattingEnabled = true;
            manager.ApplyResources(this.cmbSO, "cmbSO");
            this.cmbSO.Name = "cmbSO";
            this.cmbSO.Click += new EventHandler(this.cmbSO_Click);
            this.AcceptButton = this.btnOK;
            manager.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            base.Controls.Add(this.cmbSO);
            base.Controls.Add(this.btnHelp);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.labelTitleDescription);
            base.Controls.Add(this.labelTitle);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.txtDataSource);
            base.Controls.Add(this.lblResource);
            base.Controls.Add(this.lblDataSource);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.HelpButton = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "GISPageLayoutResourceItemDefinitionEditorForm";
            this.helpProvider1.SetShowHelp(this, (bool) manager.GetObject("$this.ShowHelp"));
            base.ShowInTaskbar = false;
            base.Load += new EventHandler(this.GISPageLayoutResourceItemDefinitionEditorForm_Load);
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Returns true only when the named service can be opened as a MapServer context whose
        /// server object is not null.
        /// </summary>
        private bool isItemValid(ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection cxn, ESRI.ArcGIS.ADF.Connection.AGS.ServerObjectName son)
        {
            ESRI.ArcGIS.Server.IServerContext context = null;
            try
            {
                // Only services that open as a MapServer context and expose IMapServerObjects are
                // listed. Any failure excludes the service, and the finally block releases the
                // context on every path.
                context = cxn.ServerObjectManager.CreateServerContext(son.Name, PageLayout.AGS_MAPSERVER_TYPE);
                ESRI.ArcGIS.Carto.IMapServer mapServer = (ESRI.ArcGIS.Carto.IMapServer) context.ServerObject;
                ESRI.ArcGIS.Carto.IMapServerObjects objects = (ESRI.ArcGIS.Carto.IMapServerObjects) mapServer;
                if (objects != null)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (context != null)
                {
                    context.ReleaseContext();
                }
            }
            // Reached only when the server object is null.
            return false;
        }

        /// <summary>
        /// Example: with host "gis1" loaded, typing "gis2" and leaving the box clears the service
        /// text and fetches the services on gis2. persistedServerName is not updated here, so
        /// leaving the box again while it still holds "gis2" fetches again. Clicking the combo box
        /// does not fetch for "gis2".
        /// </summary>
        private void txtDataSource_LostFocus(object sender, EventArgs e)
        {
            // Skips the refetch while a service list is being fetched.
            if (!this.retrievingSOs)
            {
                this.Host = this.txtDataSource.Text;
                if ((!string.IsNullOrEmpty(this.Host) && (this.Host != this.persistedServerName)))
                {
                    this.cmbSO.Text = string.Empty;
                    this.fillSODropDown();
                    // Focus moves to the service list after a fetch, so the user can pick from the
                    // new names.
                    this.cmbSO.Focus();
                }
            }
        }
    }
}
