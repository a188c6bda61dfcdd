/*
 * Offers a static text-encoding helper for the page converter, with two separate schemes.
 * urlEncode and urlDecode turn each character into a pair of characters taken from two
 * 17-character tables. They share static fields with the EncryptString and DecryptString
 * properties, so the loops read the last string and length set by either path. Encrypt and Decrypt
 * run a keyed three-pass XOR mixing over the character codes and undo it by reversing the passes,
 * with a negative key replaced by a fixed default. All state is static, so every caller shares the
 * tables and the last input strings.
 */
using System;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    internal partial class PageConverter
    {

        class ADFCrypto
        {
            /// <summary>
            /// The row table is indexed by a character code modulo 17, so it needs at least 17
            /// entries. urlDecode finds positions with IndexOf, so each table needs distinct
            /// characters for a pair to decode back to the code that produced it.
            /// </summary>
            private static string m_EncipherRow = "LKJHASDFGPOIUYQWE";
            /// <summary>
            /// The column table is indexed by the code divided by 17, so with 17 entries only codes
            /// below 289 can be encoded. A larger code runs past the end of the table, and
            /// urlEncode returns null.
            /// </summary>
            private static string m_EncipherCol = "ZXCVBNMRTEWQPKIHY";

            /// <summary>
            /// Replacing a table changes both directions at once, so text encoded before the change
            /// no longer decodes to the same result.
            /// </summary>
            public static void setEncipherRow(string encipherRow)
            {
                m_EncipherRow = encipherRow;
            }

            public static void setEncipherColumn(string encipherCol)
            {
                m_EncipherCol = encipherCol;
            }
            private static string m_EncryptStr;

            public static string EncryptString
            {
                get { return m_EncryptStr; }
                set
                {
                    // A null value is ignored, which leaves the previous string and its cached
                    // length in place.
                    if (value != null)
                    {
                        m_EncryptStr = value;
                        // The length is cached because urlEncode loops up to m_encrypt_length and
                        // not up to the string's own length.
                        m_encrypt_length = m_EncryptStr.Length;
                    }
                }
            }
            private static string m_DecryptStr;


            public static string DecryptString
            {
                get { return m_DecryptStr; }
                set
                {
                    if (value != null)
                    {
                        m_DecryptStr = value;
                        m_decrypt_length = m_DecryptStr.Length;
                    }
                }
            }
            /// <summary>
            /// Stays zero until a string is set, so calling urlEncode(null) before any string has
            /// been set produces an empty result.
            /// </summary>
            private static int m_encrypt_length;

            private static int m_decrypt_length;

            public static string urlEncode(string Encryptstring)
            {
                // With a null argument, the last string set through EncryptString or by an earlier
                // call is encoded again.
                if (Encryptstring != null)
                {
                    m_EncryptStr = Encryptstring;
                    m_encrypt_length = m_EncryptStr.Length;
                }
                int i, j, row, col;
                char c;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                try
                {
                    for (i = 0; i < m_encrypt_length; i++)
                    {
                        c = m_EncryptStr[i];
                        j = (int)c;
                        // For example, 'A' (code 65) gives row 65 % 17 = 14 and col 65 / 17 = 3,
                        // so the output is row table[14] followed by column table[3].
                        row = j % 17;
                        col = j / 17;
                        sb.Append(m_EncipherRow[row]);
                        sb.Append(m_EncipherCol[col]);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is written to the console, and the method returns null without
                    // changing m_DecryptStr.
                    System.Console.WriteLine(ex.StackTrace);
                    return null;
                }
                // The result is also stored as the pending decrypt string, so a following
                // urlDecode(null) decodes it back.
                m_DecryptStr = sb.ToString();
                return m_DecryptStr;
            }

            public static string urlDecode(string Decryptstring)
            {
                if (Decryptstring != null)
                {
                    m_DecryptStr = Decryptstring;
                    m_decrypt_length = m_DecryptStr.Length;
                }
                int i, j, row, col;
                char c, d;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                try
                {
                    // Each step reads two characters, so with an odd length the last character is
                    // skipped.
                    for (i = 1; i < m_decrypt_length; i += 2)
                    {
                        c = m_DecryptStr[i - 1];
                        d = System.Convert.ToChar(m_DecryptStr[i]);
                        row = m_EncipherRow.IndexOf(c);
                        col = m_EncipherCol.IndexOf(d);
                        // col * 17 + row rebuilds the original code. For example, row 14 and col 3
                        // give 3 * 17 + 14 = 65.
                        j = col * 17 + row;
                        sb.Append((char)j);
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                    return null;
                }
                // Unlike urlEncode, the decoded result is not stored in a static field.
                return sb.ToString();
            }

            /// <summary>
            /// Each of the three passes mixes every code with a neighbour and a key-derived
            /// multiplier modulo 256. An empty string returns empty, and a one-character string
            /// comes back unchanged because no pass has a neighbour to use.
            /// </summary>
            private static string adfEncode(string s, int key, bool salt)
            {
                int i, a, b, c, d;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                d = s.Length;
                int[] buf = new int[s.Length];
                // For example, key 1000 gives a = 11 + 44 = 55, b = 7 + 44 = 51 and c = 5 + 36 =
                // 41.
                a = 11 + key % 233;
                b = 7 + key % 239;
                c = 5 + key % 241;
                int seed = key % 251;
                for (i = 0; i < d; i++)
                {
                    buf[i] = (int)s[i];
                }
                for (i = 1; i < d; i++)
                {
                    // Each step reads buf[i - 1] after it was already changed, so the chain runs
                    // through the whole string and must be undone from the end backward.
                    buf[i] = (buf[i] ^ buf[i - 1] ^ ((a * buf[i - 1]) % 256));
                }
                for (i = d - 2; i > -1; i--)
                {
                    buf[i] = (buf[i] ^ buf[i + 1] ^ ((b * buf[i + 1]) % 256));

                }
                for (i = 2; i < d; i++)
                {
                    buf[i] = (buf[i] ^ buf[i - 2] ^ ((c * buf[i - 1]) %
                       256));
                }
                for (i = 0; i < d; i++)
                {
                    // Every value is an XOR of char codes and numbers below 256, so it stays
                    // within 16 bits and the cast back to char loses nothing.
                    sb.Append((char)buf[i]);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Runs adfEncode's passes in reverse order, each one in the opposite direction. At
            /// every step the neighbours it reads still hold the values adfEncode used, because
            /// they have not been restored yet.
            /// </summary>
            private static string adfDecode(string s, int key, bool salt)
            {

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                int a, b, c, d, i;
                int n = s.Length;
                int[] buf = new int[s.Length];
                a = 11 + key % 233;
                b = 7 + key % 239;
                c = 5 + key % 241;
                int seed = key % 251;
                for (i = 0; i < n; i++)
                {
                    buf[i] = (int)s[i];
                }

                for (i = n - 1; i > 1; i--)
                {
                    buf[i] = (buf[i] ^ buf[i - 2] ^ ((c * buf[i - 1]) %
                        256));
                }
                for (i = 0; i < n - 1; i++)
                {
                    buf[i] = (buf[i] ^ buf[i + 1] ^ ((b * buf[i + 1]) % 256));
                }
                for (i = n - 1; i > 0; i--)
                {
                    buf[i] = (buf[i] ^ buf[i - 1] ^ ((a * buf[i - 1]) % 256));
                }
                for (i = 0; i < n; i++)
                {
                    sb.Append((char)buf[i]);
                }
                return sb.ToString();
            }
            public static string Decrypt(string decryptString)
            {
                return Decrypt(decryptString, -1);
            }


            /**
             * If the key parameter is < 0, we use the default key, otherwise,
             * we will use the key being passed in.
             */
            public static string Decrypt(string decryptString, int key)
            {
                bool salt = false;
                // Any negative key selects the default, not only -1. Zero and positive keys are
                // used as given, and Encrypt and Decrypt must receive the same key for the text to
                // come back.
                if (key < 0)
                    key = 321098;
                string decryptedString = adfDecode(decryptString, key, salt);
                return decryptedString;
            }
            public static string Encrypt(string encryptString)
            {
                return Encrypt(encryptString, -1);
            }

            public static string Encrypt(string encryptString, int key)
            {
                bool salt = false;
                if (key < 0)
                    key = 321098;
                string encryptedString = adfEncode(encryptString, key, salt);
                return encryptedString;
            }
        }
    }
}
