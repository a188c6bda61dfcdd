using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// A web site or web application on the web server: where it is reached and where it lies on disk.
    /// </summary>
    public class Site : ISite, IXmlSerializable
    {
        private string _name;
        private string _httpScheme;
        private string _host;
        private int _port;
        private string _path;
        private string _physicalPath;
        private string _id = Guid.NewGuid().ToString().Replace("-", "");
        private string _author;
        private DateTime _lastModified;
        private string _description;
        private string _internetHost;
        private string _adfVersion;

        /// <summary>
        /// Name that identifies the site.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Scheme with its separator, e.g. "http://".
        /// </summary>
        public string HttpScheme
        {
            get { return _httpScheme; }
            set { _httpScheme = value; }
        }

        /// <summary>
        /// Host name of the web server.
        /// </summary>
        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Port of the web server.
        /// </summary>
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// Virtual path of the site.
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Folder of the site on disk.
        /// </summary>
        public string PhysicalPath
        {
            get { return _physicalPath; }
            set { _physicalPath = value; }
        }

        /// <summary>
        /// Id of the site; a new site gets a new one.
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Who made the site.
        /// </summary>
        public string Author
        {
            get { return _author; }
            set { _author = value; }
        }

        /// <summary>
        /// When the site was last saved.
        /// </summary>
        public DateTime LastModified
        {
            get { return _lastModified; }
            set { _lastModified = value; }
        }

        /// <summary>
        /// What the site is for.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Host name under which the site is reached from the internet.
        /// </summary>
        public string InternetHost
        {
            get { return _internetHost; }
            set { _internetHost = value; }
        }

        /// <summary>
        /// Version of the web framework that the site was made with.
        /// </summary>
        public string ADFVersion
        {
            get { return _adfVersion; }
            set { _adfVersion = value; }
        }

        /// <summary>
        /// Takes every value of another site but its ID, so that a copy registers as a site of its
        /// own; the members only a Site has are taken when it is one.
        /// </summary>
        public void CopyFromSite(ISite site)
        {
            Name = site.Name;
            HttpScheme = site.HttpScheme;
            Host = site.Host;
            Port = site.Port;
            Path = site.Path;
            Site other = site as Site;
            if (other != null)
            {
                PhysicalPath = other.PhysicalPath;
                Author = other.Author;
                LastModified = other.LastModified;
                Description = other.Description;
                InternetHost = other.InternetHost;
                ADFVersion = other.ADFVersion;
            }
        }

        /// <summary>
        /// The site as a JSON object, for the pages' scripts.
        /// </summary>
        public string GetAsJSON()
        {
            return new JavaScriptSerializer().Serialize(this);
        }

        /// <summary>
        /// Takes the values of a JSON object made by GetAsJSON.
        /// </summary>
        public void GetFromJSON(string json)
        {
            Site site = new JavaScriptSerializer().Deserialize<Site>(json);
            CopyFromSite(site);
            ID = site.ID;
        }

        #region IXmlSerializable Members

        /// <summary>
        /// No schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the values inside the wrapper element the reader stands on, and the wrapper.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                string value = reader.ReadElementContentAsString();
                switch (name)
                {
                    case "ID": ID = value; break;
                    case "Name": Name = value; break;
                    case "HttpScheme": HttpScheme = value; break;
                    case "Host": Host = value; break;
                    case "Port": Port = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "Path": Path = value; break;
                    case "PhysicalPath": PhysicalPath = value; break;
                    case "Author": Author = value; break;
                    case "LastModified": LastModified = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind); break;
                    case "Description": Description = value; break;
                    case "InternetHost": InternetHost = value; break;
                    case "ADFVersion": ADFVersion = value; break;
                }
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the values as elements inside the wrapper element that the caller writes.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("ID", ID ?? string.Empty);
            writer.WriteElementString("Name", Name ?? string.Empty);
            writer.WriteElementString("HttpScheme", HttpScheme ?? string.Empty);
            writer.WriteElementString("Host", Host ?? string.Empty);
            writer.WriteElementString("Port", Port.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Path", Path ?? string.Empty);
            writer.WriteElementString("PhysicalPath", PhysicalPath ?? string.Empty);
            writer.WriteElementString("Author", Author ?? string.Empty);
            writer.WriteElementString("LastModified", XmlConvert.ToString(LastModified, XmlDateTimeSerializationMode.RoundtripKind));
            writer.WriteElementString("Description", Description ?? string.Empty);
            writer.WriteElementString("InternetHost", InternetHost ?? string.Empty);
            writer.WriteElementString("ADFVersion", ADFVersion ?? string.Empty);
        }

        #endregion
    }
}
