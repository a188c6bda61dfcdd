/*
 * Provides comparers that order Site objects for display, either by name or by the URL each site
 * would show. Both static properties create a new comparer on each access, ready to pass to a sort
 * such as List<Site>.Sort.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
  public class ApplicationsComparer
  {
    /// <summary>
    /// Returns an IComparer object that can sort a list of Site objects on the Name
    /// </summary>
    public static IComparer<Site> ApplicationNameSorter { get { return new ApplicationNameComparer(); } }
    /// <summary>
    /// Returns an IComparer object that can sort a list of Site objects on the Url
    /// </summary>
    public static IComparer<Site> ApplicationUrlSorter { get { return new ApplicationUrlComparer(); } }

    private class ApplicationNameComparer : IComparer<Site>
    {
      public int Compare(Site x, Site y)
      {
        // A null Name sorts before any named site, and two null names count as equal. Otherwise
        // the names are ordered with string.CompareTo, which is culture-sensitive.
        if (x.Name == null && y.Name == null) return 0;
        if (x.Name == null) return -1;
        if (y.Name == null) return 1;
        return x.Name.CompareTo(y.Name);
      }
    }
    private class ApplicationUrlComparer : IComparer<Site>
    {
      public int Compare(Site x, Site y)
      {
        // The public InternetHost wins; the plain Host is used only when InternetHost is null or
        // empty.
        string xHost = string.IsNullOrEmpty(x.InternetHost) ? x.Host : x.InternetHost;
        string yHost = string.IsNullOrEmpty(y.InternetHost) ? y.Host : y.InternetHost;
        int xDefaultDisplayPort = (x.HttpScheme == "https://") ? 443 : 80;
        int yDefaultDisplayPort = (y.HttpScheme == "https://") ? 443 : 80;
        string xPortSyntax = x.Port == xDefaultDisplayPort ? "/" : string.Format(":{0}/", x.Port);
        string yPortSyntax = y.Port == yDefaultDisplayPort ? "/" : string.Format(":{0}/", y.Port);
        string xUrl = String.Format("{0}{1}{2}{3}/{4}", x.HttpScheme, xHost, xPortSyntax, x.Name, string.Empty);
        string yUrl = String.Format("{0}{1}{2}{3}/{4}", y.HttpScheme, yHost, yPortSyntax, y.Name, string.Empty);
        if (xUrl == null && yUrl == null) return 0;
        if (xUrl == null) return -1;
        if (yUrl == null) return 1;
        return xUrl.CompareTo(yUrl);
      }
    }
  }
}
