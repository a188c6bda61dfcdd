// Part of the GIS server stand-in: the rasters of the catalog (bands of pixels over an extent) and
// their catalog items, the statistics computed from their pixels, and images resampled from them
// to an asked extent and size, drawn with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NetTopologySuite.Geometries;

namespace Stubs.Server
{
    public partial class GisServer
    {
        /// <summary>The raster with the name.</summary>
        public GisRaster FindRaster(string name)
        {
            XElement e = Catalog.Elements("raster").FirstOrDefault(r => (string)r.Attribute("name") == name);
            if (e == null)
                throw new InvalidOperationException("Raster not found: " + name);
            return new GisRaster(e);
        }
    }

    /// <summary>A raster: bands of rows × cols pixels over an extent, and its catalog items.</summary>
    public class GisRaster
    {
        public GisRaster(XElement e)
        {
            Name = (string)e.Attribute("name");
            Wkid = (int)e.Attribute("wkid");
            Extent = GisServer.ParseExtent((string)e.Attribute("extent"));
            Cols = (int)e.Attribute("cols");
            Rows = (int)e.Attribute("rows");
            PixelType = (string)e.Attribute("pixelType");
            NoData = (double?)e.Attribute("noData");
            Copyright = (string)e.Attribute("copyright") ?? "";
            Bands = e.Elements("band").Select(b => GisServer.Numbers(b.Value)).ToList();
            Items = e.Elements("item").Select(i => new GisRasterItem
            {
                Id = (int)i.Attribute("id"),
                Name = (string)i.Attribute("name"),
                Extent = GisServer.ParseExtent((string)i.Attribute("extent")),
                File = (string)i.Attribute("file")
            }).ToList();
        }

        public string Name { get; private set; }

        public int Wkid { get; private set; }

        public Envelope Extent { get; private set; }

        public int Cols { get; private set; }

        public int Rows { get; private set; }

        /// <summary>The type of the pixels, such as PT_UCHAR.</summary>
        public string PixelType { get; private set; }

        /// <summary>The value of pixels without data, or null.</summary>
        public double? NoData { get; private set; }

        public string Copyright { get; private set; }

        /// <summary>Each band's pixels, row by row from the top.</summary>
        public List<double[]> Bands { get; private set; }

        public List<GisRasterItem> Items { get; private set; }

        public double PixelSizeX
        {
            get { return Extent.Width / Cols; }
        }

        public double PixelSizeY
        {
            get { return Extent.Height / Rows; }
        }

        /// <summary>Minimum, maximum, mean and standard deviation of each band's pixels with data.</summary>
        public double[][] Statistics()
        {
            return Bands.Select(band =>
            {
                double[] v = band.Where(p => p != NoData).ToArray();
                double mean = v.Average();
                return new[] { v.Min(), v.Max(), mean, Math.Sqrt(v.Average(p => (p - mean) * (p - mean))) };
            }).ToArray();
        }

        /// <summary>
        /// The value of a band at a map position, nearest or bilinear; null outside the raster or
        /// where a pixel used has no data.
        /// </summary>
        public double? Sample(int band, double x, double y, bool bilinear)
        {
            double col = (x - Extent.MinX) / PixelSizeX - 0.5, row = (Extent.MaxY - y) / PixelSizeY - 0.5;
            if (col < -0.5 || row < -0.5 || col >= Cols - 0.5 || row >= Rows - 0.5)
                return null;
            if (!bilinear)
                return Pixel(band, (int)Math.Round(col), (int)Math.Round(row));
            int c0 = Math.Max(0, Math.Min(Cols - 2, (int)Math.Floor(col))), r0 = Math.Max(0, Math.Min(Rows - 2, (int)Math.Floor(row)));
            double fc = Math.Max(0, Math.Min(1, col - c0)), fr = Math.Max(0, Math.Min(1, row - r0));
            double? a = Pixel(band, c0, r0), b = Pixel(band, c0 + 1, r0), c = Pixel(band, c0, r0 + 1), d = Pixel(band, c0 + 1, r0 + 1);
            if (a == null || b == null || c == null || d == null)
                return Pixel(band, (int)Math.Round(col), (int)Math.Round(row));
            return (a * (1 - fc) + b * fc) * (1 - fr) + (c * (1 - fc) + d * fc) * fr;
        }

        private double? Pixel(int band, int col, int row)
        {
            double v = Bands[band][Math.Min(Rows - 1, row) * Cols + Math.Min(Cols - 1, col)];
            return v == NoData ? (double?)null : v;
        }

        /// <summary>
        /// Draws the bands (one: grey, three: red, green, blue) at the extent on an image of the size;
        /// values are clamped to 0-255 and pixels without data (or equal to noData) are transparent.
        /// The extent is in the coordinate system wkid (0: the raster's); each pixel is sampled at its
        /// centre moved into the raster's.
        /// </summary>
        public Bitmap Render(Envelope extent, int width, int height, int[] bandIds, bool bilinear, double? noData, int wkid = 0)
        {
            Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            double dx = extent.Width / width, dy = extent.Height / height;
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    Coordinate at = Shapes.Project(new Coordinate(extent.MinX + (i + 0.5) * dx, extent.MaxY - (j + 0.5) * dy), wkid, Wkid);
                    double?[] v = bandIds.Select(b => Sample(b, at.X, at.Y, bilinear)).ToArray();
                    if (v.Any(p => p == null) || (noData != null && v.All(p => p == noData)))
                        continue;
                    int[] c = v.Select(p => (int)Math.Max(0, Math.Min(255, Math.Round(p.Value)))).ToArray();
                    bitmap.SetPixel(i, j, c.Length < 3 ? Color.FromArgb(c[0], c[0], c[0]) : Color.FromArgb(c[0], c[1], c[2]));
                }
            }
            return bitmap;
        }

        /// <summary>
        /// The file of a catalog item: its part of the raster at full resolution, as TIFF, written
        /// to the server's file folder at first use. Returns its name there.
        /// </summary>
        public string WriteItemFile(GisRasterItem item)
        {
            string name = "rasters/" + Name + "/" + item.File;
            string path = System.IO.Path.Combine(FileServer.Folder, name);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                int width = (int)Math.Round(item.Extent.Width / PixelSizeX), height = (int)Math.Round(item.Extent.Height / PixelSizeY);
                using (Bitmap bitmap = Render(item.Extent, width, height, new[] { 0 }, false, null))
                    bitmap.Save(path, ImageFormat.Tiff);
            }
            return name;
        }
    }

    /// <summary>An item of a raster's catalog: a part of the raster kept as its own file.</summary>
    public class GisRasterItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public Envelope Extent { get; set; }

        /// <summary>The file name of the item.</summary>
        public string File { get; set; }
    }
}
