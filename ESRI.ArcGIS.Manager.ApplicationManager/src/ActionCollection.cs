using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// The actions queued for a web application, one list per category, run by category when
	/// the application is saved.
	/// </summary>
	[Serializable]
	public class ActionCollection : IXmlSerializable, ISerializable
	{
		private readonly Dictionary<ActionCategory, ActionList> _lists = new Dictionary<ActionCategory, ActionList>();

		/// <summary>
		/// An empty collection.
		/// </summary>
		public ActionCollection()
		{
		}

		/// <summary>
		/// Reads the actions that GetObjectData stored, under keys of their category.
		/// </summary>
		public ActionCollection(SerializationInfo info, StreamingContext context)
		{
			foreach (ActionCategory category in Enum.GetValues(typeof(ActionCategory)))
			{
				int count = info.GetInt32(String.Format("ActionCategory{0}Count", (int)category));
				for (int i = 0; i < count; i++)
				{
					ActionBase action = (ActionBase)info.GetValue(String.Format("ActionCategory{0}Action{1}", (int)category, i), typeof(ActionBase));
					if (action != null)
						GetList(category).Add(action);
				}
			}
		}

		/// <summary>
		/// Queues an action under a category.
		/// </summary>
		public void Add(ActionBase action, ActionCategory category)
		{
			GetList(category).Add(action);
		}

		/// <summary>
		/// Runs the actions of a category in order and takes each one that ran off the queue;
		/// stops at the first that fails and gives its message.
		/// </summary>
		public bool ExecuteByCategory(ActionCategory category, string websitePath, out string error)
		{
			error = string.Empty;
			ActionList list = GetList(category);
			while (list.Count > 0)
			{
				if (!list[0].Execute(websitePath, out error))
					return false;
				list.RemoveAt(0);
			}
			return true;
		}

		private ActionList GetList(ActionCategory category)
		{
			ActionList list;
			if (!_lists.TryGetValue(category, out list))
			{
				list = new ActionList();
				_lists[category] = list;
			}
			return list;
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
		/// Reads the wrapper element the reader stands on, with one Category element per list.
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
			while (reader.IsStartElement("Category"))
			{
				ActionCategory category = (ActionCategory)Enum.Parse(typeof(ActionCategory), reader.GetAttribute("Name"));
				reader.ReadStartElement("Category");
				reader.MoveToContent();
				GetList(category).ReadXml(reader);
				reader.MoveToContent();
				reader.ReadEndElement();
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes one Category element per list that holds actions, inside the caller's wrapper.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			foreach (KeyValuePair<ActionCategory, ActionList> pair in _lists)
			{
				if (pair.Value.Count == 0)
					continue;
				writer.WriteStartElement("Category");
				writer.WriteAttributeString("Name", pair.Key.ToString());
				pair.Value.WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Stores the actions under keys of their category, every category with its count.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			foreach (ActionCategory category in Enum.GetValues(typeof(ActionCategory)))
			{
				string countKey = String.Format("ActionCategory{0}Count", (int)category);
				ActionList list = GetList(category);
				info.AddValue(countKey, list.Count);
				for (int i = 0; i < list.Count; i++)
					info.AddValue(String.Format("ActionCategory{0}Action{1}", (int)category, i), list[i]);
			}
		}

		#endregion
	}
}
