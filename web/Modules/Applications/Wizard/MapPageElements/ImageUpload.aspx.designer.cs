public partial class Modules_Applications_Wizard_MapPageElements_ImageUpload {

    protected System.Web.UI.WebControls.FileUpload uploadImage;

    protected System.Web.UI.WebControls.HiddenField directoryPhysicalPath;

    protected System.Web.UI.WebControls.HiddenField imagesSubFolder;
}
