/*
 * Renders the HTML page for a related-records query. It first writes a form that shows the raw
 * text of each parameter the handler received, and then, if the handler can execute, the query
 * results. WriteResults runs the query itself through handler.ExecuteQuery and then reads
 * relatedGroups and relatedTable, so parameter parsing must be finished before the body is
 * written. For each group, keyed by the id of the source object, it prints the record count and
 * each record as a graphic feature linked to the related table.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.FeatureServer
{
    internal class QueryRelatedRecordsHtmlFormatter : FeatureLayerHtmlFormatter
    {
        private QueryRelatedRecordsRequestHandler handler;

        public QueryRelatedRecordsHtmlFormatter(QueryRelatedRecordsRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
            // Errors do not blank the body. The form is still written, so a user can correct bad
            // parameters.
            this.emptyBodyIfErrors = false;
        }

        protected override string Title
        {
            get
            {
                // Title and Header build the same text from the name of the handler's own table
                // and the service name.
                string layerName = handler.FeatureServiceInfo.GetDataObjectTable(handler.TableID).Name;
                return String.Format(GetString("Rest_QueryRelatedRecordsTitle"),
                    layerName, handler.FeatureServiceName);
            }
        }

        protected override string Header
        {
            get
            {
                string layerName = handler.FeatureServiceInfo.GetDataObjectTable(handler.TableID).Name;
                return String.Format(GetString("Rest_QueryRelatedRecordsTitle"),
                    layerName, handler.FeatureServiceName);
            }
        }

        protected override void WriteBody()
        {
            WriteForm();

            // CanExecute is checked before the query runs, so missing object ids or an unresolved
            // relationship show only the form.
            if (handler.CanExecute())
            {
                WriteResults();
            }
        }

        private void WriteForm()
        {
            WriteLine("<form>");
            WriteLine("<table class='formTable'>");
            WriteTextInput("Rest_ObjectIds", "objectIds", handler.inObjectIdsStr, "50");
			WriteTextInput("Rest_RelationshipId", "relationshipId", handler.inRelationshipIdStr, "");
			WriteTextInput("Rest_DefinitionExpression", "definitionExpression", handler.inDefinitionExpressionStr, "50");
            WriteYesNoRadio("Rest_ReturnGeometry", "returnGeometry", handler.returnGeometry);
            WriteTextInput("Rest_OutputSpatialReference", "outSR", handler.inOutSRStr, "75");
            WriteTextInput("Rest_OutFields", "outFields", handler.inReturnFieldsStr, "50");
            WriteFormatComboBox(handler.Format, false);
            WriteLine(string.Format("<tr><td colspan='2' align='left'><input type='submit' value='{0}' /></td></tr>",
                GetString("Rest_QueryRelatedRecords")));
            WriteLine("</table>");
            WriteLine("</form>");
        }

        private void WriteResults()
        {
            handler.ExecuteQuery();
            // ExecuteQuery fills relatedGroups only on its native-format branch, which is the one
            // taken for HTML output. When it is null or errors were added, the page shows only the
            // form.
            if (handler.Errors.Count > 0 || handler.relatedGroups == null)
                return;

            if (handler.relatedTable == null)
                return;

            string layerUrl = GetRelatedTableUrl(handler.relatedTable.ID);
            // The object-id field name comes from the related table, because the records listed
            // belong to that table and not to the queried one.
            string oidField = handler.FeatureServiceInfo.GetDataObjectTable(handler.relatedTable.ID).OIDPropName;

            DataObjectGroup[] groups = handler.relatedGroups.DataObjectGroupArray;
            // A null group array is treated as empty, so the page shows a group count of 0.
            groups = groups == null ? new DataObjectGroup[0] : groups;
            Write("<i>");
            WriteLabelLoc("Rest_RelatedRecordGroups");
            Write(groups.GetLength(0).ToString());
            Write("</i>");
            WriteBreakingLine();
            WriteBreakingLine();

            foreach(DataObjectGroup group in groups)
            {
                WriteLabelLoc("Rest_RelatedRecordsForObjectID");
                Write(group.GroupID.ToString());
                WriteBreakingLine();

                DataObject[] objects = group.DataObjectArray;
                // A group whose record array is null counts as 0 records and gets the no-records
                // message instead of a list.
                int count = objects == null ? 0 : objects.GetLength(0);
                if (count <= 0)
                {
                    Write("<i>");
                    Write(GetString("Rest_NoRecordsFound"));
                    Write("</i>");
                    WriteBreakingLine();
                    WriteBreakingLine();
                }
                else
                {
                    Write("<i>");
                    WriteLabelLoc("Rest_NumberOfRecords");
                    Write(count.ToString());
                    Write("</i>");
                    WriteBreakingLine();
                    WriteBreakingLine();

                    for (int i = 0; i < count; i++)
                    {
                        // Every record is written with the related table's URL and object-id
                        // field, so its link points into the related table.
                        WriteGraphicFeature(objects[i], true, true, layerUrl, oidField);
                    }
                }
            }
        }
    }
}
