using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Management;
using System.Web.Configuration;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// IWebConfigManager
    /// </summary>
    public interface IWebConfigManager
    {
        #region AppSettings

        /// <summary>
        /// Get the AppSettings value in Web.config file for the specified key
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="key">key</param>
        /// <returns>string value</returns>
        string GetAppSettingsKeyFromConfig(ISite site, string key);
        
        /// <summary>
        /// Set add a key in the AppSettings of the Web.config file of the given site
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        /// <returns>true if successful</returns>
        bool SetAppSettingsKeyInConfig(ISite site, string key, string value);

        /// <summary>
        /// Sets AppSettings keys and its values in the Web.config file of the given site
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="keys">NameValueCollection of keys and values</param>
        void SetAppSettingKeysInConfig(ISite site, NameValueCollection keys);
        #endregion

        #region Authentication / Impersonation
        /// <summary>
        /// Gets Identity creds from web.config
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="isImpersonate">bool</param>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="status">String containing success/failure reasons</param>
        /// <returns>returns true/false for success</returns>
        bool GetIdentity(ISite site, out bool isImpersonate, out string username, out string password, out string status);

        /// <summary>
        /// Sets Identity creds into web.config
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="isImpersonate">bool</param>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="encrypt">bool</param>
        /// <param name="status">String containing success/failure reasons</param>
        /// <returns>returns true/false for success</returns>
        bool SetIdentity(ISite site, bool isImpersonate, string username, string password, bool encrypt, out string status);

        #endregion

        #region Authorization

        /// <summary>
        /// Saves the Locations and their authorization rules to the specified web.config file as an XML
        /// string that is parsed by an XDocument
        /// </summary>
        /// <param name="webSite">parent website</param>
        /// <param name="locationSitePath">site path of the particular web application</param>
        /// <param name="webConfigFilePath">web config file path</param>
        /// <param name="serializedRules">serialized authorization rules</param>
        /// <returns>true/false for success</returns>
        bool SaveLocationsAndRulesToWebConfigFile(ISite webSite, string locationSitePath, string webConfigFilePath, List<SerializableAuthorizationRule> serializedRules);

        /// <summary>
        /// Check if user/group has right permission in Web.config
        /// </summary>
        /// <param name="principal">users or roles act upon by role manager or any application</param>
        /// <param name="site">ISite object</param>
        /// <param name="operation">AllowAccess or DenyAccess</param>
        /// <returns>true/false</returns>
        bool CheckPermission(string principal, ISite site, string operation);

        /// <summary>
        /// Checks if any descendant locations have different permissions than the given site and principal 
        /// </summary>
        /// <param name="principal">principal string e.g. everyone</param>
        /// <param name="site">site location, e.g Default Web Site/ArcGIS</param>
        /// <param name="action">Allow or Deny action</param>
        /// <returns>returns true/false</returns>
        bool CheckForDescendantsWithDifferentPermissions(string principal, ISite site, AuthorizationRuleAction action);

        /// <summary>
        /// Updates permissions of the given location and principal
        /// </summary>
        /// <param name="principal">users or roles act upon by role manager or any application</param>
        /// <param name="site">ISite object</param>
        /// <param name="action">allow or deny</param>
        void UpdatePermissions(string principal, ISite site, AuthorizationRuleAction action);
        #endregion

        #region Role Manager / Membership

        /// <summary>
        /// Sets Default Role Provder in Web.config
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="defaultProvider">provider (WindowsTokenRoleProvider|default|custom)</param>
        /// <param name="connectionStringName">Optional name of connection string</param>
        /// <param name="connectionString">Optional connection string</param>
        /// <returns>true/false for success</returns>
        bool SetDefaultRoleProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString);

        /// <summary>
        /// Sets Default Membership Provder in Web.config
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="defaultProvider">provider (AspNetActiveDirectoryMembershipProvider|AspNetSqlMembershipProvider|custom)</param>
        /// <param name="connectionStringName">Optional name of connection string</param>
        /// <param name="connectionString">Optional connection string</param>
        /// <returns>true/false for success</returns>
        bool SetDefaultMembershipProvider(ISite site, string defaultProvider, string connectionStringName, string connectionString);

        #endregion

        /// <summary>
        /// Sets Authentication settings given a boolean on Windows Authentication
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="isWindowsAuth">true (Windows) | false (none)</param>
        /// <returns>true/false for success</returns>
        bool SetAuthenticationInConfig(ISite site, bool isWindowsAuth);

        /// <summary>
        /// Save locations with authorization rules in memory to Web.config
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="rules">collection of authorization rules</param>
        /// <returns>true/false for success</returns>
        bool SaveRulesForWebApplication(ISite site, List<SerializableAuthorizationRule> rules);

        /// <summary>
        /// Get authorization rules for the given location
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>list of serializable authorization rules</returns>
        List<SerializableAuthorizationRule> GetRulesForWebApplication(ISite site);

        /// <summary>
        /// Gets custom membership providers from Web.config
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>list of provider list items</returns>
        List<ProviderListItem> GetCustomMembershipProviders(ISite site);

        /// <summary>
        /// Gets custom role providers from the web.config
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>list of provider list items</returns>
        List<ProviderListItem> GetCustomRoleProviders(ISite site);

        /// <summary>
        /// Gets the current state of the Role Manager feature for this website
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>true if enabled, false otherwise</returns>
        bool IsRoleManagerEnabled(ISite site);

        /// <summary>
        /// Enables/disables the role manager on the given site (also updates config provider to active directory)
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="enabled">true to enable, false to disable</param>
        void SetRoleManagerEnabled(ISite site, bool enabled);

        /// <summary>
        /// Gets the currently enabled default provider for roles, as provider name
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>name of role provider</returns>
        string GetDefaultProviderForRoles(ISite site);

        /// <summary>
        /// Gets the currently enabled default provider for membership, as provider name
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>name of membership provider</returns>
        string GetDefaultProviderForMembership(ISite site);

        /// <summary>
        /// Returns an object with a LoadFromConfig method defined by its IConfigInitializable interface
        /// </summary>
        /// <typeparam name="T">type of mail manager which can be initialized from config</typeparam>
        /// <param name="site">ISite object</param>
        /// <returns>returns generic type object</returns>
        T GenerateObjectFromConfig<T>(ISite site) where T : IConfigInitializable, new();

        /// <summary>
        /// Sets SMTP server fields and from configuration
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <param name="info">SmtpInfo object</param>
        /// <returns>returns true/false for success</returns>
        bool SetSmtpSettings(ISite site, SmtpInfo info);

        /// <summary>
        /// Check if Window Authentication is True
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>true if windows auth</returns>
        bool IsWindowsAuth(ISite site);

        /// <summary>
        /// Checks if Active Directory membership provider is the default provider for membership
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>returns true if active directory is default provider</returns>
        bool IsActiveDirectoryProvider(ISite site);

        /// <summary>
        /// Checks if SqlServer provider is the default provider for membership
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>returns true if sqlserver is default provider</returns>
        bool IsSqlServerProvider(ISite site);

        /// <summary>
        /// Checks if windows role provider is the default provider of roles
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>returns true if roles is default provider</returns>
        bool UseWindowsRoles(ISite site);

        /// <summary>
        /// Access to web.config is given to the administrator
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>returns true if able to edit web config</returns>
        bool CanEditWebConfig(ISite site);

        /// <summary>
        /// Restart the asp.net web site
        /// </summary>
        /// <param name="site">ISite object</param>
        void RestartSite(ISite site);

        /// <summary>
        /// Removes all settings related to security
        /// </summary>
        /// <param name="site">ISite object</param>
        /// <returns>true/false</returns>
        bool RemoveAllSecuritySettings(ISite site);

        /// <summary>
        /// Copies the security settings from one site to another site
        /// </summary>
        /// <param name="fromSite">the ISite you are moving settings from</param>
        /// <param name="toSite">the ISite you will receive the settings from fromSite</param>
        /// <returns>returns true if successful</returns>
        bool CopySecuritySettings(ISite fromSite, ISite toSite);

        /// <summary>
        /// Creates a new database for storing users and roles
        /// </summary>
        /// <param name="connectionString">connection string info used to make the new database</param>
        /// <param name="features">features that are configured to use this database</param>
        void CreateNewDB(ConnectionStringInfo connectionString, SqlFeatures features);

        /// <summary>
        /// Gets the current Page Theme value from the Admin Framework web.config
        /// </summary>
        /// <param name="site">ISite of the ArcGIS asp.net web site</param>
        /// <returns>returns the theme used (default or black)</returns>
        string GetPageTheme(ISite site);

        /// <summary>
        /// Saves the Page Theme value to the Admin Framework web.config
        /// </summary>
        /// <param name="site">ISite of the ArcGIS asp.net web site</param>
        /// <param name="themeName">theme name (default or black)</param>
        void SetPageTheme(ISite site, string themeName);
    }
}
