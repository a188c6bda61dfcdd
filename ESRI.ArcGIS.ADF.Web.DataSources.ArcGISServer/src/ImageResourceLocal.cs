/*
 * An image service resource reached through a local server connection. The first read of
 * ImageServerProxy or ServerContextInfo lazily builds a RequiresInitProps. That object finds or
 * creates a ServerContextInfo in the data source's serverContexts under the name from
 * getContextName, adds one to its resource count, initializes it and wraps it in a DCOM proxy.
 * Dispose looks the context up by the same name, takes one off its count, detaches the proxy and
 * drops the cached props, so the next access rebuilds them.
 */
namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
  using System;

  [Serializable]
  public class ImageResourceLocal : ImageResourceBase
  {
    public ImageResourceLocal() {}

    public ImageResourceLocal(string name, GISDataSourceLocal service)
    {
      Name = name;
      base.DataSource = service;
    }

    public ServerContextInfo ServerContextInfo
    {
      get { return InitProps.ServerContext; }
    }

    public ESRI.ArcGIS.Carto.IImageServer ImageServer
    {
      get
      {
        return this.ServerContextInfo.ServerContext.ServerObject as ESRI.ArcGIS.Carto.IImageServer;
      }
    }

    bool _isShared = true;
    public bool IsServerContextShared
    {
      get { return _isShared; }
      set
      {
        // The context name depends on the flag, so the old context is released under its old name
        // before the flag changes; otherwise its count would never be decremented.
        if (value != _isShared && initProps != null)
          Dispose();
            
        _isShared = value;
      }
    }

    /// <summary>
    /// Example: DataSource "ds", service "Elev" and Name "r1" give "ds_Elev_IMG" when shared and
    /// "ds_Elev_r1_IMG" when not. So shared resources of one service meet in one context.
    /// </summary>
    private string getContextName()
    {
      string contextName = null;
      if (IsServerContextShared)
        contextName = string.Format("{0}_{1}_IMG", DataSource.Name, ImageResourceDefinition.Service);
      else
        contextName = string.Format("{0}_{1}_{2}_IMG", DataSource.Name, ImageResourceDefinition.Service, Name);

      return contextName;
    }
   
    private RequiresInitProps InitProps
    {
      get
      {
        if (initProps == null)
          initProps = new RequiresInitProps(this);

        return initProps; 
      }
    }
    private RequiresInitProps initProps;
   
    public override ESRI.ArcGIS.ADF.ArcGISServer.ImageServerProxy ImageServerProxy
    {
      get { return InitProps.Proxy; }
    }

    public override void Dispose()
    {
      if (initProps != null)
      {
        string key = getContextName();
        GISDataSourceLocal ds = DataSource as GISDataSourceLocal;
        ServerContextInfo sc = ds.serverContexts[key] as ServerContextInfo;
        if (sc != null)
          sc.RemoveFromResourceCount();

        // prevent object from being returned twice
        ESRI.ArcGIS.ADF.ArcGISServer.ImageServerDcomProxy proxy = ImageServerProxy as ESRI.ArcGIS.ADF.ArcGISServer.ImageServerDcomProxy;
        proxy.ServerContext = null;

        // Clearing the field makes the next InitProps read construct a new instance, which adds to
        // the count again.
        initProps = null;
      }
      base.Dispose();
    }

    public override void PerformValidation()
    {
      // Reading Timeout forces the lazy context and proxy setup, so a connection or context
      // failure surfaces as an exception here.
      int x = ImageServerProxy.Timeout;
    }
	
    [Serializable]
    private class RequiresInitProps
    {
      /// <summary>
      /// Neither field is serialized, so a serialized copy of these props carries no context or
      /// proxy.
      /// </summary>
      [NonSerialized]
      public ServerContextInfo ServerContext;
      [NonSerialized]
      public ESRI.ArcGIS.ADF.ArcGISServer.ImageServerProxy Proxy;

      public RequiresInitProps()
      {
      }

      public RequiresInitProps(ImageResourceLocal mr)
      {
        GISDataSourceLocal dataSource = mr.DataSource as GISDataSourceLocal;
			
        string contextName = mr.getContextName();
        ServerContext = dataSource.serverContexts[contextName] as ServerContextInfo;
        if (ServerContext == null)
          ServerContext = new ServerContextInfo(dataSource, mr.ImageResourceDefinition.Service, contextName, Constants.AGS_IMAGESERVER_TYPE);
 
        // Each construction adds exactly one to the count, which balances the single
        // RemoveFromResourceCount in Dispose.
        ServerContext.AddToResourceCount();
        ServerContext.Initialize(); // if not already done
			
        Proxy = new ESRI.ArcGIS.ADF.ArcGISServer.ImageServerDcomProxy(ServerContext.ServerContext, false);
#pragma warning disable 612, 618
        ((ESRI.ArcGIS.ADF.ArcGISServer.ImageServerDcomProxy) Proxy).DcomProxy.XmlNamespaceSubstitute = dataSource.XmlNamespaceSubstitute;
#pragma warning restore 612, 618
      }
    }
    
  }
}
