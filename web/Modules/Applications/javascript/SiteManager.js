// The applications list: each action posts the callback of its button and the results that come
// back (script, or the list's new HTML) are applied by the callback button's client script.
var SiteManager = {
    CurrentPageNumber: 0,
    SortExpression: 'Name',
    Sites: [],
    SiteID: null,

    // Posts the callback of the button with the arguments (an object of names and values).
    _post: function (buttonId, args) {
        var parts = [];
        args.pagenumber = SiteManager.CurrentPageNumber;
        args.sortexpression = SiteManager.SortExpression;
        for (var name in args)
            parts.push(name + '=' + encodeURIComponent(args[name]));
        var button = $get(buttonId);
        button.setAttribute('callbackArguments', parts.join('&'));
        button.click();
    },

    _popup: function (id, show) {
        var popup = $find(id);
        if (popup) { if (show) popup.show(); else popup.hide(); }
    },

    GoToPage: function (pageNumber) {
        SiteManager.CurrentPageNumber = pageNumber;
        SiteManager._post('btnSwitchPageNumber', {});
    },

    SortSites: function (field) {
        SiteManager.SortExpression = SiteManager.SortExpression == field ? field + ',DESC' : field;
        SiteManager.GoToPage(SiteManager.CurrentPageNumber);
    },

    ToggleSiteDetail: function (image, siteID) {
        var row = $get('Detail_SiteRow_' + siteID);
        if (row) row.style.display = row.style.display == 'none' ? '' : 'none';
    },

    ShowContextMenu: function (e) { },

    CaptureKeyStrokes: function (e) {
        if (e.keyCode == 13) return false;
    },

    ShowProgressBar: function () { SiteManager._popup('ProgressBarDialogLaunch', true); },

    HideProgressBar: function () { SiteManager._popup('ProgressBarDialogLaunch', false); },

    EditSite: function (siteID) {
        SiteManager.SiteID = siteID;
        SiteManager.ShowProgressBar();
        SiteManager._post('btnValidateSiteBeforeEdit', { siteID: siteID });
    },

    EditModifiedWebSiteOnSuccess: function () {
        window.location.href = 'Wizard.aspx?siteID=' + SiteManager.SiteID;
    },

    WarnUserAboutEdit: function (siteID) {
        SiteManager.SiteID = siteID;
        SiteManager._popup('WarnAboutEditExtender', true);
    },

    ShowIncompatibleVersionDialog: function (siteID, language) {
        SiteManager.SiteID = siteID;
        SiteManager._popup('IncompatibleAppDialogExtender', true);
    },

    UpgradeSite: function () {
        var list = $get('lstAvailableTemplates');
        SiteManager._post('btnUpgradeSite', { siteID: SiteManager.SiteID, templateLanguage: list.value, isApplyingSecurity: false });
    },

    UpgradeOnSuccess: function (siteID) {
        SiteManager._onUpgradeClearDialog();
        SiteManager.EditModifiedWebSiteOnSuccess();
    },

    UpgradeOnError: function (message) {
        SiteManager._onUpgradeClearDialog();
        SiteManager.ShowOperationError(SiteManager.SiteID, message);
    },

    _onUpgradeClearDialog: function () { SiteManager._popup('IncompatibleAppDialogExtender', false); },

    EditSecurityOnSite: function (siteID) {
        SiteManager._post('btnValidateSiteBeforeSecuring', { siteID: siteID });
    },

    DeleteSite: function (siteID) {
        if (!confirm(SiteManager.ConfirmDeleteMessage)) return;
        SiteManager.ShowProgressBar();
        SiteManager._post('btnDeleteSite', { siteID: siteID });
    },

    RestartSite: function (siteID) {
        if (!confirm(SiteManager.ConfirmRestartMessage)) return;
        SiteManager.ShowProgressBar();
        SiteManager._post('btnRestartSite', { siteID: siteID });
    },

    _renameMode: function (siteID, on) {
        $get('SiteManager_Label_' + siteID).style.display = on ? 'none' : '';
        $get('SiteManager_TextBox_' + siteID).style.display = on ? '' : 'none';
        $get('SiteManager_RenameButton_' + siteID).style.display = on ? 'none' : '';
        $get('SiteManager_UpdateButton_' + siteID).style.display = on ? '' : 'none';
        $get('SiteManager_CancelButton_' + siteID).style.display = on ? '' : 'none';
    },

    RenameSite: function (siteID) { SiteManager._renameMode(siteID, true); },

    CancelRenameSite: function (siteID) { SiteManager._renameMode(siteID, false); },

    UpdateSiteName: function (siteID) {
        SiteManager._post('btnRenameSite', { siteID: siteID, newname: $get('SiteManager_TextBox_' + siteID).value });
    },

    UpdateSiteDetails: function (siteID, newName, newPhysicalPath, siteUrl) {
        SiteManager._renameMode(siteID, false);
        $get('SiteManager_Label_' + siteID).innerHTML = newName;
        var link = $get('SiteManager_Link_' + siteID);
        if (link) link.href = siteUrl;
        var path = $get('SiteManager_Path_' + siteID);
        if (path) path.innerHTML = newPhysicalPath;
    },

    ShowCopyWebApplicationDialog: function (siteID) {
        SiteManager.SiteID = siteID;
        $get('copyError').innerHTML = '';
        SiteManager._popup('CopyWebApplicationDialogExtender', true);
    },

    CopySite: function () {
        SiteManager._post('btnCopySite', { siteID: SiteManager.SiteID, newname: $get('txtCopyName').value });
    },

    CopyWebApplication_OnSuccess: function (siteID, name) {
        SiteManager.Sites.push({ ID: siteID, Name: name });
        SiteManager._popup('CopyWebApplicationDialogExtender', false);
    },

    CopyWebApplication_OnError: function (message) {
        $get('copyError').innerHTML = message;
    },

    MigrateAllSites: function () {
        SiteManager._post('btnMigrateAllSites', {});
    },

    MigrateApps_OnReturn: function (succeeded, message, report) {
        $get('migrateReport').innerHTML = message + '\n' + report.split(':::').join('\n');
        SiteManager.HasUnMigratedSites = !succeeded;
        SiteManager.GoToPage(SiteManager.CurrentPageNumber);
    },

    _showDetail: function (kind, siteID, message) {
        var element = $get('SiteManager_Detail' + kind + '_' + siteID);
        if (element) element.innerHTML = message;
        else $get('lblErrMsg').innerHTML = message;
    },

    ShowOperationError: function (siteID, message) { SiteManager._showDetail('Error', siteID, message); },

    ShowOperationInfo: function (siteID, message) { SiteManager._showDetail('Info', siteID, message); }
};

// The list is loaded by callback once the page is up; old applications are offered migration.
Sys.Application.add_load(function () {
    SiteManager.GoToPage(0);
    if (SiteManager.HasUnMigratedSites)
        SiteManager._popup('MigrateApplicationsLaunch', true);
});
