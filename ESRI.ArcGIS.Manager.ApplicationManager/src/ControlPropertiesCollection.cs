using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
	/// <summary>
	/// Records which properties of which control (its type and its instance number among the
	/// controls of that type) a page or the wizard has set, so that those are written back to
	/// the page even where they hold a default value.
	/// </summary>
	[Serializable]
	public class ControlPropertiesCollection
	{
		private readonly Dictionary<string, List<string>> _properties = new Dictionary<string, List<string>>();

		/// <summary>
		/// Records a property as set.
		/// </summary>
		public void AddADFWebControlProperty(Type controlType, int instance, string propertyName)
		{
			List<string> names;
			string key = GetKey(controlType, instance);
			if (!_properties.TryGetValue(key, out names))
			{
				names = new List<string>();
				_properties[key] = names;
			}
			if (!names.Contains(propertyName))
				names.Add(propertyName);
		}

		/// <summary>
		/// The properties recorded for a control, in the order they were recorded.
		/// </summary>
		public List<string> GetADFWebControlProperties(Type controlType, int instance)
		{
			List<string> names;
			return _properties.TryGetValue(GetKey(controlType, instance), out names) ? names : new List<string>();
		}

		private static string GetKey(Type controlType, int instance)
		{
			return String.Format("{0}#{1}", controlType.FullName, instance);
		}
	}
}
