// The application wizard: shows its steps in order in a frame, moves between them, and posts the
// wizard page's Finish and Cancel callbacks. The page sets the values below at start-up; the steps
// reach this object as parent.ApplicationBuilderWizard.
var ApplicationBuilderWizard = {
    IsEditMode: false,
    WebSite: null,
    TemplateDirectoryPath: '',
    BaseURL: '',
    TemplateLoaded: false,
    OpenSiteOnFinish: false,
    CurrentStep: 0,
    Steps: ['NewWebSiteStep', 'SelectLayersStep', 'SelectTasksStep', 'LocalServersStep', 'SelectPagePropertiesStep', 'SelectMapElementsStep', 'SummaryStep'],

    _captions: function () {
        var w = ApplicationBuilderWizard;
        return [w.WizardStepApplicationCaption, w.WizardStepLayersCaption, w.WizardStepTasksCaption, w.WizardStepLocalServersCaption,
            w.WizardStepPagePropertiesCaption, w.WizardStepMapElementsCaption, w.WizardStepSummaryCaption];
    },

    // An existing application can be opened at any step: its tabs name them all.
    Start: function () {
        var w = ApplicationBuilderWizard;
        var tabs = $get('TabContainer');
        if (w.IsEditMode && tabs) {
            var captions = w._captions();
            for (var i = 0; i < w.Steps.length; i++)
                tabs.innerHTML += '<a href="#" onclick="ApplicationBuilderWizard.ShowStep(' + i + ');return false;">' + captions[i] + '</a> ';
        }
        w.TemplateLoaded = w.IsEditMode;
        // The date comes as the server's "/Date(ms)/" text; a Date goes back in the same form.
        if (typeof w.WebSite.LastModified == 'string')
            w.WebSite.LastModified = new Date(parseInt(/-?\d+/.exec(w.WebSite.LastModified)[0], 10));
        w.ShowStep(0);
    },

    ShowStep: function (index) {
        var w = ApplicationBuilderWizard;
        if (index < 0 || index >= w.Steps.length) return;
        w.CurrentStep = index;
        $get('WizardStatus').innerHTML = '';
        $get('WizardStepCaption').innerHTML = w._captions()[index];
        $get('WizardFrame').src = w.BaseURL + '/Wizard/' + w.Steps[index] + '.aspx';
    },

    NextStep: function () {
        ApplicationBuilderWizard.ShowStep(ApplicationBuilderWizard.CurrentStep + 1);
    },

    PreviousStep: function () {
        ApplicationBuilderWizard.ShowStep(ApplicationBuilderWizard.CurrentStep - 1);
    },

    // Posts the callback of the button with the arguments (an object of names and values).
    _post: function (buttonId, args) {
        var parts = [];
        for (var name in args)
            parts.push(name + '=' + encodeURIComponent(args[name]));
        var button = $get(buttonId);
        button.setAttribute('callbackArguments', parts.join('&'));
        button.click();
    },

    // Finishes once the application has a map service and its tasks are configured.
    FinishWizard: function () {
        var w = ApplicationBuilderWizard;
        PageMethods.IsWebApplicationInValidState(String(Math.random()), function (state) {
            if (state == 'valid')
                w._post('btnFinishWizard', { website: Sys.Serialization.JavaScriptSerializer.serialize(w.WebSite), templateDir: w.TemplateDirectoryPath, opensite: w.OpenSiteOnFinish });
            else if (state == 'invalidmapresources')
                w.OnPublishFail($get('msgMapServiceRequired').innerHTML);
            else
                w.OnPublishFail($get('msgInvalidTask').innerHTML + ' ' + state.split(':::')[1]);
        }, function (error) { w.OnPublishFail(error.get_message()); });
    },

    CancelWizard: function () {
        ApplicationBuilderWizard._post('btnCancelWizard', {});
    },

    CancelWizard_OnReturn: function () {
        window.location.href = ApplicationBuilderWizard.BaseURL + '/ManageWebApplications.aspx';
    },

    OnSuccessfulPublish: function () {
        window.location.href = ApplicationBuilderWizard.BaseURL + '/ManageWebApplications.aspx';
    },

    OnPublishFail: function (message) {
        $get('WizardStatus').appendChild(document.createTextNode(message));
    }
};

Sys.Application.add_init(ApplicationBuilderWizard.Start);
