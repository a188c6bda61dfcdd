#pragma warning disable 1591

namespace Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ManagerResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Set Custom Message.
        /// </summary>
        public static string SetGeocodeServiceCustomSettings {
            get {
                // Every access does a fresh lookup with resourceCulture. When that is null,
                // ResourceManager uses the calling thread's CurrentUICulture, so in ASP.NET the
                // result follows the culture of the request being served. Keeping the returned
                // text in a static field would fix one request's language for all later requests.
                return Resources.ManagerResources.ResourceManager.GetString("SetGeocodeServiceCustomSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Initial Extent.
        /// </summary>
        public static string SetInitialExtent {
            get {
                // If the culture has no translation for a key, ResourceManager falls back through
                // parent cultures to the neutral resources, so the neutral text is shown. Null
                // comes back only when no resource set in that chain holds the key.
                return Resources.ManagerResources.ResourceManager.GetString("SetInitialExtent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Map Extent.
        /// </summary>
        public static string SetMapExtent {
            get {
                // The key string is what gets looked up, not the property name. Renaming the
                // property is harmless. Changing the string needs the same change in every
                // resource file, or the getter returns null.
                return Resources.ManagerResources.ResourceManager.GetString("SetMapExtent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string Settings {
            get {
                // Keys match case-sensitively unless ResourceManager.IgnoreCase is set, so
                // "Settings" and "settings" are different entries.
                return Resources.ManagerResources.ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string SettingsButton {
            get {
                // The neutral text is the same as Settings, but the key is separate. Each can be
                // translated for its own place, and editing one leaves the other unchanged.
                return Resources.ManagerResources.ResourceManager.GetString("SettingsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings...
        /// </summary>
        public static string SettingsButton1 {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SettingsButton1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings &gt;.
        /// </summary>
        public static string SettingsLabel1 {
            get {
                // The summary shows &gt; only because XML comments must escape it. The returned
                // value holds a literal ">" character, which can be written as HTML text content
                // without escaping.
                return Resources.ManagerResources.ResourceManager.GetString("SettingsLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manager Settings.
        /// </summary>
        public static string SettingsManagerSettings {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SettingsManagerSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Title.
        /// </summary>
        public static string SetTitle {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SetTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow map services that use the geoprocessing service to access ArcGIS for Server 10.1 or later.
        /// </summary>
        public static string ShortLivedTokensLabel {
            get {
                // Goes with TokenExpirationLabel on the token settings page. The expiration value
                // there applies to the short-lived tokens this option refers to.
                return Resources.ManagerResources.ResourceManager.GetString("ShortLivedTokensLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show advanced options.
        /// </summary>
        public static string ShowAdvancedOptions {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowAdvancedOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Details.
        /// </summary>
        public static string ShowDetails {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show error details.
        /// </summary>
        public static string ShowErrorDetails {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowErrorDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Folder Name.
        /// </summary>
        public static string ShowFolders {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Help.
        /// </summary>
        public static string ShowHelp {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Help File or Text.
        /// </summary>
        public static string ShowHelpOptionText {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowHelpOptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show messages in the status bar of the viewer.
        /// </summary>
        public static string ShowMessagesPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowMessagesPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show on load.
        /// </summary>
        public static string ShowOnLoadCheckBox {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowOnLoadCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show:.
        /// </summary>
        public static string ShowPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ShowPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Significant digits:.
        /// </summary>
        public static string SignificantDigitsPrompt {
            get {
                // Prompt values carry their own trailing colon, as in "Significant digits:".
                // Labels should show them as returned rather than adding another colon.
                return Resources.ManagerResources.ResourceManager.GetString("SignificantDigitsPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description:.
        /// </summary>
        public static string SiteDescriptionPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SiteDescriptionPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some settings for this web site have been changed by another program. Changes made in this session may overwrite those settings..
        /// </summary>
        public static string SiteEditedExternally {
            get {
                // Warns that saving may overwrite changes made by another program. It is
                // meaningful only if shown before the save happens.
                return Resources.ManagerResources.ResourceManager.GetString("SiteEditedExternally", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site name.
        /// </summary>
        public static string SiteNameColumn {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SiteNameColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site name cannot contain any of the following characters: backslash, comma, forward slash, greater than, less than, question mark, or whitespace.
        /// </summary>
        public static string SiteNameInvalidChars {
            get {
                // The message lists backslash, comma, forward slash, greater than, less than,
                // question mark and whitespace. Any check that shows this message should reject
                // exactly that set, so the text stays accurate in every culture.
                return Resources.ManagerResources.ResourceManager.GetString("SiteNameInvalidChars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site name is required.
        /// </summary>
        public static string SiteNameRequired {
            get {
                // Used when the site name is empty. Together with SiteNameInvalidChars, an empty
                // name and a name with disallowed characters each get their own message.
                return Resources.ManagerResources.ResourceManager.GetString("SiteNameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optionally specify an SLD file that defines how Print Client data in the File Geodatabase or Shapefile should be symbolized:.
        /// </summary>
        public static string SLDFilePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SLDFilePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From local disk.
        /// </summary>
        public static string SLDFromDisk {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SLDFromDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL.
        /// </summary>
        public static string SLDFromURL {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SLDFromURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Server SOAP endpoint.
        /// </summary>
        public static string SoapCaption {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SoapCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Web Services.
        /// </summary>
        public static string SoapOrBinCaption {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SoapOrBinCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The SOC service does not have access to a user specific cache directory..
        /// </summary>
        public static string SOCHasNoAccess {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SOCHasNoAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ArcGIS Server in the Virtual Directory is an incompatible version. Use the Virtual Directory of an ArcGIS Server with the same version or higher as this web site..
        /// </summary>
        public static string SOMVersionMismatch {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SOMVersionMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry.
        /// </summary>
        public static string Sorry {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Sorry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source:.
        /// </summary>
        public static string SourcePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SourcePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spatial reference:.
        /// </summary>
        public static string SpatialReference {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SpatialReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to SQL Server: {0}.
        /// </summary>
        public static string SqlConnectError {
            get {
                // Takes one argument, the connection error, as in string.Format(text, ex.Message).
                // If the lookup returns null, string.Format throws ArgumentNullException before
                // any text is shown.
                return Resources.ManagerResources.ResourceManager.GetString("SqlConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Server.
        /// </summary>
        public static string SQLServer {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SQLServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microsoft SQL Server ArcGIS Database:.
        /// </summary>
        public static string SQLServerLabel {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SQLServerLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        public static string Start {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Started.
        /// </summary>
        public static string StartedPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StartedPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting site at:.
        /// </summary>
        public static string StartingAtPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StartingAtPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start web site automatically after server restart.
        /// </summary>
        public static string StartServiceAutomatically {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StartServiceAutomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start web site automatically after server restart:.
        /// </summary>
        public static string StartServiceNo {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StartServiceNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start the web site automatically after server restart.
        /// </summary>
        public static string StartServiceYes {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StartServiceYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Startup.
        /// </summary>
        public static string Startup {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Startup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic.
        /// </summary>
        public static string StartupTypeAutomatic {
            get {
                // One of the two startup type values shown after StartupTypePrompt. The other is
                // StartupTypeManual.
                return Resources.ManagerResources.ResourceManager.GetString("StartupTypeAutomatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual.
        /// </summary>
        public static string StartupTypeManual {
            get {
                // The other value next to StartupTypeAutomatic under StartupTypePrompt.
                return Resources.ManagerResources.ResourceManager.GetString("StartupTypeManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Startup type:.
        /// </summary>
        public static string StartupTypePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StartupTypePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error status of web site could not be obtained. Click Continue to ignore this error..
        /// </summary>
        public static string StateManagerExceptionControl {
            get {
                // The text tells the user to click Continue. The button beside it must read
                // Continue in the same culture, or the instruction names a control that is not
                // there.
                return Resources.ManagerResources.ResourceManager.GetString("StateManagerExceptionControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User preferences and task configurations can not be saved from the web page displayed in static mode. Requests are served from cache.
        /// </summary>
        public static string StaticModeDescription {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StaticModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string Status {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status of site is:.
        /// </summary>
        public static string StatusPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StatusPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop.
        /// </summary>
        public static string Stop {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum tile bundle size:.
        /// </summary>
        public static string StorageBundleSizePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StorageBundleSizePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compact.
        /// </summary>
        public static string StorageFormatCompact {
            get {
                // One of the two tile storage formats listed under StorageFormatPrompt. The other
                // is StorageFormatExploded.
                return Resources.ManagerResources.ResourceManager.GetString("StorageFormatCompact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exploded.
        /// </summary>
        public static string StorageFormatExploded {
            get {
                // The other tile storage format next to StorageFormatCompact.
                return Resources.ManagerResources.ResourceManager.GetString("StorageFormatExploded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tile storage format:.
        /// </summary>
        public static string StorageFormatPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StorageFormatPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Type:.
        /// </summary>
        public static string StoragePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StoragePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparency Help.
        /// </summary>
        public static string String1 {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style Layer Descriptor.
        /// </summary>
        public static string StyleLayerDescriptor {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("StyleLayerDescriptor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suggestions.
        /// </summary>
        public static string Suggest {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Suggest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary.
        /// </summary>
        public static string Summary {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Summary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary &gt;.
        /// </summary>
        public static string SummaryLabel1 {
            get {
                // As with SettingsLabel1, the value ends in a literal ">" character, not the
                // escaped form shown in the summary.
                return Resources.ManagerResources.ResourceManager.GetString("SummaryLabel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gallery.
        /// </summary>
        public static string SummaryLabel2 {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SummaryLabel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interface.
        /// </summary>
        public static string SummaryLabel3 {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SummaryLabel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Availability:.
        /// </summary>
        public static string SupportedServices {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SupportedServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create unpublished cached services based on System Services:.
        /// </summary>
        public static string SupportingServices {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("SupportingServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronous.
        /// </summary>
        public static string Synchronous {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Synchronous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table of Contents.
        /// </summary>
        public static string TableOfContents {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TableOfContents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table of Contents Settings.
        /// </summary>
        public static string TableOfContentsDescription {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TableOfContentsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toc.
        /// </summary>
        public static string TableOfContentsTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TableOfContentsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target:.
        /// </summary>
        public static string TargetPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TargetPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task Configuration.
        /// </summary>
        public static string TaskConfiguration {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TaskConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task configuration file:.
        /// </summary>
        public static string TaskConfigurationPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TaskConfigurationPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} control does not exist..
        /// </summary>
        public static string TaskResultsControlDoesNotExsist {
            get {
                // {0} takes the name of the missing control. Formatting without that argument
                // throws FormatException.
                return Resources.ManagerResources.ResourceManager.GetString("TaskResultsControlDoesNotExsist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task Results Settings  .
        /// </summary>
        public static string TaskResultsSettings {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TaskResultsSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a factor by which to modify the zoom to level when no area or line is present in the geometry or the bounding box is empty.
        ///Enter a positive integer. Values between 1 and 100 will decrease the map scale. Values between 100 and 1000 will increase the map scale..
        /// </summary>
        public static string TaskResultsZoomToPointFactorDescription {
            get {
                // The value spans two lines. In HTML output the line break shows as a space unless
                // it is converted. The 1 to 1000 span it describes should match the bounds passed
                // to TaskResultsZoomToPointFactorOutOfRange.
                return Resources.ManagerResources.ResourceManager.GetString("TaskResultsZoomToPointFactorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified zoom to point factor is not valid. Please enter a number.
        /// </summary>
        public static string TaskResultsZoomToPointFactorInvalidInput {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TaskResultsZoomToPointFactorInvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have not entered a valid zoom to point factor.Value should be a positive integer in the range[{0}-{1}].
        /// </summary>
        public static string TaskResultsZoomToPointFactorOutOfRange {
            get {
                // Formatted with the lower and upper bound of the accepted factor.
                // string.Format(text, 1, 1000) gives "...in the range[1-1000]". The two arguments
                // should come from the same values the validator checks, so the message and the
                // check agree.
                return Resources.ManagerResources.ResourceManager.GetString("TaskResultsZoomToPointFactorOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not save the Zoom to point factor. Error is {0} .
        /// </summary>
        public static string TaskResultsZoomToPointFactorSaveFailed {
            get {
                // {0} takes the error text from the failed save. Any literal braces added in a
                // translation must be doubled, or formatting throws.
                return Resources.ManagerResources.ResourceManager.GetString("TaskResultsZoomToPointFactorSaveFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom to point factor:.
        /// </summary>
        public static string TaskResultsZoomToPointFactorSelectionPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TaskResultsZoomToPointFactorSelectionPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template file:.
        /// </summary>
        public static string TemplatePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TemplatePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test.
        /// </summary>
        public static string Test {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to {0}: {1}.
        /// </summary>
        public static string TestConnectError {
            get {
                // Takes two arguments, the target and then the error text, as in
                // string.Format(text, target, ex.Message). A translation may swap {0} and {1}. One
                // that adds {2} makes string.Format throw, and only in that culture.
                return Resources.ManagerResources.ResourceManager.GetString("TestConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully connected to {0}. Version of ArcGIS Server is {1}..
        /// </summary>
        public static string TestConnectSuccess {
            get {
                // {0} takes the connected target and {1} the reported server version. A
                // translation that leaves out an index simply omits that value. One that uses an
                // index beyond {1} throws FormatException.
                return Resources.ManagerResources.ResourceManager.GetString("TestConnectSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Connection Status.
        /// </summary>
        public static string TestConnectTitle {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TestConnectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test e-mail.
        /// </summary>
        public static string TestEmail {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TestEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test SQL Server Connection.
        /// </summary>
        public static string TestSQLConnection {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TestSQLConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text anti-aliasing:.
        /// </summary>
        public static string TextAntiAliasingPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TextAntiAliasingPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text color:.
        /// </summary>
        public static string TextColorPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TextColorPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Theme:.
        /// </summary>
        public static string ThemePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ThemePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tile cache directory:.
        /// </summary>
        public static string TileCacheDirectoryPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TileCacheDirectoryPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tile format:.
        /// </summary>
        public static string TileFormatPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TileFormatPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Height in pixels:.
        /// </summary>
        public static string TileHeightPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TileHeightPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tiles on the fly.
        /// </summary>
        public static string TilesOnTheFly {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TilesOnTheFly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width in pixels.
        /// </summary>
        public static string TileWidthPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TileWidthPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Online / Bing Maps / Google Maps.
        /// </summary>
        public static string TilingScheme_AGOL_VE_GM {
            get {
                // The value lists several named map services. Translations usually keep these
                // names unchanged.
                return Resources.ManagerResources.ResourceManager.GetString("TilingScheme_AGOL_VE_GM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        public static string TilingScheme_Custom {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TilingScheme_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existing Service.
        /// </summary>
        public static string TilingScheme_ExistingService {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TilingScheme_ExistingService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From File.
        /// </summary>
        public static string TilingScheme_File {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TilingScheme_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Cache (Dynamic rendering only).
        /// </summary>
        public static string TilingSchemeNone {
            get {
                // The tiling scheme option for having no cache, listed with the TilingScheme_
                // entries.
                return Resources.ManagerResources.ResourceManager.GetString("TilingSchemeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tilt:.
        /// </summary>
        public static string TiltPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TiltPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time-based Refresh.
        /// </summary>
        public static string TimeBasedRefresh {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TimeBasedRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeouts.
        /// </summary>
        public static string Timeouts {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Timeouts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title text:.
        /// </summary>
        public static string TitleText {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TitleText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title text:.
        /// </summary>
        public static string TitleTextPrompt {
            get {
                // Same neutral text as TitleText, but separate keys let the two differ per
                // culture.
                return Resources.ManagerResources.ResourceManager.GetString("TitleTextPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table of Contents.
        /// </summary>
        public static string TocCheckBox {
            get {
                // Same neutral text as TableOfContents, kept separate for use as a checkbox label.
                return Resources.ManagerResources.ResourceManager.GetString("TocCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table of Contents Settings allow developers to configure the default interactivity of the table of contents..
        /// </summary>
        public static string TocSettingsDescription {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TocSettingsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information:.
        /// </summary>
        public static string TocSwatches {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TocSwatches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make layer names interactive.
        /// </summary>
        public static string TocToggleLayersCheckBox {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TocToggleLayersCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiration minutes for short-lived tokens:.
        /// </summary>
        public static string TokenExpirationLabel {
            get {
                // The entered value is in minutes, so 60 means one hour. Code that converts it
                // must treat it as minutes.
                return Resources.ManagerResources.ResourceManager.GetString("TokenExpirationLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Token Service URL:.
        /// </summary>
        public static string TokenServiceLabel {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TokenServiceLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Token Settings.
        /// </summary>
        public static string TokenSettingsHeader {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TokenSettingsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The service site is configured to use tokens. This configuration is associated with the ArcGIS {0} shared key and ArcGIS Token Service URL: {1}. Ensure that the ArcGIS {2} service is running, and that the key matches the value you specified in ArcGIS Server Manager..
        /// </summary>
        public static string TokenSettingsMessage {
            get {
                // The text has three format items, {0} to {2}, and {0} and {2} take the same kind
                // of value. A caller must still pass three arguments, for example
                // string.Format(text, name, url, name). Passing only two throws FormatException
                // when {2} is reached.
                return Resources.ManagerResources.ResourceManager.GetString("TokenSettingsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Token Settings Error.
        /// </summary>
        public static string TokenSettingsTitle {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TokenSettingsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArcGIS Server shared key:.
        /// </summary>
        public static string TokenSharedKey {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TokenSharedKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolbar.
        /// </summary>
        public static string Toolbar {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Toolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public static string ToolbarBackText {
            get {
                // A short button label paired with ToolbarBackTooltip, which holds the full
                // wording.
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarBackText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back to Previous Extent.
        /// </summary>
        public static string ToolbarBackTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarBackTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolbar.
        /// </summary>
        public static string ToolbarCheckBox {
            get {
                // Same neutral text as Toolbar, kept separate for use as a checkbox label.
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarCheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolbar Settings allow developers to configure the default state of the toolbar..
        /// </summary>
        public static string ToolbarDescription {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fwd.
        /// </summary>
        public static string ToolbarForwardText {
            get {
                // A short button label paired with ToolbarForwardTooltip, which holds the full
                // wording.
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarForwardText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward to Next Extent.
        /// </summary>
        public static string ToolbarForwardTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarForwardTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full Extent.
        /// </summary>
        public static string ToolbarFullExtentTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarFullExtentTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go To Location.
        /// </summary>
        public static string ToolbarGoToLocationText {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarGoToLocationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go To Location.
        /// </summary>
        public static string ToolbarGoToLocationTooltip {
            get {
                // Same neutral text as ToolbarGoToLocationText. The separate key lets the tooltip
                // and the button label differ.
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarGoToLocationTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identify Features.
        /// </summary>
        public static string ToolbarIdentifyTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarIdentifyTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/Hide Lens.
        /// </summary>
        public static string ToolbarMagnifierTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarMagnifierTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure.
        /// </summary>
        public static string ToolbarMeasureTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarMeasureTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/Hide Overview.
        /// </summary>
        public static string ToolbarOverviewMapTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarOverviewMapTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pan.
        /// </summary>
        public static string ToolbarPanTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarPanTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tooltip.
        /// </summary>
        public static string ToolbarTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom In.
        /// </summary>
        public static string ToolbarZoomInTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarZoomInTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom Out.
        /// </summary>
        public static string ToolbarZoomOutTooltip {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolbarZoomOutTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolbox:.
        /// </summary>
        public static string ToolboxPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ToolboxPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A consistent way to access efficiently CallbackState is required in ExecuteCore independent of whether the target event is IPartialPostBackEventHandler or ICallbackEventHandler. Either change all references to the current handler cast as an event handler interface of the same type as the raised event or derive from CallbackEventHandlerBase or PartialPostBackEventHandlerBase..
        /// </summary>
        public static string TraceErrorMixedCallbackAndPartialPostback {
            get {
                // The message names IPartialPostBackEventHandler, ICallbackEventHandler,
                // CallbackEventHandlerBase, PartialPostBackEventHandlerBase and ExecuteCore.
                // Translations must keep these identifiers exactly as written.
                return Resources.ManagerResources.ResourceManager.GetString("TraceErrorMixedCallbackAndPartialPostback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To adjust transparency, enter a value between 0 and 100. 0 is not transparent and 100 is completely transparent..
        /// </summary>
        public static string TransparencyHelpText {
            get {
                // The scale runs from 0, not transparent, to 100, completely transparent.
                // TransparencyPrompt states the same range, so if the accepted range changes, both
                // texts must change in every culture.
                return Resources.ManagerResources.ResourceManager.GetString("TransparencyHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparency (0 to 100):.
        /// </summary>
        public static string TransparencyPrompt {
            get {
                // "(0 to 100)" is part of the resource text. A different validation range needs
                // this value and TransparencyHelpText edited together.
                return Resources.ManagerResources.ResourceManager.GetString("TransparencyPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get Shared Web Pages.
        /// </summary>
        public static string TreeViewPlus {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TreeViewPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Highlighted.
        /// </summary>
        public static string TreeViewPlusClearAll {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TreeViewPlusClearAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to True.
        /// </summary>
        public static string TrueString {
            get {
                // This is display text only. bool.Parse accepts "True" and "False" whatever the
                // culture, so a translated value read back from a form will not parse. Compare
                // against this property or map it explicitly.
                return Resources.ManagerResources.ResourceManager.GetString("TrueString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string Type {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type:.
        /// </summary>
        public static string TypePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("TypePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to access configuration file for web site: {0}. Check the permissions on the virtual directory..
        /// </summary>
        public static string UnableToAccessConfigFiles {
            get {
                // {0} takes the web site. It uses the same argument shape as
                // UnableToAccessServicesConfigFile, so both can be formatted with the same value.
                return Resources.ManagerResources.ResourceManager.GetString("UnableToAccessConfigFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to access services configuration file for web site: {0}. Check the permissions on the virtual directory..
        /// </summary>
        public static string UnableToAccessServicesConfigFile {
            get {
                // {0} takes the web site, as in UnableToAccessConfigFiles.
                return Resources.ManagerResources.ResourceManager.GetString("UnableToAccessServicesConfigFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to change security settings: {0}.
        /// </summary>
        public static string UnableToChangeSecuritySettings {
            get {
                // {0} takes the error detail. A null lookup result makes string.Format throw
                // ArgumentNullException.
                return Resources.ManagerResources.ResourceManager.GetString("UnableToChangeSecuritySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to change settings: {0}.
        /// </summary>
        public static string UnableToChangeSettings {
            get {
                // {0} takes the error detail, in the same way as UnableToChangeSecuritySettings.
                return Resources.ManagerResources.ResourceManager.GetString("UnableToChangeSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect. Check that the service is .
        /// </summary>
        public static string UnableToConnect {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnableToConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mobile applications will be created..
        /// </summary>
        public static string UnableToCreateMobileProjects {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnableToCreateMobileProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web applications will be created..
        /// </summary>
        public static string UnableToCreateWebApplications {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnableToCreateWebApplications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to {0}. Are you running WSSE?.
        /// </summary>
        public static string UnableToMigrate {
            get {
                // {0} takes the target the connection was attempted to.
                return Resources.ManagerResources.ResourceManager.GetString("UnableToMigrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Virtual Directory connection, check the permission on the virtual directory..
        /// </summary>
        public static string UnableToRetrieveDataSourceDetails {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnableToRetrieveDataSourceDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use either kilometers or meters.
        /// </summary>
        public static string UnitGroupKilometerMeter {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnitGroupKilometerMeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use either miles or feet.
        /// </summary>
        public static string UnitGroupMilesFeet {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnitGroupMilesFeet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Units:.
        /// </summary>
        public static string UnitsPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnitsPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlimited.
        /// </summary>
        public static string Unlimited {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Unlimited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlimited.
        /// </summary>
        public static string UnlimitedMaxLogFiles {
            get {
                // Same neutral text as Unlimited, kept as its own key for the log file limit.
                return Resources.ManagerResources.ResourceManager.GetString("UnlimitedMaxLogFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The page could not be displayed due to an unmanaged code privilege error..
        /// </summary>
        public static string UnManagedCodePrivilege {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnManagedCodePrivilege", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The web site has not been migrated to ArcGIS Server 9.3 or later. Update web site must be performed to migrate. The process may take some time..
        /// </summary>
        public static string UnMigratedStatus1 {
            get {
                // The text refers to an "Update web site" action. The matching command label, such
                // as Update, must use the same wording in each culture.
                return Resources.ManagerResources.ResourceManager.GetString("UnMigratedStatus1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This report log file contains information on migrating the site..
        /// </summary>
        public static string UnMigratedStatus2 {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnMigratedStatus2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to unregister the ArcGIS Server Web adaptor.Please make sure you(as administrator) have the access rights..
        /// </summary>
        public static string UnRegisterImageServer {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UnRegisterImageServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to unregister JPIP server {0}..
        /// </summary>
        public static string UnRegisterJPIPServer {
            get {
                // {0} takes the JPIP server that could not be unregistered.
                return Resources.ManagerResources.ResourceManager.GetString("UnRegisterJPIPServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up.
        /// </summary>
        public static string Up {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string Update {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string Update11 {
            get {
                // Same neutral text as Update, but a separate key. Each can be translated for its
                // own place.
                return Resources.ManagerResources.ResourceManager.GetString("Update11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Since attributes are automatically inherited, changing the setting on groups may update several subgroups and users that are members of this group. Are you sure you want to continue?.
        /// </summary>
        public static string UpdateDescendantsWarning {
            get {
                // Phrased as a question, so it needs a prompt that offers both a confirm and a
                // cancel choice.
                return Resources.ManagerResources.ResourceManager.GetString("UpdateDescendantsWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Role.
        /// </summary>
        public static string UpdateRole {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UpdateRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update User.
        /// </summary>
        public static string UpdateUser {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UpdateUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your website must be updated to work with the specified ArcGIS installation. An update may expose new capabilities and settings..
        /// </summary>
        public static string UpgradeDescription {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UpgradeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update message:.
        /// </summary>
        public static string UpgradePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UpgradePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update this Web site in order to make any changes..
        /// </summary>
        public static string UpgradeWebApplication {
            get {
                // Refers to the same update action as UnMigratedStatus1, so the two should name it
                // identically in each culture.
                return Resources.ManagerResources.ResourceManager.GetString("UpgradeWebApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload.
        /// </summary>
        public static string Upload {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper Right:.
        /// </summary>
        public static string UpperRightExtent {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UpperRightExtent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL:.
        /// </summary>
        public static string URL {
            get {
                // URL, UrlPrompt and URLPropmt are three keys. Each must be spelled exactly,
                // including case, for the lookup to find it.
                return Resources.ManagerResources.ResourceManager.GetString("URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL, e.g. http://hostname/path.
        /// </summary>
        public static string UrlExampleLabel {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UrlExampleLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL:.
        /// </summary>
        public static string UrlPrompt {
            get {
                // Has the same neutral text as URL and URLPropmt, but each key is translated on
                // its own.
                return Resources.ManagerResources.ResourceManager.GetString("UrlPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL:.
        /// </summary>
        public static string URLPropmt {
            get {
                // The key is looked up as spelled here. The resource file entry must carry the
                // identical spelling.
                return Resources.ManagerResources.ResourceManager.GetString("URLPropmt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Usage timeout:.
        /// </summary>
        public static string UsageTimeoutPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UsageTimeoutPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use character.
        /// </summary>
        public static string UseCharacter {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UseCharacter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use custom extent.
        /// </summary>
        public static string UseCustomExtent {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UseCustomExtent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use default extent.
        /// </summary>
        public static string UseDefaultExtent {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UseDefaultExtent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use service defaults.
        /// </summary>
        public static string UseGeocodeServiceDefaultSettings {
            get {
                // Goes with SetGeocodeServiceCustomSettings as the two choices for geocode service
                // settings.
                return Resources.ManagerResources.ResourceManager.GetString("UseGeocodeServiceDefaultSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use image.
        /// </summary>
        public static string UseImage {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UseImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use a local cache directory:.
        /// </summary>
        public static string UseLocalCacheDir {
            get {
                // Labels the option that WarningLocalCacheDir comments on. Keep the two consistent
                // when editing.
                return Resources.ManagerResources.ResourceManager.GetString("UseLocalCacheDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string User {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to create user: {0}.
        /// </summary>
        public static string UserCreatedFailedMsg {
            get {
                // {0} takes the error detail. It pairs with UserCreatedMsg for the success case.
                return Resources.ManagerResources.ResourceManager.GetString("UserCreatedFailedMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User was created..
        /// </summary>
        public static string UserCreatedMsg {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserCreatedMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User is currently locked..
        /// </summary>
        public static string UserLocked {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name:.
        /// </summary>
        public static string UserNamePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserNamePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name is required..
        /// </summary>
        public static string UserNameRequired {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserNameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User/Role prompt.
        /// </summary>
        public static string UserOrRolePrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserOrRolePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string UserPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users.
        /// </summary>
        public static string Users {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Users", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users &amp; Groups.
        /// </summary>
        public static string UsersAndGroups {
            get {
                // The value holds a literal "&" character, which the summary shows as &amp;.
                // Encode it when writing raw HTML markup.
                return Resources.ManagerResources.ResourceManager.GetString("UsersAndGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users &amp; Roles.
        /// </summary>
        public static string UsersAndRoles {
            get {
                // The value holds a literal "&" character, as in UsersAndGroups.
                return Resources.ManagerResources.ResourceManager.GetString("UsersAndRoles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User search:.
        /// </summary>
        public static string UserSearch {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User was unlocked..
        /// </summary>
        public static string UserUnlocked {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserUnlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update user: {0}.
        /// </summary>
        public static string UserUpdatedFailedMsg {
            get {
                // {0} takes the error detail. It pairs with UserUpdatedMsg for the success case.
                return Resources.ManagerResources.ResourceManager.GetString("UserUpdatedFailedMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User was updated..
        /// </summary>
        public static string UserUpdatedMsg {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UserUpdatedMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Manager Settings.
        /// </summary>
        public static string UseSettingsPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UseSettingsPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to change the setting.The site is configured to use tokens. Using tokens is the preferred security mechanism..
        /// </summary>
        public static string UseTokenServicePrompt {
            get {
                // Explains why a setting cannot be changed while the site uses tokens. It relates
                // to the token settings texts above.
                return Resources.ManagerResources.ResourceManager.GetString("UseTokenServicePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using tiles from a cache is recommended. Any further action on the cache layer will delete cache..
        /// </summary>
        public static string UsingTilesFromCacheBeingDefined {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UsingTilesFromCacheBeingDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using tiles from existing cache is recommended..
        /// </summary>
        public static string UsingTilesFromExistingCache {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("UsingTilesFromExistingCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verifying site version compatibility..
        /// </summary>
        public static string ValidatingWebsite {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ValidatingWebsite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no directory present at this virtual path..
        /// </summary>
        public static string VDirDeleted {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VDirDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A virtual directory with the same name already exists in the specified website..
        /// </summary>
        public static string VDirExists {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VDirExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identify your Bing Maps account or application details before accessing the services..
        /// </summary>
        public static string VEAccountPanelHeader {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VEAccountPanelHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify Password.
        /// </summary>
        public static string VerifyPasswordPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VerifyPasswordPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;viewdomid&gt;mapControl&lt;/viewdomid&gt; specifies the DOM ID of the map control and &lt;viewname&gt;去nMap&lt;/viewname&gt; is the default view name..
        /// </summary>
        public static string View {
            get {
                // The value contains angle-bracket tags. If it is written into a page without HTML
                // encoding, the browser reads them as markup and they do not appear. Encode it
                // where the tags must be visible. The &lt; and &gt; in the summary are XML escapes
                // only.
                return Resources.ManagerResources.ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Account.
        /// </summary>
        public static string ViewAccount {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To obtain account credentials please visit http://www.bingmaps.com/..
        /// </summary>
        public static string ViewAccountDetails {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewAccountDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View-based Refresh.
        /// </summary>
        public static string ViewBasedRefresh {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewBasedRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View bound scale factor:.
        /// </summary>
        public static string ViewBoundScale {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewBoundScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Host Machines.
        /// </summary>
        public static string ViewHostMachines {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewHostMachines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View.
        /// </summary>
        public static string ViewLogFiles {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewLogFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Migrate Report.
        /// </summary>
        public static string ViewMigrateReport {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewMigrateReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add to my saved page list.
        /// </summary>
        public static string ViewPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Directories.
        /// </summary>
        public static string ViewServerDirectories {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("ViewServerDirectories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Directory.
        /// </summary>
        public static string VirtualDirectory {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VirtualDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Directory:.
        /// </summary>
        public static string VirtualDirectoryPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VirtualDirectoryPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Jobs Directory:.
        /// </summary>
        public static string VirtualJobsDirectoryPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VirtualJobsDirectoryPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Jobs directory is a virtual directory that common through a web farm and accessible by all machines in the farm..
        /// </summary>
        public static string VirtualOutputDirectoryPrompt {
            get {
                // The text describes the Virtual Jobs Directory, the field labelled by
                // VirtualJobsDirectoryPrompt.
                return Resources.ManagerResources.ResourceManager.GetString("VirtualOutputDirectoryPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Path:.
        /// </summary>
        public static string VirtualPathPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VirtualPathPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visibility ranges:.
        /// </summary>
        public static string VisibilityPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("VisibilityPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wait timeout:.
        /// </summary>
        public static string WaitTimeoutPrompt {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("WaitTimeoutPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string Warning {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use of a local cache directory is recommended. Any action on the existing cache should be taken only after stopping the service..
        /// </summary>
        public static string WarningLocalCacheDir {
            get {
                // Goes with UseLocalCacheDir. The warning applies to the cache directory chosen
                // there.
                return Resources.ManagerResources.ResourceManager.GetString("WarningLocalCacheDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Coverage Service (WCS).
        /// </summary>
        public static string WCS {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("WCS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Coverage Service (WCS)(Leave this option unchecked for new services if you don't have WCS publish enabled).
        /// </summary>
        public static string WCSOption {
            get {
                // The advice in parentheses is part of the text, so any translation must carry it
                // too.
                return Resources.ManagerResources.ResourceManager.GetString("WCSOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Coverage Service (WCS) Options.
        /// </summary>
        public static string WCSServerCapabilityCaption {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("WCSServerCapabilityCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Coverage Service(WCS).
        /// </summary>
        public static string WCSServerExtension {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("WCSServerExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Access.
        /// </summary>
        public static string WebAccess {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("WebAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Access.
        /// </summary>
        public static string WebCapabilities {
            get {
                // Same neutral text as WebAccess, kept as its own key.
                return Resources.ManagerResources.ResourceManager.GetString("WebCapabilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Animations on all REST endpoints.
        /// </summary>
        public static string WebCapabilitiesAnimation {
            get {
                return Resources.ManagerResources.ResourceManager.GetString("WebCapabilitiesAnimation", resourceCulture);
            }
        }
    }
}
