using System;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.Server;


namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>
    /// The arguments for layout begin create event.
    /// </summary>
    [Serializable]
    public class BeginCreateWebPageLayoutEventArgs : EventArgs
    {
        /// <summary>
        /// Creator of the WebPageLayout; uses this class to Parse dynamic HTML and createscripting
        /// if the Creator is WebPageLayoutParser then it is a session restore
        /// </summary>
        public object Creator;

        /// <summary>
        /// The event type args to begin creating a layout.
        /// </summary>
        /// <param name="creator">The layout creator.</param>
        public BeginCreateWebPageLayoutEventArgs(object creator)
        {
            // The creator is exposed as a public field, so handlers can tell what started the
            // creation.
            this.Creator = creator;
        }
    }

    /// <summary>
    /// The arguments for layout end create event.
    /// </summary>
    [Serializable]
    public class EndCreateWebPageLayoutEventArgs : EventArgs
    {
        /// <summary>
        /// Creator of the WebPageLayout; uses this class to Parse dynamic HTML and createscripting
        /// if the Creator is WebPageLayoutParser then it is a session restore
        /// </summary>
        private object Creator;

        /// <summary>
        /// The generated layout.
        /// </summary>
        private WebPageLayout WebPageLayout;

        /// <summary>
        /// The event type args to end creating a layout.
        /// </summary>
        /// <param name="creator">The layout creator.</param>
        /// <param name="webPageLayout">The generated layout.</param>
        public EndCreateWebPageLayoutEventArgs(object creator, WebPageLayout webPageLayout)
        {
            // Both values are private with no accessor here, so handlers cannot read them from
            // this class.
            this.Creator = creator;
            this.WebPageLayout = webPageLayout;
        }
    }

    /// <summary>
    /// The arguments for WebPageLayout events.
    /// </summary>
    [Serializable]
    public class WebPageLayoutEventArgs : EventArgs
    {
        /// <summary>
        /// The WebPageLayout.
        /// </summary>
        private WebPageLayout WebPageLayout;

        /// <summary>
        /// The event type args for WebPageLayout events.
        /// </summary>
        /// <param name="webPageLayout"></param>
        public WebPageLayoutEventArgs(WebPageLayout webPageLayout)
        {
            // The layout is private with no accessor here, so handlers cannot read it from this
            // class.
            this.WebPageLayout = webPageLayout;
        }
    }
}
