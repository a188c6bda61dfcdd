using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Designer
{
    /// <summary>
    /// The designer's services to an editor: shows its dialogs and its drop-downs.
    /// </summary>
    public class EditorService : IServiceProvider, IWindowsFormsEditorService
    {
        private Form dropDown;

        /// <summary>The editor service; no other service is offered.</summary>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        }

        /// <summary>Shows the editor's form as a modal dialog.</summary>
        public virtual DialogResult ShowDialog(Form dialog)
        {
            dialog.StartPosition = FormStartPosition.CenterScreen;
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the editor's control in a drop-down until a click or Enter picks, Escape or
        /// leaving closes it, or the editor closes it.
        /// </summary>
        public virtual void DropDownControl(Control control)
        {
            using (dropDown = new Form())
            {
                dropDown.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                dropDown.StartPosition = FormStartPosition.CenterScreen;
                dropDown.ShowInTaskbar = false;
                dropDown.ClientSize = new Size(240, 120);
                control.Dock = DockStyle.Fill;
                dropDown.Controls.Add(control);
                control.Click += (sender, e) => CloseDropDown();
                control.KeyDown += (sender, e) =>
                {
                    if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                        CloseDropDown();
                };
                dropDown.Deactivate += (sender, e) => CloseDropDown();
                dropDown.ShowDialog();
                dropDown.Controls.Remove(control);
            }
            dropDown = null;
        }

        /// <summary>Closes the drop-down that is shown.</summary>
        public void CloseDropDown()
        {
            if (dropDown != null)
                dropDown.Close();
        }
    }

    /// <summary>
    /// The context of an edit: the instance (a control or resource) and the property edited.
    /// </summary>
    public class EditorContext : ITypeDescriptorContext
    {
        public EditorContext(object instance, PropertyDescriptor property)
        {
            Instance = instance;
            PropertyDescriptor = property;
        }

        public object Instance { get; private set; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        public IContainer Container
        {
            get { return null; }
        }

        public bool OnComponentChanging()
        {
            return true;
        }

        public void OnComponentChanged()
        {
        }

        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
