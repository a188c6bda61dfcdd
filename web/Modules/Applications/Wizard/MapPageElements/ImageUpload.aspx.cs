/*
 * Code-behind for a wizard page that accepts an uploaded image and reports the outcome to the
 * browser. The upload button handler checks that a file was chosen and that its extension is
 * allowed. It then builds a target path from two page fields and confirms that the path resolves
 * inside the website folder of the application the wizard is editing. If all checks pass, it
 * creates the images folder when needed and saves the file under impersonation. The result reaches
 * the browser as a startup script that calls UploadSuccess or UploadFailure.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Manager.Framework;
using ESRI.ArcGIS.Manager.ApplicationManager;

public partial class Modules_Applications_Wizard_MapPageElements_ImageUpload : Page
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Each branch sets retScript, and that script is sent to the client at the end.
    /// </summary>
    protected void btnUpload_Click(object sender, EventArgs e)
    {
        String retScript = String.Empty;
        if (uploadImage.HasFile)
        {
            string fileName = uploadImage.FileName;
            if (IsValidImageFile(fileName))
            {
                string templatePath = directoryPhysicalPath.Value;
                string imagesFolder = imagesSubFolder.Value;
                // Example: "C:\site", "images" and "a.png" give "C:\site\images\a.png".
                string saveFilePath = String.Format("{0}\\{1}\\{2}",templatePath, imagesFolder, fileName);
                
                if (!String.IsNullOrEmpty(templatePath) && !String.IsNullOrEmpty(imagesFolder)
                    && IsInApplicationFolder(saveFilePath))
                {
                   string saveFolderPath = String.Format("{0}\\{1}", templatePath, imagesFolder);
                   //if the images folder within the virtual directory does not exist, make it.
                   if (!System.IO.Directory.Exists(saveFolderPath))
                       System.IO.Directory.CreateDirectory(saveFolderPath);

                   // The save runs under impersonation, and the finally block always undoes it,
                   // even when SaveAs throws.
                   WindowsVistaImpersonation imp = new WindowsVistaImpersonation();
                   imp.Impersonate();
                   try
                   {
                       uploadImage.SaveAs(saveFilePath);
                       // The file name is escaped so it can sit inside a single-quoted JavaScript
                       // string.
                       retScript = String.Format("UploadSuccess('{0}');", Utility.MakeStringJavascriptSafe(fileName));
                   }
                   catch (Exception ex)
                   {
                       retScript = String.Format("UploadFailure('{0}');", Utility.MakeStringJavascriptSafe(ex.Message));
                   }
                   finally
                   {
                       imp.UndoImpersonation();
                   }
                }
            }
            else
            {
                //the user picked a file that is not a valid image on the system, so return an error.
                retScript = String.Format("UploadFailure('{0}');", Resources.ManagerResources.EnterValidImageFile);
            }
        }
        else
        {
            //the user didn't pick any file, so we'll return an error.
            retScript = String.Format("UploadFailure('{0}');", Resources.ManagerResources.EnterValidImageFile);
        }
        // The trailing true makes ASP.NET wrap the script in script tags.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "UploadStatus", retScript, true);
    }

    //Checks that the file goes into the folder of the application that the wizard is working on
    private static bool IsInApplicationFolder(string filePath)
    {
        // Without a wizard model or a website path, every upload is rejected.
        ADFWebApplication model = WizardState.Current.ApplicationModel;
        if (model == null || String.IsNullOrEmpty(model.WebsitePhysicalPath))
            return false;
        // The trailing separator stops "C:\site" from matching "C:\site2\x.png". GetFullPath also
        // resolves ".." segments, so "C:\site\images\..\..\x.png" becomes "C:\x.png" and fails the
        // check.
        string folder = FullPath(model.WebsitePhysicalPath).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
        return FullPath(filePath).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
    }

    private static string FullPath(string path)
    {
        // Backslashes become the platform separator before the path is normalized.
        return System.IO.Path.GetFullPath(path.Replace('\\', System.IO.Path.DirectorySeparatorChar));
    }

    //Checks for valid image file extensions
    private bool IsValidImageFile(string fileName)
    {
        // The extension includes its dot, for example ".PNG". The case-insensitive compare matches
        // it to ".png". A name with no extension matches nothing.
        string fileExtension = System.IO.Path.GetExtension(fileName);
        string imageFileExtensions = ".jpg;.jpeg;.png;.gif;.bmp;.tiff";
        string[] imageExtensions = imageFileExtensions.Split(';');
        foreach (var ext in imageExtensions)
        {
            if (String.Compare(ext, fileExtension, true) == 0)
                return true;
        }
        return false;
    }
}
