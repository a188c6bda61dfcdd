/*
 * Handles a request to add features to one layer of a feature service. The constructor rejects
 * services that cannot be edited. ProcessQueryParameter parses the "features" parameter into data
 * objects, and ExecuteRequest sends them through a proxy and keeps the edit results for a
 * formatter to write. GetFormatter picks the HTML or JSON formatter from Format; any other value
 * still gets the HTML formatter, but with an invalid-format exception attached. ExecuteRequest
 * throws nothing: every failure is recorded in Errors, which CanExecute also checks.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using EditResult = ESRI.ArcGIS.ADF.ArcGISServer.EditResult;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    internal class AddFeaturesRequestHandler : FeatureLayerRequestHandler
    {
        /// <summary>
        /// The raw text of the features parameter, kept next to its parsed form in inFeatures.
        /// </summary>
        internal string inFeatureStr;
        internal DataObjects inFeatures;
        /// <summary>
        /// ExecuteRequest fills this with the results the proxy returns. It stays null if the
        /// request failed or was never run.
        /// </summary>
        internal EditResult[] addResults;

        internal AddFeaturesRequestHandler(HttpContext context, string folder, string featureServiceName, int layerID)
            : base(context, folder, featureServiceName, layerID)
        {
            SuppressETag = true;
            if (!this.FeatureServiceInfo.CanEdit)
            {
                throw RequestHandlerUtils.GetUnsupportedOperationException("Add features");
            }
        }

        public override string HelpPage
        {
            get { return this.RestConfig.Help.FeatureService.AddFeatures; }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            if (String.Compare(name, "features", true) == 0)
            {
                inFeatureStr = value;
                // inFeatures stays null while no features parameter has arrived, and CanExecute
                // treats that as not ready to run.
                inFeatures = GetDataObjects(value);
                return;
            }

            base.ProcessQueryParameter(name, value);
        }

        public override bool CanExecute()
        {
            if (Errors.Count > 0)
                return false;

            return inFeatures != null;
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new AddFeaturesHtmlFormatter(this);

                case "json":
                    return new AddFeaturesJsonFormatter(this);

                default:
                    return new AddFeaturesHtmlFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
            }
        }

        internal void ExecuteRequest()
        {
            if (!CanExecute())
            {
                Errors.Add(GetString("Rest_InvalidParameters"));
                return;
            }

            try
            {
                // A GET request is refused even when its parameters are valid. The catch below
                // replaces this exception with the generic add-features message.
                if (Context.Request.HttpMethod == "GET")
                {
                    throw new InvalidOperationException(GetString("Rest_GETIsInvalidMethod"));
                }

                using (FeatureServerProxy proxy = GetProxy())
                {
                    // tableID comes from the base handler. The proxy is disposed as soon as Add
                    // returns, whether or not it throws.
                    addResults = proxy.Add(tableID, inFeatures);
                }
            }
            catch (Exception e)
            {
                string msg = GetString("Rest_UnableToAddFeatures");
                Logger.Error(msg, e);
                Errors.Add(msg);
            }
        }
    }
}
