/*
 * Stores a control's named properties in one of three places, picked at each call: session state,
 * the control's view state, or a private hashtable. Session wins whenever a session, a page ID and
 * a control ID are all present. Its keys join the page path, the control ID, "_" and the property
 * name, so equal control IDs on different pages stay apart. Values first written to view state or
 * the hashtable are moved into session on their first read once the session key can be built.
 * MoveStateToSession forces that move for every stored key at once. Until the control's Init event
 * fires, ControlID is null, so every call uses the fallback stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using ESRI.ArcGIS.ADF.Web;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// Serializable class that saves state inside session or viewstate (based on the control type it was instantiated with)
    /// This can save clientside viewstate across postbacks and save session state across different pages.
    /// Always initialized during Control Initialization.
    /// looks at the instantiation type to determine whether to save properties inside viewstate or session.
    /// The viewstate manager. Viewstate is available during postback, and will default to session state outside of a postback.
    /// </summary>

    [Serializable]
    public class StateManager
    {
        [NonSerialized]
        private WebControl m_control;       // a composite control...
        /// <summary>
        /// View state, session, context and control are not serialized, so after deserialization
        /// view state and the control are null. Context and Session fetch HttpContext.Current again
        /// on demand.
        /// </summary>
        [NonSerialized]
        private StateBag m_viewState;       // set null at deserialization
        [NonSerialized]
        private HttpSessionState m_session; // set null at deserialization
        private string m_pageID;
        /// <summary>
        /// Fallback store used when neither session keys nor view state are available; unlike view
        /// state it is serialized with the manager.
        /// </summary>
        private Hashtable m_hashTable;
        [NonSerialized]
        private HttpContext m_context;


        /// <summary>
        /// Gates ControlID. Reading UniqueID before the control is initialized can return a wrong
        /// value when the control sits inside another control that has not initialized yet.
        /// </summary>
        private bool m_ControlHasInitialized = false;
        private string m_controlID = null;

        /// <summary>
        /// Names of properties this instance wrote into view state through SetProperty. GetProperty
        /// moves only these out of view state, so view state values that SetProperty did not write
        /// are not picked up there.
        /// </summary>
        private List<string> viewStateProps = new List<string>();

        /// <summary>
        /// Used without a control: the IDs are given, the manager counts as initialized at once,
        /// and there is no view state, so the hashtable is the fallback store.
        /// </summary>
        public StateManager(string controlID, string pageID)
        {
            m_controlID = controlID;
            m_pageID = pageID;
            m_viewState = null;
            m_hashTable = new Hashtable();
            m_context = HttpContext.Current;
            if (m_context != null) m_session = m_context.Session;
            m_ControlHasInitialized = true;
        }


        /// <summary>
        /// StateManager constructor.
        /// This constructor is for composite and structured controls.
        /// </summary>
        /// <param name="viewState">StateBag from a user control (viewstate can be null outside of a postback) </param>
        public StateManager(WebControl control, StateBag viewState)
        {
            if (control == null) throw new ArgumentNullException(Resources.ManagerResources.StateManagerExceptionControl);
            m_control = control;
            m_context = HttpContext.Current;
            if (m_context != null) m_session = m_context.Session;
            m_viewState = viewState;
            if (m_viewState == null)  // viewstate is null outside of postbacks.
            {
                // The hashtable is created only without view state; with view state it stays null
                // and fallback reads and writes go to view state.
                m_hashTable = new Hashtable();
            }
            // The manager marks itself initialized only when the control's Init event runs, which
            // sets the flag checked by ControlID.
            m_control.Init += new EventHandler(m_control_Init);
        }

        void m_control_Init(object sender, EventArgs e)
        {
            m_ControlHasInitialized = true;
        }

        /// <summary>
        /// The ViewState.
        /// </summary>
        private StateBag ViewState
        {
            get
            {
                return m_viewState;
            }
        }

        /// <summary>
        /// The Http Context
        /// </summary>
        public HttpContext Context
        {
            get
            {
                if (m_context == null) m_context = HttpContext.Current;
                return m_context;
            }
        }

        /// <summary>
        /// The Http Session State. COULD BE NULL!!!
        /// </summary>
        public HttpSessionState Session
        {
            get
            {
                if (m_session == null && HttpContext.Current != null)
                {
                    m_context = HttpContext.Current;
                    m_session = m_context.Session;
                }
                return m_session;
            }
        }

        /// <summary>
        /// Returns a control identifier without any infrastructure naming.  This assumes that the properties being set / gotten are only relevant to the control that is setting them.  The viewstate etc
        /// also assume that they key on the "ID" of the param is strictly unique within the ASP.net scope 
        /// </summary>
        public string ControlID
        {
            get
            {
                //changed to handle scenario where one stateManager may be created in control A
                //which is declared inside control B.  In onLoad of the control A nothing is returned
                //as the property would call UniqueID on control B which has not yet initialized
                if (!m_ControlHasInitialized)
                    return null;
                else
                {
                    // UniqueID is read once, on the first access after Init, and cached; a later
                    // change of the control's ID is not seen.
                    if (string.IsNullOrEmpty(m_controlID))
                    {
                        m_controlID = m_control.UniqueID;
                    }
                    return m_controlID;
                }
            }
        }

        private string GetSessionUniqueNamePerPage(string url)
        {
            if (url == null) throw new ArgumentNullException(ADF.Web.ResourceUtility.GetResourceString("WebUtilityExceptionUrl"), ADF.Web.ResourceUtility.GetResourceString("WebUtilityExceptionUrlCannotBeNull"));


            // Strips the query: "/Manager/Services.aspx?x=1" becomes "/Manager/Services.aspx". The
            // test is > 0, so a "?" in the first position is not stripped.
            int startPosition = url.IndexOf("?");
            if (startPosition > 0) url = url.Substring(0, startPosition);
            return url;
        }
        /// <summary>
        /// Returns a string used to make the controlID unique across the session.  This value will be the filepath for 
        /// the page being requested (plus any query parameters
        /// </summary>
        public string PageID
        {
            get
            {
                if (string.IsNullOrEmpty(m_pageID))
                {
                    // Stays unset, and reads as "", until ControlID, the request and the session
                    // all exist. After that the query-free path is cached, so every query variant
                    // of a page shares the same keys.
                    if (!string.IsNullOrEmpty(ControlID) && Context != null && Context.Request != null && Session != null)
                    {
                        m_pageID = GetSessionUniqueNamePerPage(Context.Request.CurrentExecutionFilePath);
                    }
                }
                return m_pageID ?? "";
            }
        }

        /// <summary>
        /// Gets a generic hashtable property integrated with the viewstate.
        /// </summary>
        /// <param name="property">the property name</param>
        /// <returns>returns the property value, null if not exists</returns>
        public object GetProperty(string property)
        {
            object val = null;
            // Example key: PageID "/a.aspx", ControlID "ctl00$Grid", property "Sort" give
            // "/a.aspxctl00$Grid_Sort".
            if (Session != null && PageID.Length > 0 && !string.IsNullOrEmpty(ControlID))
            {
                val = Session[PageID + ControlID + "_" + property];
                if (val == null)  // viewstate could exist without a value
                {
                    // This test for viewstate existing prevents nullpointer exception outside of a postback.
                    if (m_viewState != null)
                    {
                        // Only a property that SetProperty put into view state in this instance is
                        // moved; otherwise val stays null.
                        if (viewStateProps.Contains(property))
                        {
                            val = m_viewState[property];
                            // this Session State property will be overwritten by other controls that maintain the same pageID+controlID state. 
                            // setting this initial viewstate value into the session, will allow us to revert back to this initial postback property type.
                            Session[PageID + ControlID + "_" + property] = val;
                            // remove the viewstate to invalidate the possibility that the client
                            // is trying to override the session state with saved viewstate during a postback.
                            m_viewState.Remove(property);
                            // Removing the view state copy means a value posted back by the client
                            // can no longer override the session value on later reads.
                            viewStateProps.Remove(property);
                        }
                        // Any hashtable copy is dropped too, so an older fallback value can't come
                        // back through another path.
                        if (m_hashTable != null && m_hashTable.ContainsKey(property))
                            m_hashTable.Remove(property);
                    }
                    else
                    {
                        // Without view state the hashtable value, even null, is written to session
                        // and removed, so this happens once per property.
                        val = m_hashTable[property];
                        // moving the control to session state 
                        Session[PageID + ControlID + "_" + property] = val;
                        m_hashTable.Remove(property);
                    }
                }
            }
            else if (m_viewState != null) val = m_viewState[property];
            else val = m_hashTable[property];
            return val;
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="property">the property name</param>
        /// <param name="val">the new value</param>
        public void SetProperty(string property, object val)
        {
            // Same order of precedence as GetProperty, so a value written here is found there.
            if (Session != null && PageID.Length > 0 && !string.IsNullOrEmpty(ControlID))
                Session[PageID + ControlID + "_" + property] = val;
            else if (m_viewState != null)
            {
                m_viewState[property] = val;
                // Recorded so that a later GetProperty, once session keys can be built, moves this
                // value into session.
                viewStateProps.Add(property);
            }
            else m_hashTable[property] = val;
        }

        /// <summary>
        /// Value that is true if the control is on the page hierarchy and not disposed
        /// </summary>
        public bool IsOnPage
        {
            get
            {
                if (m_control == null) return false;
                return (m_control.Page != null);
            }
        }

        /// <summary>
        /// Adds an object to Session (session must be guranteed to exist
        /// </summary>
        /// <param name="key">the key of the session state</param>
        /// <param name="val">the object to be saved in session state</param>
        public void Add(string key, object val)
        {
            // Add, Remove and Get use the key exactly as given, without the page and control
            // prefix, and do nothing or return null when there is no session.
            if (IsSessionStateEnabled)
                Session[key] = val;
        }

        /// <summary>
        /// Removes the key from session
        /// </summary>
        /// <param name="key">the session key</param>
        public void Remove(string key)
        {
            if (IsSessionStateEnabled)
                Session.Remove(key);
        }

        /// <summary>
        /// Removes session state associated with the control and subcontol.
        /// </summary>
        /// <param name="recursive"></param>
        public void RemoveAllSessionState(bool recursive)
        {
            if (IsSessionStateEnabled)
            {
                if (recursive)
                {
                    // Only direct children of type CompositeControl are visited; deeper levels are
                    // cleared by those children's own recursive calls.
                    foreach (Control c in m_control.Controls)
                    {
                        CompositeControl cc = c as CompositeControl;
                        if (cc != null)
                            cc.StateManager.RemoveAllSessionState(true);
                    }
                }
                // The control's own prefixed entries are removed after those of its children.
                RemoveFromSession();
            }
        }

        private void RemoveFromSession()
        {
            // The same prefix that GetProperty and SetProperty build, so every property of this
            // control on this page matches.
            string pattern = PageID + ControlID + "_";  //use to compare with keys similar to the set and get method
            // Walks backwards because RemoveAt shifts every later entry down one index.
            for (int i = Session.Count-1; i >= 0; i--)
            {
                if (Session.Keys[i].StartsWith(pattern))
                    Session.RemoveAt(i);
            }
        }

        /// <summary>
        /// Gets the object rtererived by the key
        /// </summary>
        /// <param name="key">the session state key</param>
        /// <returns>a session retrieved object</returns>
        public object Get(string key)
        {
            if (IsSessionStateEnabled)
                return Session[key];
            return null;
        }

        /// <summary>
        /// If the page Session State is enabled
        /// </summary>
        public bool IsSessionStateEnabled
        {
            get
            {
                // True only while a session object can be obtained.
                return (Session != null);
            }
        }


        /// <summary>
        /// Moves the composite implementation to session upon its re-initialization. returns the same object
        /// Always called on the INIT method of a composite control OR a child composite control (wrapping another control where state must be persisted
        /// across all of its postback). Its main purpose is to reset properties to non-viewstate private session objects. To support creation
        /// of controls that behave as singletons (but are recursed into control c# instantiation leading to access violations purely because of viewstate
        /// serialization).
        /// 
        /// Secondarily, this method prevents properties with side effects from getting reset if viewstate is disabled. This isn't just a problem for the top level composite
        /// control, bigger issue is for all the child controls which sometimes get looked up and re-instantiated for a postback resulting in side effect property initializations.
        /// </summary>
        internal void MoveStateToSession()
        {
            // moving all the properties that were managed in viewstate in a serialized location.... to allow aggregation of the same singleton controls
            // because c# reinstantiates dynamically between controls and throws nonserializable errors which consecuently leads to redundant properties where singletons are desired.
            if (!string.IsNullOrEmpty(m_pageID) && !string.IsNullOrEmpty(m_controlID))
            {
                // grab the controlled viewstate and move it into the session no matter what.

                if (m_hashTable == null && m_viewState == null) return;

                // Sizes one array that holds the keys of both stores.
                int count = 0;
                count += m_hashTable != null ? m_hashTable.Count : 0;
                count += m_viewState != null ? m_viewState.Count : 0;

                // Keys are copied out first because GetProperty removes entries from the hashtable
                // and view state, which would break an enumeration over the live collections.
                string[] keys = new string[count];
                int copyIndex = 0;
                if (m_hashTable != null)
                {
                    // Hashtable keys fill the start of the array and view state keys follow at the
                    // offset; the foreach below casts each one, so all keys must be strings.
                    m_hashTable.Keys.CopyTo(keys, copyIndex);
                    copyIndex = m_hashTable.Count;
                }
                if(m_viewState != null)
                    m_viewState.Keys.CopyTo(keys, copyIndex);
                

                string currentProps = string.Empty;
                foreach (string property in keys)
                {
                    // Reading the property has the side effect of writing it into session and
                    // removing it from the fallback store; the value returned is not used.
                    GetProperty(property);//hookup viewstate to session state
                    currentProps += " ";
                    currentProps += property;
                    // getting the property actually moves the controlled state into session state transparently.
                }
            }
        }
    }
}
