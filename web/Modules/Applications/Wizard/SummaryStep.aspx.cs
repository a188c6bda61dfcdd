/*
 * Provides the application builder wizard's summary step. It identifies itself to the wizard as
 * "SummaryStep" and takes nothing from the application model. On the first request it attaches
 * client-side click scripts to the Finish and Cancel buttons and the view-site checkbox. Profile
 * and ApplicationInstance give typed access to the current context's objects.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.ApplicationManager;

public partial class Modules_Applications_Wizard_SummaryStep : ApplicationBuilderWizardStepBase, System.Web.SessionState.IRequiresSessionState
{
    protected ScriptManager ScriptManager1;
    protected Label lblStatus;
    protected Label lblHostPrompt;
    protected Label lblSiteNamePrompt;
    protected Label lblUrlPrompt;
    protected Label lblPhysDirPrompt;
    protected CheckBox chkViewSite;
    protected Button btnPrevious;
    protected Button btnFinish;
    protected Button btnCancel;
    protected HtmlForm form1;

    /// <summary>
    /// The cast throws InvalidCastException if the context's profile is not a DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get 
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Attributes added during PreRender are kept in view state, so postbacks still render them
        // without adding them again.
        if (!IsPostBack)
        {
            btnFinish.Attributes.Add("onclick", this.FinishButtonJavascript);
            btnCancel.Attributes.Add("onclick", this.CancelButtonJavascript);
            chkViewSite.Attributes.Add("onclick", "ToggleLaunchApplicationInNewWindow(this)");
        }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    #region ApplicationBuilderWizardStepBase Members

    public override string WizardStepID
    {
        get
        {
            return "SummaryStep";
        }
    }

    /// <summary>
    /// Takes nothing from the model, so calling it leaves the page unchanged.
    /// </summary>
    public override void LoadFromModel(ADFWebApplication model)
    {

    }
    #endregion
}
