using System;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    internal class MapFeaturePopupRequestHandler : MapFeatureRequestHandler
    {
        private string[] popups;
        /// <summary>
        /// Stays empty until an f parameter arrives; an empty value selects the HTML formatter.
        /// </summary>
        private string outFormat = "";

        public MapFeaturePopupRequestHandler(HttpContext context, string folder, string mapServiceName,
                                             int layerID, int featureID)
            : base(context, folder, mapServiceName, layerID, featureID)
        {
            if (HTMLPopupType == esriServerHTMLPopupType.esriServerHTMLPopupTypeNone)
            {
                string errorMsg = String.Format(GetString("Rest_ErrorHtmlPopupNotFound"));
                Logger.Error(errorMsg);
                this.Errors.Add(errorMsg);
                // Returning here leaves popups null, so PopupString returns null.
                return;
            }

            try
            {
                using (MapServerProxy proxy = GetProxy())
                {
                    int[] queryIds = { featureID };
                    popups = proxy.QueryHTMLPopups(MapName, layerID, queryIds);
                }
            }
            catch (MatchingETagException e)
            {
                // Rethrown so that an ETag match reaches the caller instead of being recorded as a
                // missing popup.
                throw e;
            }
            catch (Exception ex)
            {
                string errorMsg = String.Format(GetString("Rest_ErrorHtmlPopupNotFound"));
                Logger.Error(errorMsg, ex);
                Errors.Add(errorMsg);
            }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            if (String.Compare(name, "f", true) == 0)
            {
                // this  'f' is the output format,and should override
                // other format
                if (String.Compare(value, "pjson", true) == 0)
                {
                    // pjson becomes json with pretty printing turned on, and the base class
                    // receives the rewritten value.
                    value = "json";
                    Pretty = true;
                }

                // Lowercased, so f=HTML and f=html pick the same formatter.
                outFormat = value.ToLower();
            }

            // call this at last, so that it can reset  'format' based on 'f'
            base.ProcessQueryParameter(name, value);
        }

        public string PopupString
        {
            get
            {
                // Only the first popup is returned, because the query asks for a single feature
                // id.
                if (popups != null && popups.Length > 0)
                    return popups[0];

                return null;
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (outFormat)
            {
                case "html":
                    if (HTMLPopupType == esriServerHTMLPopupType.esriServerHTMLPopupTypeAsHTMLText)
                    {
                        return new MapFeaturePopupRawHtmlFormatter(this);
                    }
                    else
                    {
                        return new MapFeaturePopupHtmlFormatter(this);
                    }

                case "json":
                    return new MapFeaturePopupJsonFormatter(this);

                case "":
                    return new MapFeaturePopupHtmlFormatter(this);

                default:
                    return new MapFeaturePopupHtmlFormatter(this)
                    {
                        RestException = new RestException(String.Format(GetString("Rest_UnsupportedFormat"), Format), null, System.Net.HttpStatusCode.BadRequest)
                    };
            }
        }

        public override string HelpPage
        {
            get { return RestConfig.Help.MapService.Feature; }
        }

        public override bool CanExecute()
        {
            return Errors.Count <= 0;
        }

        /// <summary>
        /// The popups were already fetched in the constructor, so there is nothing to run here.
        /// </summary>
        protected internal override void ExecuteRequest()
        {
            // do nothing here.
        }
    }
}
