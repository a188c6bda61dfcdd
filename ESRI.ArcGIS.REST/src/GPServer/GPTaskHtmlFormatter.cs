/*
 * Renders the HTML description page for one geoprocessing task, using the HtmlFormatter base,
 * which calls the Title, Header, WriteBody and WriteBreadcrumbs overrides. WriteBody reads the
 * tool metadata held by the request handler and writes its general properties. It then writes a
 * nested list with one entry per parameter, and ends with the operations and interfaces the task
 * supports. The single operation listed depends on the handler's execution type. A missing tool
 * description stops the page with a not-found error.
 */
namespace ESRI.ArcGIS.REST.GPServer
{
    using System;
    using System.Collections.Generic;

    using ESRI.ArcGIS.ADF.ArcGISServer;

    class GPTaskHtmlFormatter : HtmlFormatter
    {
        /// <summary>
        /// Kept with its concrete type so TaskName, ToolInfo and ExecutionType can be read; the
        /// same object is also passed to the base constructor.
        /// </summary>
        private GPTaskRequestHandler handler;
        public GPTaskHtmlFormatter(GPTaskRequestHandler handler) : base(handler)
        {
            this.handler = handler;
        }

        protected override string Title
        {
            get
            {
                // The task name goes through EscapeFormat before it is placed into the localized
                // format string; the service name is inserted as it stands.
                return string.Format(GetString("Rest_GPServerTitle"), RestUtils.EscapeFormat(handler.TaskName), handler.GPServiceName);
            }
        }

        protected override string Header
        {
            get
            {
                return string.Format("Task: {0}", RestUtils.EscapeFormat(handler.TaskName));
            }
        }

        protected override void WriteBody()
        {
            // A null ToolInfo stops the body before any property is written; the RestException
            // carries a localized message and HTTP 404.
            if (handler.ToolInfo == null)
            {
                string msg = string.Format(GetString("Rest_GPTaskNotAvailable"), RestUtils.EscapeFormat(handler.TaskName));
                throw new RestException(msg, null, System.Net.HttpStatusCode.NotFound);
            }

            WritePropertyLoc("Rest_DisplayName", handler.ToolInfo.DisplayName);
            WritePropertyLoc("Rest_Category", handler.ToolInfo.Category);
            // The help value is used both as the link target and as the visible text, and the link
            // opens in a new window.
            WritePropertyLoc("Rest_HelpURL", string.Format("<a target=\"_blank\" href=\"{0}\">{0}</a>", handler.ToolInfo.Help));
            WritePropertyLoc("Rest_ExecutionType", Enum.GetName(typeof(esriExecutionType), handler.ExecutionType));

            // An empty value writes only the label; the parameter entries follow as a nested ul.
            WritePropertyLoc("Rest_Parameters", "");
            WriteLine("<ul>");
            foreach (GPParameterInfo parameterInfo in handler.ToolInfo.ParameterInfo)
            {
                WriteGPParameterInfo(parameterInfo);
            }
            WriteLine("</ul>");            

            WriteSupportedOperations();
        }

        private void WriteSupportedOperations()
        {
            List<System.Web.UI.Pair> operationList = new List<System.Web.UI.Pair>();
            // Asynchronous tasks expose submitJob, and every other execution type falls to
            // execute. Each pair holds the relative operation path and its localized label.
            if (handler.ExecutionType == esriExecutionType.esriExecutionTypeAsynchronous)
            {
                operationList.Add(new System.Web.UI.Pair("submitJob", GetString("Rest_SubmitJob")));
            }
            else //esriExecutionTypeSynchronous
            {
                operationList.Add(new System.Web.UI.Pair("execute", GetString("Rest_ExecuteTask")));
            }

            WriteSupportedOperations(operationList);
            WriteSupportedInterfaces();
        }
        private void WriteSupportedInterfaces()
        {
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));

            // Points at the task's own REST URL with f=json and pretty=true, so the JSON form of
            // the same resource opens in a new window.
            WriteLine(string.Format(@"&nbsp;&nbsp;<a target=""_blank"" href=""{0}/{1}?f=json&pretty=true"">{2}</a>",
                handler.ServicesPath, handler.RawRestUriEncoded, GetString("Rest_REST")));

            WriteBreakingLine("<br/>");
        }

        private void WriteGPParameterInfo(GPParameterInfo info)
        {
            WritePropertyNoBr(GetString("Rest_Parameter"), info.Name);
            WriteLine("<ul>");
            WritePropertyNoBr(GetString("Rest_DataType"), info.DataType);
            WritePropertyNoBr(GetString("Rest_DisplayName"), info.DisplayName);
            WritePropertyNoBr(GetString("Rest_Direction"), Enum.GetName(typeof(esriGPParameterDirection), info.Direction));

            // A default value is shown for every input parameter and, whatever the direction, for
            // the GPFeatureRecordSetLayer and GPRecordSet types. Output parameters of those two
            // types therefore still show a value.
            if (info.Direction == esriGPParameterDirection.esriGPParameterDirectionInput ||
               info.DataType == "GPFeatureRecordSetLayer" ||
               info.DataType == "GPRecordSet")
            {
                WriteGPValueProperty(GetString("Rest_DefaultValue"), info.Value);
            }
            WritePropertyNoBr(GetString("Rest_ParameterType"), Enum.GetName(typeof(esriGPParameterType), info.ParamType));
            WritePropertyNoBr(GetString("Rest_Category"), info.Category);
            // When ChoiceList is null the section is skipped. An empty list still writes the label
            // and an empty ul.
            if (info.ChoiceList != null)
            {
                WritePropertyNoBr(GetString("Rest_ChoiceList"), "");
                WriteLine("<ul>");
                foreach (string choice in info.ChoiceList)
                {
                    WriteLine(string.Format("<li>{0}</li>", choice));
                }
                WriteLine("</ul>");
            }
            // Closes the ul opened for this parameter, so each parameter's details stay nested
            // under its name.
            WriteBreakingLine("</ul>");
        }
        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGPTaskBreadcrumbs(handler);
        }
    }   
}
