/*
 * Keeps the list of server connections (DataSourceInfo entries) in one static collection backed by
 * a configuration file. The collection is loaded on first use, and every add or remove writes the
 * whole collection back to that file. Loading and saving share one lock object.
 * ClearDataSourceList forces a reload from disk on the next access.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// Responsible for adding new datasources and serializing to the correct location
    /// </summary>
    public class ServerConnectionInfoConfiguration
    {
        /// <summary>
        /// Null means not loaded yet; the DataSources property and ClearDataSourceList rely on
        /// that.
        /// </summary>
        private static DataSourceInfoCollection _DataSources = null;
        static object m_LockObject = new object();

        static DataSourceInfoCollection DataSources
        {
            get
            {
                // The loader takes the same lock again inside; Monitor locks are re-entrant, so
                // the nested lock doesn't block.
                if (_DataSources == null)
                {
                    lock (m_LockObject)
                    {
                        DeserializeDataSourceInformation();
                    }
                }
                return _DataSources;
            }

        }

        public static DataSourceInfoCollection GetDataSources()
        {
            return DataSources;
        }

        public static void ClearDataSourceList()
        {
            // Drops the cache only; the next access reads the file again.
            _DataSources = null;
        }

        public static void AddNewDataSource(DataSourceInfo newDataSource)
        {
            //If a new local server conenction is added then, do not store the identity as it
            //is not necessary. At some point, this could change if we allow local servers other
            //than the one on localhost.
            
            if (newDataSource.DataSourceType.Equals("ArcGIS Server Local"))
            {
                // Local server connections are stored without an identity.
                newDataSource.Identity = null;
            }

            DataSources.Add(newDataSource);
            // Each change rewrites the whole file from the in-memory collection.
            SerializeDataSourceInformation();
        }

        public static bool CheckDataSourceExsitst(DataSourceInfo dsinfo, bool ignoreIdentity)
        {
            bool exists = false;
            try
            {
                if (dsinfo == null)
                    return false;
                string dsinfoIdentity = (dsinfo.Identity == null) ? "" : dsinfo.Identity.ToString(); 
                string cnIdentity = string.Empty;
                foreach (DataSourceInfo cn in DataSources)
                {
                    cnIdentity = (cn.Identity == null) ? "" : cn.Identity.ToString();
                    // Type and definition are compared ignoring case. The identity strings must
                    // match exactly unless ignoreIdentity is set, with a null identity counting as
                    // "".
                    if (string.Compare(dsinfo.DataSourceType, cn.DataSourceType, true) == 0 &&
                        string.Compare(dsinfo.DataSourceDefinition, cn.DataSourceDefinition, true) == 0 &&
                        (ignoreIdentity || dsinfoIdentity.Equals(cnIdentity)))
                    {
                        exists = true;
                        break;
                    }
                }
            }
            catch
            {
            }
            // An exception while checking is swallowed, and the method then returns false unless a
            // match was already found.
            return exists;
        }

        public static void RemoveDataSource(DataSourceInfo dataSource)
        {
            DataSources.Remove(dataSource);
            SerializeDataSourceInformation();
        }

        static void SerializeDataSourceInformation()
        {
            string configFilePath;
            //using mutex to ensure file is written clean
            lock (m_LockObject)
            {
                // Path and write stay under the lock so that two saves, or a save and a load,
                // cannot interleave.
                configFilePath = GetConfigFilePhysicalPath();
                DataSources.Serialize(configFilePath);
            }
        }

        static void DeserializeDataSourceInformation()
        {
            string configFilePath;
            //using mutex to ensure file is read clean
            lock (m_LockObject)
            {
                configFilePath = GetConfigFilePhysicalPath();
                // The collection is built directly from the file at the mapped path.
                _DataSources = new DataSourceInfoCollection(configFilePath);
            }

        }

        private static string GetConfigFilePhysicalPath()
        {
            return AppSettings.MapPath(AppSettings.ConnectionsConfigFile);
        }
    }
}
