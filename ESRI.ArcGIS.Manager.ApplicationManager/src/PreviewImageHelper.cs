/*
 * Manages the PNG preview images kept for sites in the application images folder. Each file is
 * named from the site's host, port and name, with slashes turned into underscores. The copy,
 * rename and delete helpers keep that file in step with site changes by building the old and new
 * names the same way. CreatePreviewImageForNewSite builds a map resource for a site, picks an
 * extent and draws a 150 by 135 image, either with DrawExtent or by stitching cached tiles through
 * DrawFromTiles, and saves it under an impersonation. DrawFromTiles turns the extent into tile
 * rows and columns, clamps them to the service's full extent, draws the tiles and rescales the
 * result.
 */
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Manager.Framework;
using System;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Security.Permissions;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    abstract public class PreviewImageHelper
    {
        public static void UpdatePreviewImageForCopiedSite(ISite oldSite, string newSiteName)
        {
            
            string path = AppSettings.AppImagesPhyPath;


            string oldSiteName = oldSite.Name.Replace("/", "_");
            // Example: host gis1, port 80 and name maps/world give
            // <images>\gis1_80_maps_world.png. Every method here uses this pattern, so the names
            // must stay in step.
            string oldFileName = string.Format("{0}\\{1}_{2}_{3}.png", path, oldSite.Host, oldSite.Port, oldSiteName);
            string newSiteNameNoSlashes = newSiteName.Replace("/", "_");
            // The new file keeps the old site's host and port; only the name part changes.
            string newFileName = string.Format("{0}\\{1}_{2}_{3}.png", path, oldSite.Host, oldSite.Port, newSiteNameNoSlashes);
            
            if (File.Exists(oldFileName))
            {
                // File.Copy without the overwrite flag throws if a preview with the new name
                // already exists, and nothing here catches it.
                File.Copy(oldFileName, newFileName);
            }
        }

        public static void UpdatePreviewImageForRenamedSite(ISite oldSite, string newSiteName)
        {

            string path = AppSettings.AppImagesPhyPath;

            string oldSiteName = oldSite.Name.Replace("/", "_");
            string oldFileName = string.Format("{0}\\{1}_{2}_{3}.png", path, oldSite.Host, oldSite.Port, oldSiteName);
            string newSiteNameNoSlashes = newSiteName.Replace("/", "_");
            string newFileName = string.Format("{0}\\{1}_{2}_{3}.png", path, oldSite.Host, oldSite.Port, newSiteNameNoSlashes);
            
            if (File.Exists(oldFileName))
            {
                // Moves rather than copies, so the old preview is gone afterwards. It throws if
                // the target name already exists.
                File.Move(oldFileName, newFileName);
            }
        }

        public static void DeletePreviewImageForDeletedSite(ISite site)
        {
            string siteName = site.Name.Replace("/", "_");
            string destFile = string.Format("{0}\\{1}_{2}_{3}.png", AppSettings.AppImagesPhyPath, site.Host, site.Port, siteName);

            // Any failure to delete is swallowed, so a preview that can't be removed stays on disk
            // without notice.
            try
            {
                if (System.IO.File.Exists(destFile))
                {
                    System.IO.File.Delete(destFile);
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// matchingLevelIndex must be a valid index into info.Levels. Tiles from that level are
        /// drawn into a bitmap sized by the extent and the level's resolution, then scaled to the
        /// descriptor's width and height.
        /// </summary>
        public static MapImage DrawFromTiles(ESRI.ArcGIS.ADF.Web.DataSources.ITileFunctionality tileFunctionality, string mapFunctionalityName, Envelope extent, ImageDescriptor imageDescriptor, int matchingLevelIndex, TileCacheInfo info)
        {
            try
            {
                LodInfo lod = info.Levels[matchingLevelIndex];
                ESRI.ArcGIS.ADF.Web.Geometry.Point origin = info.Origin;
                // The extent is adjusted to the target image size before any tile math, so the
                // tile range, the offsets and the output extent all come from the adjusted extent.
                extent = NavigationUtility.AdjustExtent(extent, imageDescriptor.Width, imageDescriptor.Height);
                double dMinX = extent.XMin;
                double dMaxX = extent.XMax;
                double dMinY = extent.YMin;
                double dMaxY = extent.YMax;

                int iLevel = lod.LevelID;
                double dBlockHeight = lod.TileExtentHeight;
                double dBlockWidth = lod.TileExtentWidth;
                double dScale = lod.Scale;
                int iTileWidth = info.Width;
                int iTileHeight = info.Height;
                // Columns count rightward from the origin in tile widths. Example: origin.X 0,
                // tile width 100 and XMin 250 give 2.5, so the first column is 2 and its left half
                // lies outside the extent.
                double FloorColRTmp = (dMinX - origin.X)/dBlockWidth;
                int lLeftCol = (int)Math.Floor(FloorColRTmp);//lowerstCol

                // suppose MinX = 234.4532, m_XMin = 234.3240, and the block width is 0.131, so (MinX- m_XMin) / BlockWidth = 1.7269, we need 1, use floor to get it

                double FloorRowRTmp = (origin.Y - dMaxY)/dBlockHeight;
                // Rows count downward from the origin's Y, so the top row comes from YMax and the
                // bottom row from YMin.
                int lTopRow = (int)Math.Floor(FloorRowRTmp); //uppestRow

                double FloorColLTmp = (dMaxX - origin.X)/dBlockWidth;
                int lRightCol = (int)Math.Floor(FloorColLTmp);//Rightest Col

                double FloorRowLTmp =  (origin.Y - dMinY) / dBlockHeight;
                int lBottomRow = (int)Math.Floor( FloorRowLTmp);

                IMapInformation mapInformation = (((ESRI.ArcGIS.ADF.Web.DataSources.IGISFunctionality)tileFunctionality).Resource as ESRI.ArcGIS.ADF.Web.DataSources.IMapResource).MapInformation;
                // The service's own tile range comes from its full extent: minimums use floor and
                // maximums use ceiling minus one. Example: XMax 1000 units from the origin with
                // width 100 gives 10 - 1 = 9 as the last column, while 1050 gives 11 - 1 = 10.
                int mapServiceMinCol = (int)Math.Floor((mapInformation.FullExtent.XMin - mapInformation.TileCacheInfo.Origin.X) / dBlockWidth);
                int mapServiceMinRow = (int)Math.Floor((mapInformation.TileCacheInfo.Origin.Y - mapInformation.FullExtent.YMax) / dBlockHeight);
                int mapServiceMaxCol = (int)Math.Ceiling((mapInformation.FullExtent.XMax - mapInformation.TileCacheInfo.Origin.X) / dBlockWidth) - 1;
                int mapServiceMaxRow = (int)Math.Ceiling((mapInformation.TileCacheInfo.Origin.Y - mapInformation.FullExtent.YMin) / dBlockHeight) - 1;
                // adjust the dimension of result image
                if (mapServiceMinCol < 0)
                    mapServiceMinCol = 0;
                if (mapServiceMinRow < 0)
                    mapServiceMinRow = 0;
                // Clamping pulls the requested range inside the service's tiles. lx and ly are
                // computed afterwards from the clamped values, so skipped rows or columns leave
                // blank space instead of shifting the map.
                if (lTopRow < mapServiceMinRow)
                    lTopRow = mapServiceMinRow;
                if (lLeftCol < mapServiceMinCol)
                    lLeftCol = mapServiceMinCol;
                if (lBottomRow > mapServiceMaxRow)
                    lBottomRow = mapServiceMaxRow;
                if (lRightCol > mapServiceMaxCol)
                    lRightCol = mapServiceMaxCol;
                // locate the drawing position , lx, ly    
                 int lx = (int)Math.Floor((lLeftCol - FloorColRTmp)* iTileWidth);//onTheFirstBlock
                 // Like lx above, ly is the pixel offset of the first tile's corner, and it is
                 // negative when the extent starts partway into a tile. Example: 2.5 with column 2
                 // and 256-pixel tiles gives lx = -128, so the first tile's left half falls off
                 // the bitmap.
                 int ly = (int)Math.Floor((lTopRow - FloorRowRTmp)* iTileHeight);
                 // The working bitmap uses the level's own resolution, so tiles are drawn
                 // unscaled. An extent 3000 units wide at resolution 10 gives 300 pixels.
                 int lWidth = (int)Math.Round(extent.Width/lod.Resolution);
                 int lHeight = (int)Math.Round(extent.Height/lod.Resolution);

                Bitmap oBitmap = new Bitmap(lWidth,lHeight);
                 Graphics oGraphics = Graphics.FromImage(oBitmap);
                MapImage newRes = null;
                System.Drawing.Image oImage = null;

                // Each loop stops at the last clamped row or column, or once the next tile would
                // start past the bitmap's edge, whichever comes first.
                for(int i= lTopRow, y = ly; i <= lBottomRow&&y<lHeight;i++, y+=iTileHeight)
				{
					for (int j = lLeftCol, x = lx; j <= lRightCol&&x<lWidth; j++, x+=iTileWidth)
					{
                        newRes = tileFunctionality.Draw(mapFunctionalityName, j, i, matchingLevelIndex);
                        // A tile with neither a URL nor MIME data is skipped, and its area stays
                        // empty.
                        if ((newRes != null) && (!String.IsNullOrEmpty(newRes.Url) || (newRes.MimeData != null)))
                        {
                            try
                            {
                                // A tile that fails to load or draw is ignored; the finally still
                                // disposes any bitmap that was made.
                                try
                                {
                                    oImage = new Bitmap(newRes.GetImage());
                                    oGraphics.DrawImageUnscaled(oImage, x, y);
                                }
                                catch
                                {
                                }
                            }
                            finally
                            {
                                if (oImage != null)
                                {
                                    oImage.Dispose();
                                    oImage = null;
                                }
                            }
                        }
					}
				}
                oGraphics.Dispose();

                // resize the image
                Bitmap tBitmap = new Bitmap(imageDescriptor.Width,imageDescriptor.Height);
                oGraphics = Graphics.FromImage(tBitmap);
                oGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                // Bilinear scaling stretches the working bitmap onto the descriptor's size, for
                // example 300 by 270 down to 150 by 135.
                oGraphics.DrawImage(oBitmap, new System.Drawing.Rectangle(0, 0, imageDescriptor.Width, imageDescriptor.Height));
                oGraphics.Dispose();
                oBitmap.Dispose();
                oBitmap=tBitmap;
                oBitmap.SetResolution(imageDescriptor.Dpi, imageDescriptor.Dpi);//set the dpi. Also change the Image size in pixel
                // Encodes the bitmap in the descriptor's image format, converted to its
                // System.Drawing equivalent, and wraps the bytes as MIME data.
                ESRI.ArcGIS.ADF.Web.MimeData mimeData = new ESRI.ArcGIS.ADF.Web.MimeData(ESRI.ArcGIS.ADF.Converter.ToByteArray(oBitmap, ESRI.ArcGIS.ADF.Web.DataSources.Converter.ToMicrosoftImageFormat(imageDescriptor.ImageFormat)), ESRI.ArcGIS.ADF.Web.DataSources.Converter.ToMicrosoftImageFormat(imageDescriptor.ImageFormat));
                MapImage mapImage = new MapImage(mimeData);
                // The returned image records the adjusted extent and the tile level's scale.
                mapImage.ImageExtent = extent;
                mapImage.ImageScale = dScale;
                oBitmap.Dispose();
                return mapImage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns true only when the preview file was written. A missing extent, a null
        /// functionality and any exception all yield false.
        /// </summary>
        static public bool CreatePreviewImageForNewSite(MapResourceItem resourceItem, ISite site, Envelope customExtent)
        {
            bool taskSuccessful = false;
            MapResourceManager rm = new MapResourceManager();
            try
            {
                // The manager is given the item and initialized before resourceItem.Resource is
                // read below. The finally disposes the manager on every path, including the early
                // returns.
                rm.ResourceItems.Add(resourceItem);
                rm.CreateResource(resourceItem);
                rm.CreateResources();
                rm.Initialize();
                IMapResource res = (IMapResource)resourceItem.Resource;
                Envelope extent = null;
                ESRI.ArcGIS.ADF.Web.MapImage imgA = null;

                // The extent is the caller's custom extent, else the service's default extent,
                // else its full extent. With none of these, nothing is drawn and false is
                // returned.
                if (customExtent != null)
                    extent = customExtent;
                else if (res.MapInformation.DefaultExtent != null)
                    extent = res.MapInformation.DefaultExtent;
                else if (res.MapInformation.FullExtent != null)
                    extent = res.MapInformation.FullExtent;

                // now let's create 
                ESRI.ArcGIS.ADF.Web.ImageDescriptor descriptor = new ImageDescriptor(ImageFormat.PNG8, 150, 135);
                // The preview is drawn on an opaque background.
                descriptor.TransparentBackground = false;
                descriptor.TransparentColor = Color.Transparent;

                if (extent != null)
                {
                    IMapFunctionality mapFunctionality;
                    ITileFunctionality tileFunctionality;

                    if (res.SupportsFunctionality(typeof(IMapFunctionality)))
                    {
                        mapFunctionality = (IMapFunctionality)res.CreateFunctionality(typeof(IMapFunctionality), "whatever");
                        if (mapFunctionality == null)
                            return false;

                        // DrawExtent is preferred. Tiles are used only when it is unsupported and
                        // the resource offers tile functionality with tile cache info.
                        if (mapFunctionality.Supports("DrawExtent"))
                        {
                            mapFunctionality.DisplaySettings.ImageDescriptor = descriptor;
                            imgA = mapFunctionality.DrawExtent(extent);
                        }
                        else
                        {
                            // draw from tiles..
                            if (res.SupportsFunctionality(typeof(ITileFunctionality)))
                            {
                                tileFunctionality = (ITileFunctionality)res.CreateFunctionality(typeof(ITileFunctionality), "omap_tile");

                                if (tileFunctionality == null)
                                    return false;

                                // Level index 0, the first entry in the cache's levels, is passed
                                // whatever the extent's scale.
                                if (res.MapInformation.TileCacheInfo != null)
                                {
                                    //find LOD
                                    imgA = DrawFromTiles(tileFunctionality, resourceItem.Name, extent, descriptor, 0, res.MapInformation.TileCacheInfo);
                                }
                            }
                        }
                    }

                    // need to start impersonate
                    WindowsVistaImpersonation imp = new WindowsVistaImpersonation();
                    // The directory check, directory creation and file save all run between
                    // Impersonate and UndoImpersonation. The finally undoes the impersonation even
                    // when a step fails.
                    imp.Impersonate();
                    try
                    {
                        //create path if not exists
                        string path = AppSettings.AppImagesPhyPath;
                        FileIOPermission perm = new FileIOPermission(FileIOPermissionAccess.Write, path);
                        // Demand throws a SecurityException if write access is not granted, and
                        // the outer catch turns that into a false result.
                        perm.Demand();
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        // clean up site.Name
                        string siteName = site.Name.Replace("/", "_");
                        string destFile = System.IO.Path.Combine(AppSettings.AppImagesPhyPath, string.Format("{0}_{1}_{2}.png", site.Host, site.Port, siteName));
                        perm = new FileIOPermission(FileIOPermissionAccess.Write, destFile);
                        perm.Demand();
                        // If neither drawing path produced an image, imgA is null here. The
                        // resulting exception is swallowed by the outer catch, so the method
                        // returns false.
                        imgA.GetImage().Save(destFile);
                        taskSuccessful = true;
                    }
                    finally
                    {
                        imp.UndoImpersonation();
                    }
                }
            }
            catch
            {
                // do nothing
            }
            finally
            {
                rm.Dispose();
            }
            return taskSuccessful;
        }
    } 
}
