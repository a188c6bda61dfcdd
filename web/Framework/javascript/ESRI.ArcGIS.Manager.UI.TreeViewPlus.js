// Client side of the manager's TreeViewPlus: expands, collapses, checks, clears, selects and
// pages nodes by sending callbacks to the server control, whose results redraw the nodes.
Type.registerNamespace('ESRI.ADF.UI');

ESRI.ADF.UI.TreeViewPlus = function (element) {
    ESRI.ADF.UI.TreeViewPlus.initializeBase(this, [element]);
    this._uniqueID = null;
    this._callbackFunctionString = null;
    this._expandedImage = null;
    this._collapsedImage = null;
    this._contentDivId = null;
    this._showClearAllOption = false;
    this._clearAllId = null;
};

ESRI.ADF.UI.TreeViewPlus.prototype = {
    get_uniqueID: function () { return this._uniqueID; },
    set_uniqueID: function (value) { this._uniqueID = value; },
    get_callbackFunctionString: function () { return this._callbackFunctionString; },
    set_callbackFunctionString: function (value) { this._callbackFunctionString = value; },
    get_expandedImage: function () { return this._expandedImage; },
    set_expandedImage: function (value) { this._expandedImage = value; },
    get_collapsedImage: function () { return this._collapsedImage; },
    set_collapsedImage: function (value) { this._collapsedImage = value; },
    get_contentDivId: function () { return this._contentDivId; },
    set_contentDivId: function (value) { this._contentDivId = value; },
    get_showClearAllOption: function () { return this._showClearAllOption; },
    set_showClearAllOption: function (value) { this._showClearAllOption = value; },
    get_clearAllId: function () { return this._clearAllId; },
    set_clearAllId: function (value) { this._clearAllId = value; },

    // Sends "name=value&..." to the server control; its results are applied on return.
    _callback: function (argument) {
        var context = null;
        eval(this._callbackFunctionString);
    },

    // Shows or hides the node's children and tells the server the new state.
    _toggleNodeState: function (nodeId, clicked) {
        var children = $get(nodeId + '_childrenContainer');
        var expand = children ? children.style.display == 'none' : true;
        if (children)
            children.style.display = expand ? '' : 'none';
        var button = $get(nodeId + '_StateButton');
        if (button)
            button.src = expand ? this._expandedImage : this._collapsedImage;
        this._callback('EventArg=expanded&nodeID=' + nodeId + '&Value=' + expand + (clicked ? '&Action=clicked' : ''));
    },

    _nodeChecked: function (nodeId) {
        var box = $get(nodeId + '_CheckBox');
        this._callback('EventArg=checked&nodeID=' + nodeId + '&Value=' + (box ? box.checked : false));
    },

    _clearNode: function (nodeId) {
        this._callback('EventArg=clearNode&nodeID=' + nodeId);
    },

    clearAllNodes: function () {
        this._callback('EventArg=clearAllNodes');
    },

    _nodeClicked: function (nodeId) {
        this._callback('EventArg=nodeClicked&nodeID=' + nodeId);
    },

    _nodeLegendClicked: function (nodeId) {
        this._callback('EventArg=nodeLegendClicked&nodeID=' + nodeId);
    },

    _nextPage: function (nodeId) {
        this._callback('EventArg=nextPage&nodeID=' + nodeId);
    },

    _previousPage: function (nodeId) {
        this._callback('EventArg=previousPage&nodeID=' + nodeId);
    },

    // Takes the highlight off the node that was selected before.
    _unselectNode: function (textCellId, color, hoverColor) {
        var cell = $get(textCellId);
        if (!cell)
            return;
        cell.style.backgroundColor = color;
        cell.onmouseout = function () { this.style.backgroundColor = color; };
    }
};

// The server removes a cleared node with element.removeNode(true), which only some browsers have.
if (!Element.prototype.removeNode)
    Element.prototype.removeNode = function () { this.parentNode.removeChild(this); };

ESRI.ADF.UI.TreeViewPlus.registerClass('ESRI.ADF.UI.TreeViewPlus', Sys.UI.Control);

if (typeof (Sys) !== 'undefined')
    Sys.Application.notifyScriptLoaded();
