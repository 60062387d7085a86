/*
 * Shows a small dialog that returns a trimmed, non-empty name, or ends with Cancel.
 */
using System;
using System.Windows.Forms;

namespace WellaRio
{
    /// <summary>
    /// Asks for a name, starting from a suggested one.
    /// </summary>
    public class EnterName : Form
    {
        private TextBox nameTextBox;
        private Button okButton;
        private Button cancelButton;

        public EnterName( string suggestedName )
        {
            InitializeComponent();
            nameTextBox.Text = suggestedName;
        }

        public string EnteredName
        {
            // For example, "  Daily " returns "Daily".
            get { return nameTextBox.Text.Trim(); }
        }

        /// <summary>
        /// Enter also runs this; an empty name leaves DialogResult unset, so the dialog stays open.
        /// </summary>
        private void okButton_Click( object sender, EventArgs e )
        {
            // An empty name is not taken.
            if( EnteredName.Length == 0 )
                return;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point( 12, 12 );
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size( 260, 20 );
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point( 116, 42 );
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size( 75, 23 );
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler( this.okButton_Click );
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point( 197, 42 );
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size( 75, 23 );
            this.cancelButton.Text = "Cancel";
            // 
            // EnterName
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size( 284, 77 );
            this.Controls.Add( this.nameTextBox );
            this.Controls.Add( this.okButton );
            this.Controls.Add( this.cancelButton );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterName";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Name";
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
