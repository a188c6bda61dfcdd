// Client side of the manager's composite controls: applies the results of a callback.
var ESRI = window.ESRI || {};
ESRI.ArcGIS = ESRI.ArcGIS || {};
ESRI.ArcGIS.Manager = ESRI.ArcGIS.Manager || {};
ESRI.ArcGIS.Manager.Framework = ESRI.ArcGIS.Manager.Framework || {};
ESRI.ArcGIS.Manager.Framework.Controls = {
    // Results are a JSON array of {id, type, action, params}: "javascript" runs params[0],
    // "content" replaces the element with the HTML params[0], "innercontent" its content.
    processCallbackResult: function (result, context) {
        var results = result ? eval('(' + result + ')') : [];
        for (var i = 0; i < results.length; i++) {
            var r = results[i];
            var element = r.id ? document.getElementById(r.id) : null;
            if (r.action == 'javascript')
                eval(r.params[0]);
            else if (r.action == 'content' && element)
                element.outerHTML = r.params[0];
            else if (r.action == 'innercontent' && element)
                element.innerHTML = r.params[0];
        }
    },

    processCallbackError: function (message, context) {
        if (window.ClientSideMessageDisplay)
            ClientSideMessageDisplay.OnServer_ApplicationError(message, {});
    },

    // Escapes a value for a "name=value&..." callback argument.
    escapeForCallback: function (value) {
        return encodeURIComponent(value);
    }
};

// Shows or hides an element; the image, where given, shows the collapse or the expand picture.
function expandCollapseElement(image, elementId, expandImage, collapseImage) {
    var element = document.getElementById(elementId);
    element.style.display = element.style.display == 'none' ? '' : 'none';
    if (image)
        document.getElementById(image).src = element.style.display == 'none' ? expandImage : collapseImage;
}
