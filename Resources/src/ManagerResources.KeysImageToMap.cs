/*
 * Supplies named text entries as static string properties: each getter passes one fixed key
 * string, the same as its property name, together with resourceCulture, to
 * ResourceManager.GetString and returns that result unchanged. Every property follows this one
 * pattern, and no getter here stores, caches, trims or reformats what comes back, so each read is
 * a fresh lookup. ResourceManager and resourceCulture are the only shared state, and nothing in
 * these getters writes to either. There is no required call order: any property can be read at any
 * time, in any sequence, from static context without creating an instance.
 */
namespace Resources
{
    public partial class ManagerResources
    {
        /// <summary>
        /// Reading ManagerResources.ImageReturnTypesPrompt sends the key "ImageReturnTypesPrompt"
        /// and the current resourceCulture to GetString. Two reads in a row perform two lookups,
        /// because the getter keeps no copy of the first result.
        /// </summary>
        public static string ImageReturnTypesPrompt
        {
            // Only a getter is declared, so callers can read this text but cannot assign it. The
            // returned text therefore changes only through the resource data or the culture passed
            // in, never through this property.
            get
            {
                // The key literal is written out by hand. Renaming the property does not change
                // this string, so a rename must also edit the literal, or the property keeps
                // looking up the old key.
                return ResourceManager.GetString("ImageReturnTypesPrompt", resourceCulture);
            }
        }

        /// <summary>
        /// Keys here are plain words or compound names. Images and Imaging are two separate keys
        /// that differ by their last letters, so swapping one property for the other returns a
        /// different entry.
        /// </summary>
        public static string Images
        {
            get
            {
                return ResourceManager.GetString("Images", resourceCulture);
            }
        }

        /// <summary>
        /// ImageServer and ImageServerText are independent entries. The Text suffix is part of the
        /// key string and is not appended to the result of the ImageServer lookup.
        /// </summary>
        public static string ImageServer
        {
            get
            {
                return ResourceManager.GetString("ImageServer", resourceCulture);
            }
        }

        /// <summary>
        /// Whatever GetString returns for "ImageServerRegistrationFailed" reaches the caller as is.
        /// This getter adds no fallback text and no null check, so callers that format or
        /// concatenate the value see exactly what the lookup produced.
        /// </summary>
        public static string ImageServerRegistrationFailed
        {
            get
            {
                return ResourceManager.GetString("ImageServerRegistrationFailed", resourceCulture);
            }
        }

        public static string ImageServerText
        {
            get
            {
                return ResourceManager.GetString("ImageServerText", resourceCulture);
            }
        }

        public static string ImageSettings
        {
            get
            {
                return ResourceManager.GetString("ImageSettings", resourceCulture);
            }
        }

        /// <summary>
        /// Each getter reads resourceCulture at the moment of the call. If resourceCulture changes
        /// between two reads of ImageUploadDirections, the second lookup uses the new value, so the
        /// two results can differ.
        /// </summary>
        public static string ImageUploadDirections
        {
            get
            {
                return ResourceManager.GetString("ImageUploadDirections", resourceCulture);
            }
        }

        public static string ImageUploaded
        {
            get
            {
                return ResourceManager.GetString("ImageUploaded", resourceCulture);
            }
        }

        /// <summary>
        /// The key is passed with its capitals exactly as written here, "ImageURL", with URL in
        /// upper case. Callers never supply the key themselves, so they cannot mistype it. That
        /// guarantee lasts only as long as this literal matches the resource entry.
        /// </summary>
        public static string ImageURL
        {
            get
            {
                return ResourceManager.GetString("ImageURL", resourceCulture);
            }
        }

        public static string Imaging
        {
            get
            {
                return ResourceManager.GetString("Imaging", resourceCulture);
            }
        }

        /// <summary>
        /// Inches, like Kilometers further down, is only a text entry. No unit conversion or number
        /// formatting happens in this getter; the caller receives the bare string.
        /// </summary>
        public static string Inches
        {
            get
            {
                return ResourceManager.GetString("Inches", resourceCulture);
            }
        }

        /// <summary>
        /// IncompatibleVersionDescription and IncompatibleVersionHeader are fetched by two separate
        /// lookups. Code that shows both makes two GetString calls, one per property read.
        /// </summary>
        public static string IncompatibleVersionDescription
        {
            get
            {
                return ResourceManager.GetString("IncompatibleVersionDescription", resourceCulture);
            }
        }

        public static string IncompatibleVersionHeader
        {
            get
            {
                return ResourceManager.GetString("IncompatibleVersionHeader", resourceCulture);
            }
        }

        /// <summary>
        /// The single-word key "Index" follows the same rule as every other property: the property
        /// name and the key literal are identical.
        /// </summary>
        public static string Index
        {
            get
            {
                return ResourceManager.GetString("Index", resourceCulture);
            }
        }

        public static string IndexDirectories
        {
            get
            {
                return ResourceManager.GetString("IndexDirectories", resourceCulture);
            }
        }

        public static string Input
        {
            get
            {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }

        public static string InputDirectory
        {
            get
            {
                return ResourceManager.GetString("InputDirectory", resourceCulture);
            }
        }

        /// <summary>
        /// InputDirectory and InputDirectoryLimitMessage are distinct keys. Any limit value the
        /// message refers to is not computed or inserted here; the property returns only the stored
        /// text for that key.
        /// </summary>
        public static string InputDirectoryLimitMessage
        {
            get
            {
                return ResourceManager.GetString("InputDirectoryLimitMessage", resourceCulture);
            }
        }

        public static string InstancesHeading
        {
            get
            {
                return ResourceManager.GetString("InstancesHeading", resourceCulture);
            }
        }

        /// <summary>
        /// If this text holds placeholders, filling them is left to the caller, for example by
        /// passing the result to string.Format. The getter itself never formats anything.
        /// </summary>
        public static string InstancesPerProcessPrompt
        {
            get
            {
                return ResourceManager.GetString("InstancesPerProcessPrompt", resourceCulture);
            }
        }

        public static string Instructions
        {
            get
            {
                return ResourceManager.GetString("Instructions", resourceCulture);
            }
        }

        /// <summary>
        /// InsufficientLicenseLevel and InsufficientLicenseLevelMsg are two lookups whose keys
        /// differ only by the Msg suffix. Dropping or adding that suffix in code picks the other
        /// entry without any compile error, because both properties exist.
        /// </summary>
        public static string InsufficientLicenseLevel
        {
            get
            {
                return ResourceManager.GetString("InsufficientLicenseLevel", resourceCulture);
            }
        }

        public static string InsufficientLicenseLevelMsg
        {
            get
            {
                return ResourceManager.GetString("InsufficientLicenseLevelMsg", resourceCulture);
            }
        }

        /// <summary>
        /// The privilege-related properties from here through InsufficientPrivilegeToRenameSite
        /// each use their own key. InsufficientPrivileges and InsufficientPrivilegeToAccess differ
        /// in whether Privilege is plural, and both spellings are kept exactly as the keys.
        /// </summary>
        public static string InsufficientPrivileges
        {
            get
            {
                return ResourceManager.GetString("InsufficientPrivileges", resourceCulture);
            }
        }

        public static string InsufficientPrivilegesToMigrate
        {
            get
            {
                return ResourceManager.GetString("InsufficientPrivilegesToMigrate", resourceCulture);
            }
        }

        public static string InsufficientPrivilegeToAccess
        {
            get
            {
                return ResourceManager.GetString("InsufficientPrivilegeToAccess", resourceCulture);
            }
        }

        public static string InsufficientPrivilegeToDeleteSite
        {
            get
            {
                return ResourceManager.GetString("InsufficientPrivilegeToDeleteSite", resourceCulture);
            }
        }

        /// <summary>
        /// This is one of the longest keys in the file,
        /// "InsufficientPrivilegeToGeneratePreviewImages". Its length has no effect on the lookup;
        /// it is passed as a single literal like every other key.
        /// </summary>
        public static string InsufficientPrivilegeToGeneratePreviewImages
        {
            get
            {
                return ResourceManager.GetString("InsufficientPrivilegeToGeneratePreviewImages", resourceCulture);
            }
        }

        public static string InsufficientPrivilegeToRenameSite
        {
            get
            {
                return ResourceManager.GetString("InsufficientPrivilegeToRenameSite", resourceCulture);
            }
        }

        public static string InteractiveModeDescription
        {
            get
            {
                return ResourceManager.GetString("InteractiveModeDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Names such as InternetHostPrompt map to keys one to one. No key is built by
        /// concatenation, so searching the source for a key string finds exactly the property that
        /// uses it.
        /// </summary>
        public static string InternetHostPrompt
        {
            get
            {
                return ResourceManager.GetString("InternetHostPrompt", resourceCulture);
            }
        }

        /// <summary>
        /// InvalidAISServer, and InvalidJPIPServer below, keep their upper-case abbreviations in
        /// the key. The getter passes them unchanged, so the capitals here must match the resource
        /// entry.
        /// </summary>
        public static string InvalidAISServer
        {
            get
            {
                return ResourceManager.GetString("InvalidAISServer", resourceCulture);
            }
        }

        /// <summary>
        /// The Invalid… properties from InvalidCapacity through InvalidViewBoundScaleValue only
        /// supply message text. No validation of capacity or any other value happens in these
        /// getters; the checks belong to whichever code reads the message.
        /// </summary>
        public static string InvalidCapacity
        {
            get
            {
                return ResourceManager.GetString("InvalidCapacity", resourceCulture);
            }
        }

        public static string InvalidDatabaseName
        {
            get
            {
                return ResourceManager.GetString("InvalidDatabaseName", resourceCulture);
            }
        }

        public static string InvalidEmail
        {
            get
            {
                return ResourceManager.GetString("InvalidEmail", resourceCulture);
            }
        }

        public static string InvalidFolderName
        {
            get
            {
                return ResourceManager.GetString("InvalidFolderName", resourceCulture);
            }
        }

        /// <summary>
        /// InvalidHeadingValue, InvalidHourValue, InvalidMinuteValue and InvalidSecondValue are
        /// four separate entries. Choosing the right one is up to the caller; nothing here maps a
        /// field to its message.
        /// </summary>
        public static string InvalidHeadingValue
        {
            get
            {
                return ResourceManager.GetString("InvalidHeadingValue", resourceCulture);
            }
        }

        public static string InvalidHost
        {
            get
            {
                return ResourceManager.GetString("InvalidHost", resourceCulture);
            }
        }

        public static string InvalidHourValue
        {
            get
            {
                return ResourceManager.GetString("InvalidHourValue", resourceCulture);
            }
        }

        public static string InvalidJPIPServer
        {
            get
            {
                return ResourceManager.GetString("InvalidJPIPServer", resourceCulture);
            }
        }

        /// <summary>
        /// InvalidLatitudeValue and InvalidLongitudeValue mirror LatitudePrompt and LongitudePrompt
        /// further down. All four are independent lookups with no shared key prefix handling.
        /// </summary>
        public static string InvalidLatitudeValue
        {
            get
            {
                return ResourceManager.GetString("InvalidLatitudeValue", resourceCulture);
            }
        }

        public static string InvalidLogFilePathMsg
        {
            get
            {
                return ResourceManager.GetString("InvalidLogFilePathMsg", resourceCulture);
            }
        }

        public static string InvalidLogFileSizeValue
        {
            get
            {
                return ResourceManager.GetString("InvalidLogFileSizeValue", resourceCulture);
            }
        }

        public static string InvalidLongitudeValue
        {
            get
            {
                return ResourceManager.GetString("InvalidLongitudeValue", resourceCulture);
            }
        }

        public static string InvalidMinuteValue
        {
            get
            {
                return ResourceManager.GetString("InvalidMinuteValue", resourceCulture);
            }
        }

        public static string InvalidNameMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidNameMessage", resourceCulture);
            }
        }

        /// <summary>
        /// The message for a bad port comes back as a string only. The getter does no range check
        /// on any port number.
        /// </summary>
        public static string InvalidPort
        {
            get
            {
                return ResourceManager.GetString("InvalidPort", resourceCulture);
            }
        }

        public static string InvalidRangeValue
        {
            get
            {
                return ResourceManager.GetString("InvalidRangeValue", resourceCulture);
            }
        }

        public static string InvalidSecondValue
        {
            get
            {
                return ResourceManager.GetString("InvalidSecondValue", resourceCulture);
            }
        }

        public static string InvalidServiceName
        {
            get
            {
                return ResourceManager.GetString("InvalidServiceName", resourceCulture);
            }
        }

        /// <summary>
        /// InvalidTaskConfigurationHeader, InvalidTaskMessage and InvalidTaskMessageCorrect are
        /// three separate lookups. InvalidTaskMessageCorrect is its own key, not InvalidTaskMessage
        /// with text appended.
        /// </summary>
        public static string InvalidTaskConfigurationHeader
        {
            get
            {
                return ResourceManager.GetString("InvalidTaskConfigurationHeader", resourceCulture);
            }
        }

        public static string InvalidTaskMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidTaskMessage", resourceCulture);
            }
        }

        public static string InvalidTaskMessageCorrect
        {
            get
            {
                return ResourceManager.GetString("InvalidTaskMessageCorrect", resourceCulture);
            }
        }

        public static string InvalidTileValue
        {
            get
            {
                return ResourceManager.GetString("InvalidTileValue", resourceCulture);
            }
        }

        public static string InvalidUser
        {
            get
            {
                return ResourceManager.GetString("InvalidUser", resourceCulture);
            }
        }

        /// <summary>
        /// InvalidUser and InvalidUserPassword are separate entries. Reading one never triggers a
        /// lookup of the other.
        /// </summary>
        public static string InvalidUserPassword
        {
            get
            {
                return ResourceManager.GetString("InvalidUserPassword", resourceCulture);
            }
        }

        public static string InvalidViewBoundScaleValue
        {
            get
            {
                return ResourceManager.GetString("InvalidViewBoundScaleValue", resourceCulture);
            }
        }

        /// <summary>
        /// Exceptions raised by the GetString call are not caught here, so any failure in that
        /// lookup passes straight to the code that read this property.
        /// </summary>
        public static string IsolationLevelPrompt
        {
            get
            {
                return ResourceManager.GetString("IsolationLevelPrompt", resourceCulture);
            }
        }

        public static string IsPooled
        {
            get
            {
                return ResourceManager.GetString("IsPooled", resourceCulture);
            }
        }

        public static string IsUserLockedOut
        {
            get
            {
                return ResourceManager.GetString("IsUserLockedOut", resourceCulture);
            }
        }

        /// <summary>
        /// Jobs, JobsDirectories and JobsDirectoryPrompt share a prefix, but each property sends
        /// its full name as the key. No prefix is stored separately and later combined.
        /// </summary>
        public static string Jobs
        {
            get
            {
                return ResourceManager.GetString("Jobs", resourceCulture);
            }
        }

        public static string JobsDirectories
        {
            get
            {
                return ResourceManager.GetString("JobsDirectories", resourceCulture);
            }
        }

        public static string JobsDirectoryPrompt
        {
            get
            {
                return ResourceManager.GetString("JobsDirectoryPrompt", resourceCulture);
            }
        }

        /// <summary>
        /// The key "JPG" is a short upper-case literal. The value returned is whatever text is
        /// stored under that key; this getter treats it as plain text and does not interpret it as
        /// a file format.
        /// </summary>
        public static string JPG
        {
            get
            {
                return ResourceManager.GetString("JPG", resourceCulture);
            }
        }

        public static string JPIPServerRegistrationFailed
        {
            get
            {
                return ResourceManager.GetString("JPIPServerRegistrationFailed", resourceCulture);
            }
        }

        public static string Kilometers
        {
            get
            {
                return ResourceManager.GetString("Kilometers", resourceCulture);
            }
        }

        /// <summary>
        /// KML and KMLButtonOK use upper-case KML, while KmlDeleteConfirm and most of the
        /// properties below use Kml. Each key is passed exactly as typed, so the two casings are
        /// kept exactly as written.
        /// </summary>
        public static string KML
        {
            get
            {
                return ResourceManager.GetString("KML", resourceCulture);
            }
        }

        public static string KMLButtonOK
        {
            get
            {
                return ResourceManager.GetString("KMLButtonOK", resourceCulture);
            }
        }

        public static string KmlDeleteConfirm
        {
            get
            {
                return ResourceManager.GetString("KmlDeleteConfirm", resourceCulture);
            }
        }

        public static string KmlDraw
        {
            get
            {
                return ResourceManager.GetString("KmlDraw", resourceCulture);
            }
        }

        /// <summary>
        /// KmlErrMsg1 and KmlErrMsg2 are separate properties with the digit built into the key.
        /// There is no indexer or method that takes the number, so a caller that needs message 2
        /// has to read KmlErrMsg2 by name.
        /// </summary>
        public static string KmlErrMsg1
        {
            get
            {
                return ResourceManager.GetString("KmlErrMsg1", resourceCulture);
            }
        }

        public static string KmlErrMsg2
        {
            get
            {
                return ResourceManager.GetString("KmlErrMsg2", resourceCulture);
            }
        }

        public static string KmlExtendedOptions
        {
            get
            {
                return ResourceManager.GetString("KmlExtendedOptions", resourceCulture);
            }
        }

        public static string KmlExternalLabel
        {
            get
            {
                return ResourceManager.GetString("KmlExternalLabel", resourceCulture);
            }
        }

        public static string KmlFileUploadSuccess
        {
            get
            {
                return ResourceManager.GetString("KmlFileUploadSuccess", resourceCulture);
            }
        }

        public static string KmlGeneral
        {
            get
            {
                return ResourceManager.GetString("KmlGeneral", resourceCulture);
            }
        }

        public static string KmlHeader
        {
            get
            {
                return ResourceManager.GetString("KmlHeader", resourceCulture);
            }
        }

        public static string KmlHostName
        {
            get
            {
                return ResourceManager.GetString("KmlHostName", resourceCulture);
            }
        }

        public static string KMLInsufficientPrivilegesBody
        {
            get
            {
                return ResourceManager.GetString("KMLInsufficientPrivilegesBody", resourceCulture);
            }
        }

        public static string KMLInsufficientPrivilegesHeader
        {
            get
            {
                return ResourceManager.GetString("KMLInsufficientPrivilegesHeader", resourceCulture);
            }
        }

        /// <summary>
        /// The key "KMLInvalidkmz" mixes an upper-case prefix with a lower-case ending, and is
        /// passed exactly as written.
        /// </summary>
        public static string KMLInvalidkmz
        {
            get
            {
                return ResourceManager.GetString("KMLInvalidkmz", resourceCulture);
            }
        }

        /// <summary>
        /// KmlLabel1, KmlLabel2, KmlLink1 and KmlLink2 are four independent lookups. Their trailing
        /// digits are fixed parts of the key strings and are not computed.
        /// </summary>
        public static string KmlLabel1
        {
            get
            {
                return ResourceManager.GetString("KmlLabel1", resourceCulture);
            }
        }

        public static string KmlLabel2
        {
            get
            {
                return ResourceManager.GetString("KmlLabel2", resourceCulture);
            }
        }

        public static string KmlLink1
        {
            get
            {
                return ResourceManager.GetString("KmlLink1", resourceCulture);
            }
        }

        public static string KmlLink2
        {
            get
            {
                return ResourceManager.GetString("KmlLink2", resourceCulture);
            }
        }

        public static string KmlServerCapabilityCaption
        {
            get
            {
                return ResourceManager.GetString("KmlServerCapabilityCaption", resourceCulture);
            }
        }

        public static string KmlServerExtension
        {
            get
            {
                return ResourceManager.GetString("KmlServerExtension", resourceCulture);
            }
        }

        public static string KmlServicesAndLayers
        {
            get
            {
                return ResourceManager.GetString("KmlServicesAndLayers", resourceCulture);
            }
        }

        /// <summary>
        /// The key literal and the property name share the same spelling, "KmlSupressSnippet".
        /// Changing the spelling in one place and not the other would make the lookup use a
        /// different key from the one the name suggests.
        /// </summary>
        public static string KmlSupressSnippet
        {
            get
            {
                return ResourceManager.GetString("KmlSupressSnippet", resourceCulture);
            }
        }

        public static string LabelTextPrompt
        {
            get
            {
                return ResourceManager.GetString("LabelTextPrompt", resourceCulture);
            }
        }

        /// <summary>
        /// LanguageHeader, LanguageLabel1 and LanguagePrompt are display entries. Reading them does
        /// not change resourceCulture; the getters only read that value.
        /// </summary>
        public static string LanguageHeader
        {
            get
            {
                return ResourceManager.GetString("LanguageHeader", resourceCulture);
            }
        }

        public static string LanguageLabel1
        {
            get
            {
                return ResourceManager.GetString("LanguageLabel1", resourceCulture);
            }
        }

        public static string LanguagePrompt
        {
            get
            {
                return ResourceManager.GetString("LanguagePrompt", resourceCulture);
            }
        }

        public static string LastLogon
        {
            get
            {
                return ResourceManager.GetString("LastLogon", resourceCulture);
            }
        }

        public static string LastModifiedColumn
        {
            get
            {
                return ResourceManager.GetString("LastModifiedColumn", resourceCulture);
            }
        }

        public static string LatitudePrompt
        {
            get
            {
                return ResourceManager.GetString("LatitudePrompt", resourceCulture);
            }
        }

        /// <summary>
        /// LayerAdded through LayerUnavailable are each a single GetString call. For example,
        /// LayerTransparentBackground and MakeBackgroundTransparent, further down, are unrelated
        /// keys despite their similar wording.
        /// </summary>
        public static string LayerAdded
        {
            get
            {
                return ResourceManager.GetString("LayerAdded", resourceCulture);
            }
        }

        public static string LayerImageFormat
        {
            get
            {
                return ResourceManager.GetString("LayerImageFormat", resourceCulture);
            }
        }

        public static string LayerPrompt
        {
            get
            {
                return ResourceManager.GetString("LayerPrompt", resourceCulture);
            }
        }

        public static string LayersInPrompt
        {
            get
            {
                return ResourceManager.GetString("LayersInPrompt", resourceCulture);
            }
        }

        public static string LayersStepPreviewLayers
        {
            get
            {
                return ResourceManager.GetString("LayersStepPreviewLayers", resourceCulture);
            }
        }

        public static string LayersStepSelectLayers
        {
            get
            {
                return ResourceManager.GetString("LayersStepSelectLayers", resourceCulture);
            }
        }

        public static string LayerTransparentBackground
        {
            get
            {
                return ResourceManager.GetString("LayerTransparentBackground", resourceCulture);
            }
        }

        public static string LayerUnavailable
        {
            get
            {
                return ResourceManager.GetString("LayerUnavailable", resourceCulture);
            }
        }

        /// <summary>
        /// The Lbl-prefixed properties, from LblAllowedCompressionMethods down to
        /// LblVirtualDirectory, keep Lbl as part of every key. Omitting it would name a different
        /// key that none of these properties look up.
        /// </summary>
        public static string LblAllowedCompressionMethods
        {
            get
            {
                return ResourceManager.GetString("LblAllowedCompressionMethods", resourceCulture);
            }
        }

        public static string LblAllowedFields
        {
            get
            {
                return ResourceManager.GetString("LblAllowedFields", resourceCulture);
            }
        }

        public static string LblAllowedFieldsTransmission
        {
            get
            {
                return ResourceManager.GetString("LblAllowedFieldsTransmission", resourceCulture);
            }
        }

        public static string LblAllowedMosaic
        {
            get
            {
                return ResourceManager.GetString("LblAllowedMosaic", resourceCulture);
            }
        }

        public static string LblAllowedMosaicMethods
        {
            get
            {
                return ResourceManager.GetString("LblAllowedMosaicMethods", resourceCulture);
            }
        }

        /// <summary>
        /// LblAllowListButtonCancel and LblAllowListButtonOk differ only in their last word. A
        /// caller that picks the wrong one still compiles and gets the other entry's text.
        /// </summary>
        public static string LblAllowListButtonCancel
        {
            get
            {
                return ResourceManager.GetString("LblAllowListButtonCancel", resourceCulture);
            }
        }

        public static string LblAllowListButtonOk
        {
            get
            {
                return ResourceManager.GetString("LblAllowListButtonOk", resourceCulture);
            }
        }

        public static string LblAllowListDefaultMethod
        {
            get
            {
                return ResourceManager.GetString("LblAllowListDefaultMethod", resourceCulture);
            }
        }

        public static string LblAllowListHeader
        {
            get
            {
                return ResourceManager.GetString("LblAllowListHeader", resourceCulture);
            }
        }

        public static string LblAlwaysEnabled
        {
            get
            {
                return ResourceManager.GetString("LblAlwaysEnabled", resourceCulture);
            }
        }

        public static string LblCompatibilityMode
        {
            get
            {
                return ResourceManager.GetString("LblCompatibilityMode", resourceCulture);
            }
        }

        public static string LblCompressionMethods
        {
            get
            {
                return ResourceManager.GetString("LblCompressionMethods", resourceCulture);
            }
        }

        public static string LblCompressionQuality
        {
            get
            {
                return ResourceManager.GetString("LblCompressionQuality", resourceCulture);
            }
        }

        public static string LblDefaultResamplingMethod
        {
            get
            {
                return ResourceManager.GetString("LblDefaultResamplingMethod", resourceCulture);
            }
        }

        public static string LblDirectories
        {
            get
            {
                return ResourceManager.GetString("LblDirectories", resourceCulture);
            }
        }

        public static string LblKmlCompatibilityMode
        {
            get
            {
                return ResourceManager.GetString("LblKmlCompatibilityMode", resourceCulture);
            }
        }

        /// <summary>
        /// The three LblKmlRadio… properties that follow are three separate lookups. Any grouping
        /// of them into one radio set happens in the code that reads them, not here.
        /// </summary>
        public static string LblKmlRadioGoogleEarth
        {
            get
            {
                return ResourceManager.GetString("LblKmlRadioGoogleEarth", resourceCulture);
            }
        }

        public static string LblKmlRadioGoogleMaps
        {
            get
            {
                return ResourceManager.GetString("LblKmlRadioGoogleMaps", resourceCulture);
            }
        }

        public static string LblKmlRadioGoogleMobile
        {
            get
            {
                return ResourceManager.GetString("LblKmlRadioGoogleMobile", resourceCulture);
            }
        }

        /// <summary>
        /// LblMaxImageSize, LblMaxImageSizeCols and LblMaxImageSizeRows return label text only. No
        /// size, column count or row count is read, checked or limited in these getters.
        /// </summary>
        public static string LblMaxImageSize
        {
            get
            {
                return ResourceManager.GetString("LblMaxImageSize", resourceCulture);
            }
        }

        public static string LblMaxImageSizeCols
        {
            get
            {
                return ResourceManager.GetString("LblMaxImageSizeCols", resourceCulture);
            }
        }

        public static string LblMaxImageSizeRows
        {
            get
            {
                return ResourceManager.GetString("LblMaxImageSizeRows", resourceCulture);
            }
        }

        public static string LblMaximumDownloads
        {
            get
            {
                return ResourceManager.GetString("LblMaximumDownloads", resourceCulture);
            }
        }

        public static string LblMaxRasters
        {
            get
            {
                return ResourceManager.GetString("LblMaxRasters", resourceCulture);
            }
        }

        /// <summary>
        /// LblMaxRecordsPerRequest supplies the label text only. The getter neither enforces nor
        /// reports a numeric maximum.
        /// </summary>
        public static string LblMaxRecordsPerRequest
        {
            get
            {
                return ResourceManager.GetString("LblMaxRecordsPerRequest", resourceCulture);
            }
        }

        public static string LblOutputDirectory
        {
            get
            {
                return ResourceManager.GetString("LblOutputDirectory", resourceCulture);
            }
        }

        public static string LblOutputVirtualDirectory
        {
            get
            {
                return ResourceManager.GetString("LblOutputVirtualDirectory", resourceCulture);
            }
        }

        public static string LblRasterMetadataLevel
        {
            get
            {
                return ResourceManager.GetString("LblRasterMetadataLevel", resourceCulture);
            }
        }

        public static string LblSupportedImageReturnType
        {
            get
            {
                return ResourceManager.GetString("LblSupportedImageReturnType", resourceCulture);
            }
        }

        public static string LblUseLayerNames
        {
            get
            {
                return ResourceManager.GetString("LblUseLayerNames", resourceCulture);
            }
        }

        public static string LblVirtualDirectory
        {
            get
            {
                return ResourceManager.GetString("LblVirtualDirectory", resourceCulture);
            }
        }

        /// <summary>
        /// LimitedMaxLogFiles and LogMaxLogFiles further down use different keys. Both go through
        /// the same GetString call pattern, and neither getter knows about the other.
        /// </summary>
        public static string LimitedMaxLogFiles
        {
            get
            {
                return ResourceManager.GetString("LimitedMaxLogFiles", resourceCulture);
            }
        }

        public static string LinkNameText
        {
            get
            {
                return ResourceManager.GetString("LinkNameText", resourceCulture);
            }
        }

        public static string LinkUrlText
        {
            get
            {
                return ResourceManager.GetString("LinkUrlText", resourceCulture);
            }
        }

        public static string LoadFromPrompt
        {
            get
            {
                return ResourceManager.GetString("LoadFromPrompt", resourceCulture);
            }
        }

        public static string Loading
        {
            get
            {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }

        public static string LoadRolesErrorMsg
        {
            get
            {
                return ResourceManager.GetString("LoadRolesErrorMsg", resourceCulture);
            }
        }

        /// <summary>
        /// LoadTilingScheme, LoadTilingSchemeForService and LoadTilingSchemeFrom are three keys,
        /// each longer than the last. All three are matched as whole strings, so each one reaches
        /// its own entry.
        /// </summary>
        public static string LoadTilingScheme
        {
            get
            {
                return ResourceManager.GetString("LoadTilingScheme", resourceCulture);
            }
        }

        public static string LoadTilingSchemeForService
        {
            get
            {
                return ResourceManager.GetString("LoadTilingSchemeForService", resourceCulture);
            }
        }

        public static string LoadTilingSchemeFrom
        {
            get
            {
                return ResourceManager.GetString("LoadTilingSchemeFrom", resourceCulture);
            }
        }

        /// <summary>
        /// LoadRolesErrorMsg and LoadUsersErrorMsg return error text only. No loading is attempted
        /// when either property is read.
        /// </summary>
        public static string LoadUsersErrorMsg
        {
            get
            {
                return ResourceManager.GetString("LoadUsersErrorMsg", resourceCulture);
            }
        }

        public static string Local
        {
            get
            {
                return ResourceManager.GetString("Local", resourceCulture);
            }
        }

        /// <summary>
        /// LocalHost returns whatever text is stored under "LocalHost". The getter does no host
        /// resolution.
        /// </summary>
        public static string LocalHost
        {
            get
            {
                return ResourceManager.GetString("LocalHost", resourceCulture);
            }
        }

        public static string LocalJobsDirPrompt
        {
            get
            {
                return ResourceManager.GetString("LocalJobsDirPrompt", resourceCulture);
            }
        }

        public static string LocalTokenServiceLabel
        {
            get
            {
                return ResourceManager.GetString("LocalTokenServiceLabel", resourceCulture);
            }
        }

        public static string LocationLabel
        {
            get
            {
                return ResourceManager.GetString("LocationLabel", resourceCulture);
            }
        }

        public static string LocationPrompt
        {
            get
            {
                return ResourceManager.GetString("LocationPrompt", resourceCulture);
            }
        }

        public static string LocatorNamePrompt
        {
            get
            {
                return ResourceManager.GetString("LocatorNamePrompt", resourceCulture);
            }
        }

        /// <summary>
        /// LogColumn0 through LogColumn10 make eleven properties, each with its own literal key.
        /// The source places LogColumn10 right after LogColumn1 in text order. Declaration order
        /// has no effect on behaviour; each lookup depends only on its key.
        /// </summary>
        public static string LogColumn0
        {
            get
            {
                return ResourceManager.GetString("LogColumn0", resourceCulture);
            }
        }

        public static string LogColumn1
        {
            get
            {
                return ResourceManager.GetString("LogColumn1", resourceCulture);
            }
        }

        /// <summary>
        /// "LogColumn10" is a complete key of its own. It is not formed from LogColumn1 plus a
        /// digit, and reading it makes exactly one GetString call.
        /// </summary>
        public static string LogColumn10
        {
            get
            {
                return ResourceManager.GetString("LogColumn10", resourceCulture);
            }
        }

        public static string LogColumn2
        {
            get
            {
                return ResourceManager.GetString("LogColumn2", resourceCulture);
            }
        }

        public static string LogColumn3
        {
            get
            {
                return ResourceManager.GetString("LogColumn3", resourceCulture);
            }
        }

        public static string LogColumn4
        {
            get
            {
                return ResourceManager.GetString("LogColumn4", resourceCulture);
            }
        }

        public static string LogColumn5
        {
            get
            {
                return ResourceManager.GetString("LogColumn5", resourceCulture);
            }
        }

        public static string LogColumn6
        {
            get
            {
                return ResourceManager.GetString("LogColumn6", resourceCulture);
            }
        }

        public static string LogColumn7
        {
            get
            {
                return ResourceManager.GetString("LogColumn7", resourceCulture);
            }
        }

        public static string LogColumn8
        {
            get
            {
                return ResourceManager.GetString("LogColumn8", resourceCulture);
            }
        }

        public static string LogColumn9
        {
            get
            {
                return ResourceManager.GetString("LogColumn9", resourceCulture);
            }
        }

        /// <summary>
        /// LogColumnLabel1 and LogColumnLabel2 are keys distinct from the LogColumn entries above.
        /// The extra word Label changes the key, so these return different entries.
        /// </summary>
        public static string LogColumnLabel1
        {
            get
            {
                return ResourceManager.GetString("LogColumnLabel1", resourceCulture);
            }
        }

        public static string LogColumnLabel2
        {
            get
            {
                return ResourceManager.GetString("LogColumnLabel2", resourceCulture);
            }
        }

        public static string LogFileHeader
        {
            get
            {
                return ResourceManager.GetString("LogFileHeader", resourceCulture);
            }
        }

        public static string LogFileLabel1
        {
            get
            {
                return ResourceManager.GetString("LogFileLabel1", resourceCulture);
            }
        }

        public static string LogFileLinkLogProperties
        {
            get
            {
                return ResourceManager.GetString("LogFileLinkLogProperties", resourceCulture);
            }
        }

        public static string LogFileLinkManageColumns
        {
            get
            {
                return ResourceManager.GetString("LogFileLinkManageColumns", resourceCulture);
            }
        }

        public static string LogFileLinkRefreshLog
        {
            get
            {
                return ResourceManager.GetString("LogFileLinkRefreshLog", resourceCulture);
            }
        }

        /// <summary>
        /// LogFileMsgNoEntry is returned as is. Deciding when the log has no entries, and therefore
        /// when to show this text, is left to the caller.
        /// </summary>
        public static string LogFileMsgNoEntry
        {
            get
            {
                return ResourceManager.GetString("LogFileMsgNoEntry", resourceCulture);
            }
        }

        public static string LogFileOptionAllConfig
        {
            get
            {
                return ResourceManager.GetString("LogFileOptionAllConfig", resourceCulture);
            }
        }

        public static string LogFileOptionAllHosts
        {
            get
            {
                return ResourceManager.GetString("LogFileOptionAllHosts", resourceCulture);
            }
        }

        /// <summary>
        /// LoggedInAs returns only the stored text. If the user's name should appear, the caller
        /// has to combine it with this string; no user data is read here.
        /// </summary>
        public static string LoggedInAs
        {
            get
            {
                return ResourceManager.GetString("LoggedInAs", resourceCulture);
            }
        }

        public static string LogIn
        {
            get
            {
                return ResourceManager.GetString("LogIn", resourceCulture);
            }
        }

        public static string LogInInstruction1
        {
            get
            {
                return ResourceManager.GetString("LogInInstruction1", resourceCulture);
            }
        }

        public static string LogInInstruction2
        {
            get
            {
                return ResourceManager.GetString("LogInInstruction2", resourceCulture);
            }
        }

        public static string LoginUserNameExample
        {
            get
            {
                return ResourceManager.GetString("LoginUserNameExample", resourceCulture);
            }
        }

        /// <summary>
        /// The LogLevel… properties, from LogLevelDebug to LogLevelWarning, each return one display
        /// string. Nothing here maps them to an enum or numeric level, and their declaration order
        /// sets no ranking.
        /// </summary>
        public static string LogLevelDebug
        {
            get
            {
                return ResourceManager.GetString("LogLevelDebug", resourceCulture);
            }
        }

        public static string LogLevelDetail
        {
            get
            {
                return ResourceManager.GetString("LogLevelDetail", resourceCulture);
            }
        }

        public static string LogLevelError
        {
            get
            {
                return ResourceManager.GetString("LogLevelError", resourceCulture);
            }
        }

        public static string LogLevelInfoDetailed
        {
            get
            {
                return ResourceManager.GetString("LogLevelInfoDetailed", resourceCulture);
            }
        }

        public static string LogLevelInfoSimple
        {
            get
            {
                return ResourceManager.GetString("LogLevelInfoSimple", resourceCulture);
            }
        }

        public static string LogLevelInfoStandard
        {
            get
            {
                return ResourceManager.GetString("LogLevelInfoStandard", resourceCulture);
            }
        }

        public static string LogLevelNone
        {
            get
            {
                return ResourceManager.GetString("LogLevelNone", resourceCulture);
            }
        }

        public static string LogLevelNormal
        {
            get
            {
                return ResourceManager.GetString("LogLevelNormal", resourceCulture);
            }
        }

        public static string LogLevelVerbose
        {
            get
            {
                return ResourceManager.GetString("LogLevelVerbose", resourceCulture);
            }
        }

        public static string LogLevelWarning
        {
            get
            {
                return ResourceManager.GetString("LogLevelWarning", resourceCulture);
            }
        }

        public static string LogMaxFilesInvalidValueErrorMsg
        {
            get
            {
                return ResourceManager.GetString("LogMaxFilesInvalidValueErrorMsg", resourceCulture);
            }
        }

        public static string LogMaxLogFiles
        {
            get
            {
                return ResourceManager.GetString("LogMaxLogFiles", resourceCulture);
            }
        }

        /// <summary>
        /// LogOptionH, LogOptionH1, LogOptionH11 and LogOptionH2 are four separate keys. H11 is its
        /// own literal, not H1 looked up twice, and the digits carry no meaning inside these
        /// getters.
        /// </summary>
        public static string LogOptionH
        {
            get
            {
                return ResourceManager.GetString("LogOptionH", resourceCulture);
            }
        }

        public static string LogOptionH1
        {
            get
            {
                return ResourceManager.GetString("LogOptionH1", resourceCulture);
            }
        }

        public static string LogOptionH11
        {
            get
            {
                return ResourceManager.GetString("LogOptionH11", resourceCulture);
            }
        }

        public static string LogOptionH2
        {
            get
            {
                return ResourceManager.GetString("LogOptionH2", resourceCulture);
            }
        }

        /// <summary>
        /// The L, S and W option pairs follow the same rule: each letter, with or without its
        /// trailing 1, is a distinct key string passed unchanged to GetString.
        /// </summary>
        public static string LogOptionL
        {
            get
            {
                return ResourceManager.GetString("LogOptionL", resourceCulture);
            }
        }

        public static string LogOptionL1
        {
            get
            {
                return ResourceManager.GetString("LogOptionL1", resourceCulture);
            }
        }

        public static string LogOptionS
        {
            get
            {
                return ResourceManager.GetString("LogOptionS", resourceCulture);
            }
        }

        public static string LogOptionS1
        {
            get
            {
                return ResourceManager.GetString("LogOptionS1", resourceCulture);
            }
        }

        public static string LogOptionW
        {
            get
            {
                return ResourceManager.GetString("LogOptionW", resourceCulture);
            }
        }

        public static string LogOptionW1
        {
            get
            {
                return ResourceManager.GetString("LogOptionW1", resourceCulture);
            }
        }

        public static string Logout
        {
            get
            {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }

        /// <summary>
        /// The abbreviation in LogPropertiesDisconnectedSOMErrorMsg is kept exactly as it stands in
        /// both the property name and the key.
        /// </summary>
        public static string LogPropertiesDisconnectedSOMErrorMsg
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesDisconnectedSOMErrorMsg", resourceCulture);
            }
        }

        /// <summary>
        /// LogPropertiesErrMsg1, 2 and 3 are three independent entries. A caller that needs a
        /// particular one has to name that property; none of them is derived from another.
        /// </summary>
        public static string LogPropertiesErrMsg1
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesErrMsg1", resourceCulture);
            }
        }

        public static string LogPropertiesErrMsg2
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesErrMsg2", resourceCulture);
            }
        }

        public static string LogPropertiesErrMsg3
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesErrMsg3", resourceCulture);
            }
        }

        public static string LogPropertiesInstruction
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesInstruction", resourceCulture);
            }
        }

        /// <summary>
        /// LogPropertiesLogFilePathPrompt and LogPropertiesLogFileSizePrompt are prompt texts only.
        /// They pair in wording with InvalidLogFilePathMsg and InvalidLogFileSizeValue above, but
        /// no path or size is checked here.
        /// </summary>
        public static string LogPropertiesLogFilePathPrompt
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesLogFilePathPrompt", resourceCulture);
            }
        }

        public static string LogPropertiesLogFileSizePrompt
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesLogFileSizePrompt", resourceCulture);
            }
        }

        public static string LogPropertiesLogLevelPrompt
        {
            get
            {
                return ResourceManager.GetString("LogPropertiesLogLevelPrompt", resourceCulture);
            }
        }

        public static string LogPropertyTitle
        {
            get
            {
                return ResourceManager.GetString("LogPropertyTitle", resourceCulture);
            }
        }

        public static string LongitudePrompt
        {
            get
            {
                return ResourceManager.GetString("LongitudePrompt", resourceCulture);
            }
        }

        public static string LongLivedTokensLabel
        {
            get
            {
                return ResourceManager.GetString("LongLivedTokensLabel", resourceCulture);
            }
        }

        public static string LowerLeftExtent
        {
            get
            {
                return ResourceManager.GetString("LowerLeftExtent", resourceCulture);
            }
        }

        public static string LowIsolationText
        {
            get
            {
                return ResourceManager.GetString("LowIsolationText", resourceCulture);
            }
        }

        /// <summary>
        /// MachineCapacityLabel and MachineCapacityUnlimitedLabel are two lookups. Choosing between
        /// them, for example by whether a capacity is unlimited, happens in the caller.
        /// </summary>
        public static string MachineCapacityLabel
        {
            get
            {
                return ResourceManager.GetString("MachineCapacityLabel", resourceCulture);
            }
        }

        public static string MachineCapacityUnlimitedLabel
        {
            get
            {
                return ResourceManager.GetString("MachineCapacityUnlimitedLabel", resourceCulture);
            }
        }

        /// <summary>
        /// Magnifier, MagnifierDescription and MagnifierTooltip are three independent entries. Code
        /// that shows all three makes three GetString calls with the same resourceCulture.
        /// </summary>
        public static string Magnifier
        {
            get
            {
                return ResourceManager.GetString("Magnifier", resourceCulture);
            }
        }

        public static string MagnifierDescription
        {
            get
            {
                return ResourceManager.GetString("MagnifierDescription", resourceCulture);
            }
        }

        public static string MagnifierTooltip
        {
            get
            {
                return ResourceManager.GetString("MagnifierTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// MailSentFailed and MailSentSuccessful return status text only. Reading them sends no
        /// mail and checks no result.
        /// </summary>
        public static string MailSentFailed
        {
            get
            {
                return ResourceManager.GetString("MailSentFailed", resourceCulture);
            }
        }

        public static string MailSentSuccessful
        {
            get
            {
                return ResourceManager.GetString("MailSentSuccessful", resourceCulture);
            }
        }

        public static string MakeBackgroundTransparent
        {
            get
            {
                return ResourceManager.GetString("MakeBackgroundTransparent", resourceCulture);
            }
        }

        public static string ManageCustomTasks
        {
            get
            {
                return ResourceManager.GetString("ManageCustomTasks", resourceCulture);
            }
        }

        public static string ManageFolders
        {
            get
            {
                return ResourceManager.GetString("ManageFolders", resourceCulture);
            }
        }

        /// <summary>
        /// ManagerRequires returns just the stored text under its key. Any requirement it describes
        /// is neither tested nor enforced in this getter.
        /// </summary>
        public static string ManagerRequires
        {
            get
            {
                return ResourceManager.GetString("ManagerRequires", resourceCulture);
            }
        }

        /// <summary>
        /// MapCopyrightText, MapCopyrightTextDescription and MapCopyrightTextTooltip extend one
        /// prefix with different suffixes. Each suffix yields a separate key, and therefore a
        /// separate entry.
        /// </summary>
        public static string MapCopyrightText
        {
            get
            {
                return ResourceManager.GetString("MapCopyrightText", resourceCulture);
            }
        }

        public static string MapCopyrightTextDescription
        {
            get
            {
                return ResourceManager.GetString("MapCopyrightTextDescription", resourceCulture);
            }
        }

        public static string MapCopyrightTextTooltip
        {
            get
            {
                return ResourceManager.GetString("MapCopyrightTextTooltip", resourceCulture);
            }
        }

        public static string MapDisplayProperties
        {
            get
            {
                return ResourceManager.GetString("MapDisplayProperties", resourceCulture);
            }
        }

        public static string MapDocumentPrompt
        {
            get
            {
                return ResourceManager.GetString("MapDocumentPrompt", resourceCulture);
            }
        }

        /// <summary>
        /// MapElementProperties follows the same pattern as every getter before it: one GetString
        /// call with its own name as the key and resourceCulture as the culture. A new entry added
        /// to this list needs the same shape to behave the same way.
        /// </summary>
        public static string MapElementProperties
        {
            get
            {
                return ResourceManager.GetString("MapElementProperties", resourceCulture);
            }
        }
    }
}
