/*
 * Shows one object in a property grid with OK and Cancel buttons, and a combo box that here only
 * displays the given name. Setting Object takes an undo snapshot of the object. Cancel restores
 * that snapshot before closing, so edits made in the grid are rolled back, while OK keeps them.
 */
using System;
using System.Windows.Forms;

namespace WellaRio
{
    /// <summary>
    /// Edits an object's properties in a property grid. The object's [Category] properties are
    /// snapshotted when it is set, so Cancel can put them back.
    /// </summary>
    public class PropertiesWindow : Form
    {
        protected ComboBox comboBox;
        private PropertyGrid propertyGrid;
        private Button okButton;
        private Button cancelButton;

        public PropertiesWindow( object obj, string name )
        {
            InitializeComponent();

            // Shows the name only; a subclass that offers a choice fills and enables it.
            comboBox.Items.Add( name ?? string.Empty );
            comboBox.SelectedIndex = 0;
            comboBox.Enabled = false;
            Text = name;

            Object = obj;
        }

        protected UndoHelper Undo { get; private set; }

        public object Object
        {
            get
            {
                return propertyGrid.SelectedObject;
            }
            set
            {
                // The snapshot is taken before the grid shows the object, so it holds the values
                // from before any edit.
                Undo = new UndoHelper( value );
                propertyGrid.SelectedObject = value;
            }
        }

        protected virtual void okButton_Click( object sender, EventArgs e )
        {
            DialogResult = DialogResult.OK;
        }

        protected virtual void cancelButton_Click( object sender, EventArgs e )
        {
            Undo.Undo();
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBox
            // 
            this.comboBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox.Location = new System.Drawing.Point( 12, 12 );
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size( 300, 21 );
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.propertyGrid.Location = new System.Drawing.Point( 12, 39 );
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size( 300, 330 );
            this.propertyGrid.ToolbarVisible = false;
            // 
            // okButton
            // 
            this.okButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.okButton.Location = new System.Drawing.Point( 156, 377 );
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size( 75, 23 );
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler( this.okButton_Click );
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cancelButton.Location = new System.Drawing.Point( 237, 377 );
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size( 75, 23 );
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler( this.cancelButton_Click );
            // 
            // PropertiesWindow
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size( 324, 412 );
            this.Controls.Add( this.comboBox );
            this.Controls.Add( this.propertyGrid );
            this.Controls.Add( this.okButton );
            this.Controls.Add( this.cancelButton );
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "PropertiesWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout( false );
        }
    }
}
