using System;
using System.ComponentModel;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout
{
    /// <summary>
    /// Attribute class which is used to assign a resource name for Property Browser categories.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple=false, Inherited=true)]
	internal class ResCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
        /// <summary>
        /// The resource name is stored as the category and is resolved lazily through
        /// GetLocalizedString.
        /// </summary>
        public ResCategoryAttribute(string resourceName) : base(resourceName)
        {
        }
        protected override string GetLocalizedString(string resourceName)
        {
            // The string is looked up in this assembly's resources first.
            string resString = ResourceUtility.GetStringResource(resourceName);
            // Falls back to the base lookup when the resource is missing or empty, so a category
            // never comes back blank because of a missing resource.
            if (string.IsNullOrEmpty(resString))
                resString = base.GetLocalizedString(resourceName);
            return resString;
        }
    }
}
