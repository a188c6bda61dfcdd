/*
 * Exception type derived from ApplicationException, with a parameterless constructor and one that
 * passes its message to the base class.
 */
using System;
using System.Web;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    public class IncompatibleADFVersionException:ApplicationException
    {
        public IncompatibleADFVersionException()
        { 
        }

        public IncompatibleADFVersionException(string message) : base(message)
        {
        }
    }
}
