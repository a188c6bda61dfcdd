// The tasks step of the application wizard: the available and selected task trees, the task
// configurator and services dialogs, the geocode service's settings and the task results settings.
// The server's callbacks call these functions.
var g_selectedNodeName = "";
var g_folderNodeIds = [];
var g_tasksNodeCnt = 0;

// Sends the callback of a callback button with "name=value&..." arguments.
function callbackButton(id, args) {
    var button = $get(id);
    var text = [];
    for (var name in args)
        text.push(name + "=" + encodeURIComponent(args[name]));
    button.setAttribute("callbackArguments", text.join("&"));
    button.onclick();
}

function AvailableTasks_OnClick() { $get("btnAddSelectedTask").disabled = false; }

function AvailableTasks_OnPicked() { callbackButton("btnAddTask", {}); }

// Renames the selected node: the new name goes to the server with its ampersands marked.
function StartEdit(cell, buttonId) {
    var name = prompt("", g_selectedNodeName);
    if (name != null && name != "")
        callbackButton(buttonId, { editNodeValue: name.replace(/&/g, "__amp__") });
}

function showHideNoTasksSelectedMessage(hasTasks, reArrangeEnabled) {
    $get("NoTasksSelectedMsg").style.display = hasTasks ? "none" : "";
}

function EnableDisableReArrangeSelectedTaskButtons(up, down, left, right, removeFolder) {
    var enabled = { btnUp: up, btnDown: down, btnLeft: left, btnRight: right, btnRemoveFolder: removeFolder };
    for (var id in enabled)
        $get(id).disabled = !enabled[id];
}

function folderNodeAdded(id) { g_folderNodeIds.push(id); }

function folderNodeRemoved(id) {
    for (var i = 0; i < g_folderNodeIds.length; i++)
        if (g_folderNodeIds[i] == id) g_folderNodeIds.splice(i, 1);
}

function ShowRemoveFolder() {
    if (confirm(g_selectedNodeName))
        $get("btnReArrangeSelectedTasks").onclick();
}

function HideTaskConfigurator() { $get("taskConfiguratorDialog").style.display = "none"; }

// Shows the dialog that the server chose when it loaded the configurator.
function ShowVisibleDialog() {
    var dialog = $get("visibleDialog").value;
    var message = $get("configuratorMessage").value;
    if (dialog == "taskConfigurator")
        $get("taskConfiguratorDialog").style.display = "";
    else if (dialog == "servicesDialog") {
        $get("servicesDialogMessage").innerHTML = "";
        $get("servicesDialogMessage").appendChild(document.createTextNode(message));
        $get("servicesDialog").style.display = "";
    }
    else if (dialog == "fail")
        alert(message);
}

function showDataSourceDiscoveryModalDialog() { $find(ModalExtenderID).show(); }

function NotifyWizardOfDataSourceChange() { }

function OnServicePickCancelled() { $find(ModalExtenderID).hide(); }

function OnServicePicked(failed, message) {
    $find(ModalExtenderID).hide();
    if (failed == "true") alert(message);
    else $get("servicesDialog").style.display = "none";
}

function ShowGeocodeServiceDetails(useDefaults, minCandidateScore, minMatchScore, showAll) {
    $get("txtMinCandidateScore").value = minCandidateScore;
    $get("txtMinMatchScore").value = minMatchScore;
    $get("ddlShowAll").value = String(showAll);
    $get("geocodeServiceDetails").style.display = "";
}

function HideGeocodeServiceDetails() { $get("geocodeServiceDetails").style.display = "none"; }

function SetGeocodeSericeMinCandidateScore(input) { callbackButton("btnSetMinCandidateScore", { minCandidateScore: input.value }); }

function SetGeocodeSericeMinMatchScore(input) { callbackButton("btnSetMinMatchScore", { minMatchScore: input.value }); }

function SetGeocodeSericeShowAllCandidates(input) { callbackButton("btnSetShowAllCandidates", { showAllCandidates: input.value }); }

function PopulateTaskResultsSettingsPopup(factor) { $get("zoomToPointFactor").value = factor; }

function TaskResultsSettingsSaveFailed(message) { alert(message); }

function TaskResultsSettingsSaveSuccess(factor) { PopulateTaskResultsSettingsPopup(factor); }

// Checks that every selected task can be made before the wizard moves on.
var TaskValidator = {
    Validate: function () {
        $get("taskValidationMessage").innerHTML = "";
        callbackButton("btnValidateTasks", {});
    },

    OnValidationSuccess: function () { parent.ApplicationBuilderWizard.NextStep(); },

    OnValidationFailure: function (doc, errorHtml) { doc.getElementById("taskValidationMessage").innerHTML = errorHtml; }
};

Sys.Application.add_load(ShowVisibleDialog);
