/*
 * Ties a geoprocessing resource to a server context stored in the local data source's
 * serverContexts table, under a key built from the data source name, the resource definition and,
 * when the context is not shared, the resource name. The first read of ServerContextInfo or
 * GPServerProxy lazily builds RequiresInitProps. RequiresInitProps finds or creates that context,
 * raises its resource count, initializes it and wraps it in a DCOM proxy. Dispose lowers the
 * count, detaches the proxy and clears the cached state, so the next access builds it again.
 */
using System;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer
{
	[Serializable()]
	public class GeoprocessingResourceLocal : GeoprocessingResourceBase
	{
		private RequiresInitProps initProps;
		private bool _isShared = true;
		public GeoprocessingResourceLocal()
		{
		}
		public GeoprocessingResourceLocal(string name, GISDataSourceLocal service)
		{
			this.Name = name;
			this.DataSource = service;
		}

		public ServerContextInfo ServerContextInfo
		{
			get { return InitProps.ServerContext;}
		}

		public ESRI.ArcGIS.Geoprocessing.IGPServer GPServer
		{
			get { return ServerContextInfo.ServerContext.ServerObject as ESRI.ArcGIS.Geoprocessing.IGPServer;}
		}

		public bool IsServerContextShared
		{
			get {return _isShared;}
			set 
			{
				// Changing the flag changes the key, so an initialized resource is disposed first;
				// this releases its count under the old key before the new key applies.
				if ((value != _isShared) && (initProps != null))
					Dispose();
				_isShared = value;
			}
		}
		/// <summary>
		/// With data source "A", definition "D" and name "R", a shared context gives "A_D_GP" and
		/// an unshared one gives "A_D_R_GP".
		/// </summary>
		private string getContextName()
		{
			string contextName = null;
			if (IsServerContextShared)
			{
				contextName = string.Format("{0}_{1}_GP",DataSource.Name,ResourceDefinition);
			}
			else
			{
				contextName = string.Format("{0}_{1}_{2}_GP", DataSource.Name,ResourceDefinition,Name);
			}
			return contextName;
		}

		public override ESRI.ArcGIS.ADF.ArcGISServer.GPServerProxy GPServerProxy
		{
			get {return InitProps.Proxy;}
		}
			
		private RequiresInitProps InitProps
		{
			get
			{
				if (initProps == null)
				{
					initProps = new RequiresInitProps(this);
				}
				return initProps;
			}
		}
		public override void Dispose()
		{
			if (initProps != null)
			{
				
				string key = getContextName();
				GISDataSourceLocal serv = DataSource as GISDataSourceLocal;
				ServerContextInfo sc = serv.serverContexts[key] as ServerContextInfo;
				if (sc != null)
				{
					sc.RemoveFromResourceCount();
				}
				ESRI.ArcGIS.ADF.ArcGISServer.GPServerDcomProxy p = GPServerProxy as ESRI.ArcGIS.ADF.ArcGISServer.GPServerDcomProxy;
				p.ServerContext = null;
				initProps = null;
			}
			base.Dispose();
		}
		public override void PerformValidation()
		{
			// Reading Timeout forces InitProps to build, so the context lookup, creation and
			// initialization run during validation.
			int temp = GPServerProxy.Timeout;
		}												
		
		[Serializable()]
		private class RequiresInitProps
		{
			[NonSerialized()] public ServerContextInfo ServerContext;
			[NonSerialized()] public ESRI.ArcGIS.ADF.ArcGISServer.GPServerProxy Proxy;
			
			public RequiresInitProps()
			{
			}
			public RequiresInitProps(GeoprocessingResourceLocal mr)
			{
				GISDataSourceLocal serv = mr.DataSource as GISDataSourceLocal;
				string key = mr.getContextName();

				ServerContext = serv.serverContexts[key] as ServerContextInfo;
				if (ServerContext == null)
				{
					ServerContext = new ServerContextInfo(serv, mr.ResourceDefinition, key, Constants.AGS_GP_TYPE);   
				}
				//increment the count on the service..
				ServerContext.AddToResourceCount();

				ServerContext.Initialize();

				Proxy = new ESRI.ArcGIS.ADF.ArcGISServer.GPServerDcomProxy(ServerContext.ServerContext, false);

				((ESRI.ArcGIS.ADF.ArcGISServer.GPServerDcomProxy)Proxy).DcomProxy.XmlNamespaceSubstitute = serv.XmlNamespaceSubstitute;
			}
		}												
	}
}
