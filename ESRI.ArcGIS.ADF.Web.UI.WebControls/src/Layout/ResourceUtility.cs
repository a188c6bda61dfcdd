using System;
using System.Collections.Generic;
using System.Resources;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout
{
    /// <summary>
    /// The page-layout control's strings, from the resources embedded in its assembly.
    /// </summary>
    [Serializable]
    internal class ResourceUtility
    {
        private static Dictionary<String, ResourceManager> resourceMgrs = new Dictionary<String, ResourceManager>();

        /// <summary>The string of the name; null when the resources have none.</summary>
        internal static String GetStringResource(String name)
        {
            return GetString(typeof(ResourceUtility).Namespace + ".Resources.Resources", name, typeof(ResourceUtility));
        }

        private static String GetString(String baseName, String name, Type type)
        {
            ResourceManager rsrcMgr = null;
            lock (resourceMgrs)
            {
                if (!resourceMgrs.TryGetValue(baseName, out rsrcMgr))
                {
                    rsrcMgr = new ResourceManager(baseName, type.Assembly);
                    resourceMgrs[baseName] = rsrcMgr;
                }
            }
            return rsrcMgr.GetString(name);
        }
    }

    /// <summary>
    /// A property's description for the property browser, looked up by resource name.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    internal class ResDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private bool replaced;

        public ResDescriptionAttribute(string resourceName) : base(resourceName)
        {
        }

        /// <summary>The resource's text, or the resource name when there is none.</summary>
        public override string Description
        {
            get
            {
                if (!replaced)
                {
                    replaced = true;
                    DescriptionValue = ResourceUtility.GetStringResource(base.Description) ?? base.Description;
                }
                return base.Description;
            }
        }
    }
}
