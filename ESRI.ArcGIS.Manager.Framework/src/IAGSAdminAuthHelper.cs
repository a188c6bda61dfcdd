/*
 * Declares one check that takes the user, domain, password and server and returns a bool.
 */
namespace ESRI.ArcGIS.Manager.Framework
{
    public interface IAGSAdminAuthHelper
    {
        bool IsAGSAdminGroupUser(string User, string Domain, string Password, string ArcGISServer);
    }
}
