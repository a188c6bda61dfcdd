using System;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// The mail server settings of a web application.
    /// </summary>
    [Serializable]
    public class SmtpInfo
    {
    }
}
