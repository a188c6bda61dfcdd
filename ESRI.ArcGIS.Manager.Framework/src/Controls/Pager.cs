/*
 * Draws a "previous / start - end of total / next" pager and pages a separate data-bound control
 * through its query string. When the pager is data-bound, CreateChildControls(dataSource,
 * dataBinding) wraps the data in a PagedDataSource for the current page. It hands that to the
 * target control's DataSource property and binds it. It keeps the total row count and page count
 * in view state, then builds the two links and the label from those values. The current page
 * always comes from the query string, and each link is a plain URL to the same page with the page
 * parameter changed.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    public class Pager : System.Web.UI.WebControls.CompositeDataBoundControl
    {
        /// <summary>
        /// Created on first read of PagerSettings, so it is never null once read through the
        /// property.
        /// </summary>
        private PagerSettings _pagerSettings;
        private string _queryStringPageIndexParameter;
        private int _pageSize;
        private string _controlIdToPage;
        private Control _controlToPage;

        /// <summary>
        /// The pager settings.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        [PersistenceModeAttribute(PersistenceMode.InnerProperty)]
        [Description("Pager Settings")]
        public PagerSettings PagerSettings
        {
            get
            {
                if (_pagerSettings == null)
                {
                    _pagerSettings = new PagerSettings();
                    // When the control is already tracking view state, the new settings object
                    // must start tracking too, or changes made to it from now on would not be
                    // persisted.
                    if (base.IsTrackingViewState)
                    {
                        (_pagerSettings as IStateManager).TrackViewState();
                    }
                }
                return _pagerSettings;
            }
        }

        /// <summary>
        /// The query string parameter for the page number.
        /// </summary>
        [DefaultValue("Page")]
        [Description("The query string parameter for the page number.")]
        public string QueryStringPageIndexParameter
        {
            get
            {
                // A null or empty value falls back to "Page", so assigning an empty string
                // restores the default parameter name.
                if (string.IsNullOrEmpty(_queryStringPageIndexParameter)) _queryStringPageIndexParameter = "Page";
                return _queryStringPageIndexParameter;
            }
            set
            {
                _queryStringPageIndexParameter = value;
            }
        }

        /// <summary>
        /// Number of records to display.
        /// </summary>
        [DefaultValue("25")]
        [Description("Number of records to display.")]
        public int PageSize
        {
            get
            {
                // The unset field and an explicit 0 both give 25 rows per page.
                if (_pageSize == 0) _pageSize = 25;
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        /// <summary>
        /// Id of the control to page.
        /// </summary>
        [Description("Id of the control to page.")]
        public string ControlIdToPage
        {
            get
            {
                return _controlIdToPage;
            }
            set
            {
                _controlIdToPage = value;
            }
        }

        /// <summary>
        /// The control to page.
        /// </summary>
        [Browsable(false)]
        public Control ControlToPage
        {
            get
            {
                return _controlToPage;
            }
            set
            {
                _controlToPage = value;
            }
        }

        #region "Methods"
        /// <summary>
        /// Overriding the parameterless overload replaces the base class's own rebuilding on
        /// postback. The links and label are rebuilt only from Count and PageCount in view state,
        /// never from a data source.
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clearing first stops a second call, such as the one at the end of data binding, from
            // adding another set of children with the same IDs.
            this.Controls.Clear();

            createNextPrevControls();
        }

        protected override int CreateChildControls(System.Collections.IEnumerable dataSource, bool dataBinding)
        {
            // Only a real data-binding call does any work; any other call leaves the paged control
            // untouched and reports 0 items.
            if (dataBinding && dataSource != null)
            {
                // A control assigned to ControlToPage is used as it is; ControlIdToPage is looked
                // up only while that is still null, and the result is kept for later calls.
                if (_controlToPage == null)
                {
                    if (!string.IsNullOrEmpty(_controlIdToPage))
                    {
                        // Page.FindControl resolves the ID in the page's naming container, so a
                        // control nested inside another naming container is not found by its plain
                        // ID.
                        _controlToPage = this.Page.FindControl(_controlIdToPage);
                    }
                }

                // Also thrown when ControlIdToPage is empty and no control was assigned; the
                // message then shows a blank ID.
                if (_controlToPage == null) throw new Exception(string.Format("Cannot find control {0}.", _controlIdToPage));

                PagedDataSource pds = new PagedDataSource();
                pds.DataSource = dataSource;
                pds.AllowPaging = true;
                pds.PageSize = PageSize;
                // The index comes from the query string, so every page change is a new GET request
                // rather than a postback.
                pds.CurrentPageIndex = CurrentPageIndex;

                // The counts are stored because createNextPrevControls reads them back through
                // Count and PageCount, also on postbacks with no binding. With 60 rows and
                // PageSize 25 these are 60 and 3.
                this.ViewState["Count"] = pds.DataSourceCount;
                this.ViewState["PageCount"] = pds.PageCount;
                // Any control type with a public DataSource property works. It receives the
                // PagedDataSource, which enumerates only the rows of the current page.
                PropertyInfo dsProperty = _controlToPage.GetType().GetProperty("DataSource");
                if (dsProperty == null) throw new Exception(string.Format("Control {0} cannot bind to a data source.", _controlIdToPage));
                dsProperty.SetValue(_controlToPage, pds, null);
                _controlToPage.DataBind();

                // Children are built only after the counts are in view state, because the label
                // and the next link depend on them.
                CreateChildControls();
                // Rows on the current page: 25 on the first page of 60 rows, 10 on the third.
                return pds.Count;
            }
            else return 0;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            this.AddAttributesToRender(writer);
            // Wraps the output in a span; AddAttributesToRender first puts the control's ID, CSS
            // class and style attributes on that tag.
            writer.RenderBeginTag(HtmlTextWriterTag.Span);

            RenderChildren(writer);
            writer.RenderEndTag();
        }

        void createNextPrevControls()
        {
            HyperLink prevLink = new HyperLink();
            prevLink.ID = "PrevLink";
            // HyperLink writes Text into the markup as it is, so the configured text is
            // HTML-encoded here.
            prevLink.Text = HttpUtility.HtmlEncode(PagerSettings.PreviousPageText);
            prevLink.ImageUrl = PagerSettings.PreviousPageImageUrl;

            // On the first page the link gets no NavigateUrl and a default cursor, so it shows as
            // inactive text.
            if (CurrentPageIndex == 0)
            {
                prevLink.Enabled = false;
                prevLink.Attributes["style"] = "cursor:default";
            }
            else
            {
                // getUrlForPage takes the zero-based index and converts it to the one-based query
                // value.
                prevLink.NavigateUrl = getUrlForPage(CurrentPageIndex - 1);
            }
            this.Controls.Add(prevLink);


            Label lblInfo = new Label();
            lblInfo.ID = "Label";
            // With no rows the whole pager is hidden, but the label is still added so the child
            // set is always the same three controls.
            if (Count == 0)
            {
                lblInfo.Text = "0 - 0 of 0";
                this.Visible = false;
            }
            else
            {
                // Example: page 2 of 60 rows at 25 per page gives "26 - 50 of 60".
                lblInfo.Text = string.Format("{0} - {1} of {2}", StartIndex, EndIndex, Count);
                this.Visible = true;
            }

            this.Controls.Add(lblInfo);

            HyperLink nextLink = new HyperLink();
            nextLink.ID = "NextLink";
            nextLink.Text = HttpUtility.HtmlEncode(PagerSettings.NextPageText);
            nextLink.ImageUrl = PagerSettings.NextPageImageUrl;

            // Disabled only when the index equals the last one: with PageCount 3 that is index 2.
            // With PageCount 0 the test is false and the link stays enabled, but the pager is then
            // hidden because Count is 0.
            if (CurrentPageIndex == PageCount - 1)
            {
                nextLink.Enabled = false;
                nextLink.Attributes["style"] = "cursor:default";
            }
            else
            {
                nextLink.NavigateUrl = getUrlForPage(CurrentPageIndex + 1);
            }
            this.Controls.Add(nextLink);
        }

        #endregion
        #region "Public Members"
        /// <summary>
        /// Current Page Index.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                // The query value is one-based: "3" gives index 2, and a missing or empty value
                // gives 0. A value that is not an integer makes int.Parse throw.
                string curPageStr = HttpContext.Current.Request.QueryString[QueryStringPageIndexParameter];
                if (string.IsNullOrEmpty(curPageStr)) return 0;
                else return int.Parse(curPageStr) - 1;
            }
        }

        /// <summary>
        /// Record count.
        /// </summary>
        public int Count
        {
            get
            {
                // Stays 0 until a data-binding pass has stored the count.
                if (this.ViewState["Count"] == null) return 0;
                else return (int)this.ViewState["Count"];
            }
        }

        /// <summary>
        /// Page Count.
        /// </summary>
        public int PageCount
        {
            get
            {
                if (this.ViewState["PageCount"] == null) return 0;
                else return (int)this.ViewState["PageCount"];
            }
        }

        public int StartIndex
        {
            get
            {
                // One-based number of the first row shown: index 1 at PageSize 25 gives 26.
                return CurrentPageIndex * PageSize + 1;
            }
        }

        public int EndIndex
        {
            get
            {
                // Clamped to the total: index 2 at PageSize 25 with 60 rows gives 60, not 75.
                if ((CurrentPageIndex + 1) * PageSize > Count) return Count;
                else return (CurrentPageIndex + 1) * PageSize;
            }
        }

        #endregion
        #region "Other helper methods"
        /// <summary>
        /// Returns the paging url for the given page.
        /// </summary>
        /// <returns>Page url.</returns>
        public string getUrlForPage(int pageIndex)
        {
            // Copies the current query string except the page parameter, then appends the page
            // parameter with pageIndex + 1. Example: on "~/x.aspx?Filter=a", getUrlForPage(1)
            // gives "~/x.aspx?Filter=a&Page=2".
            StringBuilder qryStr = new StringBuilder();
            NameValueCollection urlParams = HttpContext.Current.Request.QueryString;
            for (int i = 0; i < urlParams.Count; i++)
            {
                // A bare query item such as "?abc" has a null key and is skipped.
                if (urlParams.Keys[i] != null)
                {
                    if (qryStr.ToString().Length > 0)
                    {
                        qryStr.Append('&');
                    }
                    if (!urlParams.Keys[i].Equals(QueryStringPageIndexParameter))
                    {
                        // Other parameter names and values are URL-encoded again on the way out;
                        // the page parameter name itself is appended unencoded.
                        qryStr.Append(string.Format("{0}={1}", this.Page.Server.UrlEncode(urlParams.Keys[i]), this.Page.Server.UrlEncode(urlParams[i])));
                    }
                }
            }

            if (qryStr.ToString().Length > 0)
            {
                qryStr.Append('&');
            }

            qryStr.Append(string.Format("{0}={1}", QueryStringPageIndexParameter, (pageIndex + 1)));
            // AppRelativeVirtualPath is rooted at "~/", which HyperLink resolves when it renders
            // the URL.
            return this.Page.AppRelativeVirtualPath + "?" + qryStr.ToString();
        }
        #endregion
    }
}
