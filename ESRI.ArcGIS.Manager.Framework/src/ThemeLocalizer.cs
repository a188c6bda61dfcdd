using System.Globalization;
using System.IO;
using System.Threading;
using System.Web.Hosting;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Chooses the style sheet theme of the manager pages for the current culture.
    /// </summary>
    public static class ThemeLocalizer
    {
        private const string DefaultTheme = "Default";

        /// <summary>
        /// Returns the theme of the current UI culture ("Default_de-DE", then "Default_de") where
        /// App_Themes holds one, else the default theme.
        /// </summary>
        public static string GetTheme()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            foreach (string name in new string[] { culture.Name, culture.TwoLetterISOLanguageName })
            {
                string theme = DefaultTheme + "_" + name;
                string folder = HostingEnvironment.MapPath("~/App_Themes/" + theme);
                if (!string.IsNullOrEmpty(name) && folder != null && Directory.Exists(folder))
                    return theme;
            }
            return DefaultTheme;
        }
    }
}
