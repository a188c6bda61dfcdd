// Stand-in for the vendor web framework's release of server objects (namespace ESRI.ArcGIS.ADF):
// the server stand-in's objects are plain in-process objects that the garbage collector frees, so
// releasing one leaves it to that.
using System;

namespace ESRI.ArcGIS.ADF
{
    /// <summary>Releases the server objects it manages when disposed.</summary>
    public class ComReleaser : IDisposable
    {
        /// <summary>Releases the object when this releaser is disposed.</summary>
        public void ManageLifetime(object o)
        {
        }

        /// <summary>Releases the object; gives the count of references left (none here).</summary>
        public static int ReleaseCOMObject(object o)
        {
            return 0;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>Releases the managed objects (nothing to do in process).</summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
