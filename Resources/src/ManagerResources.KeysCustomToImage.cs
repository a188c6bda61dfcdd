namespace Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ManagerResources {
        
        public static string CustomFullExtent {
            get {
                return ResourceManager.GetString("CustomFullExtent", resourceCulture);
            }
        }
        
        public static string CustomRoleSettingsHeader {
            get {
                return ResourceManager.GetString("CustomRoleSettingsHeader", resourceCulture);
            }
        }
        
        public static string CustomSecuritySettingsHeader {
            get {
                return ResourceManager.GetString("CustomSecuritySettingsHeader", resourceCulture);
            }
        }
        
        public static string CustomSQLLabel {
            get {
                return ResourceManager.GetString("CustomSQLLabel", resourceCulture);
            }
        }
        
        public static string CustomSQLLabel1 {
            get {
                return ResourceManager.GetString("CustomSQLLabel1", resourceCulture);
            }
        }
        
        public static string DataFramePrompt {
            get {
                return ResourceManager.GetString("DataFramePrompt", resourceCulture);
            }
        }
        
        public static string DataFramePrompt2 {
            get {
                return ResourceManager.GetString("DataFramePrompt2", resourceCulture);
            }
        }
        
        public static string DataSourceIdentity {
            get {
                return ResourceManager.GetString("DataSourceIdentity", resourceCulture);
            }
        }
        
        public static string DataSourceType {
            get {
                return ResourceManager.GetString("DataSourceType", resourceCulture);
            }
        }
        
        public static string DateModified {
            get {
                return ResourceManager.GetString("DateModified", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string DefaultAddHostLink {
            get {
                return ResourceManager.GetString("DefaultAddHostLink", resourceCulture);
            }
        }
        
        public static string DefaultFullExtent {
            get {
                return ResourceManager.GetString("DefaultFullExtent", resourceCulture);
            }
        }
        
        public static string DefaultItem {
            get {
                return ResourceManager.GetString("DefaultItem", resourceCulture);
            }
        }
        
        public static string DefaultLabel1 {
            get {
                return ResourceManager.GetString("DefaultLabel1", resourceCulture);
            }
        }
        
        public static string DefaultLabel2 {
            get {
                return ResourceManager.GetString("DefaultLabel2", resourceCulture);
            }
        }
        
        public static string DefaultLabel3 {
            get {
                return ResourceManager.GetString("DefaultLabel3", resourceCulture);
            }
        }
        
        public static string DefaultMobileLink {
            get {
                return ResourceManager.GetString("DefaultMobileLink", resourceCulture);
            }
        }
        
        public static string DefaultNorthArrowFont {
            get {
                return ResourceManager.GetString("DefaultNorthArrowFont", resourceCulture);
            }
        }
        
        public static string DefaultPublishLink {
            get {
                return ResourceManager.GetString("DefaultPublishLink", resourceCulture);
            }
        }
        
        public static string DefaultSecurityLink {
            get {
                return ResourceManager.GetString("DefaultSecurityLink", resourceCulture);
            }
        }
        
        public static string DefaultServerLink {
            get {
                return ResourceManager.GetString("DefaultServerLink", resourceCulture);
            }
        }
        
        public static string DefaultSiteBuilderLink {
            get {
                return ResourceManager.GetString("DefaultSiteBuilderLink", resourceCulture);
            }
        }
        
        public static string DefaultWelcome {
            get {
                return ResourceManager.GetString("DefaultWelcome", resourceCulture);
            }
        }
        
        public static string Define {
            get {
                return ResourceManager.GetString("Define", resourceCulture);
            }
        }
        
        public static string DefineTilingSchemePrompt {
            get {
                return ResourceManager.GetString("DefineTilingSchemePrompt", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteFolder {
            get {
                return ResourceManager.GetString("DeleteFolder", resourceCulture);
            }
        }
        
        public static string DeleteFolderConfirmation {
            get {
                return ResourceManager.GetString("DeleteFolderConfirmation", resourceCulture);
            }
        }
        
        public static string DeletingWebsite {
            get {
                return ResourceManager.GetString("DeletingWebsite", resourceCulture);
            }
        }
        
        public static string Deny {
            get {
                return ResourceManager.GetString("Deny", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string DescriptionPrompt {
            get {
                return ResourceManager.GetString("DescriptionPrompt", resourceCulture);
            }
        }
        
        public static string DiagnosticsConsole {
            get {
                return ResourceManager.GetString("DiagnosticsConsole", resourceCulture);
            }
        }
        
        public static string DirDeleteErrMsg {
            get {
                return ResourceManager.GetString("DirDeleteErrMsg", resourceCulture);
            }
        }
        
        public static string DirectoriesAddDirectoryLink {
            get {
                return ResourceManager.GetString("DirectoriesAddDirectoryLink", resourceCulture);
            }
        }
        
        public static string DirectoriesDeleteDirectoryQuestion {
            get {
                return ResourceManager.GetString("DirectoriesDeleteDirectoryQuestion", resourceCulture);
            }
        }
        
        public static string DirectoriesDeleteDirectoryQuestion1 {
            get {
                return ResourceManager.GetString("DirectoriesDeleteDirectoryQuestion1", resourceCulture);
            }
        }
        
        public static string DirectoriesLabel1 {
            get {
                return ResourceManager.GetString("DirectoriesLabel1", resourceCulture);
            }
        }
        
        public static string DirectoriesLabel11 {
            get {
                return ResourceManager.GetString("DirectoriesLabel11", resourceCulture);
            }
        }
        
        public static string DirectoriesLabel2 {
            get {
                return ResourceManager.GetString("DirectoriesLabel2", resourceCulture);
            }
        }
        
        public static string DirectoriesLabel21 {
            get {
                return ResourceManager.GetString("DirectoriesLabel21", resourceCulture);
            }
        }
        
        public static string DirectoriesTitle {
            get {
                return ResourceManager.GetString("DirectoriesTitle", resourceCulture);
            }
        }
        
        public static string DirectoriesTitle1 {
            get {
                return ResourceManager.GetString("DirectoriesTitle1", resourceCulture);
            }
        }
        
        public static string Directory {
            get {
                return ResourceManager.GetString("Directory", resourceCulture);
            }
        }
        
        public static string Directory1 {
            get {
                return ResourceManager.GetString("Directory1", resourceCulture);
            }
        }
        
        public static string DirectoryPrompt {
            get {
                return ResourceManager.GetString("DirectoryPrompt", resourceCulture);
            }
        }
        
        public static string DirectoryPrompt1 {
            get {
                return ResourceManager.GetString("DirectoryPrompt1", resourceCulture);
            }
        }
        
        public static string DirInUseMsg {
            get {
                return ResourceManager.GetString("DirInUseMsg", resourceCulture);
            }
        }
        
        public static string DirInUseMsg1 {
            get {
                return ResourceManager.GetString("DirInUseMsg1", resourceCulture);
            }
        }
        
        public static string DisableDynamicTiling {
            get {
                return ResourceManager.GetString("DisableDynamicTiling", resourceCulture);
            }
        }
        
        public static string Domain {
            get {
                return ResourceManager.GetString("Domain", resourceCulture);
            }
        }
        
        public static string DomainRolePrompt {
            get {
                return ResourceManager.GetString("DomainRolePrompt", resourceCulture);
            }
        }
        
        public static string DomainUsersPrompt {
            get {
                return ResourceManager.GetString("DomainUsersPrompt", resourceCulture);
            }
        }
        
        public static string DontSaveChanges {
            get {
                return ResourceManager.GetString("DontSaveChanges", resourceCulture);
            }
        }
        
        public static string Dpi {
            get {
                return ResourceManager.GetString("Dpi", resourceCulture);
            }
        }
        
        public static string Dpi1 {
            get {
                return ResourceManager.GetString("Dpi1", resourceCulture);
            }
        }
        
        public static string DrawHeader {
            get {
                return ResourceManager.GetString("DrawHeader", resourceCulture);
            }
        }
        
        public static string DrawHeader1 {
            get {
                return ResourceManager.GetString("DrawHeader1", resourceCulture);
            }
        }
        
        public static string DrawMapServicePrompt {
            get {
                return ResourceManager.GetString("DrawMapServicePrompt", resourceCulture);
            }
        }
        
        public static string DrawMapServicePrompt1 {
            get {
                return ResourceManager.GetString("DrawMapServicePrompt1", resourceCulture);
            }
        }
        
        public static string DynamicTilingPrompt {
            get {
                return ResourceManager.GetString("DynamicTilingPrompt", resourceCulture);
            }
        }
        
        public static string E2MapDuplicateFileName {
            get {
                return ResourceManager.GetString("E2MapDuplicateFileName", resourceCulture);
            }
        }
        
        public static string E2MapInvalidNmf {
            get {
                return ResourceManager.GetString("E2MapInvalidNmf", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string Edit11 {
            get {
                return ResourceManager.GetString("Edit11", resourceCulture);
            }
        }
        
        public static string EditButtonText {
            get {
                return ResourceManager.GetString("EditButtonText", resourceCulture);
            }
        }
        
        public static string EditHostDetailsHeader {
            get {
                return ResourceManager.GetString("EditHostDetailsHeader", resourceCulture);
            }
        }
        
        public static string Editing {
            get {
                return ResourceManager.GetString("Editing", resourceCulture);
            }
        }
        
        public static string EditingServicesLabel {
            get {
                return ResourceManager.GetString("EditingServicesLabel", resourceCulture);
            }
        }
        
        public static string EditLayerProperties {
            get {
                return ResourceManager.GetString("EditLayerProperties", resourceCulture);
            }
        }
        
        public static string Editor {
            get {
                return ResourceManager.GetString("Editor", resourceCulture);
            }
        }
        
        public static string EditServerDirectory {
            get {
                return ResourceManager.GetString("EditServerDirectory", resourceCulture);
            }
        }
        
        public static string EditSiteLinksHeader {
            get {
                return ResourceManager.GetString("EditSiteLinksHeader", resourceCulture);
            }
        }
        
        public static string EditTextToolTip {
            get {
                return ResourceManager.GetString("EditTextToolTip", resourceCulture);
            }
        }
        
        public static string EditWebApplication {
            get {
                return ResourceManager.GetString("EditWebApplication", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string EmailPrompt {
            get {
                return ResourceManager.GetString("EmailPrompt", resourceCulture);
            }
        }
        
        public static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        public static string EnableApplicationSecurity {
            get {
                return ResourceManager.GetString("EnableApplicationSecurity", resourceCulture);
            }
        }
        
        public static string EnableDynamicTiling {
            get {
                return ResourceManager.GetString("EnableDynamicTiling", resourceCulture);
            }
        }
        
        public static string EnableMapElements {
            get {
                return ResourceManager.GetString("EnableMapElements", resourceCulture);
            }
        }
        
        public static string EnableWebAccess {
            get {
                return ResourceManager.GetString("EnableWebAccess", resourceCulture);
            }
        }
        
        public static string EnterCapacityLabel {
            get {
                return ResourceManager.GetString("EnterCapacityLabel", resourceCulture);
            }
        }
        
        public static string EnterValidImageFile {
            get {
                return ResourceManager.GetString("EnterValidImageFile", resourceCulture);
            }
        }
        
        public static string ErrConnectingToServer {
            get {
                return ResourceManager.GetString("ErrConnectingToServer", resourceCulture);
            }
        }
        
        public static string ErrNoResourcesAvailable {
            get {
                return ResourceManager.GetString("ErrNoResourcesAvailable", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorHeader {
            get {
                return ResourceManager.GetString("ErrorHeader", resourceCulture);
            }
        }
        
        public static string ErrorLabel1 {
            get {
                return ResourceManager.GetString("ErrorLabel1", resourceCulture);
            }
        }
        
        public static string ErrUploadFailed {
            get {
                return ResourceManager.GetString("ErrUploadFailed", resourceCulture);
            }
        }
        
        public static string Everyone {
            get {
                return ResourceManager.GetString("Everyone", resourceCulture);
            }
        }
        
        public static string ExecutionTypePrompt {
            get {
                return ResourceManager.GetString("ExecutionTypePrompt", resourceCulture);
            }
        }
        
        public static string ExistingFolder {
            get {
                return ResourceManager.GetString("ExistingFolder", resourceCulture);
            }
        }
        
        public static string ExplorerMapErrMsg1 {
            get {
                return ResourceManager.GetString("ExplorerMapErrMsg1", resourceCulture);
            }
        }
        
        public static string ExplorerMapLabel1 {
            get {
                return ResourceManager.GetString("ExplorerMapLabel1", resourceCulture);
            }
        }
        
        public static string ExplorerMapLink1 {
            get {
                return ResourceManager.GetString("ExplorerMapLink1", resourceCulture);
            }
        }
        
        public static string ExtensionGeocodeServer {
            get {
                return ResourceManager.GetString("ExtensionGeocodeServer", resourceCulture);
            }
        }
        
        public static string ExtensionGeoDataServer {
            get {
                return ResourceManager.GetString("ExtensionGeoDataServer", resourceCulture);
            }
        }
        
        public static string ExtensionGlobeServer {
            get {
                return ResourceManager.GetString("ExtensionGlobeServer", resourceCulture);
            }
        }
        
        public static string ExtensionGPServer {
            get {
                return ResourceManager.GetString("ExtensionGPServer", resourceCulture);
            }
        }
        
        public static string ExtensionImageServer {
            get {
                return ResourceManager.GetString("ExtensionImageServer", resourceCulture);
            }
        }
        
        public static string ExtensionKmlServer {
            get {
                return ResourceManager.GetString("ExtensionKmlServer", resourceCulture);
            }
        }
        
        public static string ExtensionMapServer {
            get {
                return ResourceManager.GetString("ExtensionMapServer", resourceCulture);
            }
        }
        
        public static string ExtensionMobileServer {
            get {
                return ResourceManager.GetString("ExtensionMobileServer", resourceCulture);
            }
        }
        
        public static string ExtensionNAServer {
            get {
                return ResourceManager.GetString("ExtensionNAServer", resourceCulture);
            }
        }
        
        public static string ExtensionWCSServer {
            get {
                return ResourceManager.GetString("ExtensionWCSServer", resourceCulture);
            }
        }
        
        public static string ExtensionWFSServer {
            get {
                return ResourceManager.GetString("ExtensionWFSServer", resourceCulture);
            }
        }
        
        public static string ExtensionWMSServer {
            get {
                return ResourceManager.GetString("ExtensionWMSServer", resourceCulture);
            }
        }
        
        public static string FailedToInit {
            get {
                return ResourceManager.GetString("FailedToInit", resourceCulture);
            }
        }
        
        public static string FalseString {
            get {
                return ResourceManager.GetString("FalseString", resourceCulture);
            }
        }
        
        public static string Feature {
            get {
                return ResourceManager.GetString("Feature", resourceCulture);
            }
        }
        
        public static string Feet {
            get {
                return ResourceManager.GetString("Feet", resourceCulture);
            }
        }
        
        public static string FileAlreadyExists {
            get {
                return ResourceManager.GetString("FileAlreadyExists", resourceCulture);
            }
        }
        
        public static string FileBrowser {
            get {
                return ResourceManager.GetString("FileBrowser", resourceCulture);
            }
        }
        
        public static string FindAddress {
            get {
                return ResourceManager.GetString("FindAddress", resourceCulture);
            }
        }
        
        public static string FindPrompt {
            get {
                return ResourceManager.GetString("FindPrompt", resourceCulture);
            }
        }
        
        public static string Finish {
            get {
                return ResourceManager.GetString("Finish", resourceCulture);
            }
        }
        
        public static string FlyToViewOnRefresh {
            get {
                return ResourceManager.GetString("FlyToViewOnRefresh", resourceCulture);
            }
        }
        
        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        public static string FolderAlreadyExists {
            get {
                return ResourceManager.GetString("FolderAlreadyExists", resourceCulture);
            }
        }
        
        public static string FolderName {
            get {
                return ResourceManager.GetString("FolderName", resourceCulture);
            }
        }
        
        public static string FolderNameRequired {
            get {
                return ResourceManager.GetString("FolderNameRequired", resourceCulture);
            }
        }
        
        public static string FolderProperties {
            get {
                return ResourceManager.GetString("FolderProperties", resourceCulture);
            }
        }
        
        public static string Folders {
            get {
                return ResourceManager.GetString("Folders", resourceCulture);
            }
        }
        
        public static string FolderType {
            get {
                return ResourceManager.GetString("FolderType", resourceCulture);
            }
        }
        
        public static string FontPrompt {
            get {
                return ResourceManager.GetString("FontPrompt", resourceCulture);
            }
        }
        
        public static string Forbidden {
            get {
                return ResourceManager.GetString("Forbidden", resourceCulture);
            }
        }
        
        public static string Forward {
            get {
                return ResourceManager.GetString("Forward", resourceCulture);
            }
        }
        
        public static string FullExtent {
            get {
                return ResourceManager.GetString("FullExtent", resourceCulture);
            }
        }
        
        public static string FusedCache {
            get {
                return ResourceManager.GetString("FusedCache", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GeneralPrompt {
            get {
                return ResourceManager.GetString("GeneralPrompt", resourceCulture);
            }
        }
        
        public static string GenericErrorMessage {
            get {
                return ResourceManager.GetString("GenericErrorMessage", resourceCulture);
            }
        }
        
        public static string GeocodeServer {
            get {
                return ResourceManager.GetString("GeocodeServer", resourceCulture);
            }
        }
        
        public static string GeocodeServerText {
            get {
                return ResourceManager.GetString("GeocodeServerText", resourceCulture);
            }
        }
        
        public static string GeocodeService {
            get {
                return ResourceManager.GetString("GeocodeService", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinCandidateSaveFailed {
            get {
                return ResourceManager.GetString("GeocodeServiceMinCandidateSaveFailed", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinCandidateScoreInvalidInput {
            get {
                return ResourceManager.GetString("GeocodeServiceMinCandidateScoreInvalidInput", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinCandidateScoreLabelText {
            get {
                return ResourceManager.GetString("GeocodeServiceMinCandidateScoreLabelText", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinCandidateScoreOutOfRange {
            get {
                return ResourceManager.GetString("GeocodeServiceMinCandidateScoreOutOfRange", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinCandidateScoreRange {
            get {
                return ResourceManager.GetString("GeocodeServiceMinCandidateScoreRange", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinMatchScoreInvalidInput {
            get {
                return ResourceManager.GetString("GeocodeServiceMinMatchScoreInvalidInput", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinMatchScoreLabelText {
            get {
                return ResourceManager.GetString("GeocodeServiceMinMatchScoreLabelText", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinMatchScoreOutOfRange {
            get {
                return ResourceManager.GetString("GeocodeServiceMinMatchScoreOutOfRange", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinMatchScoreRange {
            get {
                return ResourceManager.GetString("GeocodeServiceMinMatchScoreRange", resourceCulture);
            }
        }
        
        public static string GeocodeServiceMinMatchScoreSaveFailed {
            get {
                return ResourceManager.GetString("GeocodeServiceMinMatchScoreSaveFailed", resourceCulture);
            }
        }
        
        public static string GeocodeServiceSettingsResetFailed {
            get {
                return ResourceManager.GetString("GeocodeServiceSettingsResetFailed", resourceCulture);
            }
        }
        
        public static string GeocodeServiceShowAllCandidateLabelText {
            get {
                return ResourceManager.GetString("GeocodeServiceShowAllCandidateLabelText", resourceCulture);
            }
        }
        
        public static string GeocodeServiceShowAllCandidatesInvalidInput {
            get {
                return ResourceManager.GetString("GeocodeServiceShowAllCandidatesInvalidInput", resourceCulture);
            }
        }
        
        public static string GeocodeServiceShowAllCandidatesOutOfRange {
            get {
                return ResourceManager.GetString("GeocodeServiceShowAllCandidatesOutOfRange", resourceCulture);
            }
        }
        
        public static string GeocodeServiceShowAllCandidatesSaveFailed {
            get {
                return ResourceManager.GetString("GeocodeServiceShowAllCandidatesSaveFailed", resourceCulture);
            }
        }
        
        public static string Geocoding {
            get {
                return ResourceManager.GetString("Geocoding", resourceCulture);
            }
        }
        
        public static string Geodata {
            get {
                return ResourceManager.GetString("Geodata", resourceCulture);
            }
        }
        
        public static string GeodatabasePrompt {
            get {
                return ResourceManager.GetString("GeodatabasePrompt", resourceCulture);
            }
        }
        
        public static string GeoDataServer {
            get {
                return ResourceManager.GetString("GeoDataServer", resourceCulture);
            }
        }
        
        public static string GeoDataServerCapabilityCaption {
            get {
                return ResourceManager.GetString("GeoDataServerCapabilityCaption", resourceCulture);
            }
        }
        
        public static string GeoDataServerText {
            get {
                return ResourceManager.GetString("GeoDataServerText", resourceCulture);
            }
        }
        
        public static string Geometry {
            get {
                return ResourceManager.GetString("Geometry", resourceCulture);
            }
        }
        
        public static string GeometryServiceExists {
            get {
                return ResourceManager.GetString("GeometryServiceExists", resourceCulture);
            }
        }
        
        public static string Geoprocessing {
            get {
                return ResourceManager.GetString("Geoprocessing", resourceCulture);
            }
        }
        
        public static string GeoprocessingService {
            get {
                return ResourceManager.GetString("GeoprocessingService", resourceCulture);
            }
        }
        
        public static string GIF {
            get {
                return ResourceManager.GetString("GIF", resourceCulture);
            }
        }
        
        public static string GISServer {
            get {
                return ResourceManager.GetString("GISServer", resourceCulture);
            }
        }
        
        public static string GISServerPrompt {
            get {
                return ResourceManager.GetString("GISServerPrompt", resourceCulture);
            }
        }
        
        public static string Globe {
            get {
                return ResourceManager.GetString("Globe", resourceCulture);
            }
        }
        
        public static string GlobeDocumentPrompt {
            get {
                return ResourceManager.GetString("GlobeDocumentPrompt", resourceCulture);
            }
        }
        
        public static string GlobeServer {
            get {
                return ResourceManager.GetString("GlobeServer", resourceCulture);
            }
        }
        
        public static string GlobeServerText {
            get {
                return ResourceManager.GetString("GlobeServerText", resourceCulture);
            }
        }
        
        public static string GPServer {
            get {
                return ResourceManager.GetString("GPServer", resourceCulture);
            }
        }
        
        public static string GPServerCapabilityCaption {
            get {
                return ResourceManager.GetString("GPServerCapabilityCaption", resourceCulture);
            }
        }
        
        public static string GPServerText {
            get {
                return ResourceManager.GetString("GPServerText", resourceCulture);
            }
        }
        
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        public static string Groups {
            get {
                return ResourceManager.GetString("Groups", resourceCulture);
            }
        }
        
        public static string Header {
            get {
                return ResourceManager.GetString("Header", resourceCulture);
            }
        }
        
        public static string HeadingPrompt {
            get {
                return ResourceManager.GetString("HeadingPrompt", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string Help_Applications_ArcGISExplorerMaps {
            get {
                return ResourceManager.GetString("Help_Applications_ArcGISExplorerMaps", resourceCulture);
            }
        }
        
        public static string Help_Applications_ManageKMLNetworkLinks {
            get {
                return ResourceManager.GetString("Help_Applications_ManageKMLNetworkLinks", resourceCulture);
            }
        }
        
        public static string Help_Applications_Tutorial_Create_App {
            get {
                return ResourceManager.GetString("Help_Applications_Tutorial_Create_App", resourceCulture);
            }
        }
        
        public static string Help_Applications_ViewOGCServices {
            get {
                return ResourceManager.GetString("Help_Applications_ViewOGCServices", resourceCulture);
            }
        }
        
        public static string Help_Applications_WebApplications {
            get {
                return ResourceManager.GetString("Help_Applications_WebApplications", resourceCulture);
            }
        }
        
        public static string Help_GISServer_add_soc {
            get {
                return ResourceManager.GetString("Help_GISServer_add_soc", resourceCulture);
            }
        }
        
        public static string Help_GISServer_create_svr_dir {
            get {
                return ResourceManager.GetString("Help_GISServer_create_svr_dir", resourceCulture);
            }
        }
        
        public static string Help_GISServer_ViewLogFiles {
            get {
                return ResourceManager.GetString("Help_GISServer_ViewLogFiles", resourceCulture);
            }
        }
        
        public static string Help_local_cache_directories {
            get {
                return ResourceManager.GetString("Help_local_cache_directories", resourceCulture);
            }
        }
        
        public static string Help_Manager_DistributedInstall {
            get {
                return ResourceManager.GetString("Help_Manager_DistributedInstall", resourceCulture);
            }
        }
        
        public static string Help_Manager_SingleMachineInstall {
            get {
                return ResourceManager.GetString("Help_Manager_SingleMachineInstall", resourceCulture);
            }
        }
        
        public static string Help_Manager_WorkingWithGIS {
            get {
                return ResourceManager.GetString("Help_Manager_WorkingWithGIS", resourceCulture);
            }
        }
        
        public static string Help_Security_GISServer_SecureInternet {
            get {
                return ResourceManager.GetString("Help_Security_GISServer_SecureInternet", resourceCulture);
            }
        }
        
        public static string Help_Security_GISServer_SecureLocal {
            get {
                return ResourceManager.GetString("Help_Security_GISServer_SecureLocal", resourceCulture);
            }
        }
        
        public static string Help_Security_GISServerAccounts {
            get {
                return ResourceManager.GetString("Help_Security_GISServerAccounts", resourceCulture);
            }
        }
        
        public static string Help_Security_ImplementSecurity {
            get {
                return ResourceManager.GetString("Help_Security_ImplementSecurity", resourceCulture);
            }
        }
        
        public static string Help_Services_add_new_svc {
            get {
                return ResourceManager.GetString("Help_Services_add_new_svc", resourceCulture);
            }
        }
        
        public static string Help_Services_map_caching {
            get {
                return ResourceManager.GetString("Help_Services_map_caching", resourceCulture);
            }
        }
        
        public static string Help_Services_organize_services {
            get {
                return ResourceManager.GetString("Help_Services_organize_services", resourceCulture);
            }
        }
        
        public static string Help_Services_publish_resource {
            get {
                return ResourceManager.GetString("Help_Services_publish_resource", resourceCulture);
            }
        }
        
        public static string Help_Services_what_can_you_publish {
            get {
                return ResourceManager.GetString("Help_Services_what_can_you_publish", resourceCulture);
            }
        }
        
        public static string Help1 {
            get {
                return ResourceManager.GetString("Help1", resourceCulture);
            }
        }
        
        public static string Help2 {
            get {
                return ResourceManager.GetString("Help2", resourceCulture);
            }
        }
        
        public static string HelpContents {
            get {
                return ResourceManager.GetString("HelpContents", resourceCulture);
            }
        }
        
        public static string HelpTopics {
            get {
                return ResourceManager.GetString("HelpTopics", resourceCulture);
            }
        }
        
        public static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        public static string HideAdvancedOptions {
            get {
                return ResourceManager.GetString("HideAdvancedOptions", resourceCulture);
            }
        }
        
        public static string HideDetails {
            get {
                return ResourceManager.GetString("HideDetails", resourceCulture);
            }
        }
        
        public static string HideErrorDetails {
            get {
                return ResourceManager.GetString("HideErrorDetails", resourceCulture);
            }
        }
        
        public static string HideFolders {
            get {
                return ResourceManager.GetString("HideFolders", resourceCulture);
            }
        }
        
        public static string HideFolders1 {
            get {
                return ResourceManager.GetString("HideFolders1", resourceCulture);
            }
        }
        
        public static string HighIsolationText {
            get {
                return ResourceManager.GetString("HighIsolationText", resourceCulture);
            }
        }
        
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        public static string HostColumn {
            get {
                return ResourceManager.GetString("HostColumn", resourceCulture);
            }
        }
        
        public static string HostLocal {
            get {
                return ResourceManager.GetString("HostLocal", resourceCulture);
            }
        }
        
        public static string HostMachinePrompt {
            get {
                return ResourceManager.GetString("HostMachinePrompt", resourceCulture);
            }
        }
        
        public static string HostMachinesAddHostMachineLink {
            get {
                return ResourceManager.GetString("HostMachinesAddHostMachineLink", resourceCulture);
            }
        }
        
        public static string HostMachinesCapacityInstruction {
            get {
                return ResourceManager.GetString("HostMachinesCapacityInstruction", resourceCulture);
            }
        }
        
        public static string HostMachinesCapacityInstruction1 {
            get {
                return ResourceManager.GetString("HostMachinesCapacityInstruction1", resourceCulture);
            }
        }
        
        public static string HostMachinesDeleteQuestion {
            get {
                return ResourceManager.GetString("HostMachinesDeleteQuestion", resourceCulture);
            }
        }
        
        public static string HostMachinesLabel1 {
            get {
                return ResourceManager.GetString("HostMachinesLabel1", resourceCulture);
            }
        }
        
        public static string HostMachinesLabel2 {
            get {
                return ResourceManager.GetString("HostMachinesLabel2", resourceCulture);
            }
        }
        
        public static string HostMachinesTitle {
            get {
                return ResourceManager.GetString("HostMachinesTitle", resourceCulture);
            }
        }
        
        public static string HostName {
            get {
                return ResourceManager.GetString("HostName", resourceCulture);
            }
        }
        
        public static string HostNameWarning {
            get {
                return ResourceManager.GetString("HostNameWarning", resourceCulture);
            }
        }
        
        public static string HostPrompt {
            get {
                return ResourceManager.GetString("HostPrompt", resourceCulture);
            }
        }
        
        public static string HostRemote {
            get {
                return ResourceManager.GetString("HostRemote", resourceCulture);
            }
        }
        
        public static string HostRequired {
            get {
                return ResourceManager.GetString("HostRequired", resourceCulture);
            }
        }
        
        public static string HostsPrompt {
            get {
                return ResourceManager.GetString("HostsPrompt", resourceCulture);
            }
        }
        
        public static string HostUrlPrompt {
            get {
                return ResourceManager.GetString("HostUrlPrompt", resourceCulture);
            }
        }
        
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        public static string HrsPrompt {
            get {
                return ResourceManager.GetString("HrsPrompt", resourceCulture);
            }
        }
        
        public static string IdleTimeoutPrompt {
            get {
                return ResourceManager.GetString("IdleTimeoutPrompt", resourceCulture);
            }
        }
        
        public static string ImageDataSourcePrompt {
            get {
                return ResourceManager.GetString("ImageDataSourcePrompt", resourceCulture);
            }
        }
        
        public static string ImageFormat {
            get {
                return ResourceManager.GetString("ImageFormat", resourceCulture);
            }
        }
        
        public static string ImageMapResource {
            get {
                return ResourceManager.GetString("ImageMapResource", resourceCulture);
            }
        }
    }
}
