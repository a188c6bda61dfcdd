/*
 * Copies the files of one directory into another, optionally descending into subdirectories and
 * optionally replacing files already at the destination.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ESRI.ArcGIS.Manager.Framework;


namespace ESRI.ArcGIS.Manager.ApplicationManager
{
  internal abstract class IOHelper
  {

    /// <summary>
    /// This overload does not overwrite, so an existing destination file makes File.Copy throw.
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
        string filename = Path.GetFileName(file);

        // An existing target is deleted first, because File.Copy here does not overwrite.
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
            // Paths are joined by concatenation, so destDir must end with a separator. For
            // example, "C:\out\" and subfolder "img" give "C:\out\img\", and the trailing
            // backslash keeps deeper levels formed the same way.
            string dirname = Path.GetFileName(dir) + "\\";
            Directory.CreateDirectory(destDir + dirname);
            // Nested copies pass on the same overwriteFiles value as the top-level call.
            CopyDirectoryContents(dir, destDir + dirname, true, overwriteFiles);

          }

      }
    }
  }

}
