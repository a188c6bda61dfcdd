namespace Resources {
    
    
    public partial class ManagerResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Incremental.
        /// </summary>
        public static string SearchServiceParameters_IndexingStatus_Incremental {
            get {
                return ResourceManager.GetString("SearchServiceParameters_IndexingStatus_Incremental", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        public static string SearchServiceParameters_IndexingStatus_NA {
            get {
                return ResourceManager.GetString("SearchServiceParameters_IndexingStatus_NA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Running.
        /// </summary>
        public static string SearchServiceParameters_IndexingStatus_Running {
            get {
                return ResourceManager.GetString("SearchServiceParameters_IndexingStatus_Running", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service index location.
        /// </summary>
        public static string SearchServiceParameters_IndexLocation {
            get {
                return ResourceManager.GetString("SearchServiceParameters_IndexLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index newly registered GIS services.
        /// </summary>
        public static string SearchServiceParameters_IndexNewItems {
            get {
                return ResourceManager.GetString("SearchServiceParameters_IndexNewItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The index should be rebuilt value is incorrect.  The value must be an integer greater than 0..
        /// </summary>
        public static string SearchServiceParameters_InvalidFullIndexDaysValue {
            get {
                return ResourceManager.GetString("SearchServiceParameters_InvalidFullIndexDaysValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index location is not valid.
        /// </summary>
        public static string SearchServiceParameters_InvalidIndexLocationErrorMsg {
            get {
                return ResourceManager.GetString("SearchServiceParameters_InvalidIndexLocationErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of minutes to wait between indexing operations value is incorrect.  The value must be an integer greater than 0..
        /// </summary>
        public static string SearchServiceParameters_InvalidRepeatIndexMinutesValue {
            get {
                return ResourceManager.GetString("SearchServiceParameters_InvalidRepeatIndexMinutesValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start updating at value is incorrect.  The value must be a valid time..
        /// </summary>
        public static string SearchServiceParameters_InvalidRepeatStartTime {
            get {
                return ResourceManager.GetString("SearchServiceParameters_InvalidRepeatStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items indexed.
        /// </summary>
        public static string SearchServiceParameters_ItemsIndexed {
            get {
                return ResourceManager.GetString("SearchServiceParameters_ItemsIndexed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minutes.
        /// </summary>
        public static string SearchServiceParameters_Minutes {
            get {
                return ResourceManager.GetString("SearchServiceParameters_Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next update.
        /// </summary>
        public static string SearchServiceParameters_NextIndexing {
            get {
                return ResourceManager.GetString("SearchServiceParameters_NextIndexing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next update type.
        /// </summary>
        public static string SearchServiceParameters_NextIndexingType {
            get {
                return ResourceManager.GetString("SearchServiceParameters_NextIndexingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Register more folders and connections.
        /// </summary>
        public static string SearchServiceParameters_RegisterFoldesAndConnections {
            get {
                return ResourceManager.GetString("SearchServiceParameters_RegisterFoldesAndConnections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Re-index.
        /// </summary>
        public static string SearchServiceParameters_ReIndex {
            get {
                return ResourceManager.GetString("SearchServiceParameters_ReIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Re-index at.
        /// </summary>
        public static string SearchServiceParameters_ReIndexStartTime {
            get {
                return ResourceManager.GetString("SearchServiceParameters_ReIndexStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one data source is required.  Please register another folder or database connection and try again..
        /// </summary>
        public static string SearchServiceParameters_RemoveLastDataSourceMsg {
            get {
                return ResourceManager.GetString("SearchServiceParameters_RemoveLastDataSourceMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Searching GIS services is currently not enabled..
        /// </summary>
        public static string SearchServiceParameters_SettingsDisabledMsg {
            get {
                return ResourceManager.GetString("SearchServiceParameters_SettingsDisabledMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Seconds.
        /// </summary>
        public static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (secs).
        /// </summary>
        public static string SecsPrompt {
            get {
                return ResourceManager.GetString("SecsPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Settings - ArcGIS Server Manager.
        /// </summary>
        public static string Security {
            get {
                return ResourceManager.GetString("Security", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow anonymous users to access the site.
        /// </summary>
        public static string SecurityAddAnon {
            get {
                return ResourceManager.GetString("SecurityAddAnon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a New Role.
        /// </summary>
        public static string SecurityAddRoleHeader {
            get {
                return ResourceManager.GetString("SecurityAddRoleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a New User.
        /// </summary>
        public static string SecurityAddUserHeader {
            get {
                return ResourceManager.GetString("SecurityAddUserHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Answer for Password Reset.
        /// </summary>
        public static string SecurityAnswerPrompt {
            get {
                return ResourceManager.GetString("SecurityAnswerPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication Settings.
        /// </summary>
        public static string SecurityAuthenticationSettingsHeader {
            get {
                return ResourceManager.GetString("SecurityAuthenticationSettingsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An authentication token will be used to identify your identity in applications.
        /// </summary>
        public static string SecurityAuthToken {
            get {
                return ResourceManager.GetString("SecurityAuthToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Authentication will be used to identify your identity in applications.
        /// </summary>
        public static string SecurityAuthWin {
            get {
                return ResourceManager.GetString("SecurityAuthWin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect To:.
        /// </summary>
        public static string SecurityConnect {
            get {
                return ResourceManager.GetString("SecurityConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database.
        /// </summary>
        public static string SecurityDatabase {
            get {
                return ResourceManager.GetString("SecurityDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users must log into the application before they can access any services. To disable security, contact the ArcGIS Administrator..
        /// </summary>
        public static string SecurityDisabledMessage {
            get {
                return ResourceManager.GetString("SecurityDisabledMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update {0}.
        /// </summary>
        public static string SecurityEditUserHeader {
            get {
                return ResourceManager.GetString("SecurityEditUserHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable application security.
        /// </summary>
        public static string SecurityEnable {
            get {
                return ResourceManager.GetString("SecurityEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This form allows you to configure ArcGIS Server Manager to use the ArcGIS Server security architecture..
        /// </summary>
        public static string SecurityEnableMsg1 {
            get {
                return ResourceManager.GetString("SecurityEnableMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Server security needs to be enabled to provide a means for publishers and administrators to authenticate themselves..
        /// </summary>
        public static string SecurityEnableMsg2 {
            get {
                return ResourceManager.GetString("SecurityEnableMsg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember, once security is enabled, users will not be able to disable security without using arcgisserver.exe.
        /// </summary>
        public static string SecurityEnableMsg3 {
            get {
                return ResourceManager.GetString("SecurityEnableMsg3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow user to reset password.
        /// </summary>
        public static string SecurityEnablePasswordRecovery {
            get {
                return ResourceManager.GetString("SecurityEnablePasswordRecovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Application Security.
        /// </summary>
        public static string SecurityEnableTitle {
            get {
                return ResourceManager.GetString("SecurityEnableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application Requires Authentication.
        /// </summary>
        public static string SecurityForGISServicesLabel {
            get {
                return ResourceManager.GetString("SecurityForGISServicesLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If this application should require the user to log in to use all services, specify yes. Otherwise specify no. You can configure each service to be either public or secured in this application..
        /// </summary>
        public static string SecurityForGISServicesMsg {
            get {
                return ResourceManager.GetString("SecurityForGISServicesMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security for GIS Services.
        /// </summary>
        public static string SecurityForGISServicesPrompt {
            get {
                return ResourceManager.GetString("SecurityForGISServicesPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permissions.
        /// </summary>
        public static string SecurityPermissionsHeader {
            get {
                return ResourceManager.GetString("SecurityPermissionsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Question for Password Reset.
        /// </summary>
        public static string SecurityQuestionPrompt {
            get {
                return ResourceManager.GetString("SecurityQuestionPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roles.
        /// </summary>
        public static string SecurityRolesHeader {
            get {
                return ResourceManager.GetString("SecurityRolesHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GIS Server.
        /// </summary>
        public static string SecurityServer {
            get {
                return ResourceManager.GetString("SecurityServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GIS Server.
        /// </summary>
        public static string SecurityServerText {
            get {
                return ResourceManager.GetString("SecurityServerText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Settings.
        /// </summary>
        public static string SecuritySettingsHeader {
            get {
                return ResourceManager.GetString("SecuritySettingsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role Store Settings.
        /// </summary>
        public static string SecuritySettingsRoleStoreHeading {
            get {
                return ResourceManager.GetString("SecuritySettingsRoleStoreHeading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Store Settings.
        /// </summary>
        public static string SecuritySettingsUserStoreHeader {
            get {
                return ResourceManager.GetString("SecuritySettingsUserStoreHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Account.
        /// </summary>
        public static string SecuritySMTPAccount {
            get {
                return ResourceManager.GetString("SecuritySMTPAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email From.
        /// </summary>
        public static string SecuritySMTPFrom {
            get {
                return ResourceManager.GetString("SecuritySMTPFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Password.
        /// </summary>
        public static string SecuritySMTPPassword {
            get {
                return ResourceManager.GetString("SecuritySMTPPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Port.
        /// </summary>
        public static string SecuritySMTPPort {
            get {
                return ResourceManager.GetString("SecuritySMTPPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Server.
        /// </summary>
        public static string SecuritySMTPServer {
            get {
                return ResourceManager.GetString("SecuritySMTPServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Settings.
        /// </summary>
        public static string SecuritySMTPSettingsHeader {
            get {
                return ResourceManager.GetString("SecuritySMTPSettingsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This account will be used by ReGIS to send email.
        /// </summary>
        public static string SecuritySMTPText {
            get {
                return ResourceManager.GetString("SecuritySMTPText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP User.
        /// </summary>
        public static string SecuritySMTPUser {
            get {
                return ResourceManager.GetString("SecuritySMTPUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please specify a value for the field SMTP Server.
        /// </summary>
        public static string SecuritySpecifySMTPServer {
            get {
                return ResourceManager.GetString("SecuritySpecifySMTPServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify a value for the Server field.
        /// </summary>
        public static string SecuritySpecifySQLServer {
            get {
                return ResourceManager.GetString("SecuritySpecifySQLServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Database.
        /// </summary>
        public static string SecuritySqlDatabase {
            get {
                return ResourceManager.GetString("SecuritySqlDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the running SQL instance on the selected database server.  The default instance is the database server name..
        /// </summary>
        public static string SecuritySqlDatabaseDesc {
            get {
                return ResourceManager.GetString("SecuritySqlDatabaseDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Store settings are used to authenticate users and get application security policy settings.  Role Store Database is for role membership..
        /// </summary>
        public static string SecuritySQLStoreDesc {
            get {
                return ResourceManager.GetString("SecuritySQLStoreDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Database Store.
        /// </summary>
        public static string SecuritySQLStoreLabel {
            get {
                return ResourceManager.GetString("SecuritySQLStoreLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sql User.
        /// </summary>
        public static string SecuritySqlUser {
            get {
                return ResourceManager.GetString("SecuritySqlUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string SecurityStoreDescription {
            get {
                return ResourceManager.GetString("SecurityStoreDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise Store Settings.
        /// </summary>
        public static string SecurityStoreHeader {
            get {
                return ResourceManager.GetString("SecurityStoreHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Database.
        /// </summary>
        public static string SecurityStoreSQLLabel {
            get {
                return ResourceManager.GetString("SecurityStoreSQLLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Roles Database.
        /// </summary>
        public static string SecurityStoreSQLRolesLabel {
            get {
                return ResourceManager.GetString("SecurityStoreSQLRolesLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Users Database.
        /// </summary>
        public static string SecurityStoreSQLUsersLabel {
            get {
                return ResourceManager.GetString("SecurityStoreSQLUsersLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Store Settings.
        /// </summary>
        public static string SecurityStoreWindowsHeader {
            get {
                return ResourceManager.GetString("SecurityStoreWindowsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Store.
        /// </summary>
        public static string SecurityStoreWindowsLabel {
            get {
                return ResourceManager.GetString("SecurityStoreWindowsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tip.
        /// </summary>
        public static string SecurityTipLabel {
            get {
                return ResourceManager.GetString("SecurityTipLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Settings.
        /// </summary>
        public static string SecurityTokenHeader {
            get {
                return ResourceManager.GetString("SecurityTokenHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are not authorized to access this page.  Access denied..
        /// </summary>
        public static string SecurityUnAuthorized {
            get {
                return ResourceManager.GetString("SecurityUnAuthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update role {0}.
        /// </summary>
        public static string SecurityUpdateRoleHeader {
            get {
                return ResourceManager.GetString("SecurityUpdateRoleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use existing configuration store.
        /// </summary>
        public static string SecurityUseExisting {
            get {
                return ResourceManager.GetString("SecurityUseExisting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the application has been deployed before, use the configuration store from a previous deployment..
        /// </summary>
        public static string SecurityUseExistingInfo {
            get {
                return ResourceManager.GetString("SecurityUseExistingInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a new configuration store.
        /// </summary>
        public static string SecurityUseNew {
            get {
                return ResourceManager.GetString("SecurityUseNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If this application should create and store new security configuration settings, create a new configuration store..
        /// </summary>
        public static string SecurityUseNewInfo {
            get {
                return ResourceManager.GetString("SecurityUseNewInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users.
        /// </summary>
        public static string SecurityUsersHeader {
            get {
                return ResourceManager.GetString("SecurityUsersHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try to connect using trusted connection.
        /// </summary>
        public static string SecurityUseTrusted {
            get {
                return ResourceManager.GetString("SecurityUseTrusted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users and roles are stored in a backend directory store .
        /// </summary>
        public static string SecurityWindowsAuthDesc {
            get {
                return ResourceManager.GetString("SecurityWindowsAuthDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Authentication.
        /// </summary>
        public static string SecurityWindowsAuthTitle {
            get {
                return ResourceManager.GetString("SecurityWindowsAuthTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When you use Windows authentication, you also need to decide whether you want to allow any of your application users to belong to Windows groups instead of needing to add individual users..
        /// </summary>
        public static string SecurityWindowsGroupsDesc {
            get {
                return ResourceManager.GetString("SecurityWindowsGroupsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify yes if application roles will be mapped to NT groups..
        /// </summary>
        public static string SecurityWindowsGroupsInfo {
            get {
                return ResourceManager.GetString("SecurityWindowsGroupsInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Windows groups for roles.
        /// </summary>
        public static string SecurityWindowsGroupsLabel {
            get {
                return ResourceManager.GetString("SecurityWindowsGroupsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using Windows Groups for Roles.
        /// </summary>
        public static string SecurityWindowsGroupsTitle {
            get {
                return ResourceManager.GetString("SecurityWindowsGroupsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user account that the application will use to read NT groups..
        /// </summary>
        public static string SecurityWindowsStoreDesc {
            get {
                return ResourceManager.GetString("SecurityWindowsStoreDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Store.
        /// </summary>
        public static string SecurityWindowsStoreLabel {
            get {
                return ResourceManager.GetString("SecurityWindowsStoreLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Service(s).
        /// </summary>
        public static string SelectedServices {
            get {
                return ResourceManager.GetString("SelectedServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Service Layers to Expose.
        /// </summary>
        public static string SelectLayers {
            get {
                return ResourceManager.GetString("SelectLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Layers to Expose.
        /// </summary>
        public static string SelectLayersPrompt {
            get {
                return ResourceManager.GetString("SelectLayersPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the map services to publish, set up resource properties, and configure the service.
        /// </summary>
        public static string SelectMapServicesDescription {
            get {
                return ResourceManager.GetString("SelectMapServicesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Capabilities.
        /// </summary>
        public static string SelectTasks {
            get {
                return ResourceManager.GetString("SelectTasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the capabilities you wish to enable for this service. These correspond to the various Toolboxes for this service. .
        /// </summary>
        public static string SelectTasksLabel1 {
            get {
                return ResourceManager.GetString("SelectTasksLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;html&gt;Check &lt;b&gt;Mapping&lt;/b&gt; to create a Map Service for visualizing and querying the data layers..
        /// </summary>
        public static string SelectTasksLabel3 {
            get {
                return ResourceManager.GetString("SelectTasksLabel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;html&gt;Check &lt;b&gt;Network Analysis&lt;/b&gt; if the service contains network (transportation) analysis layers. This includes Routes, Service Areas and Closest Facility..
        /// </summary>
        public static string SelectTasksLabel4 {
            get {
                return ResourceManager.GetString("SelectTasksLabel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Seperate resource cache directory.
        /// </summary>
        public static string SeperateResource {
            get {
                return ResourceManager.GetString("SeperateResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Cache Directory.
        /// </summary>
        public static string ServerCacheDirectory {
            get {
                return ResourceManager.GetString("ServerCacheDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to add this directory.  Either this directory already exists on the list of directories to be registered or this directory is a sub-folder within a directory on the list. .
        /// </summary>
        public static string ServerDirectoryAddFailed {
            get {
                return ResourceManager.GetString("ServerDirectoryAddFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server directory example ... .
        /// </summary>
        public static string ServerDirectoryExample1 {
            get {
                return ResourceManager.GetString("ServerDirectoryExample1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration store is located in this directory on the server ... .
        /// </summary>
        public static string ServerDirectoryExample2 {
            get {
                return ResourceManager.GetString("ServerDirectoryExample2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to What is the configuration store on the server local disk?.
        /// </summary>
        public static string ServerDirectoryLabel1 {
            get {
                return ResourceManager.GetString("ServerDirectoryLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Server Log Files.
        /// </summary>
        public static string ServerLinkLogFiles {
            get {
                return ResourceManager.GetString("ServerLinkLogFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to locate either ArcGIS Server log file or the alternate log file path..
        /// </summary>
        public static string ServerLogPathNotFound {
            get {
                return ResourceManager.GetString("ServerLogPathNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to locate the machine name. View this machine&apos;s server or computer name in Control Panel.
        /// </summary>
        public static string ServerRequired {
            get {
                return ResourceManager.GetString("ServerRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Server Resource Center.
        /// </summary>
        public static string ServerResourceCenter {
            get {
                return ResourceManager.GetString("ServerResourceCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error processing request. ArcGIS Server information service not available..
        /// </summary>
        public static string ServerSideException {
            get {
                return ResourceManager.GetString("ServerSideException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Status.
        /// </summary>
        public static string ServerStatusUCTitle {
            get {
                return ResourceManager.GetString("ServerStatusUCTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This page does not currently have information to work with.  You have not chosen which service you would like to examine..
        /// </summary>
        public static string ServerStatusView {
            get {
                return ResourceManager.GetString("ServerStatusView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Server Version.
        /// </summary>
        public static string ServerVersion {
            get {
                return ResourceManager.GetString("ServerVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a New Service.
        /// </summary>
        public static string ServiceAddNewService {
            get {
                return ResourceManager.GetString("ServiceAddNewService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image cache directory.
        /// </summary>
        public static string ServiceCacheLabel1 {
            get {
                return ResourceManager.GetString("ServiceCacheLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I don&apos;t want to create a Network Analysis service from this service (It doesn&apos;t contain any Network Analysis layer)..
        /// </summary>
        public static string ServiceCapabilitiesLabel1 {
            get {
                return ResourceManager.GetString("ServiceCapabilitiesLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I like to create a Network Analysis service from all network analysis layers and their associated supporting layers as defined in the service&apos;s MXD.
        /// </summary>
        public static string ServiceCapabilitiesLabel2 {
            get {
                return ResourceManager.GetString("ServiceCapabilitiesLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I want to create a Network Analysis service from individual layers.
        /// </summary>
        public static string ServiceCapabilitiesLabel3 {
            get {
                return ResourceManager.GetString("ServiceCapabilitiesLabel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service command failed.  See below for further information (if applicable).
        /// </summary>
        public static string ServiceCommandFailed {
            get {
                return ResourceManager.GetString("ServiceCommandFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service Details.
        /// </summary>
        public static string ServiceDetails {
            get {
                return ResourceManager.GetString("ServiceDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This error may be caused by the following:.
        /// </summary>
        public static string ServiceErrorMsg1 {
            get {
                return ResourceManager.GetString("ServiceErrorMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The account that publishes the service &lt;{0}&gt; might not have the proper permissions to create the service.
        /// </summary>
        public static string ServiceErrorMsg2 {
            get {
                return ResourceManager.GetString("ServiceErrorMsg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One of the resources for the service &lt;{0}&gt; is already being used by another service.  Please check the resources in each tab and click the next button to validate that they are valid.
        /// </summary>
        public static string ServiceErrorMsg3 {
            get {
                return ResourceManager.GetString("ServiceErrorMsg3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the data resources (MXDs, Toolboxes, Geoprocessing models and scripts) this service should use. This information cannot be changed once the service is published. .
        /// </summary>
        public static string ServiceGeneralLabel1 {
            get {
                return ResourceManager.GetString("ServiceGeneralLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Options.
        /// </summary>
        public static string ServiceKmlabelOutputOptions {
            get {
                return ResourceManager.GetString("ServiceKmlabelOutputOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL for map requests from Google Earth.
        /// </summary>
        public static string ServiceKmlLabel1 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify other Google Earth specific parameters in the Advanced Settings .
        /// </summary>
        public static string ServiceKmlLabel10 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to tab..
        /// </summary>
        public static string ServiceKmlLabel1011 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel1011", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ensure &quot;Display Map Legend in Google Earth&quot; and &quot;Show Layer Selection in Google Earth&quot; is checked in the &quot;Basic Settings&quot; .
        /// </summary>
        public static string ServiceKmlLabel11 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Getting a map in Google Earth.
        /// </summary>
        public static string ServiceKmlLabel2 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You may specify a URL of a proxy page on your server, if the application needs to communicate with a remote machine.  For more details on exposing the service in Google Earth, view Help (?).
        /// </summary>
        public static string ServiceKmlLabel3 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accessing this Map Service using the Google Earth application.
        /// </summary>
        public static string ServiceKmlLabel4 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a file (.kml) that will display this map service in Google Earth. .
        /// </summary>
        public static string ServiceKmlLabel5 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save this file on your local machine. .
        /// </summary>
        public static string ServiceKmlLabel6 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Launch the Google Earth application ..
        /// </summary>
        public static string ServiceKmlLabel7 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the kml file ..
        /// </summary>
        public static string ServiceKmlLabel8 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Map Service should now be displayed. .
        /// </summary>
        public static string ServiceKmlLabel9 {
            get {
                return ResourceManager.GetString("ServiceKmlLabel9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Size.
        /// </summary>
        public static string ServiceKmlLabelImageSize {
            get {
                return ResourceManager.GetString("ServiceKmlLabelImageSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale Options.
        /// </summary>
        public static string ServiceKmlLabelScaleOptions {
            get {
                return ResourceManager.GetString("ServiceKmlLabelScaleOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Symbology Options.
        /// </summary>
        public static string ServiceKmlSymbologyOptions {
            get {
                return ResourceManager.GetString("ServiceKmlSymbologyOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Link to directories.
        /// </summary>
        public static string ServiceLinkDirectories {
            get {
                return ResourceManager.GetString("ServiceLinkDirectories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Link to SOC machines.
        /// </summary>
        public static string ServiceLinkSOCs {
            get {
                return ResourceManager.GetString("ServiceLinkSOCs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no cached tiles at the selected location.
        /// </summary>
        public static string ServiceNotBeenCached {
            get {
                return ResourceManager.GetString("ServiceNotBeenCached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service must be started to view the map or to preview cached tiles.
        /// </summary>
        public static string ServiceNotStarted {
            get {
                return ResourceManager.GetString("ServiceNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The MXD resource cannot be saved in it&apos;s current location.  Please select another directory..
        /// </summary>
        public static string ServiceParametersErrMsg1 {
            get {
                return ResourceManager.GetString("ServiceParametersErrMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The toolbox resource cannot be saved in it&apos;s current location.  Please select another directory..
        /// </summary>
        public static string ServiceParametersErrMsg2 {
            get {
                return ResourceManager.GetString("ServiceParametersErrMsg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supporting files such as graphic images and symbols must be remote (not on the server), or linked to a directory of similar path and name that is accessible by the server..
        /// </summary>
        public static string ServiceParametersErrMsg3 {
            get {
                return ResourceManager.GetString("ServiceParametersErrMsg3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The geoprocessing script resource cannot be saved in it&apos;s current location.  Please select another directory..
        /// </summary>
        public static string ServiceParametersErrMsg4 {
            get {
                return ResourceManager.GetString("ServiceParametersErrMsg4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supporting directories such as graphic images and symbols (.bmp, .jpg, .gif, .png) must be remote from the server, or stored in a file and .jpg and .gif format..
        /// </summary>
        public static string ServiceParametersLabel1 {
            get {
                return ResourceManager.GetString("ServiceParametersLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the service instances rely on directories that are hosted on an external machine.  .
        /// </summary>
        public static string ServiceParametersLabel2 {
            get {
                return ResourceManager.GetString("ServiceParametersLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the service instances rely on directories that are hosted on a machine external to the SOC.  .
        /// </summary>
        public static string ServiceParametersLabel3 {
            get {
                return ResourceManager.GetString("ServiceParametersLabel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the service instances rely on database connections that are hosted on an external (remote) machine.   .
        /// </summary>
        public static string ServiceParametersLabel4 {
            get {
                return ResourceManager.GetString("ServiceParametersLabel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prevent the manual creation of instances of this service outside of the ArcGIS Server Manager.
        /// </summary>
        public static string ServiceParametersOption1 {
            get {
                return ResourceManager.GetString("ServiceParametersOption1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable antialiasing mode.
        /// </summary>
        public static string ServiceParametersOption2 {
            get {
                return ResourceManager.GetString("ServiceParametersOption2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Antialiasing Mode.
        /// </summary>
        public static string ServiceParametersOption3 {
            get {
                return ResourceManager.GetString("ServiceParametersOption3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How should the service create instances of geodatabases for Spatial Data Objects (SDOs)?.
        /// </summary>
        public static string ServicePoolingLabel1 {
            get {
                return ResourceManager.GetString("ServicePoolingLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a unique instance of an SDO for each client connection.
        /// </summary>
        public static string ServicePoolingOption1 {
            get {
                return ResourceManager.GetString("ServicePoolingOption1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create one instance of an SDO to be shared among all connections from each process.
        /// </summary>
        public static string ServicePoolingOption2 {
            get {
                return ResourceManager.GetString("ServicePoolingOption2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Running Processes.
        /// </summary>
        public static string ServiceProcessesLabel1 {
            get {
                return ResourceManager.GetString("ServiceProcessesLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The minimum number of server processes to run services we let it be dynamic. Then you don&apos;t need worry about this, you don&apos;t have to worry about setting this.  (the max and min can always set it to be dynamic).
        /// </summary>
        public static string ServiceProcessesLabel2 {
            get {
                return ResourceManager.GetString("ServiceProcessesLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum number of server processes to run services This should be set based on load and number peak loads.
        /// </summary>
        public static string ServiceProcessesLabel25 {
            get {
                return ResourceManager.GetString("ServiceProcessesLabel25", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The factor to determine when another IOM process is spawned. If average processes are seeing a median of 30 seconds, setting a factor of 1.2 will spawn another IOM when 2 processes are seeing a median of 24 seconds.
        /// </summary>
        public static string ServiceProcessesLabel26 {
            get {
                return ResourceManager.GetString("ServiceProcessesLabel26", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refer to the &apos;?&apos; help icon for more information on these dynamic service properties.
        /// </summary>
        public static string ServiceProcessesLabel3 {
            get {
                return ResourceManager.GetString("ServiceProcessesLabel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to p + 1.
        /// </summary>
        public static string ServiceProcessesLabel4 {
            get {
                return ResourceManager.GetString("ServiceProcessesLabel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum and maximum number of processes must be the same.
        /// </summary>
        public static string ServiceProcessesLabel5 {
            get {
                return ResourceManager.GetString("ServiceProcessesLabel5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable instances of this service too create their own output directories to store temporary files that will be served to an end user or client application..
        /// </summary>
        public static string ServiceProcessesLabelChkBox {
            get {
                return ResourceManager.GetString("ServiceProcessesLabelChkBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Publish GIS Resource.
        /// </summary>
        public static string ServicePublishGISResource {
            get {
                return ResourceManager.GetString("ServicePublishGISResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must select at least one (1) resource. Please select at least one MXD or one geoprocessing model or script to publish..
        /// </summary>
        public static string ServiceResourceErrMsg1 {
            get {
                return ResourceManager.GetString("ServiceResourceErrMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot mix and match MXDs and toolboxes in the same service. Please deselect either the MXD or toolbox..
        /// </summary>
        public static string ServiceResourceErrMsg2 {
            get {
                return ResourceManager.GetString("ServiceResourceErrMsg2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot mix and match toolboxes and geoprocessing models or scripts in the same service. Please remove either the toolbox or the geoprocessing model through the .
        /// </summary>
        public static string ServiceResourceErrMsg3 {
            get {
                return ResourceManager.GetString("ServiceResourceErrMsg3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mircrosoft SQL Server.
        /// </summary>
        public static string ServiceResourceLabel1 {
            get {
                return ResourceManager.GetString("ServiceResourceLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supporting Files (Graphic Images and Symbols).
        /// </summary>
        public static string ServiceResourceLabel2 {
            get {
                return ResourceManager.GetString("ServiceResourceLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please specify another time and try again..
        /// </summary>
        public static string ServiceRestartFailed {
            get {
                return ResourceManager.GetString("ServiceRestartFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services.
        /// </summary>
        public static string Services {
            get {
                return ResourceManager.GetString("Services", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string ServicesBrowserHeaderName {
            get {
                return ResourceManager.GetString("ServicesBrowserHeaderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string ServicesBrowserHeaderType {
            get {
                return ResourceManager.GetString("ServicesBrowserHeaderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check All.
        /// </summary>
        public static string ServicesCheckAllToolTip {
            get {
                return ResourceManager.GetString("ServicesCheckAllToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Service is in use by GP task executions. This command will remove all map documents on the service and overwrite existing map documents.
        /// </summary>
        public static string ServicesDeleteServicesConfirmation {
            get {
                return ResourceManager.GetString("ServicesDeleteServicesConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Disabled.
        /// </summary>
        public static string ServiceSecurityDisabled {
            get {
                return ResourceManager.GetString("ServiceSecurityDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Security Enabled.
        /// </summary>
        public static string ServiceSecurityEnabled {
            get {
                return ResourceManager.GetString("ServiceSecurityEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your user account is not authorized to access the services..
        /// </summary>
        public static string ServicesErrorMsg1 {
            get {
                return ResourceManager.GetString("ServicesErrorMsg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string ServiceSettings {
            get {
                return ResourceManager.GetString("ServiceSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services in {0}.
        /// </summary>
        public static string ServicesInLabel {
            get {
                return ResourceManager.GetString("ServicesInLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The services and folders listed below are running on the selected ArcGIS Server.  To publish a new service, click Add a New Service.  To view a specific service&apos;s details, click the service&apos;s name.
        /// </summary>
        public static string ServicesLabel1 {
            get {
                return ResourceManager.GetString("ServicesLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can also specify a folder name for this service in which case the service name will be expanded to include the folder, i.e. Folder_Name/Service_Name.
        /// </summary>
        public static string ServicesLabel2 {
            get {
                return ResourceManager.GetString("ServicesLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services in the {0} folder.
        /// </summary>
        public static string ServicesLabelServicesInFolder {
            get {
                return ResourceManager.GetString("ServicesLabelServicesInFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The services and folders listed below are running on the selected ArcGIS Server.  To publish a new service, click Add a New Service.  To view a specific service&apos;s details, click the service&apos;s name..
        /// </summary>
        public static string ServicesLabelServicesInRoot {
            get {
                return ResourceManager.GetString("ServicesLabelServicesInRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service is deleted.
        /// </summary>
        public static string ServiceStatusDeleted {
            get {
                return ResourceManager.GetString("ServiceStatusDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service is paused.
        /// </summary>
        public static string ServiceStatusPaused {
            get {
                return ResourceManager.GetString("ServiceStatusPaused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service is done starting.
        /// </summary>
        public static string ServiceStatusStarted {
            get {
                return ResourceManager.GetString("ServiceStatusStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service is starting.
        /// </summary>
        public static string ServiceStatusStarting {
            get {
                return ResourceManager.GetString("ServiceStatusStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service is done stopping.
        /// </summary>
        public static string ServiceStatusStopped {
            get {
                return ResourceManager.GetString("ServiceStatusStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service is stopping.
        /// </summary>
        public static string ServiceStatusStopping {
            get {
                return ResourceManager.GetString("ServiceStatusStopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have selected to manage the following service(s).  Configure additional properties of the service as needed.
        /// </summary>
        public static string ServiceSummaryLabel1 {
            get {
                return ResourceManager.GetString("ServiceSummaryLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can specify one or more services to manage.  To manage the service properties, highlight a Service, and click Manage Service.
        /// </summary>
        public static string ServiceSummaryLabel2 {
            get {
                return ResourceManager.GetString("ServiceSummaryLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify the metadata information that describes the service. .
        /// </summary>
        public static string ServiceWCSLabel1 {
            get {
                return ResourceManager.GetString("ServiceWCSLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify other advanced WCS properties for the service  .
        /// </summary>
        public static string ServiceWCSLabel2 {
            get {
                return ResourceManager.GetString("ServiceWCSLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make this map service available for WCS clients .
        /// </summary>
        public static string ServiceWCSLabel4 {
            get {
                return ResourceManager.GetString("ServiceWCSLabel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify the metadata information that describes the service. .
        /// </summary>
        public static string ServiceWFSLabel1 {
            get {
                return ResourceManager.GetString("ServiceWFSLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify other advanced WFS properties for the service  .
        /// </summary>
        public static string ServiceWFSLabel2 {
            get {
                return ResourceManager.GetString("ServiceWFSLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make this map service available for WFS clients .
        /// </summary>
        public static string ServiceWFSLabel4 {
            get {
                return ResourceManager.GetString("ServiceWFSLabel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a New Service Wizard.
        /// </summary>
        public static string ServiceWizardTitleAddNewService {
            get {
                return ResourceManager.GetString("ServiceWizardTitleAddNewService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Publish GIS Resource Wizard.
        /// </summary>
        public static string ServiceWizardTitlePublishGISResource {
            get {
                return ResourceManager.GetString("ServiceWizardTitlePublishGISResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Capabilities.
        /// </summary>
        public static string ServiceWizardTitleSelectCapabilities {
            get {
                return ResourceManager.GetString("ServiceWizardTitleSelectCapabilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Resources.
        /// </summary>
        public static string ServiceWizardTitleSelectResource {
            get {
                return ResourceManager.GetString("ServiceWizardTitleSelectResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify the metadata information that describes the service .
        /// </summary>
        public static string ServiceWMSLabel1 {
            get {
                return ResourceManager.GetString("ServiceWMSLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify other advanced WMS properties for the service  .
        /// </summary>
        public static string ServiceWMSLabel2 {
            get {
                return ResourceManager.GetString("ServiceWMSLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify the advanced image formats and the quality settings for this service .
        /// </summary>
        public static string ServiceWMSLabel3 {
            get {
                return ResourceManager.GetString("ServiceWMSLabel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make this map service available for WMS clients .
        /// </summary>
        public static string ServiceWMSLabel4 {
            get {
                return ResourceManager.GetString("ServiceWMSLabel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure this service index when it runs..
        /// </summary>
        public static string ServiceWMSOption1 {
            get {
                return ResourceManager.GetString("ServiceWMSOption1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure the GoogleMaps capability and update tiling scheme if applicable..
        /// </summary>
        public static string ServiceWMSOption2 {
            get {
                return ResourceManager.GetString("ServiceWMSOption2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Display Characteristics.
        /// </summary>
        public static string SetDisplayCharacteristics {
            get {
                return ResourceManager.GetString("SetDisplayCharacteristics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Full Extent.
        /// </summary>
        public static string SetFullExtent {
            get {
                return ResourceManager.GetString("SetFullExtent", resourceCulture);
            }
        }
    }
}
