using System;
using System.IO;
using System.Xml.Serialization;
using ESRI.ArcGIS.Manager.Framework;


namespace ESRI.ArcGIS.Manager.ApplicationManager
{
  internal abstract class IOHelper
  {

    /// <summary>
    /// Copies without overwriting, so File.Copy throws if a file already exists in the destination.
    /// </summary>
    public static void CopyDirectoryContents(string sourceDir, string destDir, bool recursiveCopy)
    {
      IOHelper.CopyDirectoryContents(sourceDir, destDir, recursiveCopy, false);
    }

    public static void CopyDirectoryContents(string sourceDir, string destDir, bool recursiveCopy, bool overwriteFiles)
    {
      string[] files = Directory.GetFiles(sourceDir);

      foreach (string file in files)
      {
        // Splits on backslash only, so paths with forward slashes keep their full text as the file
        // name.
        int slashIndex = file.LastIndexOf('\\');
        string filename = file.Substring(slashIndex + 1);

        if (overwriteFiles && File.Exists(Path.Combine(destDir, filename)))
          File.Delete(Path.Combine(destDir, filename));
        File.Copy(file, Path.Combine(destDir, filename));
      }
      if (recursiveCopy)
      {
        string[] dirs = Directory.GetDirectories(sourceDir);
        if (dirs.Length > 0)
          foreach (string dir in dirs)
          {
            int slashIndex = dir.LastIndexOf('\\');
            // The child path is built by plain concatenation, so destDir must already end in a
            // backslash or the names run together.
            string dirname = dir.Substring(slashIndex + 1) + "\\";
            Directory.CreateDirectory(destDir + dirname);
            // Nested copies always pass overwriteFiles as false, even when the top-level call
            // overwrites.
            CopyDirectoryContents(dir, destDir + dirname, true);

          }

      }
    }
  }

}
