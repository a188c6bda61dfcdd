/*
 * Handles a related-records query on one feature-service table. ProcessQueryParameter stores the
 * raw text of each parameter for the HTML form and parses the ones it can: object ids, the
 * relationship id (which also resolves the related table at once), returnGeometry and the output
 * spatial reference. CanExecute requires no errors, a set of object ids and a resolved related
 * table. ExecuteQuery builds the field list and calls QueryRelatedObjects through a proxy, with
 * times in UTC. For json and amf it keeps the embedded bytes in responseData; for other formats it
 * keeps a DataObjectGroups object in relatedGroups, for whichever formatter was chosen. Query
 * failures are logged and added to Errors, not thrown.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    internal class QueryRelatedRecordsRequestHandler : FeatureLayerRequestHandler
    {
        internal string inObjectIdsStr;
        internal string inRelationshipIdStr;
        internal string inReturnFieldsStr;
        internal string inDefinitionExpressionStr;
        internal string inReturnGeometryStr;
        internal string inOutSRStr;
        internal int[] objectIds;
        internal int? relationshipId;
        /// <summary>
        /// Defaults to true when the parameter is absent. An unparsable value adds an error, and
        /// TryParse then leaves this false.
        /// </summary>
        internal bool returnGeometry = true;
        internal SpatialReference outSR;
        internal DataObjectTable relatedTable;
        internal DataObjectGroups relatedGroups;
        /// <summary>
        /// Holds the service's encoded payload for json and amf output. It stays null for other
        /// formats.
        /// </summary>
        internal byte[] responseData;

        internal QueryRelatedRecordsRequestHandler(HttpContext context, string folder, string featureServiceName, int layerID)
            : base(context, folder, featureServiceName, layerID)
        {
            if (!this.FeatureServiceInfo.CanQuery)
            {
                throw RequestHandlerUtils.GetUnsupportedOperationException("Query Related");
            }
            SuppressETag = true;
        }

        public override string HelpPage
        {
            get { return this.RestConfig.Help.FeatureService.QueryRelatedRecords; }
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            if (string.Compare(name, "objectIds", true) == 0)
            {
                inObjectIdsStr = value;
                objectIds = GetFeatureIDs(value);
                return;
            }
            if (string.Compare(name, "relationshipId", true) == 0)
            {
                inRelationshipIdStr = value;
                SetRelationshipId(value);
                // The related table is resolved at once, using relationshipId and the errors
                // recorded so far. So an error from any parameter processed earlier leaves
                // relatedTable null.
                SetRelatedTable();
                return;
            }
            if (String.Compare(name, "outFields", true) == 0)
            {
                inReturnFieldsStr = value;
                return;
            }
            if (String.Compare(name, "definitionExpression", true) == 0)
            {
                inDefinitionExpressionStr = value;
                return;
            }
            if (String.Compare(name, "returnGeometry", true) == 0)
            {
                inReturnGeometryStr = value;
                // Boolean.TryParse accepts only true or false, in any letter case. Values such as
                // 1 or yes are reported as invalid.
                if (!Boolean.TryParse(value, out returnGeometry))
                {
                    Errors.Add(String.Format(GetString("Rest_ParamInvalid"), name));
                }
                return;
            }
            if (String.Compare(name, "outSR", true) == 0)
            {
                inOutSRStr = value;
                outSR = RequestHandlerUtils.GetSpatialReference("outSR", value, this, false);

                return;
            }

            base.ProcessQueryParameter(name, value);
        }

        protected override ResponseFormatter GetFormatter()
        {
            switch (Format)
            {
                case "html":
                    return new QueryRelatedRecordsHtmlFormatter(this);
                case "json":
                    return new QueryRelatedRecordsJsonFormatter(this);
                case "amf":
                    return new QueryRelatedRecordsAmfFormatter(this);

                default:
                    return new QueryRelatedRecordsHtmlFormatter(this) { RestException = RequestHandlerUtils.GetInvalidFormatException() };
            }
        }

        private void SetRelatedTable()
        {
            // Cleared first, so a failed lookup never leaves behind the table from an earlier
            // relationshipId value.
            relatedTable = null;

            if (Errors.Count > 0 || !relationshipId.HasValue)
                return;

            DataObjectTable thisTable = featureServiceInfo.GetDataObjectTable(tableID);
            if (thisTable == null)
            {
                Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), "relationshipId"));
                return;
            }

            // When no relation of this table matches, -1 is looked up, and if that finds no table
            // the same invalid-value error is added. When several relations match, the last one
            // wins.
            int relatedTableID = -1;
            foreach (RelateInfo info in thisTable.Relations)
            {
                if (info.RelationshipID == relationshipId)
                {
                    relatedTableID = info.RelatedTableID;
                }
            }

            relatedTable = featureServiceInfo.GetDataObjectTable(relatedTableID);
            if (relatedTable == null)
            {
                Errors.Add(string.Format(GetString("Rest_InvalidParameterValue"), "relationshipId"));
            }
        }

        private void SetRelationshipId(string value)
        {
            // A missing or empty value is a null-parameter error and a non-integer is an
            // invalid-value error. In both cases relationshipId keeps its earlier value, which
            // starts as null.
            if (!string.IsNullOrEmpty(value))
            {
                int i;
                if (!int.TryParse(value, out i))
                {
                    string errorMsg = string.Format(GetString("Rest_InvalidParameterValue"), "relationshipId");
                    Errors.Add(errorMsg);
                    return;
                }
                relationshipId = i;
            }
            else
            {
                Errors.Add(String.Format(GetString("Rest_NullParameter"), "relationshipId"));
            }
        }

        /// <summary>
        /// Builds the outFields list sent to the service and adds the geometry field when geometry
        /// is wanted. Example: outFields "NAME,TYPE" on a layer whose geometry field is SHAPE, with
        /// returnGeometry true, gives "NAME,TYPE,SHAPE"; an empty outFields gives "SHAPE". If
        /// HasGeometryField finds SHAPE already in the list, it is not added again. A table that is
        /// not a GraphicFeatureLayer, or returnGeometry false, returns outFields unchanged.
        /// </summary>
        private string GetReturnFields()
        {
            if (relatedTable == null)
                return string.Empty;

            string geometryFieldName = null;
            if (relatedTable is GraphicFeatureLayer)
                geometryFieldName = ((GraphicFeatureLayer)relatedTable).GeometryFieldName;

            string returnFields = inReturnFieldsStr;
            if (returnGeometry && !string.IsNullOrEmpty(geometryFieldName))
            {
                if (string.IsNullOrEmpty(returnFields))
                {
                    returnFields = geometryFieldName;
                }
                else if (!QueryFeaturesRequestHandler.HasGeometryField(returnFields, geometryFieldName))
                {
                    returnFields = returnFields + "," + geometryFieldName;
                }
            }

            return returnFields;
        }

        public override bool CanExecute()
        {
            if (Errors.Count > 0)
                return false;

            return objectIds != null && relatedTable != null;
        }

        internal void ExecuteQuery()
        {
            if (!CanExecute())
                return;

            string returnFields;
            try
            {
                returnFields = GetReturnFields();
                // An empty list means neither outFields nor a geometry field was available. The
                // catch turns this exception into the generic query error.
                if (string.IsNullOrEmpty(returnFields))
                    throw new ArgumentException("'outFields' param not specified");

                using (FeatureServerProxy proxy = GetProxy())
                {
                    TimeReference timeRef = new TimeReference();
                    timeRef.TimeZoneNameID = "Etc/UTC";

                    ServiceDataOptions options = new ServiceDataOptions();
                    // json and amf ask the service for an encoded payload embedded in the
                    // response. Any other format, including html, asks for native objects.
                    switch (Format)
                    {
                        case "json":
                            options.Format = "JSON";
                            options.TransportType = esriTransportType.esriTransportTypeEmbedded;
                            options.TransportTypeSpecified = true;
                            break;

                        case "amf":
                            options.Format = "AMF";
                            options.TransportType = esriTransportType.esriTransportTypeEmbedded;
                            options.TransportTypeSpecified = true;
                            break;

                        default:
                            options.Format = "Native";
                            break;
                    }

                    // The cast never meets a null relationshipId. CanExecute requires
                    // relatedTable, and SetRelatedTable returns before setting it when
                    // relationshipId has no value.
                    ServiceData serviceData = proxy.QueryRelatedObjects(
                        tableID, objectIds, (int)relationshipId, 
                        inDefinitionExpressionStr, returnFields, 
                                returnGeometry, outSR, timeRef, options);

                    // This switch must stay in step with the one above: the embedded formats read
                    // EmbeddedData, and the native one casts Object to DataObjectGroups.
                    switch (Format)
                    {
                        case "json":
                        case "amf":
                            responseData = serviceData.EmbeddedData;
                            break;

                        default:
                            relatedGroups = (DataObjectGroups)serviceData.Object;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                string message = GetString("Rest_UnableToPerformQuery");
                Logger.Error(message, e);
                Errors.Add(message);
            }
        }
    }
}
