using System;
using ESRI.ArcGIS.Manager.ApplicationManager;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;


namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    /// <summary>
    /// Detects edits to a page by comparing its current last-write time with a value saved earlier
    /// in a file named aspxHash.
    /// </summary>
    public abstract class AspxFileVerification
    {
        /// <summary>
        /// Generate a hash value from the last write time of the aspx file
        /// </summary>
        /// <param name="fileToHash"></param>
        /// <returns></returns>
        static private byte[] GenerateHash(string fileToHash)
        {
            // Demands read access before touching the file, so a missing permission throws a
            // security exception.
            System.Security.Permissions.FileIOPermission iPerm = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Read, fileToHash);
            iPerm.Demand();

            // Stays null when the file does not exist, and SaveHashToFile then fails when it
            // base64-encodes that null.
            byte[] hValue = null;
            System.IO.FileInfo fi = new System.IO.FileInfo(fileToHash);
            if (fi.Exists)
            {
                DateTime date = fi.LastWriteTimeUtc;
                // Only the timestamp is used, so any write to the file, even one that keeps its
                // content, shows up as a change.
                int hash = (date.GetHashCode());
                System.Text.UnicodeEncoding uniEncode = new System.Text.UnicodeEncoding();
                // Stores the decimal text of the hash as UTF-16 bytes, two bytes per character, so
                // "-12" becomes six bytes.
                hValue = uniEncode.GetBytes(hash.ToString());
            }

            
            return hValue;
        }
        /// <summary>
        /// Saves a hash value to the hash file
        /// </summary>
        /// <param name="hashValue">Hash value to save</param>
        /// <param name="savedHashFile">Path of the hash file</param>
        static private void SaveHashToFile(byte[] hashValue, string savedHashFile)
        {
            // Demand permission.
            System.Security.Permissions.FileIOPermission writePermission = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, savedHashFile);
            writePermission.Demand();
            //Write the contents to the file
            System.IO.StreamWriter writer = new System.IO.StreamWriter(savedHashFile, false);
            // Base64 turns the bytes into text so they can be written through a text writer.
            string hashString = Convert.ToBase64String(hashValue);
            writer.Write(hashString);
            writer.Close();
            writer.Dispose();
        }

        /// <summary>
        /// Generates a Hash for a aspx file
        /// </summary>
        /// <param name="aspxFilePath">Aspx File TO hash</param>
        /// <param name="destinationPath">Destination hash file path</param>
        static public void HashAspxFile(string aspxFilePath, string destinationPath)
        {
            // Appends a trailing backslash so the hash file name can be concatenated straight onto
            // the folder.
            if (!destinationPath.EndsWith(@"\"))
                destinationPath = destinationPath + @"\";
            if (!string.IsNullOrEmpty(aspxFilePath))
            {
                //Get the Hash of thefile contents
                byte[] hValue = GenerateHash(aspxFilePath);

                //Save it to a hash file
                SaveHashToFile(hValue, destinationPath + "aspxHash");
            }
        }
      /// <param name="aspxFile">full pathname to the aspx file(.aspx .master .ascx)</param>
      /// <returns>True/FALSE</returns>
      static public bool HasAspxFilesModified(string aspxFile, string hashFilePath)
      {

        //Check to see if the path is valid
        if (!hashFilePath.EndsWith(@"\")) hashFilePath = string.Format(@"{0}\", hashFilePath);

        // With no saved hash there is nothing to compare, so the page counts as unmodified.
        if (string.IsNullOrEmpty(aspxFile) || (!System.IO.File.Exists(hashFilePath + "aspxHash")))
          return false;
        //Generate the hash of the aspx
        byte[] hash1 = AspxFileVerification.GenerateHash(aspxFile);

        //Check ot see if we have read permissions to file
        System.Security.Permissions.FileIOPermission iPerm = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Read, hashFilePath + "aspxHash");
        iPerm.Demand();

        //Open the Hash file and read the contents
        System.IO.StreamReader sr = new System.IO.StreamReader(hashFilePath + "aspxHash");
        // The whole file is read as a single base64 string, the format that SaveHashToFile writes.
        string hashXml = sr.ReadToEnd();
        sr.Close();

        //Convert the Base 64 string back into binary cause thats what we saved
        byte[] hashedBytes = Convert.FromBase64String(hashXml);

        //Now for a quick pretty simple comparison of the 2 byte[]

        //The file was modified
        if (hash1 == null || hashedBytes.Length != hash1.Length) 
            return true;

        //now our loop to check each byte
        for (int i = 0; i < hashedBytes.Length; i++)
        {
          // Any differing byte means the last-write time changed after the hash was saved.
          if (hashedBytes[i] != hash1[i])
            return true;
        }

        return false;
      }
    }
  }
