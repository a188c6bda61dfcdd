// Client side of the page-layout control: the objects and functions that its startup script and
// the example's toolbar call. A tool's gesture on the page image (a dragged box, a drag, inside a
// map frame for the map tools, in the frame's pixels) is sent to the control as a callback; the
// answer's "set" result brings the new image and frames.
if (typeof Sys === "undefined") {
    var Sys = { Application: { add_init: function (f) { window.addEventListener("load", f); } } };
    var $get = function (id) { return document.getElementById(id); };
    var $create = function (type, props, events, refs, element) { return new type(element, props); };
}
var ESRI = ESRI || { ADF: { UI: {} } };
var Pages = {}, page = null;

function DataFrameObject(id, index, left, top, width, height, color, lineWidth, name) {
    this.index = index; this.left = left; this.top = top; this.width = width; this.height = height; this.name = name;
}

ESRI.ADF.UI.Page = function (element, props) {
    this.id = element.id; this.mode = "None"; this.action = null;
    this.set(props);
    var self = this, img = $get(props.cellName), start = null;
    img.onmousedown = function (e) { start = [e.offsetX, e.offsetY]; return false; };
    img.onmouseup = function (e) { if (start) { self.gesture(start, [e.offsetX, e.offsetY]); start = null; } };
};
ESRI.ADF.UI.Page.prototype.set = function (props) {
    this.props = props;
    $get(props.cellName + "_image") ? $get(props.cellName + "_image").src = props.imageUrl : null;
};
ESRI.ADF.UI.Page.prototype.frameAt = function (x, y) {
    var d = this.props.dataframes;
    for (var i = 0; i < d.length; i++)
        if (x >= d[i].left && x <= d[i].left + d[i].width && y >= d[i].top && y <= d[i].top + d[i].height) return d[i];
    return null;
};
ESRI.ADF.UI.Page.prototype.gesture = function (a, b) {
    var map = this.action.indexOf("Map") === 0, frame = this.frameAt(a[0], a[1]), arg;
    if (map && !frame) return;
    // The map tools take pixels within the frame, with the frame's centre as the pan's centre.
    var box = map ? frame : { left: 0, top: 0, width: this.props.width, height: this.props.height };
    if (this.action.indexOf("DragImage") >= 0)
        arg = "minx=" + Math.round(box.width / 2 - (b[0] - a[0])) + "&miny=" + Math.round(box.height / 2 - (b[1] - a[1])) + "&maxx=0&maxy=0";
    else
        arg = "minx=" + (Math.min(a[0], b[0]) - box.left) + "&miny=" + (Math.min(a[1], b[1]) - box.top) + "&maxx=" + (Math.max(a[0], b[0]) - box.left) + "&maxy=" + (Math.max(a[1], b[1]) - box.top);
    this.callback("EventArg=" + this.action.toLowerCase() + "&" + arg + "&dataframeIndex=" + (frame ? frame.index : 0) + "&" + this.id + "_mode=" + this.mode);
};
ESRI.ADF.UI.Page.prototype.callback = function (argument) {
    var context = this.id;
    eval(this.props.callbackFunctionString);
};

function pageTool(action, id, mode) { Pages[id].action = action; Pages[id].mode = mode; }
function PageDragRectangle(id, mode) { pageTool("DragRectangle", id, mode); }
function PageDragImage(id, mode) { pageTool("DragImage", id, mode); }
function PageMapDragRectangle(id, mode) { pageTool("MapDragRectangle", id, mode); }
function PageMapDragImage(id, mode) { pageTool("MapDragImage", id, mode); }
function pageCommand(id, command) { Pages[id].callback("EventArg=" + command); }

function processCallbackResult(text, context) {
    var results = JSON.parse(text);
    for (var i = 0; i < results.length; i++)
        if (results[i].action === "set") Pages[results[i].id].set(eval("(" + results[i].params[0] + ")"));
}
