// Stand-in for the AjaxControlToolkit controls that the pages use (the toolkit is not served
// here): an accordion of panes and a modal popup, rendering plain HTML and script. Only the
// members that the project's code and markup use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Panes of which one at a time shows its content; clicking a header opens its pane.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class Accordion : WebControl, INamingContainer
    {
        private AccordionPaneCollection panes;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AccordionPaneCollection Panes
        {
            get
            {
                if (panes == null)
                    panes = new AccordionPaneCollection(this);
                return panes;
            }
        }

        /// <summary>
        /// Index of the open pane.
        /// </summary>
        public int SelectedIndex
        {
            // In this stub the index comes only from view state; a pane opened by a click in the
            // browser is not sent back to the server.
            get { object o = ViewState["SelectedIndex"]; return o == null ? 0 : (int)o; }
            set { ViewState["SelectedIndex"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(Accordion), "select",
                "function AjaxControlToolkit_Accordion_select(id, index) {" +
                " var panes = document.getElementById(id).children;" +
                " for (var i = 0; i < panes.length; i++) {" +
                " panes[i].children[1].style.display = (i == index) ? '' : 'none'; panes[i].className = (i == index) ? 'accordionPane selected' : 'accordionPane'; } }", true);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; i < Panes.Count; i++)
                Panes[i].RenderPane(writer, ClientID, i, i == SelectedIndex);
        }
    }

    /// <summary>
    /// The panes of an accordion; a pane added here becomes a child control of the accordion.
    /// </summary>
    public class AccordionPaneCollection : List<AccordionPane>
    {
        private readonly Accordion owner;

        public AccordionPaneCollection(Accordion owner)
        {
            this.owner = owner;
        }

        public new void Add(AccordionPane pane)
        {
            base.Add(pane);
            owner.Controls.Add(pane);
        }
    }

    /// <summary>
    /// A pane of an accordion: its header and content templates.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class AccordionPane : WebControl, INamingContainer
    {
        private readonly Panel header = new Panel();
        private readonly Panel content = new Panel();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(AccordionPane))]
        [Browsable(false)]
        public ITemplate Header { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(AccordionPane))]
        [Browsable(false)]
        public ITemplate Content { get; set; }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            if (Header != null)
                Header.InstantiateIn(header);
            if (Content != null)
                Content.InstantiateIn(content);
            Controls.Add(header);
            Controls.Add(content);
        }

        internal void RenderPane(HtmlTextWriter writer, string accordionId, int index, bool open)
        {
            EnsureChildControls();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, open ? "accordionPane selected" : "accordionPane");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            header.CssClass = "accordionHeader";
            header.Attributes["onclick"] = string.Format("AjaxControlToolkit_Accordion_select('{0}', {1});", accordionId, index);
            header.RenderControl(writer);
            content.CssClass = "accordionContent";
            if (!open)
                content.Style[HtmlTextWriterStyle.Display] = "none";
            content.RenderControl(writer);
            writer.RenderEndTag();
        }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    /// <summary>
    /// Shows a panel as a modal dialog: the target control's click shows it, the OK and Cancel
    /// controls hide it, and script reaches it as $find(BehaviorID) with show() and hide().
    /// </summary>
    public class ModalPopupExtender : Control
    {
        public string TargetControlID { get; set; }

        public string PopupControlID { get; set; }

        public string BehaviorID { get; set; }

        public string OkControlID { get; set; }

        public string CancelControlID { get; set; }

        public string BackgroundCssClass { get; set; }

        public string OnOkScript { get; set; }

        public string OnCancelScript { get; set; }

        /// <summary>
        /// This stub ignores DropShadow and never draws a shadow, whereas the toolkit's extender
        /// adds one when it is true.
        /// </summary>
        public bool DropShadow { get; set; }

        private string ClientIdOf(string id)
        {
            Control control = string.IsNullOrEmpty(id) ? null : NamingContainer.FindControl(id);
            return control == null ? string.Empty : control.ClientID;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // This stub always places the popup at 30% from the left and 20% from the top, whereas
            // the toolkit's popup is centred in the window by default.
            ScriptManager.RegisterClientScriptBlock(this, typeof(ModalPopupExtender), "behavior",
                "function AjaxControlToolkit_ModalPopup(id, popupId, targetId, okId, cancelId, backgroundCss, onOk, onCancel) {" +
                " var popup = $get(popupId), background = document.createElement('div');" +
                " background.className = backgroundCss; background.style.cssText = 'position:fixed;left:0;top:0;width:100%;height:100%;display:none;z-index:10000';" +
                " document.body.appendChild(background); if (popup) { popup.style.display = 'none'; }" +
                " var c = $create(Sys.Component, { id: id });" +
                " c.show = function () { background.style.display = ''; if (popup) { popup.style.position = 'fixed'; popup.style.left = '30%'; popup.style.top = '20%'; popup.style.zIndex = 10001; popup.style.display = ''; } };" +
                " c.hide = function () { background.style.display = 'none'; if (popup) popup.style.display = 'none'; };" +
                " var hook = function (elementId, handler) { var el = elementId ? $get(elementId) : null; if (el) el.onclick = function () { handler(); return false; }; };" +
                " hook(targetId, c.show); hook(okId, function () { c.hide(); if (onOk) eval(onOk); }); hook(cancelId, function () { c.hide(); if (onCancel) eval(onCancel); }); }", true);
            string script = string.Format("Sys.Application.add_init(function () {{ AjaxControlToolkit_ModalPopup('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}'); }});",
                string.IsNullOrEmpty(BehaviorID) ? ClientID : BehaviorID, ClientIdOf(PopupControlID), ClientIdOf(TargetControlID),
                ClientIdOf(OkControlID), ClientIdOf(CancelControlID), BackgroundCssClass, Escape(OnOkScript), Escape(OnCancelScript));
            ScriptManager.RegisterStartupScript(this, typeof(ModalPopupExtender), ClientID, script, true);
        }

        private static string Escape(string script)
        {
            return string.IsNullOrEmpty(script) ? string.Empty : script.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}

namespace AjaxControlToolkit
{
    /// <summary>
    /// A container of tabs: a div holding its markup content.
    /// </summary>
    public class TabContainer : WebControl
    {
        /// <summary>
        /// This stub renders only a div around its markup content, whereas the toolkit's
        /// TabContainer draws a strip of tab headers and shows one tab at a time.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }
    }
}
