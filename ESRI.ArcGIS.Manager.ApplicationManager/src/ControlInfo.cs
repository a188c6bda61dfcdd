using System;
using System.Web;
using System.Web.UI;
using System.Xml;
using System.Collections.Specialized;
using System.Reflection;
using System.ComponentModel;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    /// <summary>
    /// class containing info for every control
    /// </summary>
    public class ControlInfo
    {
        private string _name;
        private string _prefix;
        private string _id;
        private string _fullname;
        private const string esriNameSpace = "ESRI.ArcGIS.ADF.Web.UI.WebControls";
        private Type _type;
        private XmlNode _xmlNode;
        private NameValueCollection _attribs = new NameValueCollection();
        private string namespaceOfControl;
        private string controlAssemblyFullName;
        /// <summary>
        /// Creates a new instance of control info from the given
        /// control markup and the Type of the control.
        /// </summary>
        public ControlInfo(string tag, Type type)
        {
            this._type = type;
            this.namespaceOfControl = this._type.Namespace;
            this.controlAssemblyFullName = this._type.Assembly.FullName;
            // The prefix is stripped before loading because an undeclared prefix such as "esri:"
            // would make LoadXml fail.
            tag = ControlTagParsingUtility.StripNamespace(tag);
            tag = AspxXmlHelper.GetValidXmlStringForWebFormText(tag, null, "TaskInfo", null, true);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(tag);
            // The markup is wrapped in an outer element so several fragments can load as one
            // document; the control is taken as the first child of that wrapper, so leading
            // whitespace or comments would be picked up instead.
            _xmlNode = doc.DocumentElement.FirstChild;
            _prefix = _xmlNode.Prefix;
            _fullname = _xmlNode.Name;
            _name = _xmlNode.LocalName;
            foreach (XmlAttribute att in _xmlNode.Attributes)
            {
                // The id attribute is matched case-insensitively, so "ID", "Id" and "id" all fill
                // Id; if none is present Id stays null.
                if (string.Compare(att.Name, "id", true) == 0)
                    _id = att.Value;
                // NameValueCollection keeps repeated keys, so a duplicated attribute is stored
                // with both values joined rather than rejected.
                Attribs.Add(att.Name, att.Value);
            }
        }
        private string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        private string Fullname
        {
            get { return _fullname; }
            set { _fullname = value; }
        }

        private NameValueCollection Attribs
        {
            get { return _attribs; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Create an instance of the control
        /// </summary>
        public object CreateInstance()
        {
            return CreateObjectFromXmlNode(_xmlNode);
        }

        /// <summary>
        /// Creates an object from the given xml node.  Also processes child nodes to create objects and set properties based on
        /// the Persistence mode of the parent
        /// </summary>
        /// <param name="node">xml node from which to create the object</param>
        private object CreateObjectFromXmlNode(XmlNode node)
        {
            // Types are resolved by the node's local name inside the namespace and assembly of the
            // top-level control type, so every nested element must name a type living there; a
            // different namespace makes Type.GetType return null and no object is created.
            string typeName = namespaceOfControl + "." + node.LocalName + "," + controlAssemblyFullName;
            
            Type pt = Type.GetType(typeName);
            if (pt == null)
                return null;
            object parent = pt.Assembly.CreateInstance(pt.FullName);
            if (parent != null)
            {
                // Load attributes
                foreach (XmlAttribute att in node.Attributes)
                {
                    if (att.Prefix == "xmlns")
                    {
                        continue;
                    }

                    string name = att.Name;
                    string value = att.Value;
                    // check if we have an property and a sub property
                    bool isSubProperty = name.IndexOf('-') > -1;
                    if (isSubProperty)
                    {
                        int index = name.IndexOf('-');
                        string firstProperty = name.Substring(0, index);
                        string secondProperty = name.Substring(index + 1);
                        PropertyInfo pi1 = parent.GetType().GetProperty(firstProperty);
                        if (pi1 != null)
                        {
                            try
                            {
                                object propObj = pi1.GetValue(parent, null);
                                // A null sub-object is created from the control's assembly, so
                                // sub-property types defined elsewhere yield null and the
                                // attribute is skipped.
                                if (propObj == null)
                                    propObj = pt.Assembly.CreateInstance(pi1.PropertyType.FullName);
                                if (propObj != null)
                                {
                                    PropertyInfo pi2 = propObj.GetType().GetProperty(secondProperty);
                                    SetPropertyOnObject(pi2, propObj, value);
                                    // The sub-object is written back because a property getter may
                                    // return a copy, such as a struct; without this the change
                                    // would be lost.
                                    pi1.SetValue(parent, propObj, null);
                                }
                            }
                            catch(Exception e)
                            {
                                // Failures on one sub-property are written to the console and the
                                // remaining attributes still load.
                                Console.WriteLine(e.Message);
                            }
                        }
                    } // end if subproperty
                    else
                    { 
                        // find properties that match the attribute names
                        PropertyInfo pi = parent.GetType().GetProperty(name);
                        // if we have a match, try to set the property.
                        if (pi != null)
                        {
                            SetPropertyOnObject(pi, parent, value);
                        }
                    } // end else
                }

                // Find child nodes with the InnerProperty persistence mode
                // Then use the child node to create a object of the childs type

                foreach (XmlNode child in node.ChildNodes)
                {
                    string name = child.LocalName;
                    PropertyInfo pi = parent.GetType().GetProperty(name);
                    // A child with no matching property gets Attribute mode here and is therefore
                    // ignored.
                    PersistenceMode persistenceMode = GetPersistenceOfProperty(pi);

                    // if we have a matching property that has an InnerProperty PersistenceMode, create an object from
                    // the child node
                    if (persistenceMode == PersistenceMode.InnerProperty)
                    {
                        // if the propery is not a generic collection, then just set the property
                        // for example SelectionSymbol in the control.  The PersistenceMode would be
                        // InnerProperty, but it would not be a generic collection
                        // so we treat like a normal property and just set it.
                        if (!IsPropertyAGenericCollection(pi))
                        {
                            // A nested object that cannot be built or assigned is silently dropped
                            // so the rest of the control still loads.
                            try
                            {
                                object settable = CreateObjectFromXmlNode(child);
                                if (settable != null)
                                    pi.SetValue(parent, settable, null);
                            }
                            catch
                            {
                            }
                        }
                        else // otherwise the object is some sort of collection
                        {
                            string fullnameClassOfPropertyType = pi.PropertyType.FullName;
                            // The existing collection is reused when the getter returns one, so
                            // items are appended to whatever the control already holds; a newly
                            // created collection is never assigned back to the property.
                            object propertyTypeClass = pi.GetValue(parent, null);
                            if (propertyTypeClass == null)
                                    propertyTypeClass = pt.Assembly.CreateInstance(fullnameClassOfPropertyType);
                            if (propertyTypeClass != null)
                            {
                                // call the add method on the collection if it has one
                                MethodInfo mi = pi.PropertyType.GetMethod("Add");

                                // loop through all the children of the collection and add them
                                // to the collection
                                foreach (XmlNode c in child.ChildNodes)
                                {
                                    // create object from c and add it here
                                    object settable = CreateObjectFromXmlNode(c);
                                    // Types without a public Add method get their child nodes
                                    // built but discarded.
                                    if (mi != null)
                                    {
                                        // Invoke is given a single argument, so an Add overload
                                        // taking one parameter is required; a null item from a
                                        // failed child is passed on as it is.
                                        mi.Invoke(propertyTypeClass, new object[] { settable });
                                    }
                                }
                            }
                        }
                    }
                } // end foreach
            }
            return parent;
        }

        /// <summary>
        /// Sets the property on the given object based on the PropertyInfo and the value of the property as a string.
        /// Uses the ConverterTypeName if the property is a complex type.  
        /// </summary>
        private static void SetPropertyOnObject(PropertyInfo pi, object control, string valueOfProperty)
        {
            try
            {
                // if the property is a string type no need to convert
                if (pi.PropertyType.Equals(typeof(string)))
                {
                    pi.SetValue(control, valueOfProperty, null);
                }
                else
                {
                    // Conversion order: string as is, then enum, then a static Parse(string), then
                    // a TypeConverter from the property and finally from its type; a type matching
                    // none is left unset without error.
                    object convertedValue;
                    if (pi.PropertyType.IsEnum)
                    {
                        // set convert as an enum
                        convertedValue = System.Enum.Parse(pi.PropertyType, valueOfProperty);
                        // set the property on the object
                        pi.SetValue(control, convertedValue, null);
                    }
                    else
                    {
                        // try to find a parse method on the type i.e. Color.Parse(string), we can use the parse method directly instead of a converter.
                        MethodInfo parse = pi.PropertyType.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(string) }, null);
                        // An overloaded Parse that has no single-string version returns null here,
                        // so such types fall through to the converter.
                        if (parse != null)
                        {
                            convertedValue = parse.Invoke(null, new object[] { valueOfProperty });
                            pi.SetValue(control, convertedValue, null);
                        }
                        else // otherwise try and find a type converter and convert to and from invariant str
                        {
                            object[] classAttributes = pi.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                            // check the property type if the property itself has no converter.
                            if (classAttributes == null || classAttributes.Length == 0)
                                classAttributes = pi.PropertyType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                            
                            if (classAttributes != null && classAttributes.Length > 0)
                            {
                                // Only the first TypeConverterAttribute is used; its name must
                                // resolve through Type.GetType, so an assembly-qualified name is
                                // required unless the converter lives in mscorlib or the calling
                                // assembly.
                                string converterTypeName = ((TypeConverterAttribute)classAttributes[0]).ConverterTypeName;
                                Type converterType = Type.GetType(converterTypeName);
                                TypeConverter converter = (TypeConverter)converterType.Assembly.CreateInstance(converterType.FullName);
                                // Values are converted with the invariant culture, so "1.5" means
                                // one and a half whatever the server culture.
                                convertedValue = converter.ConvertFromInvariantString(valueOfProperty);
                                pi.SetValue(control, convertedValue, null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any conversion error leaves the property at its default and only the message is
                // printed.
                Console.Write(ex.Message);
            }
        }

        private static string ControlAssemblyName
        {
            get
            {
                return typeof(ESRI.ArcGIS.ADF.Web.UI.WebControls.Map).Assembly.FullName;
            }
        }

        /// <summary>
        /// Returns true if the property is a GenericCollection including arraylist and array type
        /// </summary>
        private static bool IsPropertyAGenericCollection(PropertyInfo pi)
        {
            // The base type is checked too, so a class deriving from List<T> counts as a
            // collection; a non-generic ArrayList or an array does not, despite the summary, and
            // an interface property type has a null BaseType, so only its own type is checked.
            return pi != null && pi.PropertyType != null && (pi.PropertyType.IsGenericType || (pi.PropertyType.BaseType != null && pi.PropertyType.BaseType.IsGenericType));
        }

        /// <summary>
        /// Gets the PeristenceModeAttribute of the propertyinfo
        /// </summary>
        private static PersistenceMode GetPersistenceOfProperty(PropertyInfo pi)
        {
            if (pi == null)
                return PersistenceMode.Attribute;
            object[] attributes = pi.GetCustomAttributes(typeof(PersistenceModeAttribute), true);
            // check the class attributes to see if it has a persistence mode.
            if (attributes == null || attributes.Length == 0)
                attributes = pi.PropertyType.GetCustomAttributes(typeof(PersistenceModeAttribute), true);
            if (attributes != null && attributes.Length > 0)
            {
                return ((PersistenceModeAttribute)attributes[0]).Mode;
            }
            return PersistenceMode.Attribute;
        }
    }
}
