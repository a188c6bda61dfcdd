/*
 * A map service resource reached through a local server connection. InitProps lazily builds its
 * state: it first restores the cached map info, default info and tile cache info from
 * DataSource.State under keyInit, which SaveState wrote as a hashtable. It then always runs
 * Initialize to find or create the server context and proxy, fetching from the server only the
 * info that is missing. ApplyMapDescriptionToServer pushes the resource's map description and
 * image display into the server object. Dispose restores the default description before it
 * releases the context count.
 */
namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
  using System;

  [Serializable]
  public class MapResourceLocal : MapResourceBase
  {
    public MapResourceLocal() {}

    public MapResourceLocal(string name, GISDataSourceLocal service)
    {
      Name = name;
      base.DataSource = service;
    }

    public ServerContextInfo ServerContextInfo
    {
      get { return InitProps.ServerContext; }
    }

    public ESRI.ArcGIS.Carto.IMapServer MapServer
    {
      get
      {
        return this.ServerContextInfo.ServerContext.ServerObject as ESRI.ArcGIS.Carto.IMapServer;
      }
    }

    private bool _isShared = true;
    public bool IsServerContextShared
    {
      get { return _isShared; }
      set
      {
        // As with the image resource, Dispose must run under the old context name before the flag
        // flips, so the old context's count is decremented.
        if (value != _isShared && initProps != null)
          Dispose();
            
        _isShared = value;
      }
    }

    private string getContextName()
    {
      string contextName = null;
      // Example: DataSource "ds", service "World", Name "r1" give "ds_World_Map" when shared and
      // "ds_World_r1_Map" when not.
      if (IsServerContextShared)
        contextName = string.Format("{0}_{1}_Map", DataSource.Name, Service);
      else
        contextName = string.Format("{0}_{1}_{2}_Map", DataSource.Name, Service, Name);

      return contextName;
    }
 
    public override ESRI.ArcGIS.ADF.ArcGISServer.MapServerProxy MapServerProxy
    {
      get { return InitProps.MapServerProxy; }
    }

    /// <summary>
    /// Filled once in Initialize from the first MapServerInfo; Dispose uses its
    /// DefaultMapDescription to undo an applied description.
    /// </summary>
    private ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo DefaultMapServerInfo
    {
      get { return InitProps.DefaultMapServerInfo; }
    }

    public override ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo MapServerInfo
    {
      get { return InitProps.MapServerInfo; }
    }

    public override ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo MapServerInfoReadOnly
    {
      // Returns the same instance as MapServerInfo, so callers can change the cached info through
      // it.
      get { return MapServerInfo; }
    }

    public override ESRI.ArcGIS.ADF.ArcGISServer.TileCacheInfo TileCacheInfoFromServer
    {
      get { return InitProps.TileCacheInfoFromServer; }
    }

    [System.Xml.Serialization.XmlIgnore]
    private RequiresInitProps InitProps
    {
      get
      {
        // Restored props carry only the saved info values. Initialize still runs in both branches
        // to rebuild the context and proxy, which are never saved.
        if (initProps == null)
        {
          if (DataSource != null && DataSource.State != null)
          {
            object obj = DataSource.State[keyInit];
            if (obj != null)
              initProps = RequiresInitProps.Restore(obj);
          }

          if (initProps == null)
            initProps = new RequiresInitProps();

          initProps.Initialize(this);
        }

        return initProps; 
      }
    }
	
    /// <summary>
    /// Nothing is written when initProps was never built, so an untouched resource leaves no entry
    /// in State.
    /// </summary>
    public override void SaveState()
    {
      base.SaveState();

      if (DataSource == null || DataSource.State == null)
        return;

      if (initProps != null)
        DataSource.State[keyInit] = initProps.Save();

    }

    [Serializable]
    private class RequiresInitProps
    {
      [NonSerialized] 
      public ServerContextInfo ServerContext;
      [NonSerialized]
      public ESRI.ArcGIS.ADF.ArcGISServer.MapServerProxy MapServerProxy;
      /// <summary>
      /// These three fields are not marked NonSerialized; they are the values Save and Restore
      /// carry across requests.
      /// </summary>
      public ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo DefaultMapServerInfo;
      public ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo MapServerInfo;
      public ESRI.ArcGIS.ADF.ArcGISServer.TileCacheInfo TileCacheInfoFromServer;

      public RequiresInitProps()
      {
      }

      public void Initialize(MapResourceLocal mr)
      {
        GISDataSourceLocal dataSource = mr.DataSource as GISDataSourceLocal;
        // For any other data source type, Initialize leaves every field as it was, so the context
        // and proxy stay null.
        if (dataSource == null)
          return;

        string contextName = mr.getContextName();
        ServerContext = dataSource.serverContexts[contextName] as ServerContextInfo;
        if (ServerContext == null)
          ServerContext = new ServerContextInfo(dataSource, mr.Service, contextName, Constants.AGS_MAPSERVER_TYPE);
 
        // One count is added for each Initialize, matched by the one removal in Dispose.
        ServerContext.AddToResourceCount();
        ServerContext.Initialize(); // if not already done
			
        // A new or restored instance has no proxy, since Restore never sets it. An existing proxy
        // is instead pointed at the current context.
        if (MapServerProxy == null)
        {
          MapServerProxy = new ESRI.ArcGIS.ADF.ArcGISServer.MapServerDcomProxy(ServerContext.ServerContext, false);
#pragma warning disable 612, 618
          ((ESRI.ArcGIS.ADF.ArcGISServer.MapServerDcomProxy) MapServerProxy).DcomProxy.XmlNamespaceSubstitute = dataSource.XmlNamespaceSubstitute;
#pragma warning restore 612, 618
        }
        else
        {
          ESRI.ArcGIS.ADF.ArcGISServer.MapServerDcomProxy proxy = 
            MapServerProxy as ESRI.ArcGIS.ADF.ArcGISServer.MapServerDcomProxy;
          proxy.ServerContext = ServerContext.ServerContext;
        }

        // Skipped when the info came back from State, which saves a server round trip.
        if (MapServerInfo == null)
        {
          // EnsureDataFrame runs before DataFrame is read, so GetServerInfo is given the frame it
          // prepares.
          mr.EnsureDataFrame(MapServerProxy);
          MapServerInfo = MapServerProxy.GetServerInfo(mr.DataFrame);
        }
  
        if (DefaultMapServerInfo == null)
        {
          DefaultMapServerInfo = Converter.BinaryClone(MapServerInfo) as ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo;
          // Tile info is looked up only together with the default info. A restored state that has
          // DefaultMapServerInfo keeps its saved tile info, even when that is null.
          if (TileCacheInfoFromServer == null)
          {
            try
            {
              // call GetCacheDescriptionInfo if supported
              ESRI.ArcGIS.ADF.ArcGISServer.CacheDescriptionInfo cacheDescriptionInfo = MapServerProxy.GetCacheDescriptionInfo(mr.DataFrame);
              // A cache that is not of the tiled type leaves TileCacheInfoFromServer null.
              if (cacheDescriptionInfo != null && cacheDescriptionInfo.ServiceType == ESRI.ArcGIS.ADF.ArcGISServer.esriCachedMapServiceType.esriCachedMapServiceTypeTiled)
                TileCacheInfoFromServer = cacheDescriptionInfo.TileCacheInfo;
            }
            catch
            {
              // If GetCacheDescriptionInfo throws, the fused-cache check and GetTileCacheInfo are
              // tried instead; an exception here propagates out of Initialize.
              if (MapServerProxy.HasSingleFusedMapCache(mr.DataFrame))
                TileCacheInfoFromServer = MapServerProxy.GetTileCacheInfo(mr.DataFrame);
            }
          }
        }
      }

      /// <summary>
      /// Only the three info values are stored; the context and proxy are rebuilt by Initialize
      /// after Restore.
      /// </summary>
      public object Save()
      {
        System.Collections.Hashtable ht = new System.Collections.Hashtable();

        ht["DefaultMapServerInfo"] = DefaultMapServerInfo;
        ht["MapServerInfo"] = MapServerInfo;
        ht["TileCacheInfoFromServer"] = TileCacheInfoFromServer;

        return ht;
      }

      public static RequiresInitProps Restore(object o)
      {
        RequiresInitProps ii = new RequiresInitProps();
        
        // Input that is not a Hashtable, or missing keys, yields null fields, which makes
        // Initialize fetch those values from the server again.
        if (o is System.Collections.Hashtable)
        {
          System.Collections.Hashtable ht = o as System.Collections.Hashtable;

          ii.DefaultMapServerInfo = ht["DefaultMapServerInfo"] as ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo;
          ii.MapServerInfo = ht["MapServerInfo"] as ESRI.ArcGIS.ADF.ArcGISServer.MapServerInfo;
          ii.TileCacheInfoFromServer = ht["TileCacheInfoFromServer"] as ESRI.ArcGIS.ADF.ArcGISServer.TileCacheInfo;
        }

        return ii;
      }

    }

    private RequiresInitProps initProps;
    /// <summary>
    /// Set by ApplyMapDescriptionToServer and cleared by Dispose once the default description has
    /// been put back.
    /// </summary>
    internal bool _mapDescriptionApplied = false;
    [NonSerialized]
    internal ESRI.ArcGIS.Carto.IImageDisplay _imageDisplay;
    /// <summary>
    /// Set to true by RefreshServerObjects.
    /// </summary>
    internal bool _serverObjectsRefreshed = false;
    
    public override void Dispose()
    {
      if (initProps != null)
      {
        // The default description goes back while the context is still counted.
        // applyMapDescription needs ServerContextInfo and MapServer, and RefreshServerObjects
        // needs an image display.
        if (_mapDescriptionApplied)
        {
          // Remove custom MapDescription.  RefreshServerObjects requires that ImageDisplay is nonNull
          applyMapDescription(DefaultMapServerInfo.DefaultMapDescription);
          ESRI.ArcGIS.Carto.IMapServerObjects mso2 = this.MapServer as ESRI.ArcGIS.Carto.IMapServerObjects;
          mso2.RefreshServerObjects();
          _mapDescriptionApplied = false;
        }

        string key = getContextName();
        GISDataSourceLocal ds = DataSource as GISDataSourceLocal;
        ServerContextInfo sc = ds.serverContexts[key] as ServerContextInfo;
        if (sc != null)
          sc.RemoveFromResourceCount();

        // prevent object from being returned twice
        ESRI.ArcGIS.ADF.ArcGISServer.MapServerDcomProxy msProxy = MapServerProxy as ESRI.ArcGIS.ADF.ArcGISServer.MapServerDcomProxy;
        if (msProxy != null)
          msProxy.ServerContext = null; 
     }

      base.Dispose();

      // Cleared after base.Dispose, so a later InitProps read rebuilds the context and adds to its
      // count again.
      initProps = null;
    }

    public static string[] GetDataFrames(string server, string service)
    {
      return GetDataFrames(server, service, false);
    }

    private static string[] GetDataFrames(string server, string service, bool forOneDataFrameReturnNameAsDefault)
    {
      // A null or empty server or service returns null without opening a connection.
      if (server == null || server.Length < 1 || service == null || service.Length < 1)
        return null;

      ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection conn = new ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection(server, null, true);
      return conn.GetDataFramesFromMapServerObject(service, forOneDataFrameReturnNameAsDefault);
    }

    private ESRI.ArcGIS.Carto.IImageDisplay getComImageDisplay(ESRI.ArcGIS.ADF.Web.ImageDescriptor descriptor)
    {
      // Copies the descriptor's DPI, height and width into a value object, then converts it into a
      // COM object inside the resource's server context.
      ESRI.ArcGIS.ADF.ArcGISServer.ImageDisplay imageDisp = new ESRI.ArcGIS.ADF.ArcGISServer.ImageDisplay();
      imageDisp.ImageDPI = descriptor.Dpi;
      imageDisp.ImageHeight = descriptor.Height;
      imageDisp.ImageWidth = descriptor.Width;

      // for symmetry with Converter.ComObjectToValueOBject, create ImageDisplay in server context
      return ESRI.ArcGIS.ADF.ArcGISServer.Converter.ValueObjectToComObject(imageDisp, ServerContextInfo.ServerContext) as ESRI.ArcGIS.Carto.IImageDisplay;
    }

    // This method copies state information from FunctionalityImpl objects into data source objects (such as layers, selections)
    // allowing functionality to work independently via property accessors.
    public void ApplyMapDescriptionToServer()
    {
      // Find the first functionality type that has an image descriptor
      ESRI.ArcGIS.ADF.Web.ImageDescriptor foundDisplay = null;
      // Every MapFunctionality that maintains state gets the resource's MapDescription and pushes
      // it to its data source objects. The image display comes from the first non-null
      // ImageDescriptor among them.
      foreach (ESRI.ArcGIS.ADF.Web.DataSources.IGISFunctionality resourceFunctionality in Functionalities)
      {
        MapFunctionality mapFunctionality = resourceFunctionality as MapFunctionality;
        if (mapFunctionality != null)
        {
          if (mapFunctionality.MaintainsState)
          {
            mapFunctionality.MapDescription = MapDescription;
            mapFunctionality.ApplyStateToDataSourceObjects();
          }

          // Find the first functionality type that has an image descriptor
          if (foundDisplay == null)
          {
            foundDisplay = mapFunctionality.DisplaySettings.ImageDescriptor;
          }
        }
      }

      // If no descriptor is found, _imageDisplay keeps its earlier value, or applyMapDescription
      // later builds one from a default descriptor.
      if (foundDisplay != null)
        _imageDisplay = getComImageDisplay(foundDisplay);
        
      applyMapDescription(this.MapDescription);
      _mapDescriptionApplied = true;
    }

    private void applyMapDescription(ESRI.ArcGIS.ADF.ArcGISServer.MapDescription mapDescription)
    {
      ESRI.ArcGIS.Carto.IMapDescription desc = ESRI.ArcGIS.ADF.ArcGISServer.Converter.ValueObjectToComObject(mapDescription, ServerContextInfo.ServerContext) as ESRI.ArcGIS.Carto.IMapDescription;
      // ApplyMapDescription needs an image display, so one is made from a default ImageDescriptor
      // when none was set.
      if (_imageDisplay == null)
      {
        ESRI.ArcGIS.ADF.Web.ImageDescriptor descriptor = new ESRI.ArcGIS.ADF.Web.ImageDescriptor();
        _imageDisplay = getComImageDisplay(descriptor);
      }

      ESRI.ArcGIS.Carto.IMapServerObjects mso = this.MapServer as ESRI.ArcGIS.Carto.IMapServerObjects;

      mso.ApplyMapDescription(desc, _imageDisplay);
    }

 
    public void RefreshServerObjects()
    {
      ESRI.ArcGIS.Carto.IMapServerObjects mso = this.MapServer as ESRI.ArcGIS.Carto.IMapServerObjects;
      // After the refresh, only MapServerInfo is re-read. DefaultMapServerInfo keeps the first
      // values, so Dispose still restores the original description.
      mso.RefreshServerObjects();

      // now refresh and apply functionality state information with a refreshed server object
      InitProps.MapServerInfo = MapServerProxy.GetServerInfo(DataFrame);

      foreach (ESRI.ArcGIS.ADF.Web.DataSources.IGISFunctionality fun in Functionalities)
      {
        MapFunctionality mapFunctionality = fun as MapFunctionality;
        if (mapFunctionality != null && mapFunctionality.MaintainsState)
        {
          mapFunctionality.MapDescription = MapDescription;
          mapFunctionality.ApplyStateToDataSourceObjects();
        }
      }

      _serverObjectsRefreshed = true;
    }

		
    public override bool SupportsFunctionality(Type functionalityType)
    {
      // Scale bars are added here; every other type is decided by the base class.
      if (functionalityType == typeof(ESRI.ArcGIS.ADF.Web.DataSources.IScaleBarFunctionality))
        return true;

      return base.SupportsFunctionality(functionalityType);
    }
	
    public override ESRI.ArcGIS.ADF.Web.DataSources.IGISFunctionality CreateFunctionality(Type functionalityType, string functionalityName)
    {
      ESRI.ArcGIS.ADF.Web.DataSources.IGISFunctionality functionality = null;

      // Only the scale bar type gets the local implementation; all other types are created by the
      // base class.
      if (functionalityType == typeof(ESRI.ArcGIS.ADF.Web.DataSources.IScaleBarFunctionality))
        functionality = new ScaleBarFunctionalityLocal(functionalityName, this); 
      else
        functionality = base.CreateFunctionality(functionalityType, functionalityName);

      return functionality;
    }

    public override void PerformValidation()
    {
      // Reading Timeout forces InitProps to build the context, proxy and server info, so setup
      // failures surface during validation.
      int x = MapServerProxy.Timeout;
    }

    string keyInit
    {
      // Includes the runtime type, Name and ResourceDefinition, so two resources with the same
      // name but different definitions save to different State entries.
      get { return String.Format("{0}:{1}:{2}MapResourceLocalInit", GetType(), Name, ResourceDefinition); }
    }
	

  }

}
