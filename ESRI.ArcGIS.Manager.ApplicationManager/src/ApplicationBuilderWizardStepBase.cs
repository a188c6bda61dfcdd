using System;
using System.Web.UI;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    /// <summary>
    /// Base of the pages that are the steps of the application builder's wizard. Each step is shown
    /// in the wizard page's frame, fills itself from the application model of the wizard's state
    /// when it is first loaded, and offers the wizard's Finish and Cancel to its buttons.
    /// </summary>
    public abstract class ApplicationBuilderWizardStepBase : Page, IApplicationBuilderWizardStep
    {
        /// <summary>
        /// Identifies the step within the wizard.
        /// </summary>
        public abstract string WizardStepID { get; }

        /// <summary>
        /// Fills the step's controls from the application model.
        /// </summary>
        public abstract void LoadFromModel(ADFWebApplication model);

        /// <summary>
        /// Script for a Finish button: runs the wizard page's Finish.
        /// </summary>
        protected string FinishButtonJavascript
        {
            get { return "parent.ApplicationBuilderWizard.FinishWizard();return false;"; }
        }

        /// <summary>
        /// Script for a Cancel button: runs the wizard page's Cancel.
        /// </summary>
        protected string CancelButtonJavascript
        {
            get { return "parent.ApplicationBuilderWizard.CancelWizard();return false;"; }
        }

        /// <summary>
        /// On the step's first load, after its own Page_Load, fills it from the model that the
        /// wizard's state holds.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack && !IsCallback && WizardState.Current.ApplicationModel != null)
                LoadFromModel(WizardState.Current.ApplicationModel);
        }
    }
}
