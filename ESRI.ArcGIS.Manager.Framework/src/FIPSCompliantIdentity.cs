using System;
using System.Text;

namespace ESRI.ArcGIS.Manager.Framework
{
    /// <summary>
    /// An identity whose string form carries user name, password and domain, so that it can be
    /// stored in configuration files and restored with FromString.
    /// </summary>
    [Serializable]
    public class FIPSCompliantIdentity : ESRI.ArcGIS.ADF.Identity
    {
        private const char Separator = '\0';

        /// <summary>
        /// Creates an empty identity.
        /// </summary>
        public FIPSCompliantIdentity()
        {
        }

        /// <summary>
        /// Creates the identity of the given account.
        /// </summary>
        public FIPSCompliantIdentity(string userName, string password, string domain)
            : base(userName, password, domain)
        {
        }

        /// <summary>
        /// Restores an identity from the string that ToString gave, or returns null when the
        /// string is empty or not of that form.
        /// </summary>
        public static new FIPSCompliantIdentity FromString(string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
                return null;
            try
            {
                string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(encoded)).Split(Separator);
                if (parts.Length != 3)
                    return null;
                return new FIPSCompliantIdentity(parts[0], parts[1], parts[2]);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the encoded form of user name, password and domain.
        /// </summary>
        public override string ToString()
        {
            string plain = string.Join(Separator.ToString(), new string[] { UserName ?? "", Password ?? "", Domain ?? "" });
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plain));
        }
    }
}
