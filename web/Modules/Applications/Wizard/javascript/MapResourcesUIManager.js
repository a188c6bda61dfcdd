// The map services step of the application wizard: the selected services' properties panel, the
// layer format editor, the primary service, extents and the preview map. The server's callbacks
// call these functions.
var g_selectedLayerName = "";
var g_isLayerSelected = false;
var g_isSubLayerSelected = false;
var g_extentType = "initial";

function $id(id) { return document.getElementById(id); }

// Finds a server control's element by the end of its client id.
function $ctl(id) {
    var all = document.getElementsByTagName("*");
    for (var i = 0; i < all.length; i++)
        if (all[i].id == id || (all[i].id && all[i].id.match(new RegExp("(^|_)" + id + "$"))))
            return all[i];
    return null;
}

// Sends the callback of a callback button with "name=value&..." arguments.
function callbackButton(id, args) {
    var button = $ctl(id);
    var text = [];
    for (var name in args)
        text.push(name + "=" + encodeURIComponent(args[name]));
    button.setAttribute("callbackArguments", text.join("&"));
    button.onclick();
}

var MapResourcesUIManager = {
    // Draws the properties of the selected service into its panel; a change goes back to the panel.
    DisplayPropertiesForMapService: function (panel) {
        var html = [];
        for (var i = 0; i < panel.properties.length; i++)
            html.push(this._propertyHtml(panel.id, panel.properties[i]));
        $id(panel.id).innerHTML = "<table>" + html.join("") + "</table>";
        $id(this.MapServicePropertiesEditorClientID).style.display = "";
        $ctl("LayerDefinitionEditorPanel").style.display = "none";
        $ctl("NoPropertiesForLayerPanel").style.display = "none";
    },

    _propertyHtml: function (panelId, p) {
        var input, change = "MapResourcesUIManager.PropertyChanged('" + panelId + "','" + p.id + "',";
        var value = p.value == null ? "" : String(p.value).replace(/"/g, "&quot;");
        if (p.kind == "boolean")
            input = "<input type='checkbox'" + (p.value == "True" ? " checked" : "") + " onclick=\"" + change + "this.checked?'True':'False')\" />";
        else if (p.kind == "readonly")
            input = value;
        else if (p.kind == "dropdown") {
            input = "<select onchange=\"" + change + "this.value)\">";
            for (var i = 0; i < p.options.length; i++)
                input += "<option" + (p.options[i] == p.value ? " selected" : "") + ">" + p.options[i] + "</option>";
            input += "</select>";
        }
        else if (p.kind == "choice") {
            input = "";
            for (var g = 0; g < p.groups.length; g++) {
                input += "<div><input type='radio' name='" + p.id + "'" + (g == p.value ? " checked" : "") + " onclick=\"" + change + "'" + g + "')\" />" + (p.groups[g].label || "");
                for (var k = 0; k < p.groups[g].properties.length; k++)
                    input += "<table>" + this._propertyHtml(panelId, p.groups[g].properties[k]) + "</table>";
                input += "</div>";
            }
        }
        else
            input = "<input type='text' value=\"" + value + "\" onchange=\"" + change + "this.value)\" />";
        return "<tr><td title=\"" + (p.help || "") + "\">" + p.label + "</td><td>" + input + "</td></tr>";
    },

    PropertyChanged: function (panelId, id, value) {
        window[panelId + "_post"]("EventArg=propertyChange&id=" + encodeURIComponent(id) + "&value=" + encodeURIComponent(value));
    },

    DisplayLayerFormatEditor: function (format) {
        var id = this.LayerDefinitionEditorClientID;
        $id(id + "_title").value = format.title || "";
        $id(id + "_contents").value = format.contents || "";
        this._format = format;
        $ctl("LayerDefinitionEditorPanel").style.display = "";
        $ctl("NoPropertiesForLayerPanel").style.display = "none";
        $id(this.MapServicePropertiesEditorClientID).style.display = "none";
    },

    DisplayNoPropertiesForLayerPanel: function () {
        $ctl("LayerDefinitionEditorPanel").style.display = "none";
        $ctl("NoPropertiesForLayerPanel").style.display = "";
        $id(this.MapServicePropertiesEditorClientID).style.display = "none";
    },

    // The format in the editor as JSON, or "" when no layer is being edited.
    LayerFormatAsJSON: function () {
        if (!this._format || !g_isSubLayerSelected)
            return "";
        var id = this.LayerDefinitionEditorClientID;
        this._format.title = $id(id + "_title").value;
        this._format.contents = $id(id + "_contents").value;
        return Sys.Serialization.JavaScriptSerializer.serialize(this._format);
    },

    ApplyLayerFormat: function () {
        window[this.LayerDefinitionEditorClientID + "_apply"](this.LayerFormatAsJSON());
    },

    ClearMapResourcesRequiredError: function (doc) {
        var error = doc.getElementById("mapResourcesRequiredError");
        if (error)
            error.style.display = "none";
    }
};

function showHideNoLayersSelectedMessage(hasLayers) {
    var message = $ctl("NoLayersSelectedMsg");
    if (message)
        message.style.display = hasLayers ? "none" : "";
}

// Keeps the primary service list in step with the services.
function onMapResourceAdded(name) {
    var list = $ctl("lstPrimaryMapResources");
    list.options[list.options.length] = new Option(name.length > 35 ? name.substring(0, 34) : name, name);
}

function onMapResourceRemoved(name) {
    var list = $ctl("lstPrimaryMapResources");
    for (var i = list.options.length - 1; i > 0; i--)
        if (list.options[i].value == name)
            list.remove(i);
}

function RenameMapResource(oldName, newName) {
    var list = $ctl("lstPrimaryMapResources");
    for (var i = 1; i < list.options.length; i++)
        if (list.options[i].value == oldName)
            list.options[i] = new Option(newName, newName, false, list.selectedIndex == i);
}

function showServiceAddedMessage(message) { window.status = message; }

function showServiceAddFailedMessage(message) { alert(message); }

function showDataSourceDiscoveryModalDialog() { $find(ModalExtenderID).show(); }

function hideDataSourceDiscoveryModalDialog() { $find(ModalExtenderID).hide(); }

function NotifyWizardOfDataSourceChange() {
    if (parent && parent.ApplicationBuilderWizard && parent.ApplicationBuilderWizard.DataSourceChanged)
        parent.ApplicationBuilderWizard.DataSourceChanged();
}

function ConfirmRemoveSelectedLayer() {
    if (g_isSubLayerSelected)
        $find("CantRemoveSubLayerPopupExtender").show();
    else if (g_isLayerSelected)
        $find("ConfirmDeleteLayerPopupExtender").show();
}

function RemoveSelectedLayer() { callbackButton("btnDelete", {}); }

function SetPrimaryMapResource(list) { callbackButton("btnSetPrimaryMapResource", { primarymapresource: list.value }); }

function ShowCoOrdinateSystemChangedWarningMessage() { $find("LaunchCoOrdinateSystemWarning").show(); }

function OnCustomExtentClick() { $ctl("btnInitialExtentMapLaunch").disabled = false; }

function OnDefaultExtentClick() {
    $ctl("btnInitialExtentMapLaunch").disabled = true;
    callbackButton("btnClearMapExtent", {});
}

function OnCustomFullExtentClick() { $ctl("btnFullExtentMapLaunch").disabled = false; }

function OnDefaultFullExtentClick() {
    $ctl("btnFullExtentMapLaunch").disabled = true;
    callbackButton("btnClearMapFullExtent", {});
}

// Opens the preview map at the initial or full extent.
function ShowMapPreviewPanel(extentType) {
    g_extentType = extentType;
    callbackButton("btnDisplayPreviewMap", { extentType: extentType });
}

function DisplayPreviewMap() { $find("LaunchMapPreviewModalPopupExtender").show(); }

function SetMapExtent() {
    callbackButton("btnSetMapCustomExtent", {
        minXString: $ctl("txtLeftX").value, minYString: $ctl("txtLeftY").value,
        maxXString: $ctl("txtRightX").value, maxYString: $ctl("txtRightY").value, extentType: g_extentType
    });
}

function OnSetMapExtentSuccess() { $find("LaunchMapPreviewModalPopupExtender").hide(); }

// Zooms the extent in the boxes by half or twice around its centre.
function zoomExtent(factor) {
    var box = ["txtLeftX", "txtLeftY", "txtRightX", "txtRightY"], v = [];
    for (var i = 0; i < 4; i++) v.push(parseFloat($ctl(box[i]).value));
    var cx = (v[0] + v[2]) / 2, cy = (v[1] + v[3]) / 2, w = (v[2] - v[0]) * factor / 2, h = (v[3] - v[1]) * factor / 2;
    var r = [cx - w, cy - h, cx + w, cy + h];
    for (var i = 0; i < 4; i++) $ctl(box[i]).value = r[i];
}

function ZoomIn() { zoomExtent(0.5); }

function ZoomOut() { zoomExtent(2); }

// Finish saves the layer format being edited first; the server then calls FinishWizardAfterLayerFormatSave.
function SaveLayerFormatEditorContentsBeforeFinish() {
    callbackButton("btnSaveLayerFormatBeforeFinish", { layerFormatAsJSON: MapResourcesUIManager.LayerFormatAsJSON().replace(/&/g, "__amp__") });
}

function FinishWizardAfterLayerFormatSave() { parent.ApplicationBuilderWizard.FinishWizard(); }
