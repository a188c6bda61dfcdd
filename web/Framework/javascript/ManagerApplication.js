// The manager's shell: the module menu, the content frame, the page title, help and the server
// status box.
var ManagerApplication = {
    BaseURL: '/',
    Modules: [],
    HelpTopics: [],
    HelpFileLocation: '',
    SelectedModuleId: 'Home',
    LogoImageUrl: '',
    IsSOMOnline: false,
    IsSOMStatusPollingEnabled: false,
    SOMStatusPollInterval: -1,

    // Called by the shell's startup script with the modules and help topics as JSON.
    LoadConfiguration: function (modules, helpTopics, helpFileLocation, selectedModuleId, logoImageUrl) {
        this.Modules = modules || [];
        this.HelpTopics = helpTopics || [];
        this.HelpFileLocation = helpFileLocation;
        this.SelectedModuleId = selectedModuleId;
        this.LogoImageUrl = logoImageUrl;
    },

    // Shows the logo, opens the home page (which resumes the page remembered in the session)
    // and starts polling the server status.
    OnPageLoad: function () {
        var app = ManagerApplication;
        var logo = document.getElementById('Logo');
        if (logo && app.LogoImageUrl)
            logo.src = app._url(app.LogoImageUrl);
        document.getElementById('AppTitle').innerHTML = document.title;
        document.getElementById('ContentFrame').src = app._url('Home/Default.aspx');
        app._schedulePoll();
    },

    _url: function (path) {
        if (/^[a-z]+:/i.test(path))
            return path;
        var base = this.BaseURL.charAt(this.BaseURL.length - 1) == '/' ? this.BaseURL : this.BaseURL + '/';
        return base + path.replace(/^~?\.?\//, '');
    },

    _findModule: function (moduleId) {
        for (var i = 0; i < this.Modules.length; i++)
            if (this.Modules[i].ID == moduleId)
                return { module: this.Modules[i], index: i + 1 };
        return null;
    },

    LoadHome: function () {
        document.getElementById('ContentFrame').src = this._url('Home/Default.aspx?userclick=true');
    },

    // Loads the menu item's page of the module in the content frame.
    LoadMenuItem: function (moduleId, menuItemId) {
        var found = this._findModule(moduleId);
        if (!found)
            return;
        var items = found.module.MenuItems;
        for (var i = 0; i < items.length; i++) {
            if (items[i].ID == menuItemId) {
                document.getElementById('ContentFrame').src = this._url(found.module.PathFromRoot + '/' + items[i].PageToLoad);
                this.HighlightMenuItem(moduleId, menuItemId);
                return;
            }
        }
    },

    // Opens the module's pane and marks the menu item as the current one.
    HighlightMenuItem: function (moduleId, menuItemId) {
        var found = this._findModule(moduleId);
        if (found && window.AjaxControlToolkit_Accordion_select)
            AjaxControlToolkit_Accordion_select('MenuAccordion', found.index);
        var links = document.getElementById('MenuAccordion').getElementsByTagName('a');
        for (var i = 0; i < links.length; i++)
            links[i].className = links[i].id == 'MenuAccordion_' + moduleId + '_MenuItem_' + menuItemId ? 'menuItem selected' : 'menuItem';
    },

    SetPageTitle: function (title) {
        var heading = document.getElementById('PageTitle');
        heading.innerHTML = '';
        heading.appendChild(document.createTextNode(title));
    },

    StartModalPopUp: function () {
        var overlay = document.getElementById('ModalOverlay');
        if (!overlay) {
            overlay = document.createElement('div');
            overlay.id = 'ModalOverlay';
            overlay.className = 'modalBackground';
            document.body.appendChild(overlay);
        }
        overlay.style.display = '';
    },

    StopModalPopUp: function () {
        var overlay = document.getElementById('ModalOverlay');
        if (overlay)
            overlay.style.display = 'none';
    },

    SetSOMServerStatus: function (status) {
        document.getElementById('SOMServerStatus').innerHTML = status;
    },

    SetSOMStartTime: function (time) {
        document.getElementById('SOMStartTime').innerHTML = time;
    },

    // The answer of the status poll (the callback button's handler).
    On_SOMStatusMessageRecieved: function (online, message, time) {
        this.IsSOMOnline = online;
        this.SetSOMServerStatus(message);
        this.SetSOMStartTime(time);
        this._schedulePoll();
    },

    _schedulePoll: function () {
        var button = document.getElementById('btnPollSOMStatus');
        if (this.IsSOMStatusPollingEnabled && this.SOMStatusPollInterval > 0 && button)
            window.setTimeout(function () { button.click(); }, this.SOMStatusPollInterval);
    },

    ShowHelp: function () {
        var help = document.getElementById('HelpTopicsSection');
        help.style.display = help.style.display == 'none' ? '' : 'none';
    },

    HideHelp: function () {
        document.getElementById('HelpTopicsSection').style.display = 'none';
    },

    // Opens the help page of a topic, or the help contents.
    _showHelpTopic: function (url) {
        window.open(this._url(url || this.HelpFileLocation), 'ManagerHelp');
    }
};
