/*
 * Renders a form for defining an ArcGIS Server data source. It holds a data source textbox, user
 * name and password fields or a plain identity message, a hidden progress image, and Add and
 * Cancel buttons. The constructor chooses the label texts, and CreateChildControls builds only the
 * rows whose labels are set, so the local and internet variants differ only through those fields.
 * The buttons run client script that packs the field values into an argument string and runs the
 * inherited callback script. On the server, GetCallbackResult parses that argument, stores the
 * definition and identity, and raises DefinitionCompleted or DefinitionCanceled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Web.UI;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.Manager.Framework;
using Resources;


namespace ESRI.ArcGIS.Manager.Framework.Controls
{
   [ToolboxData("<{0}:ArcGISServerDataSourceDefiner runat=\"server\" Font-Names=\"Verdana\" Font-Size=\"8pt\"> </{0}:ArcGISServerDataSourceDefiner>")]
   public class ArcGISServerDataSourceDefiner : CompositeControl
   {
      /// <summary>
      /// Display texts are set once in the constructor; a null or empty label suppresses its row in
      /// CreateChildControls, which is how the local and internet layouts are chosen.
      /// </summary>
      private string _dataSourceLabel;
      private string _dataSourceHelp;
      private string _dataSourceDefaultValue;
      private string _identityLabel;
      private string _identityOptionalLabel;
      private string _userNameLabel;
      private string _userPasswordLabel;
      private string _addButtonText;
      private string _cancelButtonText;


      /// <summary>
      /// Results of the last OK callback, read by DefinitionCompleted handlers through Identity and
      /// DataSourceDefinition.
      /// </summary>
      private FIPSCompliantIdentity identity;
      private string dataSourceDefinition;
      private string dataSourceType;
      private DataSourceDefinitionCompletedEventHandler onDefinitionComplete;
      private DataSourceDefinitionCanceledEventHandler onDefinitionCancel;

      /// <summary>
      /// Set by the first CreateChildControls call so that later DataSourceType changes rebuild the
      /// tree; before that, EnsureChildControls builds it on demand.
      /// </summary>
      private bool childControlsCreated;

      public ArcGISServerDataSourceDefiner(bool isLocal)
      {
          // Local mode sets only the data source and identity labels, so no credential fields,
          // help text or default value appear, and the identity label is shown as a message.
          if ( isLocal)
          {
          _dataSourceLabel = ManagerResources.ArcGISServerServicesBrowserLocalDataSourceLabel;
          _identityLabel = ManagerResources.ArcGISServerServicesBrowserLocalIdentityLabel;
          }
          else
          {
              // Internet mode leaves _identityLabel unset, which makes CreateChildControls build
              // the user name and password fields, collapsed under the optional-identity link when
              // that text is non-empty.
              _dataSourceLabel = ManagerResources.ArcGISServerServicesBrowserInternetDataSourceLabel;
              _dataSourceHelp = ManagerResources.ArcGISServerServicesBrowserInternetDataSourceHelp;
              _dataSourceDefaultValue = ManagerResources.ArcGISServerServicesBrowserInternetDataSourceDefaultValue;
              _userNameLabel = ManagerResources.ArcGISServerServicesBrowserUserNameLabel;
              _userPasswordLabel = ManagerResources.ArcGISServerServicesBrowserPasswordLabel;
              _identityOptionalLabel = ManagerResources.ArcGISServerServicesBrowserIdentityOptionalLabel;
          }

          _addButtonText = ManagerResources.ArcGISServerServicesBrowserAdd;
          _cancelButtonText = ManagerResources.ArcGISServerServicesBrowserCancel;
         
          
      }


      /// <summary>
      /// Identity used to connect to the data source.
      /// </summary>
      [Browsable(false)]
      public virtual FIPSCompliantIdentity Identity
      {
         get
         {
            return identity;
         }
         set
         {
            identity = value;
         }
      }

      /// <summary>
      /// Definition of the data source entered by the user.
      /// </summary>
      [Browsable(false)]
      public virtual string DataSourceDefinition
      {
         get
         {
            return dataSourceDefinition;
         }
         set
         {
            dataSourceDefinition = value;
         }
      }

      /// <summary>
      /// Allows user to indicate which DataSource they want to use.
      /// </summary>
      [NotifyParentProperty(true)]
      public virtual string DataSourceType
      {
         get
         {
            return dataSourceType;
         }
         set
         {
            dataSourceType = value;

            // Once children exist, setting the type calls CreateChildControls again, which clears
            // and recreates every row and so discards the current child controls.
            if (childControlsCreated)
               CreateChildControls();
         }
      }

      /// <summary>
      /// Occurs when definition is complete
      /// </summary>
      public virtual event DataSourceDefinitionCompletedEventHandler DefinitionCompleted
      {
         add
         {
            onDefinitionComplete += value;
         }
         remove
         {
            onDefinitionComplete -= value;
         }
      }
      /// <summary>
      /// Raises DefinitionCompleted event.
      /// </summary>
      /// <param name="args"></param>
      protected virtual void OnDefinitionComplete(EventArgs args)
      {
         // Handlers run synchronously inside GetCallbackResult, so they see the definition and
         // identity just parsed from the callback.
         if (onDefinitionComplete != null)
            onDefinitionComplete(this, args);
      }

      /// <summary>
      /// Occurs when definition is canceled.
      /// </summary>
      public virtual event DataSourceDefinitionCanceledEventHandler DefinitionCanceled
      {
         add
         {
            onDefinitionCancel += value;
         }
         remove
         {
            onDefinitionCancel -= value;
         }
      }
      /// <summary>
      /// Raises DefinitionCanceled event.
      /// </summary>
      /// <param name="args"></param>
      protected virtual void OnDefinitionCancel(EventArgs args)
      {
         if (onDefinitionCancel != null)
            onDefinitionCancel(this, args);
      }


      protected override void CreateChildControls()
      {
         // The flag is set before building so that a later DataSourceType change triggers a
         // rebuild; Controls.Clear makes repeated calls replace the rows rather than append to
         // them.
         childControlsCreated = true;
         Controls.Clear();

         // These stay null when their row is not built, and the OK script then omits the matching
         // parameter.
         TextBox txtbxDataSource = null;
         TextBox txtbxUserName = null;
         TextBox txtbxUserPassword = null;

         Table table = new Table();
         this.Controls.Add(table);

         //Data Source
         if (!string.IsNullOrEmpty(_dataSourceLabel))
         {
             // Example: internet mode passes width 300px plus the resource default text and help,
             // yielding a label row, a prefilled textbox and a help row beneath it.
             CreateParameterControls(_dataSourceLabel, "300px", _dataSourceDefaultValue, _dataSourceHelp, false, out txtbxDataSource, ref table);
         }
         

         TableRow row;
         TableCell cell;

         //Identity (User Name and Password)
         
         Table identityTable;
         // Credentials are collected only when no identity message is set; otherwise a single
         // spanning label takes their place.
         if (string.IsNullOrEmpty(_identityLabel))
         {
             identityTable = table;

             //Identity Optional label
             if (!string.IsNullOrEmpty(_identityOptionalLabel))
             {
                 row = new TableRow();
                 table.Rows.Add(row);

                 cell = new TableCell();
                 cell.ColumnSpan = 2;
                 row.Cells.Add(cell);

                 HtmlAnchor anchor = new HtmlAnchor();
                 anchor.InnerText = _identityOptionalLabel;
                 cell.Controls.Add(anchor);


                 //Create new row for identity table
                 row = new TableRow();
                 table.Rows.Add(row);

                 cell = new TableCell();
                 cell.ColumnSpan = 2;
                 row.Cells.Add(cell);

                 // The nested table starts with display none and the anchor above toggles it, so
                 // the credential fields go into this table instead of the main one.
                 identityTable = new Table();
                 identityTable.ID = "IdentityTable";
                 identityTable.Style[HtmlTextWriterStyle.Display] = "none";
                 identityTable.Style[HtmlTextWriterStyle.Width] = "100%";

                 cell.Controls.Add(identityTable);

                 // HRef is set after the table joins the control tree so that ClientID includes
                 // the naming-container prefix that the rendered element carries.
                 anchor.HRef = string.Format("javascript:expandCollapseElement(null, '{0}', null, null);", identityTable.ClientID);
             }

             // identityTable is either the main table or the collapsible nested one, depending on
             // whether the optional label exists.
             CreateParameterControls(_userNameLabel, "100px", "", "", false, out txtbxUserName, ref identityTable);
             CreateParameterControls(_userPasswordLabel, "100px", "", "", true, out txtbxUserPassword, ref identityTable);
         }
         else
             AppendLabelToTable(_identityLabel, ref table);

         #region progress bar cell and OK buttons cell

         row = new TableRow();
         table.Rows.Add(row);

         //Progress bar cell
         cell = new TableCell();
         row.Cells.Add(cell);
         cell.Attributes.Add("align", "left");

         HtmlImage image = new HtmlImage();
         image.ID = "progressBar";
         // The image is hidden through visibility rather than display, so it keeps its space and
         // revealing it on click does not shift the buttons.
         image.Src = "~/Framework/images/progressBar.gif";
         image.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
         cell.Controls.Add(image);

         // This script is prepended to both buttons' handlers to reveal the progress image while
         // the callback runs.
         string showProgressBarScript = string.Format("document.getElementById('{0}').style.visibility = 'visible';", image.ClientID);


         //OK/Cancel buttons cell
         cell = new TableCell();
         row.Cells.Add(cell);
         cell.Attributes.Add("align", "right");

         //The 'add' button
         HtmlInputButton buttonOK = new HtmlInputButton();
         buttonOK.ID = "okButton";
         buttonOK.Attributes["class"] = "button";

         buttonOK.Attributes["defaultButton"] = "true";
         buttonOK.Value = _addButtonText;

         StringBuilder sb = new StringBuilder();
         // Builds script such as var argument='EventArg=ok'+'&definition='+...+'&username='+...;
         // each field value passes through the client-side escapeForCallback helper before being
         // concatenated.
         sb.Append("var argument='EventArg=ok'");
         if (txtbxDataSource != null)
            sb.AppendFormat("+'&definition='+ESRI.ArcGIS.Manager.Framework.Controls.escapeForCallback(document.getElementById('{0}').value)", txtbxDataSource.ClientID);
         if (txtbxUserName != null)
             sb.AppendFormat("+'&username='+ESRI.ArcGIS.Manager.Framework.Controls.escapeForCallback(document.getElementById('{0}').value)", txtbxUserName.ClientID);
         if (txtbxUserPassword != null)
            sb.AppendFormat("+'&password='+ESRI.ArcGIS.Manager.Framework.Controls.escapeForCallback(document.getElementById('{0}').value)", txtbxUserPassword.ClientID);

         // The progress script runs first; then argument and context exist as script variables
         // ahead of the callback script from CallbackFunctionString, and return false ends the
         // click handler.
         sb.AppendFormat(";{0}var context;{1};return false;", showProgressBarScript, CallbackFunctionString);
         
         buttonOK.Attributes.Add("onclick", sb.ToString());
         buttonOK.Style[HtmlTextWriterStyle.Width] = "75px";
         cell.Controls.Add(buttonOK);

         //The '&nbsp;' between the two buttons
         cell.Controls.Add(new LiteralControl("&nbsp;"));

         //The 'cancel' button
         HtmlInputButton buttonCancel = new HtmlInputButton();
         buttonCancel.ID = "cancelButton";
         buttonCancel.Attributes["class"] = "button";
         buttonCancel.Value = _cancelButtonText;
         // Cancel sends only EventArg=cancel, and it also shows the progress image before the
         // callback.
         buttonCancel.Attributes.Add("onclick", string.Format("{0}var argument='EventArg=cancel';var context;{1};return false;", showProgressBarScript, CallbackFunctionString));
         buttonCancel.Style[HtmlTextWriterStyle.Width] = "75px";
         cell.Controls.Add(buttonCancel);
         #endregion
      }


      public override string GetCallbackResult()
      {
         // The argument has the form EventArg=ok&definition=...&username=...&password=..., as
         // built by the OK button script.
         NameValueCollection parsedCallbackEventParameter = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);
         string strEventArg = parsedCallbackEventParameter["EventArg"]; 
         switch (strEventArg)
         {
            case "ok":
               // An absent definition keeps the previously stored value, which is what happens in
               // a layout without a data source row.
               if (parsedCallbackEventParameter["definition"] != null)
                  dataSourceDefinition = parsedCallbackEventParameter["definition"];
               string domain = null;
               string userName = parsedCallbackEventParameter["username"];
               if (!string.IsNullOrEmpty(userName) && userName.Contains(@"\"))
               {
                  string[] userInfo = userName.Split('\\');
                  if (userInfo.Length == 2)
                  {
                     domain = userInfo[0];
                     userName = userInfo[1];
                  }
               }
               string password = parsedCallbackEventParameter["password"];
               // An empty user name sets the identity to null, so handlers see no credentials and
               // the password is ignored.
               if (string.IsNullOrEmpty(userName))
                  identity = null;
               else
                  identity = new FIPSCompliantIdentity(userName, password, domain);
               // Completion is raised only after both the definition and the identity have been
               // updated.
               OnDefinitionComplete(new EventArgs());
               break;
            case "cancel":
               OnDefinitionCancel(new EventArgs());
               break;
         }
         // Any other or missing EventArg raises neither event; the result string comes from the
         // base control in every case.
         return base.GetCallbackResult();
      }


      /// <summary>
      /// Overriden to change the HtmlTextWriterTag to div.
      /// </summary>
      protected override HtmlTextWriterTag TagKey
      {
         get
         {
            return HtmlTextWriterTag.Div;
         }
      }

      /// <summary>
      /// Overridden to ensure the child controls are created on load.
      /// </summary>
      /// <param name="e"></param>
      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);
         // Building the children at load puts the textboxes and buttons in place before later page
         // stages and rendering use them.
         EnsureChildControls();
      }

      #region Rendering
      /// <summary>
      /// Overriden for custom rendering.
      /// </summary>
      /// <param name="writer"></param>
      protected override void Render(HtmlTextWriter writer)
      {
         // Design mode skips the real tree and writes only the control ID.
         EnsureChildControls();
         if (DesignMode)
         {
            RenderDesignTimeHtml(writer);
         }
         else
         {
            base.Render(writer);
         }
      }

      /// <summary>
      /// Renders the design-time HTML.
      /// </summary>
      /// <param name="writer"></param>
      protected virtual void RenderDesignTimeHtml(HtmlTextWriter writer)
      {
         writer.RenderBeginTag(HtmlTextWriterTag.Div);
         writer.RenderBeginTag(HtmlTextWriterTag.Span);
         writer.WriteLine(string.Format("{0}", ID));
         writer.RenderEndTag();
         writer.RenderEndTag();
      }
      #endregion

      HtmlGenericControl CreateLabel(string text, bool bold)
      {
         XmlHelper xmlHelper = new XmlHelper();
         HtmlGenericControl label = new HtmlGenericControl("span");
         // The text goes through xmlHelper.Encode before being used as InnerHtml. The
         // two-character sequence backslash-n, not a newline, is then replaced with <br/> after
         // encoding, so the inserted tags stay as markup. For example, resource text A\nB shows as
         // two lines.
         text = xmlHelper.Encode(text);
         text = text.Replace("\\n", "<br/>");
         label.InnerHtml = text;
         if (bold)
            label.Style[HtmlTextWriterStyle.FontWeight] = "bold";
         label.Style[HtmlTextWriterStyle.Width] = "100px";
         return label;
      }

      HtmlGenericControl AppendLabelToTable(string labelText, ref Table table)
      {
         // Adds one row whose single cell spans both columns of the label-plus-textbox layout.
         TableRow row = new TableRow();
         table.Rows.Add(row);

         TableCell cell = new TableCell();
         cell.ColumnSpan = 2;
         row.Cells.Add(cell);

         HtmlGenericControl label = CreateLabel(labelText, false);
         cell.Controls.Add(label);
         return label;
      }

      /// <summary>
      /// Adds a label cell and a textbox cell to the given table, plus a help row when helpString
      /// is set. It returns the label controls created and hands the textbox back through the out
      /// parameter.
      /// </summary>
      List<HtmlGenericControl> CreateParameterControls(string labelText, string width, string defaultTxtValue, string helpString, bool password, out TextBox textBox, ref Table table)
      {
         textBox = null;
         List<HtmlGenericControl> controls = new List<HtmlGenericControl>();
         
         TableRow row = new TableRow();
         table.Rows.Add(row);

         TableCell cell = new TableCell();
         cell.Width = new Unit(100);
         row.Cells.Add(cell);

         //Label Header
         string text = labelText;
         // A colon is appended unless one is present, but the IDs use the original text: label
         // User Name gives span lblUser_Name and textbox User_Name.
         if (!text.EndsWith(":"))
            text += ":";
         HtmlGenericControl label = CreateLabel(text, false);
         label.ID = "lbl" + labelText.Replace(' ', '_');
         cell.Controls.Add(label);
         controls.Add(label);

         //Textbox
         cell = new TableCell();
         row.Cells.Add(cell);

         //Changes the width of the Text Box
         textBox = new TextBox();
         // 300 is the fallback width; a non-empty width argument overrides it, and a percentage
         // width also stretches the cell to 90% so the percentage has room.
         textBox.Width = new Unit(300);
         if (!string.IsNullOrEmpty(defaultTxtValue))
         {
             textBox.Text = defaultTxtValue;
             textBox.Attributes["defaultValue"] = defaultTxtValue;
               
         }
         
         if (!string.IsNullOrEmpty(width))
         {
             textBox.Width = new Unit(width);
             if (textBox.Width.Type == UnitType.Percentage)
             {
                 cell.Style.Add(HtmlTextWriterStyle.Width, "90%");
             }
         }
         if (password)
            textBox.TextMode = TextBoxMode.Password;
         textBox.ID = labelText.Replace(' ', '_');
         cell.Controls.Add(textBox);

         //help tip for Textbox
         if (!string.IsNullOrEmpty(helpString))
         {
             // The help text goes in its own row under the textbox, with a blank first cell so it
             // lines up with the textbox column.
             row = new TableRow();
             table.Rows.Add(row);

             cell = new TableCell();
             cell.Text = " ";
             row.Cells.Add(cell);

             cell = new TableCell();
             row.Cells.Add(cell);
             HtmlGenericControl helpLabel = CreateLabel(helpString, false);
             cell.Controls.Add(helpLabel);
             controls.Add(helpLabel);
         }

         return controls;
      }
   }
}
