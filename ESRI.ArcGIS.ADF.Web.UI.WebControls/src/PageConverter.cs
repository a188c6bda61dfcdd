/*
 * Turns ArcGIS Server objects into .NET forms and back. Record sets are serialized to XML in their
 * server context, and the XML is parsed into a DataSet whose columns come from the Field elements
 * (CreateDataTable) and whose rows come from the Record elements. Pixel positions on the layout
 * image and page points are converted through the layout's map server, using the page
 * description's extent and an image display derived from the layout's image descriptor. Identities
 * travel as url-encoded, tab-separated strings, and image formats are mapped between the two
 * enumerations and to MIME types. Server arrays made along the way are released through
 * ComReleaser once their values are read.
 */
#pragma warning disable 1591
namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    using System;
    using System.Net;
    using System.IO;
    using System.Data;
    using System.Collections;
    using ESRI.ArcGIS.ADF;
    using ESRI.ArcGIS.Server;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;

    using System.Drawing;
    using System.Xml;
    using Point = System.Drawing.Point;

    internal partial class PageConverter
    {
        /// <summary>
        /// Passes no XML flags and then calls the string overload with includeOID and
        /// includeGeometry both false, so any "Shape" and "ObjectID" columns are dropped from the
        /// result.
        /// </summary>
        public static DataSet ToDataSet(IServerContext context, IRecordSet recordSet)
        {
            IXMLSerializer xms = context.CreateObject("esriSystem.XMLSerializer") as IXMLSerializer;
            string recordSetXml = xms.SaveToString(recordSet, null, null);
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(xms);
            return ToDataSet(recordSetXml, false, false);
        }

        public static DataSet ToDataSet(IServerContext context, IRecordSet recordSet, bool includeOID, bool includeGeometry)
        {

            // The serializer is a server object made in the record set's context, and it is
            // released as soon as the XML string exists. Only the string crosses back into this
            // process.
            IXMLSerializer xms = context.CreateObject("esriSystem.XMLSerializer") as IXMLSerializer;
            string recordSetXml = "";
            XMLFlags flags = null;
            // Flags are created only when geometry is not wanted, and then XMLBinary is set on
            // them; with geometry the serializer gets null flags.
            if (!includeGeometry)
            {
                flags = context.CreateObject("esriSystem.XMLFlags") as XMLFlags;
                flags.SetFlag("XMLBinary", true);
            }
            recordSetXml = xms.SaveToString(recordSet, null, flags);
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(xms);
            return ToDataSet(recordSetXml, includeOID, includeGeometry);
        }

        /// <summary>
        /// Builds one table named "Table1" inside a DataSet named "ESRI_RecordSet". Columns are
        /// made first from the Field descriptions, then each Record element becomes one row.
        /// </summary>
        public static DataSet ToDataSet(string recordSetXml, bool includeOID, bool includeGeometry)
        {
            DataSet result = new DataSet("ESRI_RecordSet");
            XmlHelper xh = new XmlHelper();

            xh.LoadXML(recordSetXml, LoadType.XmlText);
            recordSetXml = "";

            XmlNodeList xmlFieldList = xh.GetChildNodesFromRoot("Field");
            DataTable dtTable = CreateDataTable(xh, xmlFieldList, "Table1");

            int records = 0;
            int fields = 0;

            XmlNodeList xmlRecordList = xh.GetChildNodesFromRoot("Record");
            records = xmlRecordList.Count;
            for (int recordCtr = 0; recordCtr < records; recordCtr++)
            {
                XmlNode recordNode = xmlRecordList[recordCtr];
                DataRow dr = dtTable.NewRow();
                // Values are matched to columns by position: the nth Value node under a record
                // fills the nth column made from the nth Field node. A record therefore must not
                // carry more Value nodes than there are columns.
                ArrayList xmlFieldValueList = xh.GetRecursiveChildNodesFromParent(recordNode, "Value");
                fields = xmlFieldValueList.Count;

                string valueText = "";
                for (int fieldCtr = 0; fieldCtr < fields; fieldCtr++)
                {
                    XmlNode fieldValueNode = xmlFieldValueList[fieldCtr] as XmlNode;
                    string columnName = dtTable.Columns[fieldCtr].ColumnName;
                    // The case is chosen by the column's CLR type name set in CreateDataTable.
                    // Object columns (blob, raster, unknown types) have no case, so their cells
                    // stay DBNull.
                    switch (dtTable.Columns[fieldCtr].DataType.ToString())
                    {
                        case "System.String":
                            dr[fieldCtr] = xh.GetElementValue(fieldValueNode);
                            break;
                        case "System.Double":
                            dr[fieldCtr] = xh.GetElementDoubleValue(fieldValueNode);
                            break;
                        // An empty date text is stored as DBNull instead of being passed to
                        // Convert.ToDateTime, which would throw on it.
                        case "System.DateTime":
                            valueText = xh.GetElementValue(fieldValueNode);
                            if (valueText.Length > 0)
                                dr[fieldCtr] = Convert.ToDateTime(xh.GetElementValue(fieldValueNode));
                            else
                                dr[fieldCtr] = DBNull.Value;
                            break;
                        // Single values go through the same empty check, because Convert.ToSingle
                        // would throw on an empty string.
                        case "System.Single":
                            valueText = xh.GetElementValue(fieldValueNode);
                            if (!String.IsNullOrEmpty(valueText))
                                dr[fieldCtr] = Convert.ToSingle(valueText);
                            else
                                dr[fieldCtr] = DBNull.Value;
                            break;
                        case "System.Int32":
                            dr[fieldCtr] = xh.GetElementInt32Value(fieldValueNode);
                            break;
                        // Geometry columns hold the Value XmlNode itself, so the geometry stays as
                        // XML rather than being converted.
                        case "System.Xml.XmlNode":
                            dr[fieldCtr] = fieldValueNode;
                            break;
                    }
                }
                dtTable.Rows.Add(dr);
            }

            // Columns are removed only after every row is filled, since the positional match
            // between Value nodes and columns needs the full column list. The removal matches the
            // exact names "Shape" and "ObjectID", so differently named geometry or OID fields
            // stay.
            if (!includeGeometry && dtTable.Columns.Contains("Shape"))
                dtTable.Columns.Remove("Shape");
            if (!includeOID && dtTable.Columns.Contains("ObjectID"))
                dtTable.Columns.Remove("ObjectID");

            result.Tables.Add(dtTable);
            return result;
        }

        /// <summary>
        /// Returns null, not an empty DataSet, when the collection has no fields. Otherwise it
        /// returns one "CandidateFields" table with a row per field, in field index order, listing
        /// that field's properties.
        /// </summary>
        public static DataSet ToDataSet(IFields fields)
        {
            DataSet ds = null;

            ArrayList al = new System.Collections.ArrayList();

            int numFields = fields.FieldCount;

            if (numFields > 0)
            {
                ds = new DataSet("Candidate_Fields");
                DataTable dataTable = new DataTable("CandidateFields");
              
                DataColumn c = new DataColumn("AliasName", typeof(string));
                dataTable.Columns.Add(c);

                c = new DataColumn("Editable", typeof(bool));
                dataTable.Columns.Add(c);

                c = new DataColumn("Length", typeof(int));
                dataTable.Columns.Add(c);

                c = new DataColumn("Name", typeof(string));
                dataTable.Columns.Add(c);

                c = new DataColumn("Precision", typeof(int));
                dataTable.Columns.Add(c);

                c = new DataColumn("Required", typeof(bool));
                dataTable.Columns.Add(c);

                c = new DataColumn("Scale", typeof(int));
                dataTable.Columns.Add(c);

                c = new DataColumn("Type", typeof(string));
                dataTable.Columns.Add(c);

                c = new DataColumn("VarType", typeof(int));
                dataTable.Columns.Add(c);

                DataRow dr;
                IField field = null;
                for (int i = 0; i < numFields; i++)
                {
                    dr = dataTable.NewRow();
                    field = fields.get_Field(i); 
                    dr["AliasName"] = field.AliasName;
                    dr["Editable"] = field.Editable;
                    dr["Length"] = field.Length;
                    dr["Name"] = field.Name;
                    dr["Precision"] = field.Precision;
                    dr["Required"] = field.Required;
                    dr["Scale"] = field.Scale;
                    dr["Type"] = field.Type;
                    dr["VarType"] = field.VarType;
                    dataTable.Rows.Add(dr);
                }
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(field);
                if (ds != null)
                    ds.Tables.Add(dataTable);
            }
            return ds;
        }

        public static System.Drawing.Image ToImage(Uri imageUri)
        {
            return ToImage(imageUri.AbsoluteUri);
        }
     
        /// <summary>
        /// Reads the whole image from the URL with a WebClient and decodes it with
        /// Image.FromStream. A failed download or undecodable data surfaces as the WebClient or
        /// GDI+ exception.
        /// </summary>
        public static System.Drawing.Image ToImage(string imageUrl)
        {
            System.Drawing.Image img = null;
            WebClient wc = new WebClient();
            Stream stream = wc.OpenRead(imageUrl);
            img = System.Drawing.Image.FromStream(stream);
            stream.Close();
            return img;
        }

        /// <summary>
        /// Decodes the base64 text into bytes and builds the image from a memory stream over them.
        /// A malformed string throws FormatException from Convert.FromBase64String.
        /// </summary>
        public static System.Drawing.Image ToImage(string base64Image, int width, int height)
        {
            byte[] bytes = Convert.FromBase64String(base64Image);

            MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length);
            System.Drawing.Image img = System.Drawing.Image.FromStream(ms);
            return img;
        }

        /// <summary>
        /// Each pixel is converted on its own through ToMapPoint, which goes through the layout's
        /// ToPagePoints. The polygon's vertices are therefore in page units, in the order the
        /// pixels are given.
        /// </summary>
        public static IPolygon ToPolygon(WebPageLayout webMap, Point[] points)
        {
            IPointCollection pc = webMap.ServerContext.CreateObject("esriGeometry.Polygon") as IPointCollection;
            IPoint pt = null;
            for (int i = 0; i < points.Length; i++)
            {
                pt = ToMapPoint(webMap, points[i].X, points[i].Y);
                pc.AddPoints(1, ref pt);
            }
            IPolygon polygon = pc as IPolygon;
            return polygon;
        }

        /// <summary>
        /// Scans the node's children for elements named X and Y and parses their inner XML as
        /// doubles. The scan stops early once both values read so far are above zero; a missing
        /// element leaves that coordinate at 0.0.
        /// </summary>
        public static IPoint ToPoint(XmlNode node, IServerContext context, ISpatialReference spatialRef)
        {
            IPoint pt = context.CreateObject("esriGeometry.Point") as IPoint;

            string st = "";
            double x = 0.0, y = 0.0;
            XmlNodeList childNodes = node.ChildNodes;

            for (int i = 0; i < childNodes.Count; i++)
            {
                XmlNode childNode = childNodes[i];
                if (childNode.Name == "X")
                {
                    st = childNode.InnerXml;
                    x = Convert.ToDouble(st);
                }
                if (childNode.Name == "Y")
                {
                    st = childNode.InnerXml;
                    y = Convert.ToDouble(st);
                }
                if (x > 0.0 && y > 0.0)
                    break;
            }
            pt.PutCoords(x, y);
            // A null spatial reference leaves the point with whatever reference the newly created
            // object has.
            if (spatialRef != null)
            {
                pt.SpatialReference = spatialRef;
            }

            return pt;
        }

        /// <summary>
        /// Splits the url-decoded login on tabs. For "user\tENC\tdom", UserName is "user", Password
        /// is Decrypt("ENC") and Domain is "dom". Fewer than three parts leaves all three empty,
        /// and parts after the third are ignored.
        /// </summary>
        public static Identity ToIdentity(string login)
        {
            Identity ident = new Identity();
            login = ADFCrypto.urlDecode(login);
            String[] login_split = login.Split('\t');
            string password, username, domain;
            password = username = domain = "";
            if (login_split.Length > 2)
            {
                username = login_split[0];
                password = ADFCrypto.Decrypt(login_split[1]);
                domain = login_split[2];
            }
            ident.UserName = username;
            ident.Password = password;
            ident.Domain = domain;

            return ident;
        }

        /// <summary>
        /// Writes the layout that ToIdentity reads: name, encrypted password and domain joined by
        /// tabs, then url-encoded. A tab inside a name or domain would shift the parts on the way
        /// back.
        /// </summary>
        public static string FromIdentity(Identity identity)
        {
            string result = ADFCrypto.urlEncode(String.Format("{0}\t{1}\t{2}",
                                        identity.UserName,
                                        ADFCrypto.Encrypt(identity.Password),
                                        identity.Domain));
            return result;
        }

        /// <summary>
        /// Moves an object between server contexts by saving it to a string in the source context
        /// and loading that string in the target. The copy is a new object of the target context,
        /// and null input returns null with no server call.
        /// </summary>
        public static object CopyToServerContext(object o, IServerContext from, IServerContext to) 
        {
            if (o == null)
                return null;

            object copy = null;
            string serializedObject = null;
            serializedObject = from.SaveObject(o);
            copy = to.LoadObject(serializedObject);
            return copy; 
        }

        /// <summary>
        /// Wraps the single page point in a multipoint so that the collection overload can be used,
        /// then takes its first pixel. Objects made here are released when the using block ends.
        /// </summary>
        public static System.Drawing.Point FromMapPoint(WebPageLayout webMap, IPoint pt)
        {
            System.Drawing.Point result;

            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                ILongArray xArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;
                ILongArray yArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;
                IPointCollection pc = webMap.ServerContext.CreateObject("esriGeometry.Multipoint") as IPointCollection;

                pc.AddPoints(1, ref pt);

                comReleaser.ManageLifetime(xArray);
                comReleaser.ManageLifetime(yArray);
                comReleaser.ManageLifetime(pc);


                System.Drawing.Point[] pts = FromMapPoints(webMap, pc);
                result = pts[0];
            }
            return result;
        }

        /// <summary>
        /// FromPagePoints fills the two arrays with pixel coordinates for the page extent shown on
        /// the layout image. The x array's count gives the number of pixels returned.
        /// </summary>
        public static System.Drawing.Point[] FromMapPoints(WebPageLayout webMap, IPointCollection points)
        {
            ILongArray xArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;
            ILongArray yArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;
            ((IMapServerLayout)webMap.MapServer).FromPagePoints(webMap.PageDescription.Extent, webMap.ToIImageDisplay(webMap.ImageDescriptor, webMap.ServerContext), points, ref xArray, ref yArray);

            int xLength = xArray.Count;

            System.Drawing.Point[] screenPoints = new System.Drawing.Point[xLength];
            for (int i = 0; i < xLength; i++)
            {
                screenPoints[i].X = xArray.get_Element(i);
                screenPoints[i].Y = yArray.get_Element(i);
            }

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(xArray);
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(yArray);

            return screenPoints;

        }

        /// <summary>
        /// The inverse of FromMapPoints: pixels are packed into two parallel arrays, and
        /// ToPagePoints returns page-unit points. Despite the name, the result is in page units,
        /// not map units.
        /// </summary>
        public static IPointCollection ToMapPoints(WebPageLayout webMap, Point[] screenPoints)
        {
            ILongArray xArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;
            ILongArray yArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;

            for (int i = 0; i < screenPoints.Length; i++)
            {
                xArray.Add(screenPoints[i].X);
                yArray.Add(screenPoints[i].Y);
            }

            IPointCollection points = ((IMapServerLayout)webMap.MapServer).ToPagePoints(webMap.PageDescription.Extent, webMap.ToIImageDisplay(webMap.ImageDescriptor, webMap.ServerContext), xArray, yArray);

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(xArray);
            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(yArray);

            return points;

        }
        /// <summary>
        /// Instance method that returns a fresh image display made in the given context, with its
        /// properties left for the caller to set.
        /// </summary>
        public IImageDisplay QueryImageDisplay(IServerContext context)
        {
            IImageDisplay imageDisplay = context.CreateObject("esriCarto.ImageDisplay") as IImageDisplay;
            return imageDisplay;
        }

        /// <summary>
        /// The format is always 24-bit PNG. The flag only chooses whether the server hands back the
        /// image bytes (MIME data) or a URL to the image.
        /// </summary>
        public IImageType QueryImageType(IServerContext context, bool useMIMEData)
        {
            IImageType imageType = context.CreateObject("esriCarto.ImageType") as IImageType;
            imageType.Format = esriImageFormat.esriImagePNG24;
            if (useMIMEData)
            {
                imageType.ReturnType = esriImageReturnType.esriImageReturnMimeData;
            }
            else
            {
                imageType.ReturnType = esriImageReturnType.esriImageReturnURL;
            }
            return imageType;
        }

        /// <summary>
        /// Returns null when the conversion yields no point. The collection is released after its
        /// first point has been taken.
        /// </summary>
        public static IPoint ToMapPoint(WebPageLayout webMap, int x, int y)
        {
            IPoint pt = null;
            Point[] pts = new Point[] { new Point(x, y) };
            IPointCollection points = ToMapPoints(webMap, pts);
            if (points.PointCount > 0)
                pt = points.get_Point(0);

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(points);
            return pt;
        }

        /// <summary>
        /// Unlike the layout overload, this goes through the map server's ToMapPoints with a map
        /// description, so the result is in map units for that map frame.
        /// </summary>
        public static IPoint ToMapPoint(IServerContext context, IMapServer mapServer, IMapDescription mapDescription, IImageDisplay imageDisplay, int x, int y)
        {
            IPoint pt = null;
            Point[] pts = new Point[] { new Point(x, y) };
            IPointCollection points = ToMapPoints(context, mapServer, mapDescription, imageDisplay, pts);
            if (points != null)
                pt = points.get_Point(0);

            ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(points);
            return pt;
        }

        /// <summary>
        /// The arrays are handed to ComReleaser only after the server call, and they are released
        /// when the using block ends. The returned collection is not managed there, so the caller
        /// owns it.
        /// </summary>
        public static IPointCollection ToMapPoints(IServerContext context, IMapServer mapServer, IMapDescription mapDescription, IImageDisplay imageDisplay, Point[] screenPoints)
        {
            IPointCollection points = null;

            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                ILongArray xArray = context.CreateObject("esriSystem.LongArray") as ILongArray;
                ILongArray yArray = context.CreateObject("esriSystem.LongArray") as ILongArray;

                for (int i = 0; i < screenPoints.Length; i++)
                {
                    xArray.Add(screenPoints[i].X);
                    yArray.Add(screenPoints[i].Y);
                }

                points = mapServer.ToMapPoints(mapDescription, imageDisplay, xArray, yArray);

                comReleaser.ManageLifetime(xArray);
                comReleaser.ManageLifetime(yArray);
            }

            return points;
        }

        /// <summary>
        /// Converts the top-left and bottom-right pixel corners through ToMapPoints and puts them
        /// into an envelope as (pt1.X, pt1.Y, pt2.X, pt2.Y). For a left, top, right and bottom of
        /// 10, 20, 110 and 70, the pixels (10,20) and (110,70) become its corners, in page units.
        /// </summary>
        public static IEnvelope ToMapEnvelope(WebPageLayout webMap, int left, int top, int right, int bottom)
        {
            IEnvelope mapEnvelope = null;

            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {
                ILongArray xArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;
                ILongArray yArray = webMap.ServerContext.CreateObject("esriSystem.LongArray") as ILongArray;
                IPointCollection pnts = webMap.ServerContext.CreateObject("esriGeometry.Multipoint") as IPointCollection;

                comReleaser.ManageLifetime(xArray);
                comReleaser.ManageLifetime(yArray);
                comReleaser.ManageLifetime(pnts);

                Point[] pts = new Point[2] { new Point(left, top), new Point(right, bottom) };

                // This replaces the multipoint created above with the collection ToMapPoints
                // returns. The created multipoint is still held by the releaser, so it is freed as
                // well.
                pnts = ToMapPoints(webMap, pts);
                IPoint pt1 = pnts.get_Point(0);
                IPoint pt2 = pnts.get_Point(1);

                comReleaser.ManageLifetime(pt1);
                comReleaser.ManageLifetime(pt2);

                mapEnvelope = webMap.ServerContext.CreateObject("esriGeometry.Envelope") as IEnvelope;
                mapEnvelope.PutCoords(pt1.X, pt1.Y, pt2.X, pt2.Y);
            }

            return mapEnvelope;
        }

        /// <summary>
        /// Rectangle.Right and Bottom are X + Width and Y + Height. For example, (10, 20, 100, 50)
        /// becomes the edges 10, 20, 110 and 70.
        /// </summary>
        public static IEnvelope ToMapEnvelope(WebPageLayout webMap, Rectangle rect)
        {
            return ToMapEnvelope(webMap, rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Any WebImageFormat not listed falls back to esriImagePNG.
        /// </summary>
        public static esriImageFormat ToEsriImageFormat(WebImageFormat format)
        {
            esriImageFormat result = esriImageFormat.esriImagePNG;
            switch (format)
            {
                case WebImageFormat.BMP:
                    result = esriImageFormat.esriImageBMP;
                    break;
                case WebImageFormat.GIF:
                    result = esriImageFormat.esriImageGIF;
                    break;
                case WebImageFormat.JPEG:
                    result = esriImageFormat.esriImageJPG;
                    break;
                case WebImageFormat.PNG24:
                    result = esriImageFormat.esriImagePNG24;
                    break;
                case WebImageFormat.PNG:
                    result = esriImageFormat.esriImagePNG;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Any esriImageFormat not listed here (for example TIFF or EMF) maps to
        /// WebImageFormat.PNG.
        /// </summary>
        public static WebImageFormat ToWebImageFormat(esriImageFormat format)
        {
            WebImageFormat result = WebImageFormat.PNG;
            switch (format)
            {
                case esriImageFormat.esriImageBMP:
                    result = WebImageFormat.BMP;
                    break;
                case esriImageFormat.esriImageGIF:
                    result = WebImageFormat.GIF;
                    break;
                case esriImageFormat.esriImageJPG:
                    result = WebImageFormat.JPEG;
                    break;
                case esriImageFormat.esriImagePNG24:
                    result = WebImageFormat.PNG24;
                    break;
                case esriImageFormat.esriImagePNG:
                    result = WebImageFormat.PNG;
                    break;
            }
            return result;
        }

        /// <summary>
        /// The texts come from the string resources, so a missing resource gives null. PNG24 and
        /// PNG share one MIME type, and any format not listed is given the JPEG type.
        /// </summary>
        public static string ToMimeContentType(WebImageFormat format)
        {
            string result = "image/jpeg";
            switch (format)
            {
                case WebImageFormat.JPEG:
                    result = Utility.GetStringResource("MIMEContentTypeJPEG");
                    break;
                case WebImageFormat.BMP:
                    result = Utility.GetStringResource("MIMEContentTypeBMP");
                    break;
                case WebImageFormat.PNG24:
                case WebImageFormat.PNG:
                    result = Utility.GetStringResource("MIMEContentTypePNG");
                    break;
                case WebImageFormat.GIF:
                    result = Utility.GetStringResource("MIMEContentTypeGIF");
                    break;
                default:
                    result = Utility.GetStringResource("MIMEContentTypeJPEG");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Each Field element supplies a column name from its Name child and a CLR type from its
        /// Type child; columns are added in Field order, which ToDataSet relies on. A repeated name
        /// makes DataTable.Columns.Add throw DuplicateNameException.
        /// </summary>
        internal static DataTable CreateDataTable(XmlHelper xh, XmlNodeList xmlFieldList, string tableName)
        {
            DataTable dtTable = new DataTable(tableName);

            int fields = xmlFieldList.Count;

            for (int fieldCtr = 0; fieldCtr < fields; fieldCtr++)
            {
                XmlNode fieldDescriptionNode = xmlFieldList[fieldCtr];
                XmlNode fieldTypeNode = xh.GetFirstChildXmlNode(fieldDescriptionNode, "Name");

                string columnName = xh.GetElementValue(fieldTypeNode);

                fieldTypeNode = xh.GetFirstChildXmlNode(fieldDescriptionNode, "Type");

                string fieldType = xh.GetElementValue(fieldTypeNode);
                switch (fieldType)
                {
                    case "esriFieldTypeSingle":
                        dtTable.Columns.Add(columnName, Type.GetType("System.Single"));
                        break;
                    case "esriFieldTypeDate":
                        dtTable.Columns.Add(columnName, Type.GetType("System.DateTime")); 
                        break;
                    case "esriFieldTypeDouble":
                        dtTable.Columns.Add(columnName, Type.GetType("System.Double"));
                        break;
                    case "esriFieldTypeGeometry":
                        dtTable.Columns.Add(columnName, typeof(System.Xml.XmlNode));
                        break;
                    // GlobalID, GUID and OID fields are all kept as strings. An ObjectID column is
                    // therefore text, not an integer.
                    case "esriFieldTypeString":
                    case "esriFieldTypeGlobalID":
                    case "esriFieldTypeGUID":
                    case "esriFieldTypeOID":
                        dtTable.Columns.Add(columnName, Type.GetType("System.String"));
                        break;
                    case "esriFieldTypeInteger":
                    case "esriFieldTypeSmallInteger":
                        dtTable.Columns.Add(columnName, Type.GetType("System.Int32"));
                        break;
                    // Blob, raster and any type name not listed become Object columns, which
                    // ToDataSet leaves empty.
                    case "esriFieldTypeBlob":
                    case "esriFieldTypeRaster":
                    default:
                        dtTable.Columns.Add(columnName, Type.GetType("System.Object"));
                        break;
                }
            }
            return dtTable;
        }
    }
}
#pragma warning restore 1591
