// Part of the GIS server stand-in: the AMF3 binary encoding of a query's result (objects, arrays,
// strings, numbers, booleans and null), for queries asked for in the "AMF" format.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;

namespace Stubs.Server
{
    /// <summary>
    /// Writes a value as AMF3: a dictionary as an anonymous dynamic object, any other sequence as a
    /// dense array, a whole number in the 29-bit range as an integer and other numbers as doubles.
    /// Strings and objects are written in full each time (no references).
    /// </summary>
    public static class Amf3
    {
        /// <summary>The AMF3 bytes of the value.</summary>
        public static byte[] Encode(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Write(stream, value);
                return stream.ToArray();
            }
        }

        private static void Write(Stream stream, object value)
        {
            TypeCode code = value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType());
            if (value == null)
            {
                stream.WriteByte(0x01);
            }
            else if (value is bool)
            {
                stream.WriteByte((bool)value ? (byte)0x03 : (byte)0x02);
            }
            else if (value is string)
            {
                stream.WriteByte(0x06);
                WriteString(stream, (string)value);
            }
            else if (value is IDictionary)
            {
                // Object marker, then traits: inline, dynamic, no sealed members, no class name.
                stream.Write(new byte[] { 0x0A, 0x0B, 0x01 }, 0, 3);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    WriteString(stream, Convert.ToString(entry.Key));
                    Write(stream, entry.Value);
                }
                stream.WriteByte(0x01);
            }
            else if (value is IEnumerable)
            {
                object[] items = ((IEnumerable)value).Cast<object>().ToArray();
                stream.WriteByte(0x09);
                WriteU29(stream, items.Length << 1 | 1);
                // No associative part: its end (the empty name) comes first.
                stream.WriteByte(0x01);
                foreach (object item in items)
                    Write(stream, item);
            }
            else if (code >= TypeCode.SByte && code <= TypeCode.UInt64 && Convert.ToDecimal(value) >= -0x10000000 && Convert.ToDecimal(value) <= 0x0FFFFFFF)
            {
                stream.WriteByte(0x04);
                WriteU29(stream, Convert.ToInt32(value) & 0x1FFFFFFF);
            }
            else
            {
                byte[] bytes = BitConverter.GetBytes(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(bytes);
                stream.WriteByte(0x05);
                stream.Write(bytes, 0, 8);
            }
        }

        /// <summary>A string without its marker: its UTF-8 length shifted left with the low bit set, then its bytes.</summary>
        private static void WriteString(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            WriteU29(stream, bytes.Length << 1 | 1);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// An unsigned 29-bit integer in one to four bytes: seven bits a byte with the high bit set
        /// when more follow, the fourth byte holding eight.
        /// </summary>
        private static void WriteU29(Stream stream, int value)
        {
            if (value >= 0x200000)
            {
                stream.Write(new[] { (byte)(value >> 22 | 0x80), (byte)(value >> 15 & 0x7F | 0x80), (byte)(value >> 8 & 0x7F | 0x80), (byte)value }, 0, 4);
                return;
            }
            if (value >= 0x4000)
                stream.WriteByte((byte)(value >> 14 | 0x80));
            if (value >= 0x80)
                stream.WriteByte((byte)(value >> 7 & 0x7F | 0x80));
            stream.WriteByte((byte)(value & 0x7F));
        }
    }
}
