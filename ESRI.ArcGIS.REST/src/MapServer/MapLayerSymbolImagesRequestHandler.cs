using System;
using System.Net.Cache;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    /// <summary>
    /// Request handler for the layer's symbol images.
    /// </summary>
    internal class MapLayerSymbolImagesRequestHandler : MapLayerRequestHandler
    {
        private string imageName;
        private byte[] imageData;

        /// <summary>
        /// Creates new request handler for the layer's symbol images.
        /// </summary>
        /// <param name="context">Http context.</param>
        /// <param name="folder">Map service folder.</param>
        /// <param name="mapServiceName">Map service.</param>
        /// <param name="layerID">Layer id.</param>
        /// <param name="imageName">Image name.</param>
        internal MapLayerSymbolImagesRequestHandler(HttpContext context, string folder,
            string mapServiceName, int layerID, string imageName)
            : base(context, folder, mapServiceName, layerID)
        {
            this.imageName = imageName;
            // A missing image is recorded as an invalid URL, which makes CanExecute false.
            imageData = MapInfo.GetSymbolImageData(imageName);
            if(imageData == null)
            {
                Errors.Add(GetString("Rest_InvalidURL"));
            }
        }

        /// <summary>
        /// Gets image's name
        /// </summary>
        public string ImageName
        {
            get { return imageName; }
        }

        /// <summary>
        /// Gets image binary data
        /// </summary>
        public byte[] ImageData
        {
            get { return imageData; }
        }

        /// <summary>
        /// Gets formatter for the response.
        /// </summary>
        /// <returns></returns>
        protected override ResponseFormatter GetFormatter()
        {
            return new MapLayerSymbolImageFormatter(this);
        }

        /// <summary>
        /// Gets help page URL.
        /// </summary>
        public override string HelpPage
        {
            get { return RestConfig.Help.MapService.MapLayer; }
        }

        /// <summary>
        /// Checks if the request can be processed.
        /// </summary>
        /// <returns></returns>
        public override bool CanExecute()
        {
            // Executes only when the image data was found in the constructor.
            return Errors.Count <= 0;
        }
    }
}
