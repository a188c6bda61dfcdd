/*
 * Declares the handler signature for a callback button's click, taking plain EventArgs.
 */
using System;
namespace ESRI.ArcGIS.Manager.Framework.Controls
{
    public delegate void CallbackButtonClickEventHandler( object sender, EventArgs args );
}
