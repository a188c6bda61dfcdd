using System;
using System.Web;
using System.Xml.Linq;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ServerManager
{
    /// <summary>
    /// The state of the GIS server of the services configuration, for the shell's status box.
    /// </summary>
    public class SOMStatusProviderFactory : ISOMStatusProviderFactory
    {
        /// <summary>
        /// Whether the server answers.
        /// </summary>
        public bool IsSOMOnline()
        {
            try
            {
                using (ServerManagerFactoryHelper.Connect())
                {
                    return true;
                }
            }
            catch (NoSOMConnectionException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes whether the server is online, and when that was checked, to SOMStatus.xml in the
        /// folder of the DisconnectedSOMServerLogPath setting.
        /// </summary>
        public void StoreSOMStatus()
        {
            string file = HttpContext.Current.Server.MapPath(AppSettings.DisconnectedSOMServerLogPath + "SOMStatus.xml");
            new XElement("SOMStatus", new XAttribute("online", IsSOMOnline()), new XAttribute("checked", DateTime.Now)).Save(file);
        }

        /// <summary>
        /// When the server started; DateTime.MinValue when it does not answer.
        /// </summary>
        public DateTime GetStartDateTime()
        {
            try
            {
                using (AGSServerConnection connection = ServerManagerFactoryHelper.Connect())
                {
                    return connection.ServerObjectAdmin.StartTime;
                }
            }
            catch (NoSOMConnectionException)
            {
                return DateTime.MinValue;
            }
        }
    }
}
