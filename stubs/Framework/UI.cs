// Stand-in for the host's UI library (UI.Framework) and for the commercial UI kit's editors and
// grid (DevExpress.XtraEditors, DevExpress.XtraGrid): thin wrappers over Windows Forms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace UI.Framework.Forms
{
    public class BaseForm : Form
    {
        public static void ShowSuccess(string text, string title)
        {
            MessageBox.Show(text, title);
        }
    }
}

namespace UI.Framework.Entitys
{
    /// <summary>
    /// The host's rich-text editor for its settings grid; the stand-in edits as plain text.
    /// </summary>
    public class PropertyGridRichText : UITypeEditor
    {
    }
}

namespace DevExpress.XtraEditors
{
    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
    }

    /// <summary>
    /// Font and colour of a control, applied to the control it belongs to.
    /// </summary>
    public class AppearanceObject
    {
        private readonly Control owner;
        public AppearanceObject(Control owner)
        {
            this.owner = owner;
            Options = new AppearanceOptions();
        }
        public AppearanceOptions Options { get; private set; }
        public Font Font { get { return owner.Font; } set { owner.Font = value; } }
        public Color ForeColor { get { return owner.ForeColor; } set { owner.ForeColor = value; } }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            Appearance = new AppearanceObject(this);
            AutoSize = true;
        }
        public AppearanceObject Appearance { get; private set; }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance = new AppearanceObject(this);
        }
        public AppearanceObject Appearance { get; private set; }
    }

    public class RepositoryItemTextEdit : ISupportInitialize
    {
        private readonly TextBox owner;
        public RepositoryItemTextEdit(TextBox owner)
        {
            this.owner = owner;
        }
        public char PasswordChar { get { return owner.PasswordChar; } set { owner.PasswordChar = value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit(this);
        }
        public RepositoryItemTextEdit Properties { get; private set; }
    }
}

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        public GridControl()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>
    /// The grid's view: the rows shown by a GridControl and the focused one.
    /// </summary>
    public class GridView
    {
        public GridView(GridControl gridControl)
        {
            GridControl = gridControl;
        }

        public GridControl GridControl { get; private set; }

        public void RefreshData()
        {
            if (GridControl.DataSource != null && GridControl.BindingContext != null)
            {
                ((CurrencyManager)GridControl.BindingContext[GridControl.DataSource]).Refresh();
            }
        }

        public object GetFocusedRow()
        {
            return GridControl.CurrentRow == null ? null : GridControl.CurrentRow.DataBoundItem;
        }
    }
}
