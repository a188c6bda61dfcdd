using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService.TokenService;

namespace ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService
{
    /// <summary>
    /// The base of the map and geocode resources: name, data source, the JSON resource
    /// definition (its "Staging" flag is read here), the service token, and the resource's
    /// life cycle. The base keeps no state of its own; the resources store theirs under
    /// <see cref="key"/> in the data source's state.
    /// </summary>
    [Serializable]
    public abstract class GISResource : IGISResource
    {
        private string name = String.Empty;
        private IGISDataSource dataSource;
        private string resourceDefinition = String.Empty;

        /// <summary>
        /// Set by Initialize, cleared by Dispose; a resource may set it from its validation.
        /// </summary>
        protected bool initialized;

        /// <summary>
        /// Gets or sets the name of the resource.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the data source that made the resource.
        /// </summary>
        public IGISDataSource DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// Gets or sets the JSON resource definition.
        /// </summary>
        public string ResourceDefinition
        {
            get { return resourceDefinition; }
            set { resourceDefinition = value; }
        }

        /// <summary>
        /// Gets whether the resource is initialized.
        /// </summary>
        public bool Initialized
        {
            get { return initialized; }
        }

        /// <summary>
        /// The prefix of the resource's entries in the data source's state: its name.
        /// </summary>
        protected string key
        {
            get { return name; }
        }

        /// <summary>
        /// Gets whether the definition asks for the staging service.
        /// </summary>
        public bool UseStagingServer
        {
            get
            {
                bool useStaging;
                FromResourceDefinition(resourceDefinition, out useStaging);
                return useStaging;
            }
        }

        /// <summary>
        /// Gets the token that the service calls carry, from the data source's identity: the
        /// "key" of a newer identity ("key=...") as it is, or for an old account identity
        /// ("user=...;pwd=...") a client token from the token service. Null when the identity
        /// gives neither or the token service refuses the account.
        /// </summary>
        public string Token
        {
            get
            {
                if (dataSource == null || String.IsNullOrEmpty(dataSource.Identity))
                {
                    return null;
                }
                foreach (string pair in dataSource.Identity.Split(';'))
                {
                    if (pair.StartsWith("key=", StringComparison.OrdinalIgnoreCase) && pair.Length > 4)
                    {
                        return pair.Substring(4);
                    }
                }
                Identity account = Identity.FromString(dataSource.Identity);
                if (String.IsNullOrEmpty(account.UserName) || String.IsNullOrEmpty(account.Password))
                {
                    return null;
                }
                CommonServiceProxy proxy = new CommonServiceProxy();
                proxy.Credentials = new NetworkCredential(account.UserName, account.Password);
                TokenSpecification specification = new TokenSpecification();
                specification.ClientIPAddress = (HttpContext.Current == null) ? String.Empty : HttpContext.Current.Request.UserHostAddress;
                specification.TokenValidityDurationMinutes = 480;
                try
                {
                    return proxy.GetClientToken(specification);
                }
                catch (WebException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the "Staging" flag of a JSON resource definition; false when the definition is
        /// not a JSON object or has no such flag.
        /// </summary>
        internal static void FromResourceDefinition(string resourceDefinition, out bool useStaging)
        {
            useStaging = false;
            Dictionary<string, object> definitions = null;
            try
            {
                definitions = new JavaScriptSerializer().DeserializeObject(resourceDefinition) as Dictionary<string, object>;
            }
            catch
            {
            }
            if (definitions != null && definitions.ContainsKey("Staging") && definitions["Staging"] is bool)
            {
                useStaging = (bool)definitions["Staging"];
            }
        }

        /// <summary>
        /// Initializes the resource.
        /// </summary>
        public virtual void Initialize()
        {
            initialized = true;
        }

        /// <summary>
        /// Releases the resource; it must be initialized again before use.
        /// </summary>
        public virtual void Dispose()
        {
            initialized = false;
        }

        /// <summary>
        /// Stores the resource's state in the data source's state.
        /// </summary>
        public virtual void SaveState()
        {
        }

        /// <summary>
        /// Removes the resource's state from the data source's state.
        /// </summary>
        public virtual void ClearState()
        {
        }

        /// <summary>
        /// Determines if the specified type of functionality is supported.
        /// </summary>
        public abstract bool SupportsFunctionality(Type functionalityType);

        /// <summary>
        /// Creates a functionality of the given type, or null when it is not supported.
        /// </summary>
        public abstract IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName);
    }
}
