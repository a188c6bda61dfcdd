using System;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Manager.ApplicationManager.Configuration
{
	/// <summary>
	/// A template that new web applications are made from: its name, its folder ("~/" paths
	/// are mapped on the Manager's site) and the language of its code.
	/// </summary>
	[Serializable]
	public class Template
	{
		private string _name;
		private string _location;
		private string _language;

		/// <summary>
		/// The name the template is chosen by.
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// The folder of the template web application.
		/// </summary>
		[XmlAttribute]
		public string Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// The language of the template's code, e.g. "C#".
		/// </summary>
		[XmlAttribute]
		public string Language
		{
			get { return _language; }
			set { _language = value; }
		}
	}
}
