using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// A tag prefix that a page or web.config registers: the prefix, the namespace of its
	/// controls and their assembly.
	/// </summary>
	[Serializable()]
	public class TagPrefix : IXmlSerializable
	{
		private string _name;
		private string _namespace;
		private string _assembly;

		/// <summary>
		/// An empty tag prefix, filled by ReadXml.
		/// </summary>
		public TagPrefix()
		{
		}

		/// <summary>
		/// A tag prefix with its namespace and assembly.
		/// </summary>
		public TagPrefix(string name, string nameSpace, string assembly)
		{
			_name = name;
			_namespace = nameSpace;
			_assembly = assembly;
		}

		/// <summary>
		/// The prefix, e.g. "esri".
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// The namespace of the controls.
		/// </summary>
		public string Namespace
		{
			get { return _namespace; }
			set { _namespace = value; }
		}

		/// <summary>
		/// The assembly of the controls.
		/// </summary>
		public string Assembly
		{
			get { return _assembly; }
			set { _assembly = value; }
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
		/// Reads the attributes of the element the reader stands on.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			_name = reader.GetAttribute("Name");
			_namespace = reader.GetAttribute("Namespace");
			_assembly = reader.GetAttribute("Assembly");
		}

		/// <summary>
		/// Writes the values as attributes of the element the caller opened.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("Name", _name ?? string.Empty);
			writer.WriteAttributeString("Namespace", _namespace ?? string.Empty);
			writer.WriteAttributeString("Assembly", _assembly ?? string.Empty);
		}

		#endregion
	}
}
