// The map elements step's client side: the list of page elements with their switches, and the
// client components of the element configurators, which send each change to their server control
// as a callback "EventArg=...&value=...".
var MapPageElementsPanelController = {
    BaseURL: '',
    MapPageElements: [],

    // Lists the elements with a check box each; a click switches the element on or off on the
    // server and shows its configurator.
    render: function () {
        var list = $get('mapPageElementsList');
        if (!list) return;
        list.innerHTML = '';
        for (var i = 0; i < this.MapPageElements.length; i++) {
            var e = this.MapPageElements[i];
            var row = document.createElement('div');
            row.title = e.Description;
            row.innerHTML = '<input type="checkbox" id="chk' + e.ID + '"' + (e.IsAddedToPage ? ' checked' : '') + ' /> <a href="#">' + e.DisplayName + '</a>';
            list.appendChild(row);
            row.firstChild.onclick = Function.createDelegate(this, this.toggle);
            row.lastChild.onclick = Function.createCallback(this.show, e.ID);
        }
    },

    toggle: function (evt) {
        var name = evt.target.id.substring(3);
        PageMethods.ToggleMapElementVisibility(name, evt.target.checked, Math.random().toString());
        MapPageElementsPanelController.show(null, name);
    },

    show: function (evt, name) {
        var elements = MapPageElementsPanelController.MapPageElements;
        for (var i = 0; i < elements.length; i++) {
            var panel = $get(elements[i].ID + 'Configurator');
            if (panel) panel.style.display = elements[i].ID == name ? '' : 'none';
        }
        var component = $find(name + 'Configurator');
        if (component && component._onShow) component._onShow();
        return false;
    }
};
Sys.Application.add_load(function () { MapPageElementsPanelController.render(); });

Type.registerNamespace('ESRI.ADF.UI');

// Declares a configurator's client component: its properties, the change events of its inputs
// (input ID, event argument, how the value is read) and its own methods.
ESRI.ADF.UI.declareConfigurator = function (name, properties, changes, methods) {
    var type = ESRI.ADF.UI[name] = function (element) {
        type.initializeBase(this, [element]);
    };
    var prototype = {
        initialize: function () {
            type.callBaseMethod(this, 'initialize');
            for (var i = 0; i < changes.length; i++) {
                var input = this.ids && $get(this.ids[changes[i][0]]);
                if (input) input.onchange = Function.createCallback(this._onInputChange, { component: this, change: changes[i], input: input });
            }
        },
        _onInputChange: function (evt, c) {
            var value = c.input.type == 'checkbox' || c.input.type == 'radio' ? c.input.checked : c.input.value;
            c.component._send(c.change[1], 'value=' + encodeURIComponent(value));
        },
        _send: function (eventArg, parameters) {
            var argument = 'EventArg=' + eventArg + (parameters ? '&' + parameters : '');
            var context = null;
            eval(this.callbackFunctionString);
        }
    };
    var all = ['callbackFunctionString', 'ids'].concat(properties);
    for (var i = 0; i < all.length; i++) {
        (function (p) {
            prototype['get_' + p] = function () { return this[p]; };
            prototype['set_' + p] = function (value) { this[p] = value; };
        })(all[i]);
    }
    for (var m in methods) prototype[m] = methods[m];
    type.prototype = prototype;
    type.registerClass('ESRI.ADF.UI.' + name, Sys.UI.Control);
};

ESRI.ADF.UI.declareConfigurator('TocConfigurator', ['settings'],
    [['tocType', 'tocTypeChanged'], ['showLayerCheckboxes', 'showLayerCheckboxesChanged']], {});
ESRI.ADF.UI.declareConfigurator('ScaleBarConfigurator', ['settings'],
    [['scaleBarStyle', 'scaleBarStyleChanged'], ['unitConversionGroup', 'unitConversionGroupChanged'],
     ['significantDigits', 'significantDigitsChanged'], ['labelText', 'labelTextChanged'],
     ['barColor', 'barColorChanged'], ['foreColor', 'foreColorChanged']], {});
ESRI.ADF.UI.declareConfigurator('MapCopyrightTextConfigurator', ['settings'],
    [['labelText', 'labelTextChanged'], ['descriptionText', 'descriptionTextChanged']], {});
ESRI.ADF.UI.declareConfigurator('NavigationConfigurator', ['settings'],
    [['useDisplayImage', 'navigationDisplayTypeChanged']], {
        _onDisplayTypeChanged: function (directory, folder, fileName, character) {
            this.settings.DisplayCharacter = character;
            this.settings.FileName = fileName;
        }
    });
ESRI.ADF.UI.declareConfigurator('ToolbarConfigurator', [], [], {});
ESRI.ADF.UI.declareConfigurator('ZoomLevelConfigurator', [], [], {});
ESRI.ADF.UI.declareConfigurator('ZoomToScaleConfigurator', [], [], {});
ESRI.ADF.UI.declareConfigurator('MagnifierConfigurator', ['magnifierInstance', 'defaultMagnifierRepresentation'], [], {
    _onShow: function () { this._send('getMagnifierResources'); },
    initialize: function () {
        ESRI.ADF.UI.MagnifierConfigurator.callBaseMethod(this, 'initialize');
        var list = $get(this.ids.magnifierResourcesList);
        if (list) list.onchange = Function.createDelegate(this, function () {
            this._send('magnifierResourceChanged', 'magnifierResourceName=' + encodeURIComponent(list.value));
        });
    },
    _loadMagnifierResourcesList: function (names, selected) {
        ESRI.ADF.UI.fillList($get(this.ids.magnifierResourcesList), names, selected);
    }
});
ESRI.ADF.UI.declareConfigurator('OverviewMapConfigurator', ['overviewMapInstance', 'defaultOverviewMapRepresentation'], [], {
    _onShow: function () { this._send('getOverviewMapResources'); },
    initialize: function () {
        ESRI.ADF.UI.OverviewMapConfigurator.callBaseMethod(this, 'initialize');
        var ids = this.ids, self = this;
        var resourceChanged = function () {
            var fromMap = $get(ids.rdoUseResourceFromMap).checked;
            var name = fromMap ? $get(ids.ovMapResourcesList).value : $get(ids.txtSeperateResourceName).value;
            self._send('ovMapResourceChanged', 'useResourceFromMap=' + fromMap + '&ovMapResourceName=' + encodeURIComponent(name));
        };
        $get(ids.ovMapResourcesList).onchange = $get(ids.rdoUseResourceFromMap).onclick = resourceChanged;
        $get(ids.imageFormats).onchange = function () {
            var name = $get(ids.rdoUseResourceFromMap).checked ? $get(ids.ovMapResourcesList).value : $get(ids.txtSeperateResourceName).value;
            self._send('mapResourceImageTypeChanged', 'imageFormat=' + this.value + '&selectedOvMapResourceName=' + encodeURIComponent(name));
        };
        $get(ids.rdoStaticMode).onclick = $get(ids.rdoInteractiveMode).onclick = function () {
            self._send('ovMapModeChanged', 'useStaticMode=' + $get(ids.rdoStaticMode).checked);
        };
        $get(ids.imgShowServicesBrowser).onclick = function () {
            if (window.ModalExtenderID) $find(ModalExtenderID).show();
            return false;
        };
    },
    _loadOverviewMapResourcesList: function (names, selected, useResourceFromMap, imageFormat) {
        ESRI.ADF.UI.fillList($get(this.ids.ovMapResourcesList), names, selected);
        $get(this.ids.rdoUseResourceFromMap).checked = useResourceFromMap;
        $get(this.ids.rdoUseSeperateResource).checked = !useResourceFromMap;
        if (!useResourceFromMap) $get(this.ids.txtSeperateResourceName).value = selected;
        $get(this.ids.imageFormats).value = imageFormat;
    },
    _onSeperateMapResourcePicked: function (name) {
        $get(this.ids.rdoUseSeperateResource).checked = true;
        $get(this.ids.txtSeperateResourceName).value = name;
    },
    _closeServicesBrowserDialog: function () {
        if (window.ModalExtenderID) $find(ModalExtenderID).hide();
    }
});

// Fills a list with the names and selects one.
ESRI.ADF.UI.fillList = function (list, names, selected) {
    list.options.length = 0;
    for (var i = 0; i < names.length; i++)
        list.options[i] = new Option(names[i], names[i], false, names[i] == selected);
};
