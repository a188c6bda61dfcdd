using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// An action that copies a task's user control folder into a web application, or deletes
	/// such a folder from it, when the application is saved.
	/// </summary>
	[Serializable]
	public class TaskControlDirectoryCopyDelete : ActionBase
	{
		private string _sourceDirectory = string.Empty;
		private string _siteRelativeDirectory = string.Empty;
		private bool _delete;
		private bool _recursive = true;

		/// <summary>
		/// An action with nothing to do yet.
		/// </summary>
		public TaskControlDirectoryCopyDelete()
		{
			_actionType = ActionType.DirectoryCopyDelete;
		}

		/// <summary>
		/// Reads the values GetObjectData stored.
		/// </summary>
		public TaskControlDirectoryCopyDelete(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_sourceDirectory = info.GetString("SourceDirectory");
			_siteRelativeDirectory = info.GetString("SiteRelativeDirectory");
			_delete = info.GetBoolean("Delete");
			_recursive = info.GetBoolean("Recursive");
		}

		/// <summary>
		/// Makes this a copy of a folder into the given folder of the web application.
		/// </summary>
		public void SetDirectoryCopy(string sourcePhysicalDirectory, string siteRelativeDirectory)
		{
			_sourceDirectory = sourcePhysicalDirectory;
			_siteRelativeDirectory = siteRelativeDirectory;
			_delete = false;
		}

		/// <summary>
		/// Makes this a delete of the given folder of the web application.
		/// </summary>
		public void SetDirectoryDelete(string siteRelativeDirectory, bool recursive)
		{
			_siteRelativeDirectory = siteRelativeDirectory;
			_recursive = recursive;
			_delete = true;
		}

		/// <summary>
		/// Copies or deletes the folder under the web application's folder.
		/// </summary>
		public override bool Execute(string websitePath, out string message)
		{
			message = string.Empty;
			// A task's control file stands for the folder it is in.
			string relative = _siteRelativeDirectory.TrimStart('~', '/', '\\');
			if (Path.HasExtension(relative))
				relative = Path.GetDirectoryName(relative);
			string source = File.Exists(_sourceDirectory) ? Path.GetDirectoryName(_sourceDirectory) : _sourceDirectory;
			string target = Path.Combine(websitePath, relative);
			try
			{
				if (_delete)
				{
					if (Directory.Exists(target))
						Directory.Delete(target, _recursive);
				}
				else
				{
					Directory.CreateDirectory(target);
					IOHelper.CopyDirectoryContents(source, target + Path.DirectorySeparatorChar, true, true);
				}
				return true;
			}
			catch (Exception e)
			{
				message = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Reads the action's attributes.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			base.ReadXml(reader);
			_sourceDirectory = reader.GetAttribute("SourceDirectory");
			_siteRelativeDirectory = reader.GetAttribute("SiteRelativeDirectory");
			_delete = XmlConvert.ToBoolean(reader.GetAttribute("Delete"));
			_recursive = XmlConvert.ToBoolean(reader.GetAttribute("Recursive"));
		}

		/// <summary>
		/// Writes the action's attributes.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			writer.WriteAttributeString("SourceDirectory", _sourceDirectory ?? string.Empty);
			writer.WriteAttributeString("SiteRelativeDirectory", _siteRelativeDirectory ?? string.Empty);
			writer.WriteAttributeString("Delete", XmlConvert.ToString(_delete));
			writer.WriteAttributeString("Recursive", XmlConvert.ToString(_recursive));
		}

		/// <summary>
		/// Stores the action's values.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("SourceDirectory", _sourceDirectory);
			info.AddValue("SiteRelativeDirectory", _siteRelativeDirectory);
			info.AddValue("Delete", _delete);
			info.AddValue("Recursive", _recursive);
		}
	}
}
