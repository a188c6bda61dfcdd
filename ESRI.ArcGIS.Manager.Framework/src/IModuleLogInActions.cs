namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Log-in actions that a module contributes through its configuration.
    /// </summary>
    public interface IModuleLogInActions : ILogInActions
    {
    }
}
