// Part of the GIS server stand-in: conversion between the server's value objects
// (ESRI.ArcGIS.ADF.ArcGISServer) and NetTopologySuite geometries, their JSON form, and the one
// change of coordinate system it knows (4326 and 3857).
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ADF.ArcGISServer;
using NetTopologySuite.Geometries;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using NtsPoint = NetTopologySuite.Geometries.Point;
using Envelope = NetTopologySuite.Geometries.Envelope;

namespace Stubs.Server
{
    /// <summary>Converts geometries between the value objects and NetTopologySuite.</summary>
    public static class Shapes
    {
        private static readonly GeometryFactory factory = new GeometryFactory();

        public static NtsGeometry ToNts(ESRI.ArcGIS.ADF.ArcGISServer.Geometry g)
        {
            if (g is PointN)
                return factory.CreatePoint(Coord((PointN)g));
            if (g is MultipointN)
                return factory.CreateMultiPointFromCoords(((MultipointN)g).PointArray.Cast<PointN>().Select(Coord).ToArray());
            if (g is PolylineN)
                return factory.CreateMultiLineString(((PolylineN)g).PathArray.Select(p => factory.CreateLineString(Coords(p.PointArray))).ToArray());
            if (g is PolygonN)
            {
                // Rings are shells or holes by where they lie, whatever their orientation.
                List<Polygon> polygons = new List<Polygon>();
                foreach (Ring ring in ((PolygonN)g).RingArray)
                {
                    LinearRing linear = factory.CreateLinearRing(Close(Coords(ring.PointArray)));
                    Polygon shell = polygons.FirstOrDefault(p => p.Shell.Contains(linear));
                    if (shell != null)
                        polygons[polygons.IndexOf(shell)] = factory.CreatePolygon(shell.Shell, shell.Holes.Concat(new[] { linear }).ToArray());
                    else
                        polygons.Add(factory.CreatePolygon(linear));
                }
                return polygons.Count == 1 ? (NtsGeometry)polygons[0] : factory.CreateMultiPolygon(polygons.ToArray());
            }
            if (g is EnvelopeN)
            {
                EnvelopeN e = (EnvelopeN)g;
                return factory.ToGeometry(new Envelope(e.XMin, e.XMax, e.YMin, e.YMax));
            }
            throw new ArgumentException("Unsupported geometry");
        }

        /// <summary>The geometry as a value object of the given kind (empty when it has no such parts).</summary>
        public static ESRI.ArcGIS.ADF.ArcGISServer.Geometry FromNts(NtsGeometry g, esriGeometryType type, SpatialReference sr)
        {
            ESRI.ArcGIS.ADF.ArcGISServer.Geometry result;
            List<NtsGeometry> parts = Enumerable.Range(0, g.NumGeometries).Select(g.GetGeometryN).ToList();
            switch (type)
            {
                case esriGeometryType.esriGeometryPoint:
                    result = g.IsEmpty ? new PointN { X = double.NaN, Y = double.NaN } : Point(g.Coordinate);
                    break;
                case esriGeometryType.esriGeometryMultipoint:
                    result = new MultipointN { PointArray = parts.OfType<NtsPoint>().Select(p => (ESRI.ArcGIS.ADF.ArcGISServer.Point)Point(p.Coordinate)).ToArray() };
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    result = new PolylineN { PathArray = parts.OfType<LineString>().Where(l => !l.IsEmpty).Select(l => new Path { PointArray = Points(l.Coordinates) }).ToArray() };
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    result = new PolygonN { RingArray = parts.OfType<Polygon>().Where(p => !p.IsEmpty).SelectMany(p => new[] { p.Shell }.Concat(p.Holes)).Select(r => new Ring { PointArray = Points(r.Coordinates) }).ToArray() };
                    break;
                default:
                    Envelope e = g.EnvelopeInternal;
                    result = e.IsNull ? new EnvelopeN { XMin = double.NaN, YMin = double.NaN, XMax = double.NaN, YMax = double.NaN }
                        : new EnvelopeN { XMin = e.MinX, YMin = e.MinY, XMax = e.MaxX, YMax = e.MaxY };
                    break;
            }
            result.SpatialReference = sr;
            return result;
        }

        /// <summary>The kind of a value object geometry.</summary>
        public static esriGeometryType TypeOf(ESRI.ArcGIS.ADF.ArcGISServer.Geometry g)
        {
            return g is PointN ? esriGeometryType.esriGeometryPoint
                : g is MultipointN ? esriGeometryType.esriGeometryMultipoint
                : g is PolylineN ? esriGeometryType.esriGeometryPolyline
                : g is PolygonN ? esriGeometryType.esriGeometryPolygon
                : esriGeometryType.esriGeometryEnvelope;
        }

        /// <summary>The kind of geometry of a shape type of the catalog (Point, Polyline, Polygon).</summary>
        public static esriGeometryType TypeOf(string shapeType)
        {
            return (esriGeometryType)Enum.Parse(typeof(esriGeometryType), "esriGeometry" + shapeType);
        }

        /// <summary>The kind of a shape.</summary>
        public static esriGeometryType TypeOf(NtsGeometry g)
        {
            return g is Polygon || g is MultiPolygon ? esriGeometryType.esriGeometryPolygon
                : g is NtsPoint ? esriGeometryType.esriGeometryPoint
                : g is MultiPoint ? esriGeometryType.esriGeometryMultipoint : esriGeometryType.esriGeometryPolyline;
        }

        public static SpatialReference Wkid(int wkid)
        {
            return new SpatialReference { WKID = wkid, WKIDSpecified = true };
        }

        /// <summary>
        /// The geometry in another coordinate system: unchanged when either is unknown or both are
        /// the same, else between geographic 4326 and web mercator 3857.
        /// </summary>
        public static NtsGeometry Project(NtsGeometry g, int fromWkid, int toWkid)
        {
            if (fromWkid == 0 || toWkid == 0 || fromWkid == toWkid)
                return g;
            NtsGeometry copy = g.Copy();
            foreach (Coordinate c in copy.Coordinates)
                Project(c, fromWkid, toWkid);
            copy.GeometryChanged();
            copy.SRID = toWkid;
            return copy;
        }

        /// <summary>
        /// Moves a coordinate into another coordinate system, as <see cref="Project(NtsGeometry, int, int)"/>
        /// (web mercator also by its older ID 102100); returns it.
        /// </summary>
        public static Coordinate Project(Coordinate c, int fromWkid, int toWkid)
        {
            const double R = 6378137.0;
            fromWkid = fromWkid == 102100 ? 3857 : fromWkid;
            toWkid = toWkid == 102100 ? 3857 : toWkid;
            if (fromWkid == 0 || toWkid == 0 || fromWkid == toWkid)
                return c;
            // Only 4326 and 3857 (or 102100) are converted, using spherical mercator formulas; any
            // other pair throws, whereas an ArcGIS Server geometry service projects between many
            // coordinate systems.
            if (fromWkid == 4326 && toWkid == 3857)
            {
                c.X = R * c.X * Math.PI / 180;
                c.Y = R * Math.Log(Math.Tan(Math.PI / 4 + c.Y * Math.PI / 360));
            }
            else if (fromWkid == 3857 && toWkid == 4326)
            {
                c.X = c.X / R * 180 / Math.PI;
                c.Y = (2 * Math.Atan(Math.Exp(c.Y / R)) - Math.PI / 2) * 180 / Math.PI;
            }
            else
                throw new NotSupportedException(string.Format("No transformation from {0} to {1}", fromWkid, toWkid));
            return c;
        }

        /// <summary>The JSON form of a shape: {x,y}, {points}, {paths} or {rings}, with its wkid.</summary>
        public static Dictionary<string, object> ToJson(NtsGeometry g)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            List<NtsGeometry> parts = Enumerable.Range(0, g.NumGeometries).Select(g.GetGeometryN).ToList();
            if (g is NtsPoint)
            {
                json["x"] = g.Coordinate.X;
                json["y"] = g.Coordinate.Y;
            }
            else if (g is MultiPoint)
                json["points"] = g.Coordinates.Select(Pair).ToArray();
            else if (parts.All(p => p is LineString))
                json["paths"] = parts.Select(p => p.Coordinates.Select(Pair).ToArray()).ToArray();
            else
                json["rings"] = parts.OfType<Polygon>().SelectMany(p => new[] { p.Shell }.Concat(p.Holes)).Select(r => r.Coordinates.Select(Pair).ToArray()).ToArray();
            json["spatialReference"] = new Dictionary<string, object> { { "wkid", g.SRID } };
            return json;
        }

        private static double[] Pair(Coordinate c)
        {
            return new[] { c.X, c.Y };
        }

        private static PointN Point(Coordinate c)
        {
            return new PointN { X = c.X, Y = c.Y };
        }

        private static ESRI.ArcGIS.ADF.ArcGISServer.Point[] Points(Coordinate[] coords)
        {
            return coords.Select(c => (ESRI.ArcGIS.ADF.ArcGISServer.Point)Point(c)).ToArray();
        }

        private static Coordinate Coord(PointN p)
        {
            return new Coordinate(p.X, p.Y);
        }

        private static Coordinate[] Coords(ESRI.ArcGIS.ADF.ArcGISServer.Point[] points)
        {
            return points.Cast<PointN>().Select(Coord).ToArray();
        }

        private static Coordinate[] Close(Coordinate[] coords)
        {
            return coords[0].Equals2D(coords[coords.Length - 1]) ? coords : coords.Concat(new[] { coords[0].Copy() }).ToArray();
        }
    }
}
