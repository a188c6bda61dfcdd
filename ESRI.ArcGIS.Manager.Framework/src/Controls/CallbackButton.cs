using System;
using System.Web.UI;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// A button that, when clicked, raises Click on the server in a client callback and applies
    /// the CallbackResults that the handlers add.
    /// </summary>
    public class CallbackButton : CompositeControl
    {
        private CallbackButtonClickEventHandler onClick;

        /// <summary>
        /// Text of the button.
        /// </summary>
        public string Text
        {
            get { return ViewState["Text"] as string ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>
        /// Raised in the callback that a click sends.
        /// </summary>
        public event CallbackButtonClickEventHandler Click
        {
            add { onClick += value; }
            remove { onClick -= value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Input; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var argument='EventArg=click';var context;" + CallbackFunctionString + ";return false;");
        }

        public override string GetCallbackResult()
        {
            if (onClick != null)
                onClick(this, EventArgs.Empty);
            return base.GetCallbackResult();
        }
    }
}
