/*
 * Drives two design-time editors of the example designer through real Windows Forms dialogs. User
 * replaces the editor service's dialog display: it hooks Shown, runs the test's Act on the dialog
 * once it is visible, then returns the dialog result. If Act throws, the dialog is closed and the
 * exception is rethrown after ShowDialog returns, so a failed assertion inside the dialog fails
 * the test instead of leaving the dialog open. Each test fills controls, clicks OK or Cancel and
 * checks what the Program edit method returns.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Designer;
using ESRI.ArcGIS.ADF.Web.DataSources.VirtualEarthService;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Layout;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The design-time editors of 008 and 006 shown by the example designer, whose
    /// dialogs are driven here as a user does (needs a display: the tests run under xvfb-run).
    /// </summary>
    [Collection("In process")]
    public class DesignerTests
    {
        /// <summary>The example's editor service; once a dialog is shown, acts on it.</summary>
        private class User : EditorService
        {
            /// <summary>
            /// Must be set before each dialog is shown; a test may swap it between calls.
            /// </summary>
            public Action<Form> Act;

            public override DialogResult ShowDialog(Form dialog)
            {
                Exception error = null;
                // Shown fires once the modal dialog is on screen, inside its modal loop, so Act
                // can work the controls as a user would.
                dialog.Shown += (sender, e) =>
                {
                    try { Act(dialog); }
                    catch (Exception ex) { error = ex; dialog.Close(); }
                };
                DialogResult result = base.ShowDialog(dialog);
                // Rethrown only after the modal loop has ended.
                if (error != null)
                    throw error;
                return result;
            }
        }

        [Fact]
        public void PageLayoutEditorListsTheHostsMapServicesAndReturnsThePickedOne()
        {
            PageLayout layout = new PageLayout();
            string[] listed = null;
            User user = new User { Act = form =>
            {
                form.Controls["txtDataSource"].Text = "localhost";
                ComboBox services = (ComboBox) form.Controls["cmbSO"];
                services.Focus();
                listed = services.Items.Cast<string>().ToArray();
                services.SelectedItem = "Samples/Towns";
                ((Button) form.Controls["btnOK"]).PerformClick();
            } };
            GISResourceItemDefinition picked = (GISResourceItemDefinition) Program.EditPageLayoutResource(layout, user);
            // The host's services are listed in the order the server reports them.
            Assert.Equal(new[] { "World", "Samples/Towns", "Sketch" }, listed);
            Assert.Equal("localhost", picked.DataSourceDefinition);
            Assert.Equal("(default)@Samples/Towns", picked.ResourceDefinition);

            // Cancel returns the very same definition object, unchanged.
            user.Act = form => ((Button) form.Controls["btnCancel"]).PerformClick();
            Assert.Same(picked, Program.EditPageLayoutResource(layout, user));
        }

        [Fact]
        public void GeocodeFormPreselectsTheCultureAndReturnsTheChosenOne()
        {
            string preselected = null;
            User user = new User { Act = form =>
            {
                ComboBox cultures = (ComboBox) form.Controls["comboBoxCulture"];
                preselected = ((CultureInfo) cultures.SelectedItem).Name;
                cultures.SelectedItem = cultures.Items.Cast<CultureInfo>().First(c => c.Name == "de-DE");
                ((Button) form.Controls["btnOK"]).PerformClick();
            } };
            // The resource definition is JSON holding the culture; the form preselects from it,
            // and the result is the new JSON string.
            object value = Program.EditGeocodeDefinition(new GeocodeResource { ResourceDefinition = "{\"Culture\":\"fr-FR\"}" }, user);
            Assert.Equal("fr-FR", preselected);
            Assert.Equal("{\"Culture\":\"de-DE\"}", value);
        }
    }
}
