namespace Resources 
{
    public partial class ManagerResources {
        
        public static string prop_FeatureServer
        {
            get
            {
                return ResourceManager.GetString("prop_FeatureServer", resourceCulture);
            }
        }

        public static string prop_Fees
        {
            get
            {
                return ResourceManager.GetString("prop_Fees", resourceCulture);
            }
        }

        public static string prop_FilePath
        {
            get
            {
                return ResourceManager.GetString("prop_FilePath", resourceCulture);
            }
        }

        public static string prop_FullIndexRepeatInterval
        {
            get
            {
                return ResourceManager.GetString("prop_FullIndexRepeatInterval", resourceCulture);
            }
        }

        public static string prop_HoursOfService
        {
            get
            {
                return ResourceManager.GetString("prop_HoursOfService", resourceCulture);
            }
        }

        public static string prop_IgnoreCache
        {
            get
            {
                return ResourceManager.GetString("prop_IgnoreCache", resourceCulture);
            }
        }

        public static string prop_IndexerMaxInstances
        {
            get
            {
                return ResourceManager.GetString("prop_IndexerMaxInstances", resourceCulture);
            }
        }

        public static string prop_IndexLocation
        {
            get
            {
                return ResourceManager.GetString("prop_IndexLocation", resourceCulture);
            }
        }

        public static string prop_IndividualName
        {
            get
            {
                return ResourceManager.GetString("prop_IndividualName", resourceCulture);
            }
        }

        public static string prop_IsCached
        {
            get
            {
                return ResourceManager.GetString("prop_IsCached", resourceCulture);
            }
        }

        public static string prop_JobsDirectory
        {
            get
            {
                return ResourceManager.GetString("prop_JobsDirectory", resourceCulture);
            }
        }

        public static string prop_JobsVirtualDirectory
        {
            get
            {
                return ResourceManager.GetString("prop_JobsVirtualDirectory", resourceCulture);
            }
        }

        public static string prop_JPIPServer
        {
            get
            {
                return ResourceManager.GetString("prop_JPIPServer", resourceCulture);
            }
        }

        public static string prop_Keyword
        {
            get
            {
                return ResourceManager.GetString("prop_Keyword", resourceCulture);
            }
        }

        public static string prop_Keywords
        {
            get
            {
                return ResourceManager.GetString("prop_Keywords", resourceCulture);
            }
        }

        public static string prop_KmlServer
        {
            get
            {
                return ResourceManager.GetString("prop_KmlServer", resourceCulture);
            }
        }

        public static string prop_LocalJobsDir
        {
            get
            {
                return ResourceManager.GetString("prop_LocalJobsDir", resourceCulture);
            }
        }

        public static string prop_LocationAllocation_MaxBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_LocationAllocation_MaxBarriers", resourceCulture);
            }
        }

        public static string prop_LocationAllocation_MaxDemandPoints
        {
            get
            {
                return ResourceManager.GetString("prop_LocationAllocation_MaxDemandPoints", resourceCulture);
            }
        }

        public static string prop_LocationAllocation_MaxFacilities
        {
            get
            {
                return ResourceManager.GetString("prop_LocationAllocation_MaxFacilities", resourceCulture);
            }
        }

        public static string prop_LocationAllocation_MaxFeaturesInLineBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_LocationAllocation_MaxFeaturesInLineBarriers", resourceCulture);
            }
        }

        public static string prop_LocationAllocation_MaxFeaturesInPolygonBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_LocationAllocation_MaxFeaturesInPolygonBarriers", resourceCulture);
            }
        }

        public static string prop_Locator
        {
            get
            {
                return ResourceManager.GetString("prop_Locator", resourceCulture);
            }
        }

        public static string prop_LocatorWorkspaceConnectionString
        {
            get
            {
                return ResourceManager.GetString("prop_LocatorWorkspaceConnectionString", resourceCulture);
            }
        }

        public static string prop_LocatorWorkspacePath
        {
            get
            {
                return ResourceManager.GetString("prop_LocatorWorkspacePath", resourceCulture);
            }
        }

        public static string prop_MapFile
        {
            get
            {
                return ResourceManager.GetString("prop_MapFile", resourceCulture);
            }
        }

        public static string prop_MapServer
        {
            get
            {
                return ResourceManager.GetString("prop_MapServer", resourceCulture);
            }
        }

        public static string prop_MaxBatchSize
        {
            get
            {
                return ResourceManager.GetString("prop_MaxBatchSize", resourceCulture);
            }
        }

        public static string prop_MaxBufferCount
        {
            get
            {
                return ResourceManager.GetString("prop_MaxBufferCount", resourceCulture);
            }
        }

        public static string prop_MaxDownloadImageCount
        {
            get
            {
                return ResourceManager.GetString("prop_MaxDownloadImageCount", resourceCulture);
            }
        }

        public static string prop_MaxImageHeight
        {
            get
            {
                return ResourceManager.GetString("prop_MaxImageHeight", resourceCulture);
            }
        }

        public static string prop_MaxImageWidth
        {
            get
            {
                return ResourceManager.GetString("prop_MaxImageWidth", resourceCulture);
            }
        }

        public static string prop_MaximumRecords
        {
            get
            {
                return ResourceManager.GetString("prop_MaximumRecords", resourceCulture);
            }
        }

        public static string prop_MaxMosaicImageCount
        {
            get
            {
                return ResourceManager.GetString("prop_MaxMosaicImageCount", resourceCulture);
            }
        }

        public static string prop_MaxRecordCount
        {
            get
            {
                return ResourceManager.GetString("prop_MaxRecordCount", resourceCulture);
            }
        }

        public static string prop_MaxResultSize
        {
            get
            {
                return ResourceManager.GetString("prop_MaxResultSize", resourceCulture);
            }
        }

        public static string prop_MobileServer
        {
            get
            {
                return ResourceManager.GetString("prop_MobileServer", resourceCulture);
            }
        }

        public static string prop_Name
        {
            get
            {
                return ResourceManager.GetString("prop_Name", resourceCulture);
            }
        }

        public static string prop_NAServer
        {
            get
            {
                return ResourceManager.GetString("prop_NAServer", resourceCulture);
            }
        }

        public static string prop_ODCostMatrix_MaxBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_ODCostMatrix_MaxBarriers", resourceCulture);
            }
        }

        public static string prop_ODCostMatrix_MaxDestinations
        {
            get
            {
                return ResourceManager.GetString("prop_ODCostMatrix_MaxDestinations", resourceCulture);
            }
        }

        public static string prop_ODCostMatrix_MaxDestinationsToFind
        {
            get
            {
                return ResourceManager.GetString("prop_ODCostMatrix_MaxDestinationsToFind", resourceCulture);
            }
        }

        public static string prop_ODCostMatrix_MaxFeaturesInLineBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_ODCostMatrix_MaxFeaturesInLineBarriers", resourceCulture);
            }
        }

        public static string prop_ODCostMatrix_MaxFeaturesInPolygonBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_ODCostMatrix_MaxFeaturesInPolygonBarriers", resourceCulture);
            }
        }

        public static string prop_ODCostMatrix_MaxOrigins
        {
            get
            {
                return ResourceManager.GetString("prop_ODCostMatrix_MaxOrigins", resourceCulture);
            }
        }

        public static string prop_OnlineResource
        {
            get
            {
                return ResourceManager.GetString("prop_OnlineResource", resourceCulture);
            }
        }

        public static string prop_OutputDir
        {
            get
            {
                return ResourceManager.GetString("prop_OutputDir", resourceCulture);
            }
        }

        public static string prop_Path
        {
            get
            {
                return ResourceManager.GetString("prop_Path", resourceCulture);
            }
        }

        public static string prop_Phone
        {
            get
            {
                return ResourceManager.GetString("prop_Phone", resourceCulture);
            }
        }

        public static string prop_PositionName
        {
            get
            {
                return ResourceManager.GetString("prop_PositionName", resourceCulture);
            }
        }

        public static string prop_PostalCode
        {
            get
            {
                return ResourceManager.GetString("prop_PostalCode", resourceCulture);
            }
        }

        public static string prop_PostCode
        {
            get
            {
                return ResourceManager.GetString("prop_PostCode", resourceCulture);
            }
        }

        public static string prop_ProviderName
        {
            get
            {
                return ResourceManager.GetString("prop_ProviderName", resourceCulture);
            }
        }

        public static string prop_ProviderSite
        {
            get
            {
                return ResourceManager.GetString("prop_ProviderSite", resourceCulture);
            }
        }

        public static string prop_ProviderWebSite
        {
            get
            {
                return ResourceManager.GetString("prop_ProviderWebSite", resourceCulture);
            }
        }

        public static string prop_Province
        {
            get
            {
                return ResourceManager.GetString("prop_Province", resourceCulture);
            }
        }

        public static string prop_RepeatInterval
        {
            get
            {
                return ResourceManager.GetString("prop_RepeatInterval", resourceCulture);
            }
        }

        public static string prop_ResponsiblePerson
        {
            get
            {
                return ResourceManager.GetString("prop_ResponsiblePerson", resourceCulture);
            }
        }

        public static string prop_ResponsiblePosition
        {
            get
            {
                return ResourceManager.GetString("prop_ResponsiblePosition", resourceCulture);
            }
        }

        public static string prop_Role
        {
            get
            {
                return ResourceManager.GetString("prop_Role", resourceCulture);
            }
        }

        public static string prop_Route_MaxBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_Route_MaxBarriers", resourceCulture);
            }
        }

        public static string prop_Route_MaxFeaturesInLineBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_Route_MaxFeaturesInLineBarriers", resourceCulture);
            }
        }

        public static string prop_Route_MaxFeaturesInPolygonBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_Route_MaxFeaturesInPolygonBarriers", resourceCulture);
            }
        }

        public static string prop_Route_MaxStops
        {
            get
            {
                return ResourceManager.GetString("prop_Route_MaxStops", resourceCulture);
            }
        }

        public static string prop_ServiceArea_MaxBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceArea_MaxBarriers", resourceCulture);
            }
        }

        public static string prop_ServiceArea_MaxBreakValue_Length
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceArea_MaxBreakValue_Length", resourceCulture);
            }
        }

        public static string prop_ServiceArea_MaxBreakValue_Other
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceArea_MaxBreakValue_Other", resourceCulture);
            }
        }

        public static string prop_ServiceArea_MaxBreakValue_Time
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceArea_MaxBreakValue_Time", resourceCulture);
            }
        }

        public static string prop_ServiceArea_MaxFacilities
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceArea_MaxFacilities", resourceCulture);
            }
        }

        public static string prop_ServiceArea_MaxFeaturesInLineBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceArea_MaxFeaturesInLineBarriers", resourceCulture);
            }
        }

        public static string prop_ServiceArea_MaxFeaturesInPolygonBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceArea_MaxFeaturesInPolygonBarriers", resourceCulture);
            }
        }

        public static string prop_ServiceDefinition
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceDefinition", resourceCulture);
            }
        }

        public static string prop_ServiceHour
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceHour", resourceCulture);
            }
        }

        public static string prop_ServiceType
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceType", resourceCulture);
            }
        }

        public static string prop_ServiceTypeVersion
        {
            get
            {
                return ResourceManager.GetString("prop_ServiceTypeVersion", resourceCulture);
            }
        }

        public static string prop_ShowMessages
        {
            get
            {
                return ResourceManager.GetString("prop_ShowMessages", resourceCulture);
            }
        }

        public static string prop_SOMCacheDir
        {
            get
            {
                return ResourceManager.GetString("prop_SOMCacheDir", resourceCulture);
            }
        }

        public static string prop_StartTime
        {
            get
            {
                return ResourceManager.GetString("prop_StartTime", resourceCulture);
            }
        }

        public static string prop_StateOrProvince
        {
            get
            {
                return ResourceManager.GetString("prop_StateOrProvince", resourceCulture);
            }
        }

        public static string prop_SuggestedBatchSize
        {
            get
            {
                return ResourceManager.GetString("prop_SuggestedBatchSize", resourceCulture);
            }
        }

        public static string prop_SupportedImageReturnTypes
        {
            get
            {
                return ResourceManager.GetString("prop_SupportedImageReturnTypes", resourceCulture);
            }
        }

        public static string prop_SupportsMSD
        {
            get
            {
                return ResourceManager.GetString("prop_SupportsMSD", resourceCulture);
            }
        }

        public static string prop_Title
        {
            get
            {
                return ResourceManager.GetString("prop_Title", resourceCulture);
            }
        }

        public static string prop_Toolbox
        {
            get
            {
                return ResourceManager.GetString("prop_Toolbox", resourceCulture);
            }
        }

        public static string prop_UseLocalCacheDir
        {
            get
            {
                return ResourceManager.GetString("prop_UseLocalCacheDir", resourceCulture);
            }
        }

        public static string prop_VirtualDownloadDir
        {
            get
            {
                return ResourceManager.GetString("prop_VirtualDownloadDir", resourceCulture);
            }
        }

        public static string prop_VirtualOutputDir
        {
            get
            {
                return ResourceManager.GetString("prop_VirtualOutputDir", resourceCulture);
            }
        }

        public static string prop_VRP_MaxBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_VRP_MaxBarriers", resourceCulture);
            }
        }

        public static string prop_VRP_MaxFeaturesInLineBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_VRP_MaxFeaturesInLineBarriers", resourceCulture);
            }
        }

        public static string prop_VRP_MaxFeaturesInPolygonBarriers
        {
            get
            {
                return ResourceManager.GetString("prop_VRP_MaxFeaturesInPolygonBarriers", resourceCulture);
            }
        }

        public static string prop_VRP_MaxOrders
        {
            get
            {
                return ResourceManager.GetString("prop_VRP_MaxOrders", resourceCulture);
            }
        }

        public static string prop_VRP_MaxRoutes
        {
            get
            {
                return ResourceManager.GetString("prop_VRP_MaxRoutes", resourceCulture);
            }
        }

        public static string prop_WCSServer
        {
            get
            {
                return ResourceManager.GetString("prop_WCSServer", resourceCulture);
            }
        }

        public static string prop_WebCapabilities
        {
            get
            {
                return ResourceManager.GetString("prop_WebCapabilities", resourceCulture);
            }
        }

        public static string prop_WebEnabled
        {
            get
            {
                return ResourceManager.GetString("prop_WebEnabled", resourceCulture);
            }
        }

        public static string prop_WFSServer
        {
            get
            {
                return ResourceManager.GetString("prop_WFSServer", resourceCulture);
            }
        }

        public static string prop_WMSServer
        {
            get
            {
                return ResourceManager.GetString("prop_WMSServer", resourceCulture);
            }
        }

        public static string prop_Zipcode
        {
            get
            {
                return ResourceManager.GetString("prop_Zipcode", resourceCulture);
            }
        }

        public static string Properties
        {
            get
            {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }

        public static string ProviderInitFailedMsg
        {
            get
            {
                return ResourceManager.GetString("ProviderInitFailedMsg", resourceCulture);
            }
        }

        public static string ProviderStoreLabel
        {
            get
            {
                return ResourceManager.GetString("ProviderStoreLabel", resourceCulture);
            }
        }

        public static string PublishErrorMsg1
        {
            get
            {
                return ResourceManager.GetString("PublishErrorMsg1", resourceCulture);
            }
        }

        public static string PublishErrorMsg2
        {
            get
            {
                return ResourceManager.GetString("PublishErrorMsg2", resourceCulture);
            }
        }

        public static string PublishGISResource
        {
            get
            {
                return ResourceManager.GetString("PublishGISResource", resourceCulture);
            }
        }

        public static string PublishKmlErrMsg1
        {
            get
            {
                return ResourceManager.GetString("PublishKmlErrMsg1", resourceCulture);
            }
        }

        public static string PublishKmlHeader
        {
            get
            {
                return ResourceManager.GetString("PublishKmlHeader", resourceCulture);
            }
        }

        public static string PublishKmlLabel1
        {
            get
            {
                return ResourceManager.GetString("PublishKmlLabel1", resourceCulture);
            }
        }

        public static string PublishKmlLabel2
        {
            get
            {
                return ResourceManager.GetString("PublishKmlLabel2", resourceCulture);
            }
        }

        public static string PublishKmlLabel3
        {
            get
            {
                return ResourceManager.GetString("PublishKmlLabel3", resourceCulture);
            }
        }

        public static string PublishKmlLink1
        {
            get
            {
                return ResourceManager.GetString("PublishKmlLink1", resourceCulture);
            }
        }

        public static string PublishKmlLink2
        {
            get
            {
                return ResourceManager.GetString("PublishKmlLink2", resourceCulture);
            }
        }

        public static string PublishMapHeader
        {
            get
            {
                return ResourceManager.GetString("PublishMapHeader", resourceCulture);
            }
        }

        public static string PublishMapLabel1
        {
            get
            {
                return ResourceManager.GetString("PublishMapLabel1", resourceCulture);
            }
        }

        public static string PublishMapLabel2
        {
            get
            {
                return ResourceManager.GetString("PublishMapLabel2", resourceCulture);
            }
        }

        public static string PublishMapLabel3
        {
            get
            {
                return ResourceManager.GetString("PublishMapLabel3", resourceCulture);
            }
        }

        public static string PublishMapLink1
        {
            get
            {
                return ResourceManager.GetString("PublishMapLink1", resourceCulture);
            }
        }

        public static string PublishMapLink2
        {
            get
            {
                return ResourceManager.GetString("PublishMapLink2", resourceCulture);
            }
        }

        public static string PublishSummaryGISServicesString
        {
            get
            {
                return ResourceManager.GetString("PublishSummaryGISServicesString", resourceCulture);
            }
        }

        public static string PublishSummaryText
        {
            get
            {
                return ResourceManager.GetString("PublishSummaryText", resourceCulture);
            }
        }

        public static string PublishSummaryWebServicesString
        {
            get
            {
                return ResourceManager.GetString("PublishSummaryWebServicesString", resourceCulture);
            }
        }

        public static string PublishToPrompt
        {
            get
            {
                return ResourceManager.GetString("PublishToPrompt", resourceCulture);
            }
        }

        public static string QueryAttributes
        {
            get
            {
                return ResourceManager.GetString("QueryAttributes", resourceCulture);
            }
        }

        public static string QueryServicePrompt
        {
            get
            {
                return ResourceManager.GetString("QueryServicePrompt", resourceCulture);
            }
        }

        public static string RangePrompt
        {
            get
            {
                return ResourceManager.GetString("RangePrompt", resourceCulture);
            }
        }

        public static string RecycleIntervalPrompt
        {
            get
            {
                return ResourceManager.GetString("RecycleIntervalPrompt", resourceCulture);
            }
        }

        public static string RecyclePrompt
        {
            get
            {
                return ResourceManager.GetString("RecyclePrompt", resourceCulture);
            }
        }

        public static string RecycleStartTimePrompt
        {
            get
            {
                return ResourceManager.GetString("RecycleStartTimePrompt", resourceCulture);
            }
        }

        public static string ReEnterLogin
        {
            get
            {
                return ResourceManager.GetString("ReEnterLogin", resourceCulture);
            }
        }

        public static string Refresh
        {
            get
            {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }

        public static string Refreshing
        {
            get
            {
                return ResourceManager.GetString("Refreshing", resourceCulture);
            }
        }

        public static string RefreshingLogMessage
        {
            get
            {
                return ResourceManager.GetString("RefreshingLogMessage", resourceCulture);
            }
        }

        public static string RefreshingMap
        {
            get
            {
                return ResourceManager.GetString("RefreshingMap", resourceCulture);
            }
        }

        public static string RefreshingServicesMessages
        {
            get
            {
                return ResourceManager.GetString("RefreshingServicesMessages", resourceCulture);
            }
        }

        public static string RefreshingSitesListMessage
        {
            get
            {
                return ResourceManager.GetString("RefreshingSitesListMessage", resourceCulture);
            }
        }

        public static string RegisterImageServer
        {
            get
            {
                return ResourceManager.GetString("RegisterImageServer", resourceCulture);
            }
        }

        public static string RegisterJPIPServer
        {
            get
            {
                return ResourceManager.GetString("RegisterJPIPServer", resourceCulture);
            }
        }

        public static string RemoteTokenServiceLabel
        {
            get
            {
                return ResourceManager.GetString("RemoteTokenServiceLabel", resourceCulture);
            }
        }

        public static string Remove
        {
            get
            {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }

        public static string RemoveButton
        {
            get
            {
                return ResourceManager.GetString("RemoveButton", resourceCulture);
            }
        }

        public static string RemoveFolder
        {
            get
            {
                return ResourceManager.GetString("RemoveFolder", resourceCulture);
            }
        }

        public static string RemoveLayer
        {
            get
            {
                return ResourceManager.GetString("RemoveLayer", resourceCulture);
            }
        }

        public static string RemoveLayerAsk
        {
            get
            {
                return ResourceManager.GetString("RemoveLayerAsk", resourceCulture);
            }
        }

        public static string RemoveMapElement
        {
            get
            {
                return ResourceManager.GetString("RemoveMapElement", resourceCulture);
            }
        }

        public static string RemoveMapService
        {
            get
            {
                return ResourceManager.GetString("RemoveMapService", resourceCulture);
            }
        }

        public static string RemoveMenuLink
        {
            get
            {
                return ResourceManager.GetString("RemoveMenuLink", resourceCulture);
            }
        }

        public static string RemovePageElement
        {
            get
            {
                return ResourceManager.GetString("RemovePageElement", resourceCulture);
            }
        }

        public static string RemoveServer
        {
            get
            {
                return ResourceManager.GetString("RemoveServer", resourceCulture);
            }
        }

        public static string RemoveTask
        {
            get
            {
                return ResourceManager.GetString("RemoveTask", resourceCulture);
            }
        }

        public static string RemoveTaskAsk
        {
            get
            {
                return ResourceManager.GetString("RemoveTaskAsk", resourceCulture);
            }
        }

        public static string Rename
        {
            get
            {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }

        public static string Required
        {
            get
            {
                return ResourceManager.GetString("Required", resourceCulture);
            }
        }

        public static string RequireEncryptedWebAccess
        {
            get
            {
                return ResourceManager.GetString("RequireEncryptedWebAccess", resourceCulture);
            }
        }

        public static string ResamplingBilinearInterpolation
        {
            get
            {
                return ResourceManager.GetString("ResamplingBilinearInterpolation", resourceCulture);
            }
        }

        public static string ResamplingCubicConvolution
        {
            get
            {
                return ResourceManager.GetString("ResamplingCubicConvolution", resourceCulture);
            }
        }

        public static string ResamplingMajority
        {
            get
            {
                return ResourceManager.GetString("ResamplingMajority", resourceCulture);
            }
        }

        public static string ResamplingNearestNeighbour
        {
            get
            {
                return ResourceManager.GetString("ResamplingNearestNeighbour", resourceCulture);
            }
        }

        public static string ResetExtent
        {
            get
            {
                return ResourceManager.GetString("ResetExtent", resourceCulture);
            }
        }

        public static string ResolutionPrompt
        {
            get
            {
                return ResourceManager.GetString("ResolutionPrompt", resourceCulture);
            }
        }

        public static string ResourceFromMap
        {
            get
            {
                return ResourceManager.GetString("ResourceFromMap", resourceCulture);
            }
        }

        public static string ResourceInitFailed
        {
            get
            {
                return ResourceManager.GetString("ResourceInitFailed", resourceCulture);
            }
        }

        public static string ResourcePrompt
        {
            get
            {
                return ResourceManager.GetString("ResourcePrompt", resourceCulture);
            }
        }

        public static string ResourceTip
        {
            get
            {
                return ResourceManager.GetString("ResourceTip", resourceCulture);
            }
        }

        public static string Restart
        {
            get
            {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }

        public static string RestartFailed
        {
            get
            {
                return ResourceManager.GetString("RestartFailed", resourceCulture);
            }
        }

        public static string RestartOnStartup
        {
            get
            {
                return ResourceManager.GetString("RestartOnStartup", resourceCulture);
            }
        }

        public static string RestartSuccess
        {
            get
            {
                return ResourceManager.GetString("RestartSuccess", resourceCulture);
            }
        }

        public static string ResultMapServicePrompt
        {
            get
            {
                return ResourceManager.GetString("ResultMapServicePrompt", resourceCulture);
            }
        }

        public static string RetrieveLayersFailed
        {
            get
            {
                return ResourceManager.GetString("RetrieveLayersFailed", resourceCulture);
            }
        }

        public static string RetrievingDetails
        {
            get
            {
                return ResourceManager.GetString("RetrievingDetails", resourceCulture);
            }
        }

        public static string RetrievingLayersMessage
        {
            get
            {
                return ResourceManager.GetString("RetrievingLayersMessage", resourceCulture);
            }
        }

        public static string ReverseAddButton
        {
            get
            {
                return ResourceManager.GetString("ReverseAddButton", resourceCulture);
            }
        }

        public static string ReverseRemoveButton
        {
            get
            {
                return ResourceManager.GetString("ReverseRemoveButton", resourceCulture);
            }
        }

        public static string Role
        {
            get
            {
                return ResourceManager.GetString("Role", resourceCulture);
            }
        }

        public static string RoleCreatedFailedMsg
        {
            get
            {
                return ResourceManager.GetString("RoleCreatedFailedMsg", resourceCulture);
            }
        }

        public static string RoleCreatedMsg
        {
            get
            {
                return ResourceManager.GetString("RoleCreatedMsg", resourceCulture);
            }
        }

        public static string RoleExistsMsg
        {
            get
            {
                return ResourceManager.GetString("RoleExistsMsg", resourceCulture);
            }
        }

        public static string RoleMembersHeader
        {
            get
            {
                return ResourceManager.GetString("RoleMembersHeader", resourceCulture);
            }
        }

        public static string RoleMembershipHeader
        {
            get
            {
                return ResourceManager.GetString("RoleMembershipHeader", resourceCulture);
            }
        }

        public static string RoleMembershipPrompt
        {
            get
            {
                return ResourceManager.GetString("RoleMembershipPrompt", resourceCulture);
            }
        }

        public static string RoleMembersPrompt
        {
            get
            {
                return ResourceManager.GetString("RoleMembersPrompt", resourceCulture);
            }
        }

        public static string RoleName
        {
            get
            {
                return ResourceManager.GetString("RoleName", resourceCulture);
            }
        }

        public static string RolePrompt
        {
            get
            {
                return ResourceManager.GetString("RolePrompt", resourceCulture);
            }
        }

        public static string RoleProviderError
        {
            get
            {
                return ResourceManager.GetString("RoleProviderError", resourceCulture);
            }
        }

        public static string Roles
        {
            get
            {
                return ResourceManager.GetString("Roles", resourceCulture);
            }
        }

        public static string RolesDisabled
        {
            get
            {
                return ResourceManager.GetString("RolesDisabled", resourceCulture);
            }
        }

        public static string RoleUpdatedFailedMsg
        {
            get
            {
                return ResourceManager.GetString("RoleUpdatedFailedMsg", resourceCulture);
            }
        }

        public static string RoleUpdatedMsg
        {
            get
            {
                return ResourceManager.GetString("RoleUpdatedMsg", resourceCulture);
            }
        }

        public static string Root
        {
            get
            {
                return ResourceManager.GetString("Root", resourceCulture);
            }
        }

        public static string RotationNotSupportedForPrimaryResource
        {
            get
            {
                return ResourceManager.GetString("RotationNotSupportedForPrimaryResource", resourceCulture);
            }
        }

        public static string RuleAppliesToLabel
        {
            get
            {
                return ResourceManager.GetString("RuleAppliesToLabel", resourceCulture);
            }
        }

        public static string Save
        {
            get
            {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        public static string SaveAndRestart
        {
            get
            {
                return ResourceManager.GetString("SaveAndRestart", resourceCulture);
            }
        }

        public static string SaveChanges
        {
            get
            {
                return ResourceManager.GetString("SaveChanges", resourceCulture);
            }
        }

        public static string ScaleBar
        {
            get
            {
                return ResourceManager.GetString("ScaleBar", resourceCulture);
            }
        }

        public static string ScaleBarCheckBox
        {
            get
            {
                return ResourceManager.GetString("ScaleBarCheckBox", resourceCulture);
            }
        }

        public static string ScaleBarDescription
        {
            get
            {
                return ResourceManager.GetString("ScaleBarDescription", resourceCulture);
            }
        }

        public static string ScaleBarStyleAlternating
        {
            get
            {
                return ResourceManager.GetString("ScaleBarStyleAlternating", resourceCulture);
            }
        }

        public static string ScaleBarStyleDoubleAlternating
        {
            get
            {
                return ResourceManager.GetString("ScaleBarStyleDoubleAlternating", resourceCulture);
            }
        }

        public static string ScaleBarStylePrompt
        {
            get
            {
                return ResourceManager.GetString("ScaleBarStylePrompt", resourceCulture);
            }
        }

        public static string ScaleBarStyleScaleline
        {
            get
            {
                return ResourceManager.GetString("ScaleBarStyleScaleline", resourceCulture);
            }
        }

        public static string ScaleBarStyleSingleDivision
        {
            get
            {
                return ResourceManager.GetString("ScaleBarStyleSingleDivision", resourceCulture);
            }
        }

        public static string ScaleBarTooltip
        {
            get
            {
                return ResourceManager.GetString("ScaleBarTooltip", resourceCulture);
            }
        }

        public static string ScaleLevelsPrompt
        {
            get
            {
                return ResourceManager.GetString("ScaleLevelsPrompt", resourceCulture);
            }
        }

        public static string ScalesHeader
        {
            get
            {
                return ResourceManager.GetString("ScalesHeader", resourceCulture);
            }
        }

        public static string ScalesPrompt
        {
            get
            {
                return ResourceManager.GetString("ScalesPrompt", resourceCulture);
            }
        }

        public static string ScriptManagerMustBeFirstElementOnPage
        {
            get
            {
                return ResourceManager.GetString("ScriptManagerMustBeFirstElementOnPage", resourceCulture);
            }
        }

        public static string ScriptReferenceExceptionAssemblyRequiresName
        {
            get
            {
                return ResourceManager.GetString("ScriptReferenceExceptionAssemblyRequiresName", resourceCulture);
            }
        }

        public static string ScriptReferenceExceptionNameAndPathCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("ScriptReferenceExceptionNameAndPathCannotBeEmpty", resourceCulture);
            }
        }

        public static string SeamlessPanning
        {
            get
            {
                return ResourceManager.GetString("SeamlessPanning", resourceCulture);
            }
        }

        public static string SearchAttributes
        {
            get
            {
                return ResourceManager.GetString("SearchAttributes", resourceCulture);
            }
        }

        public static string SearchForPrompt
        {
            get
            {
                return ResourceManager.GetString("SearchForPrompt", resourceCulture);
            }
        }

        public static string SearchInstructionsPrompt
        {
            get
            {
                return ResourceManager.GetString("SearchInstructionsPrompt", resourceCulture);
            }
        }

        public static string SearchServiceParameters_Days
        {
            get
            {
                return ResourceManager.GetString("SearchServiceParameters_Days", resourceCulture);
            }
        }

        public static string SearchServiceParameters_IndexingOptions
        {
            get
            {
                return ResourceManager.GetString("SearchServiceParameters_IndexingOptions", resourceCulture);
            }
        }

        public static string SearchServiceParameters_IndexingState
        {
            get
            {
                return ResourceManager.GetString("SearchServiceParameters_IndexingState", resourceCulture);
            }
        }

        public static string SearchServiceParameters_IndexingStatus
        {
            get
            {
                return ResourceManager.GetString("SearchServiceParameters_IndexingStatus", resourceCulture);
            }
        }

        public static string SearchServiceParameters_IndexingStatus_Done
        {
            get
            {
                return ResourceManager.GetString("SearchServiceParameters_IndexingStatus_Done", resourceCulture);
            }
        }

        public static string SearchServiceParameters_IndexingStatus_Full
        {
            get
            {
                return ResourceManager.GetString("SearchServiceParameters_IndexingStatus_Full", resourceCulture);
            }
        }

        public static string SearchServiceParameters_IndexingStatus_Idle
        {
            get
            {
                return ResourceManager.GetString("SearchServiceParameters_IndexingStatus_Idle", resourceCulture);
            }
        }
    }
}
