// Stand-in for the vendor web framework's envelope converter (ESRI.ArcGIS.ADF.Web.Geometry):
// an extent written in a page as "xmin,ymin,xmax,ymax".
using System;
using System.ComponentModel;
using System.Globalization;

namespace ESRI.ArcGIS.ADF.Web.Geometry
{
    /// <summary>
    /// Converts an envelope to and from its text "xmin,ymin,xmax,ymax".
    /// </summary>
    public class EnvelopeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            string[] parts = text.Split(',');
            if (parts.Length != 4)
                throw new FormatException("An extent needs four numbers: " + text);
            double[] v = new double[4];
            for (int i = 0; i < 4; i++)
                v[i] = double.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            return new Envelope(v[0], v[1], v[2], v[3]);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Envelope e = value as Envelope;
            if (destinationType == typeof(string) && e != null)
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", e.XMin, e.YMin, e.XMax, e.YMax);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
