/*
 * Converts geometries and spatial references between the Web ADF's own types and the ArcObjects
 * COM types of a local server context, and converts points between screen pixels and map
 * coordinates through a map server. The COM geometries, spatial references and arrays made here
 * are created inside the given IServerContext, so those results belong to that context. Spatial
 * references are matched by the kind of coordinate system: a well-known ID, an ESRI definition
 * string, or the unknown system. Screen conversions pack coordinates into pairs of LongArrays,
 * hand them to IMapServer and release the temporary arrays, while the map objects they return stay
 * with the caller.
 */
using ESRI.ArcGIS.ADF.Web.Geometry;

using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.SpatialReference;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Server;
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;

namespace ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Local
{
    public class Converter : ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.Converter
    {
        public static ISpatialReference ToISpatialReference(ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference spatialReference, IServerContext context)
        {
            if (spatialReference == null)
                return null;

            // The factory is created in the server context so that the spatial references it
            // builds live there too.
            ISpatialReferenceFactory2 pSRFactory = context.CreateObject("esriGeometry.SpatialReferenceEnvironment") as ISpatialReferenceFactory2;

            ISpatialReference spatialRef = null;

            // The branches test the runtime type of CoordinateSystem, and a type matching none of
            // them leaves spatialRef null, so null is returned.
            if (spatialReference.CoordinateSystem is UnknownSpatialReferenceInfo)
            {
                int buildnum;
                // The unknown system is rebuilt from the UNKNOWN_COORD_SYS definition string,
                // which FromISpatialReference compares against on the way back.
                pSRFactory.CreateESRISpatialReference(Constants.UNKNOWN_COORD_SYS, out spatialRef, out buildnum);
            }
            else if (spatialReference.CoordinateSystem is IDSpatialReferenceInfo)
            {
                IDSpatialReferenceInfo spatialRefInfo = spatialReference.CoordinateSystem as IDSpatialReferenceInfo;
                // Note: Currently Web Mercator's wkid on server == 102100
                // yet the core internally uses 3857.  The following does the
                // necessary conversion between these two ID's.
                if (spatialRefInfo.ID == 3857)
                    spatialRef = pSRFactory.CreateSpatialReference(102100);
                else
                    spatialRef = pSRFactory.CreateSpatialReference(spatialRefInfo.ID);
            }
            else if (spatialReference.CoordinateSystem is DefinitionSpatialReferenceInfo)
            {
                DefinitionSpatialReferenceInfo spatialRefInfo = spatialReference.CoordinateSystem as DefinitionSpatialReferenceInfo;
                int buildnum;
                pSRFactory.CreateESRISpatialReference(spatialRefInfo.Definition, out spatialRef, out buildnum);
            }

            return spatialRef;
        }

        public static ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference FromISpatialReference(ISpatialReference spatialReference)
        {
            if (spatialReference == null)
                return null;

            ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference spatialRef = new ESRI.ArcGIS.ADF.Web.SpatialReference.SpatialReference();
            // A nonzero factory code is kept as a plain ID, with no mapping from 102100 back to
            // 3857. Only references without a code are exported to a definition string.
            if (spatialReference.FactoryCode != 0)
                spatialRef.CoordinateSystem = new IDSpatialReferenceInfo(spatialReference.FactoryCode);
            else
            {
                IESRISpatialReferenceGEN esriSpatialRef = spatialReference as IESRISpatialReferenceGEN;
                string wkt;
                int buildnum;
                esriSpatialRef.ExportToESRISpatialReference(out wkt, out buildnum);
                // An exported string equal to UNKNOWN_COORD_SYS becomes
                // UnknownSpatialReferenceInfo, and any other string becomes a definition.
                if (wkt == Constants.UNKNOWN_COORD_SYS)
                    spatialRef.CoordinateSystem = new UnknownSpatialReferenceInfo();
                else
                    spatialRef.CoordinateSystem = new ESRI.ArcGIS.ADF.Web.SpatialReference.DefinitionSpatialReferenceInfo(wkt);
            }

            return spatialRef;
        }

        public static IEnvelope ToIEnvelope(ESRI.ArcGIS.ADF.Web.Geometry.Envelope envelope, IServerContext context)
        {
            IEnvelope pout = (IEnvelope)context.CreateObject("esriGeometry.Envelope");
            // PutCoords sets X and Y, and the M and Z ranges are copied one by one afterwards.
            pout.PutCoords(envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax);
            pout.MMax = envelope.MMax;
            pout.MMin = envelope.MMin;
            pout.ZMax = envelope.ZMax;
            pout.ZMin = envelope.ZMin;
            // The spatial reference is converted in the same context as the envelope, and a null
            // ADF reference leaves it null.
            pout.SpatialReference = ToISpatialReference(envelope.SpatialReference, context);
            return pout;
        }
        public static ESRI.ArcGIS.ADF.Web.Geometry.Envelope FromIEnvelope(IEnvelope envelope)
        {
            // Z values go in through the constructor, and the M range is set afterwards.
            ESRI.ArcGIS.ADF.Web.Geometry.Envelope pout = new ESRI.ArcGIS.ADF.Web.Geometry.Envelope(envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax, envelope.ZMin, envelope.ZMax);
            pout.MMax = envelope.MMax;
            pout.MMin = envelope.MMin;
            pout.SpatialReference = FromISpatialReference(envelope.SpatialReference);
            return pout;
        }
        public static IPoint ToIPoint(ESRI.ArcGIS.ADF.Web.Geometry.Point point, IServerContext context)
        {
            IPoint pout = context.CreateObject("esriGeometry.Point") as IPoint;
            pout.PutCoords(point.X, point.Y);
            pout.Z = point.Z;
            pout.M = point.M;
            pout.SpatialReference = ToISpatialReference(point.SpatialReference, context);
            return pout;
        }
        public static ESRI.ArcGIS.ADF.Web.Geometry.Point FromIPoint(IPoint ipoint)
        {
            if (ipoint == null)
                return null;
            // Only X, Y, Z and the spatial reference are copied onto the ADF point.
            ESRI.ArcGIS.ADF.Web.Geometry.Point pout = new ESRI.ArcGIS.ADF.Web.Geometry.Point(ipoint.X, ipoint.Y);
            pout.Z = ipoint.Z;
            pout.SpatialReference = FromISpatialReference(ipoint.SpatialReference);
            return pout;
        }

        public static ESRI.ArcGIS.Geometry.IGeometry ToIGeometry(ESRI.ArcGIS.ADF.Web.Geometry.Geometry geometry,
           IServerContext context)
        {
            // The checks run in a fixed order, and a null geometry fails every is test, so it
            // reaches the NotImplementedException just as an unhandled geometry type does.
            if (geometry is ESRI.ArcGIS.ADF.Web.Geometry.Point)
                return ToIPoint(geometry as ESRI.ArcGIS.ADF.Web.Geometry.Point, context);
            else if (geometry is ESRI.ArcGIS.ADF.Web.Geometry.Envelope)
                return ToIEnvelope(geometry as ESRI.ArcGIS.ADF.Web.Geometry.Envelope, context);
            else if (geometry is ESRI.ArcGIS.ADF.Web.Geometry.Polyline)
                return ToIPolyline(geometry as ESRI.ArcGIS.ADF.Web.Geometry.Polyline, context);
            else if (geometry is ESRI.ArcGIS.ADF.Web.Geometry.Polygon)
                return ToIPolygon(geometry as ESRI.ArcGIS.ADF.Web.Geometry.Polygon, context);
            else if (geometry is ESRI.ArcGIS.ADF.Web.Geometry.Multipoint)
                return ToIMultipoint(geometry as ESRI.ArcGIS.ADF.Web.Geometry.Multipoint, context);
            else
                throw new NotImplementedException(ResourceUtility.GetResourceString("ConverterExceptionMethodIsNotImplementForTheTypeOfGeometryPassedIn"));
        }
        /// <summary>
        /// Multipoints, polylines and polygons go in two steps: first to an ArcGIS Server value
        /// object, then to a COM object created in the context. A null context gives null instead.
        /// </summary>
        static ESRI.ArcGIS.Geometry.IGeometry ToIMultipoint(ESRI.ArcGIS.ADF.Web.Geometry.Multipoint multipoint, IServerContext context)
        {
            if (context == null)
                return null;
            ESRI.ArcGIS.ADF.ArcGISServer.MultipointN multipointN = ESRI.ArcGIS.ADF.ArcGISServer.Converter.FromAdfMultipoint(multipoint);
            return ESRI.ArcGIS.ADF.ArcGISServer.Converter.ValueObjectToComObject(multipointN, context) as ESRI.ArcGIS.Geometry.IMultipoint;
            
        }

        static ESRI.ArcGIS.Geometry.IGeometry ToIPolyline(ESRI.ArcGIS.ADF.Web.Geometry.Polyline polyline,IServerContext context)
        {
            if (context == null)
                    return null;
            ESRI.ArcGIS.ADF.ArcGISServer.PolylineN polylineN = ESRI.ArcGIS.ADF.ArcGISServer.Converter.FromAdfPolyline(polyline);
            return ESRI.ArcGIS.ADF.ArcGISServer.Converter.ValueObjectToComObject(polylineN, context) as ESRI.ArcGIS.Geometry.IPolyline;
        }

        static ESRI.ArcGIS.Geometry.IGeometry ToIPolygon(ESRI.ArcGIS.ADF.Web.Geometry.Polygon polygon, IServerContext context)
        {
            if (context == null)
                return null;
            ESRI.ArcGIS.ADF.ArcGISServer.PolygonN polygonN = ESRI.ArcGIS.ADF.ArcGISServer.Converter.FromAdfPolygon(polygon);
            return ESRI.ArcGIS.ADF.ArcGISServer.Converter.ValueObjectToComObject(polygonN, context) as ESRI.ArcGIS.Geometry.IPolygon;
        }


        public static IPointCollection ToIPointCollection(ESRI.ArcGIS.ADF.Web.Geometry.Point[] points, IServerContext context)
        {
            // Only X and Y are copied, and each point is added with a count of 1. An empty array
            // gives an empty collection.
            IPointCollection pout = context.CreateObject("esriGeometry.PointCollection") as IPointCollection;
            IPoint p;
            for (int i = 0; i < points.Length; i++)
            {
                p = context.CreateObject("esriGeometry.Point") as IPoint;
                p.PutCoords(points[i].X, points[i].Y);
                pout.AddPoints(1, ref p);
            }

            return pout;
        }

        public static ESRI.ArcGIS.ADF.Web.Geometry.Point[] FromIPointCollection(IPointCollection points)
        {
            // The array is sized from PointCount, and each point copies X, Y, Z and M.
            ESRI.ArcGIS.ADF.Web.Geometry.Point[] pout = new ESRI.ArcGIS.ADF.Web.Geometry.Point[points.PointCount];

            IPoint p;
            for (int i = 0; i < points.PointCount; i++)
            {
                p = points.get_Point(i);
                pout[i] = new ESRI.ArcGIS.ADF.Web.Geometry.Point(p.X, p.Y);
                pout[i].Z = p.Z;
                pout[i].M = p.M;
            }
            return pout;
        }

        public static System.Drawing.Point FromMapPoint(IServerContext context, IMapServer mapServer,
            IMapDescription mapDescription, IImageDisplay imageDisplay, IPoint pt)
        {
            System.Drawing.Point screenPoint;
            using (ComReleaser comReleaser = new ComReleaser())
            {
                ILongArray src = context.CreateObject("esriSystem.LongArray") as ILongArray;
                ILongArray dst = context.CreateObject("esriSystem.LongArray") as ILongArray;
                // The single point is wrapped in a one-point Multipoint collection so that the
                // batch conversion below can be reused, and its first result is taken.
                IPointCollection points = context.CreateObject("esriGeometry.Multipoint") as IPointCollection;
                points.AddPoints(1, ref pt);
                comReleaser.ManageLifetime(src);
                comReleaser.ManageLifetime(dst);
                comReleaser.ManageLifetime(points);
                System.Drawing.Point[] screenPoints = FromMapPoints(context, mapServer,
                    mapDescription, imageDisplay, points);
                screenPoint = screenPoints[0];
            }
            return screenPoint;
        }

        public static System.Drawing.Point[] FromMapPoints(IServerContext context, IMapServer mapServer,
            IMapDescription mapDescription, IImageDisplay imageDisplay, IPointCollection points)
        {
            ILongArray screenX = context.CreateObject("esriSystem.LongArray") as ILongArray;
            ILongArray screenY = context.CreateObject("esriSystem.LongArray") as ILongArray;
            // The map server fills screenX and screenY in parallel, so element i of each array
            // belongs to the same point.
            mapServer.FromMapPoints(mapDescription, imageDisplay, points, ref screenX, ref screenY);
            int size = screenX.Count;
            System.Drawing.Point[] screenPoints = new System.Drawing.Point[size];
            for (int i = 0; i < size; i++)
            {
                // System.Drawing.Point is a struct, so setting X and Y on an array element changes
                // the stored value in place.
                screenPoints[i].X = screenX.get_Element(i);
                screenPoints[i].Y = screenY.get_Element(i);
            }
            // The arrays are released once their values have been copied, because the returned
            // managed points no longer need them.
            ComReleaser.ReleaseCOMObject(screenX);
            ComReleaser.ReleaseCOMObject(screenY);
            return screenPoints;
        }

        public static IPoint ToMapPoint(IServerContext context, IMapServer mapServer,
            IMapDescription mapDescription, IImageDisplay imageDisplay, int x, int y)
        {
            IPoint pt = null;
            // One pixel goes through the batch method as a one-element array, and its first map
            // point is returned.
            System.Drawing.Point[] screenPoint = new System.Drawing.Point[1] { new System.Drawing.Point(x, y) };
            IPointCollection mapPoints = ToMapPoints(context, mapServer, mapDescription, imageDisplay,
                screenPoint);
            if (mapPoints != null)
                pt = mapPoints.get_Point(0);
            ComReleaser.ReleaseCOMObject(mapPoints);
            return pt;
        }

        public static IPointCollection ToMapPoints(IServerContext context, IMapServer mapServer,
            IMapDescription mapDescription, IImageDisplay imageDisplay, System.Drawing.Point[] screenPoints)
        {
            IPointCollection mapPoints = null;
            using (ComReleaser comReleaser = new ComReleaser())
            {
                ILongArray screenX = context.CreateObject("esriSystem.LongArray") as ILongArray;
                ILongArray screenY = context.CreateObject("esriSystem.LongArray") as ILongArray;
                // The arrays are filled in the order of the input, so map point i matches
                // screenPoints[i].
                for (int i = 0; i < screenPoints.Length; i++)
                {
                    screenX.Add(screenPoints[i].X);
                    screenY.Add(screenPoints[i].Y);
                }
                // The returned collection is not handed to the ComReleaser, so it outlives this
                // block and belongs to the caller, while only the two input arrays are released.
                mapPoints = mapServer.ToMapPoints(mapDescription, imageDisplay, screenX, screenY);
                comReleaser.ManageLifetime(screenX);
                comReleaser.ManageLifetime(screenY);
            }
            return mapPoints;
        }

        public static IEnvelope ToMapEnvelope(IServerContext context, IMapServer mapServer,
            IMapDescription mapDescription, IImageDisplay imageDisplay, int left, int top, int right, int bottom)
        {
            IEnvelope mapEnvelope = null;
            using (ComReleaser comReleaser = new ComReleaser())
            {
                ILongArray screenX = context.CreateObject("esriSystem.LongArray") as ILongArray;
                ILongArray screenY = context.CreateObject("esriSystem.LongArray") as ILongArray;
                IPointCollection points = context.CreateObject("esriGeometry.Multipoint") as IPointCollection;
                comReleaser.ManageLifetime(screenX);
                comReleaser.ManageLifetime(screenY);
                comReleaser.ManageLifetime(points);
                // Example: left 0, top 0, right 400, bottom 300 become the screen points (0,0) and
                // (400,300), whose map points are used as the first and second envelope corners.
                System.Drawing.Point[] screenPoint = new System.Drawing.Point[2] { new System.Drawing.Point(left, top), 
                        new System.Drawing.Point(right, bottom)
                    };
                points = ToMapPoints(context, mapServer, mapDescription, imageDisplay,
                    screenPoint);
                IPoint min = points.get_Point(0);
                IPoint max = points.get_Point(1);
                comReleaser.ManageLifetime(min);
                comReleaser.ManageLifetime(max);
                // The envelope is not managed by the ComReleaser, so it is returned live to the
                // caller.
                mapEnvelope = context.CreateObject("esriGeometry.Envelope") as IEnvelope;
                mapEnvelope.PutCoords(min.X, min.Y, max.X, max.Y);
            }
            return mapEnvelope;
        }

        /// <summary>
        /// PNG32 maps to the 24-bit PNG format. IMAGE shares GIF, and
        /// any unlisted format falls back to PNG.
        /// </summary>
        internal static esriImageFormat ToEsriImageFormat(ImageFormat format)
        {
            switch (format)
            {
                case ImageFormat.EMF:
                    return esriImageFormat.esriImageEMF;
                case ImageFormat.JPG:
                    return esriImageFormat.esriImageJPG;
                case ImageFormat.TIFF:
                    return esriImageFormat.esriImageTIFF;
                case ImageFormat.PS:
                    return esriImageFormat.esriImagePS;
                case ImageFormat.PDF:
                    return esriImageFormat.esriImagePDF;
                case ImageFormat.SVGZ:
                    return esriImageFormat.esriImageSVGZ;
                case ImageFormat.BMP:
                    return esriImageFormat.esriImageBMP;
                case ImageFormat.AI:
                    return esriImageFormat.esriImageAI;
                case ImageFormat.GIF:
                case ImageFormat.IMAGE:
                    return esriImageFormat.esriImageGIF;
                case ImageFormat.PNG:
                    return esriImageFormat.esriImagePNG;
                case ImageFormat.PNG24:
                    return esriImageFormat.esriImagePNG24;
                case ImageFormat.PNG32:
                    return esriImageFormat.esriImagePNG24;
                case ImageFormat.SVG:
                    return esriImageFormat.esriImageSVG;
                default:
                    return esriImageFormat.esriImagePNG;
            }
        }

        /// <summary>
        /// Each of the four listed scale bar units maps directly, and any other value falls back to
        /// miles.
        /// </summary>
        internal static esriUnits ToESRIUnits(ESRI.ArcGIS.ADF.Web.ScaleBarUnits units)
        {
            switch (units)
            {
                case ScaleBarUnits.Kilometers:
                    return esriUnits.esriKilometers;
                case ScaleBarUnits.Miles:
                    return esriUnits.esriMiles;
                case ScaleBarUnits.Feet:
                    return esriUnits.esriFeet;
                case ScaleBarUnits.Meters:
                    return esriUnits.esriMeters;
                default:
                    return esriUnits.esriMiles;
            }
        }
    }
}
