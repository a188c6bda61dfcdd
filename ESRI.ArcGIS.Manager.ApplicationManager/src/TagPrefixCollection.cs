using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// A collection of tagprefixes for a web application.
	/// </summary>
	[Serializable()]
	public class TagPrefixCollection : IXmlSerializable, ISerializable
	{
		#region Private Fields
		/// <summary>
		/// Kept in insertion order; every lookup returns the first match.
		/// </summary>
		private List<TagPrefix> _tagPrefixes;
		#endregion

		#region Constructors
		public TagPrefixCollection()
		{
			_tagPrefixes = new List<TagPrefix>();
		}

		/// <summary>
		/// Support the XML serializer for serializing objects of this type.
		/// </summary>
		/// <param name="info">The serialization info for this method.</param>
		/// <param name="context">The streaming context for this method.</param>
		public TagPrefixCollection(SerializationInfo info, StreamingContext context)
		{
			_tagPrefixes = new List<TagPrefix>();

			// Entries are read under indexed keys: Name0, Namespace0, Assembly0, then Name1, and
			// so on, up to TagPrefixCount - 1. These must stay in step with GetObjectData.
			int count = info.GetInt32("TagPrefixCount");

			for (int i = 0; i < count; i++)
			{
				string name = info.GetString(String.Format("Name{0}", i));
				string nameSpace = info.GetString(String.Format("Namespace{0}", i));
				string assembly = info.GetString(String.Format("Assembly{0}", i));

				_tagPrefixes.Add(new TagPrefix(name, nameSpace, assembly));
			}			
		}

		#endregion
		/// <summary>
		/// This method adds a tagprefix to the collection.
		/// </summary>
		/// <param name="tfx">The tagprefix to add to the collection.</param>
		public void AddTagPrefix(TagPrefix tfx)
		{
			// Duplicates are detected by name only, compared case-sensitively. A second prefix
			// with the same name but another namespace is ignored, and the first one added wins.
			TagPrefix matchedTfx = GetTagPrefixByName(tfx.Name);
			if (matchedTfx == null)
				_tagPrefixes.Add(tfx);
		}

		/// <summary>
		/// This method removes a tagprefix from the collection.
		/// </summary>
		/// <param name="tfx">The tagprefix to remove.</param>
		public void RemoveTagPrefix(TagPrefix tfx)
		{
			// Removal uses TagPrefix equality as List.Remove defines it, and removes only the
			// first match.
			_tagPrefixes.Remove(tfx);
		}

		/// <summary>
		/// This method returns the TagPrefix with the specified name in the collection. Note this method returns the 
		/// first match (if any).
		/// </summary>
		/// <param name="name">The name to search on.</param>
		/// <returns>The matched TagPrefix.</returns>
		public TagPrefix GetTagPrefixByName(string name)
		{
			TagPrefix matchedTfx = null;
			foreach (TagPrefix tfx in _tagPrefixes)
			{
				// Case-sensitive comparison. This lookup therefore differs from the namespace
				// lookups below, which ignore case.
				if (String.Compare(tfx.Name, name) == 0)
				{
					matchedTfx = tfx;
					break;
				}
			}

			return matchedTfx;
		}

		/// <summary>
		/// This method returns the TagPrefix with the specified namespace in the collection. Note this method returns the 
		/// first match (if any).
		/// </summary>
		/// <param name="nameSpace">The namespace to search on.</param>
		/// <returns>The matched TagPrefix.</returns>
		public TagPrefix GetTagPrefixByNamespace(string nameSpace)
		{
			TagPrefix matchedTfx = null;
			foreach (TagPrefix tfx in _tagPrefixes)
			{
				// The namespace is compared ignoring case.
				if (String.Compare(tfx.Namespace, nameSpace, true) == 0)
				{
					matchedTfx = tfx;
					break;
				}
			}

			return matchedTfx;
		}

		/// <summary>
		/// This method returns the TagPrefix with the specified name AND namespace in the collection. Note this method returns the 
		/// first match (if any).
		/// </summary>
		/// <param name="name">The name to search on.</param>
		/// <param name="nameSpace">The namespace to search on.</param>
		/// <returns>The matched TagPrefix.</returns>
		public TagPrefix GetTagPrefixByNameAndNamespace(string name, string nameSpace)
		{
			TagPrefix matchedTfx = null;
			foreach (TagPrefix tfx in _tagPrefixes)
			{
				// Both name and namespace are compared ignoring case.
				if (String.Compare(tfx.Name, name, true) == 0 &&
					String.Compare(tfx.Namespace, nameSpace, true) == 0)
				{
					matchedTfx = tfx;
					break;
				}
			}

			return matchedTfx;
		}

		/// <summary>
		/// This method returns the TagPrefix with the specified namespace in the collection; the assembly is
		/// not compared. Note this method returns the first match (if any).
		/// </summary>
		/// <param name="nameSpace">The namespace to search on.</param>
		/// <param name="assembly">The assembly of the tagprefix.</param>
		/// <returns>The matched TagPrefix.</returns>
		public TagPrefix GetTagPrefixByNamespaceAndAssembly(string nameSpace, string assembly)
		{
			TagPrefix matchedTfx = null;
			foreach (TagPrefix tfx in _tagPrefixes)
			{
				// Only the namespace decides the match; the assembly argument does not take part.
				if (String.Compare(tfx.Namespace, nameSpace, true) == 0)
				{
                    matchedTfx = tfx;
                    break;
				}
			}

			return matchedTfx;
		}

		/// <summary>
		/// This method goes through all the tagprefixes in the collection passed in and adds it
		/// to this collection if its not already present. 
		/// </summary>
		public void IncorporateAdditionalTagPrefixes(TagPrefixCollection coll)
		{
			if (coll != null)
			{
				// Existing entries take precedence; an incoming prefix whose name is already
				// present is skipped.
				foreach (TagPrefix tf in coll.GetTagPrefixCollection())
				{
					AddTagPrefix(tf);
				}
			}
		}

		/// <summary>
		/// This method gets the underlying collection containing the tagprefixes in the collection.
		/// </summary>
		public List<TagPrefix> GetTagPrefixCollection()
		{
			// The live list is returned, so changes made by callers bypass the name check in
			// AddTagPrefix.
			return _tagPrefixes;
		}

		#region IXmlSerializable Members

		/// <summary>
		/// This method is supported because it is a member of IXmlSerializable. For more information,
		/// please refer to the MSDN documentation that describes the interface in detail.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// This method is supported because it is a member of IXmlSerializable. For more information,
		/// please refer to the MSDN documentation that describes the interface in detail.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// Any previous entries are discarded. The reader is expected to sit on the wrapper
			// element's start tag.
			_tagPrefixes = new List<TagPrefix>();
			if (reader.IsEmptyElement) { reader.Read(); return; }
			while (reader.Read())
			{
				// The wrapper's end tag ends the list. The extra Read moves past it so the next
				// sibling can be read by the caller.
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					reader.Read();
					return;
				}
				
				TagPrefix tfx = new TagPrefix();				
				// Each TagPrefix reads its own element. After that, the loop's Read must land on
				// the next element or on the wrapper's end tag.
				tfx.ReadXml(reader);
				_tagPrefixes.Add(tfx);
			}
		}

		/// <summary>
		/// This method is supported because it is a member of IXmlSerializable. For more information,
		/// please refer to the MSDN documentation that describes the interface in detail.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			if (_tagPrefixes != null)
			{
				foreach (TagPrefix tfx in _tagPrefixes)
				{
					writer.WriteStartElement("TagPrefix");
					tfx.WriteXml(writer);
					writer.WriteEndElement();
				}
			}
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Support the XML serializer for serializing objects of this type.
		/// </summary>
		/// <param name="info">The serialization info for this method.</param>
		/// <param name="context">The streaming context for this method.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null list is written as a count of 0, so the serialization constructor always
			// finds the count key.
			int tfxCount = _tagPrefixes == null ? 0 : _tagPrefixes.Count;
			info.AddValue("TagPrefixCount", tfxCount);

			if (_tagPrefixes != null)
			{
				int i = 0;
				foreach (TagPrefix tfx in _tagPrefixes)
				{
					// The index i gives each entry its own key suffix; entries are restored in
					// this same order.
					info.AddValue(String.Format("Name{0}", i), tfx.Name);
					info.AddValue(String.Format("Namespace{0}", i), tfx.Namespace);
					info.AddValue(String.Format("Assembly{0}", i), tfx.Assembly);

					i++;
				}
			}
		}

		#endregion
	}
}
