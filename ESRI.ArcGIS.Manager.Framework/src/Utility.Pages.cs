using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ESRI.ArcGIS.Manager.Framework
{
    public static partial class Utility
    {
        /// <summary>
        /// Selects the list's first item whose text is the given text; the selection stays as it
        /// is when there is none.
        /// </summary>
        public static void SelectDropDownListItemByText(DropDownList list, string text)
        {
            ListItem item = list.Items.FindByText(text);
            if (item != null)
                list.SelectedIndex = list.Items.IndexOf(item);
        }

        /// <summary>
        /// Selects the list's first item whose value is the given value; the selection stays as it
        /// is when there is none.
        /// </summary>
        public static void SelectDropDownListItemByValue(DropDownList list, string value)
        {
            ListItem item = list.Items.FindByValue(value);
            if (item != null)
                list.SelectedIndex = list.Items.IndexOf(item);
        }

        /// <summary>
        /// Clamps a zero-based page number to the pages that the item count fills: a page past
        /// the end becomes the last page, and no items or a negative number give page 0.
        /// </summary>
        public static int EnsureCorrectPagination(int itemCount, int pageSize, int pageNumber)
        {
            int lastPage = itemCount == 0 ? 0 : (itemCount - 1) / pageSize;
            if (pageNumber > lastPage)
                return lastPage;
            return pageNumber < 0 ? 0 : pageNumber;
        }

        /// <summary>
        /// The client IDs of the controls as a JSON object keyed by their server IDs, for the
        /// client components that look their elements up.
        /// </summary>
        public static string GetWebControlsClientIDs_JSON(List<Control> controls)
        {
            Dictionary<string, string> ids = new Dictionary<string, string>();
            foreach (Control control in controls)
                ids[control.ID] = control.ClientID;
            return new JavaScriptSerializer().Serialize(ids);
        }
    }
}
