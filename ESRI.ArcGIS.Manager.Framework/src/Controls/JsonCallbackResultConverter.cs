/*
 * Turns CallbackResult objects into the dictionary shape that client-side callback code expects,
 * for use by JavaScriptSerializer. It works in one direction only: Serialize builds the
 * dictionary, Deserialize is not implemented, and SupportedTypes tells the serializer to route
 * CallbackResult to this converter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    /// <summary>
    /// This is a custom converter class
    /// </summary>
    class JsonCallbackResultConverter : JavaScriptConverter
    {
        #region JavaScriptConverter implementation

        /// <summary>
        /// This method isn't supported because the converter is used to serialize server side data into JavaScript
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="type"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // Any attempt to deserialize into CallbackResult through this converter throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// This method assembled the callback information so that the json object representation matches the client side callback information structure
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            // An object that is not a CallbackResult serializes as an empty JSON object.
            Dictionary<string, object> serialized = new Dictionary<string, object>();

            if (obj is CallbackResult)
            {
                CallbackResult callbackResult = obj as CallbackResult;

                // The "id" and "type" keys are left out when their values are null or empty.
                if (!string.IsNullOrEmpty(callbackResult.ControlClientID))
                    serialized.Add("id", callbackResult.ControlClientID);
                if (!string.IsNullOrEmpty(callbackResult.ControlType))
                    serialized.Add("type", callbackResult.ControlType);
                // "action" and "params" are always written, even when null, so client code can
                // rely on both keys.
                serialized.Add("action", callbackResult.EventArg);
                serialized.Add("params", callbackResult.Parameters);
            }

            return serialized;
        }

        /// <summary>
        /// This method indicates the types of objects that thi converter supports
        /// </summary>
        public override IEnumerable<Type> SupportedTypes
        {
            // The serializer uses this converter only for CallbackResult itself, not for derived
            // types.
            get { return new[] { typeof(CallbackResult) }; }
        }

        #endregion JavaScriptConverter implementation

    }
}
