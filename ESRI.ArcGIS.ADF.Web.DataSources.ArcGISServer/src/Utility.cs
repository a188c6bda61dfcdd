/*
 * Creates ArcGIS Server contexts for server objects, reusing non-pooled ones across requests by
 * caching them in ASP.NET session state. The cache key comes from the host and object name, or
 * from a name the caller supplies. Pooled objects get a fresh context from the server object
 * manager on each call. DisposeServerContext tears a context down but does not remove it from
 * session.
 */
using System;
using System.Web;
using System.Web.SessionState;

using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
  /// <summary>
  /// Utility class, contains all the common conversion methods.
  /// </summary>
  internal class Utility : ESRI.ArcGIS.ADF.Web.Utility
  {
    #region Methods
    public static String GetSessionServerContextName(String host, String serverObject)
    {
      // Example: host "gis1" and object "World" give "servercontext_gis1_World", the key used by
      // the session overload to cache that context.
      return String.Format("servercontext_{0}_{1}", host, serverObject);
    }

    public static String GetServerObjectType(AGSServerConnection connection, String serverObject)
    {
      String sot = null;
      // Map server is checked first, so an object matching both is typed as a map server; null is
      // returned if neither matches.
      if (connection.IsMapServer(serverObject))
        sot = Constants.AGS_MAPSERVER_TYPE;
      else if (connection.IsGeocodeServer(serverObject))
        sot = Constants.AGS_GEOCODE_TYPE;

      return sot;
    }

    public static IServerContext CreateServerContext(AGSServerConnection connection, String serverObject, String serverObjectType)
    {
      return connection.ServerObjectManager.CreateServerContext(serverObject, serverObjectType);
    }

    public static IServerContext CreateServerContext(AGSServerConnection connection, String serverObject, String serverObjectType, HttpSessionState session)
    {
      // Pooled contexts are never cached; each call creates a new one.
      if (connection.IsServerObjectPooled(serverObject, serverObjectType))
        return CreateServerContext(connection, serverObject, serverObjectType);
      else
      {
        String contextName = null;
        IServerContext context = null;
        if (session != null)
        {
          contextName = GetSessionServerContextName(connection.Host, serverObject);
          context = session[contextName] as IServerContext;
        }
        // A context is only created when none is cached or no session exists; any creation failure
        // surfaces as an ArgumentException naming serverObject, dropping the original exception.
        if (context == null)
        {
          try
          {
            context = CreateServerContext(connection, serverObject, serverObjectType);
          }
          catch
          {
            throw new ArgumentException("serverObject");
          }
        }
        // Storing again is harmless for a context read from session and caches a new one for later
        // requests.
        if (session != null)
          session[contextName] = context;
        return context;
      }
    }

    public static IServerContext CreateServerContext(AGSServerConnection connection, String serverObject, String serverObjectType, String contextName)
    {
      if (connection.IsServerObjectPooled(serverObject, serverObjectType))
        return CreateServerContext(connection, serverObject, serverObjectType);
      else
      {
        String sessionContextName = null;
        IServerContext context = null;
        HttpSessionState session = null;
        // Reading Session can fail outside a request; the failure is swallowed, so the context is
        // simply not cached.
        try
        {
          HttpContext httpContext = HttpContext.Current;
          if (httpContext != null)
            session = httpContext.Session;
        }
        catch { }
        if (session != null)
        {
          // The key uses only contextName, so calls for different server objects with the same
          // contextName share one cached context.
          sessionContextName = String.Format("servercontext_{0}", contextName);
          context = session[sessionContextName] as IServerContext;
        }
        if (context == null)
        {
          try
          {
            context = CreateServerContext(connection, serverObject, serverObjectType);
          }
          catch
          {
            throw new ArgumentException("serverObject");
          }
        }
        if (session != null)
          session[sessionContextName] = context;
        return context;
      }
    }

    public static void DisposeServerContext(IServerContext context)
    {
      if (context != null)
      {
        try
        {
          // Failures here are only written to the console, and the COM release in finally still
          // runs.
          context.RemoveAll();
          context.ReleaseContext();
        }
        catch (Exception e)
        {
          System.Console.WriteLine(e.Message);
        }
        finally
        {
          ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(context);
        }
      }
    }
    #endregion
  }
}
