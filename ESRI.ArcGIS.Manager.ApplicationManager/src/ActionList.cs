using System;
using System.Collections.Generic;
using System.Security.Permissions;

using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using ESRI.ArcGIS.Manager.Framework;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Class, derived from List<ActionBase>, that allows Xml serialization of Actions.
	/// </summary>
	[Serializable]
    public class ActionList : List<ActionBase>, IXmlSerializable, ISerializable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ActionList() : base() { }

		/// <summary>
		/// Constructor, for ISerializable
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public ActionList(SerializationInfo info, StreamingContext context)
			: base()
		{
            // The count is written first by GetObjectData, so it bounds the indexed keys read
            // below; "Action0" up to "Action{count-1}".
            int count = info.GetInt32("ActionsCount");
			for (int i = 0; i < count; i++)
			{
                // Keys must match the "Action{0}" format used in GetObjectData, or GetValue throws
                // for a missing member.
                ActionBase actionBase = (ActionBase)info.GetValue(string.Format("Action{0}", i), typeof(ActionBase));
				if (actionBase != null)
					this.Add(actionBase);
			}
		}

		/// <summary>
		/// Schema, not used in this case since we're persisting to a file system.
		/// </summary>
		/// <returns></returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// XmlReader, used to create from Xml data.
		/// </summary>
		/// <param name="reader"></param>
		public void ReadXml(XmlReader reader)
		{
			if (!reader.IsEmptyElement)
			{
				// Each child is an "Action" element whose "Type" attribute holds the
				// assembly-qualified name written by WriteXml, so Type.GetType can resolve it
				// across assemblies.
				reader.ReadStartElement("Actions");
				ActionBase action = null;
				// The loop stops at the first element not named "Action", which is normally the
				// closing "Actions" tag.
				while (reader.Name == "Action")
				{
					Type t = Type.GetType(reader.GetAttribute("Type"));

					//create action
					action = (ActionBase)Activator.CreateInstance(t);
					// The action reads only its attributes, so the reader is still on the "Action"
					// element and must be advanced by the Read below.
					action.ReadXml(reader);
					if (action != null)
					{
						this.Add(action);
					}
					reader.Read();
				}
			}
			// Consumes the closing "Actions" tag, or the self-closing empty element, so the
			// caller's reader is positioned after this list.
			reader.Read();
		}

		/// <summary>
		/// XmlWriter, used to export class data to an Xml data format
		/// </summary>
		/// <param name="writer"></param>
		public void WriteXml(XmlWriter writer)
		{
			if (writer != null)
			{
				writer.WriteStartElement("Actions");
				foreach (ActionBase action in this)
				{
					writer.WriteStartElement("Action");
                    // The assembly-qualified name is stored so ReadXml can recreate the exact
                    // derived action type.
                    writer.WriteAttributeString("Type", action.GetType().AssemblyQualifiedName);
					action.WriteXml(writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// GetObjectData, used for ISerializable
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            int i = 0;
            //add the count
            info.AddValue("ActionsCount", this.Count);
			// The index i matches the order of items, so deserialization rebuilds the list in the
			// same order.
			foreach (ActionBase action in this)
			{
                info.AddValue(string.Format("Action{0}", i), action);
                i++;
            }
        }
	}
}
