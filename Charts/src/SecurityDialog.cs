/*
 * Lets the user describe a security for a new chart and builds it when OK is pressed. Changing the
 * type combo box enables and bolds only the expiry, strike and right fields that type uses. OK
 * checks the bold fields and parses the strike. It then upper-cases symbol and exchange, picks the
 * Security factory for the type, stores the result in Security and closes the dialog with
 * DialogResult.OK. Cancel closes through the button's own DialogResult.Cancel and leaves Security
 * null.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using WellaRio.Properties;

namespace WellaRio
{
    /// <summary>
    /// Enters the security to chart. The fields that the chosen type needs are in bold, and OK
    /// takes none of them empty.
    /// </summary>
    public class SecurityDialog : Form
    {
        private Label symbolLabel;
        private TextBox symbolTextBox;
        private Label exchangeLabel;
        private TextBox exchangeTextBox;
        private Label typeLabel;
        private ComboBox typeComboBox;
        private Label expiryLabel;
        private DateTimePicker expiryDateTimePicker;
        private Label strikeLabel;
        private TextBox strikeTextBox;
        private Label rightLabel;
        private ComboBox rightComboBox;
        private Button okButton;
        private Button cancelButton;

        public SecurityDialog()
        {
            InitializeComponent();
            // The items are boxed enum values, so SelectedType can cast SelectedItem straight
            // back. Setting SelectedItem afterwards fires SelectedIndexChanged, which disables and
            // unbolds the expiry, strike and right fields for Stock the first time the dialog
            // opens.
            typeComboBox.Items.AddRange(Enum.GetValues(typeof(SecurityType)).Cast<object>().ToArray());
            rightComboBox.Items.AddRange(Enum.GetValues(typeof(OptionRight)).Cast<object>().ToArray());
            typeComboBox.SelectedItem = SecurityType.Stock;
            rightComboBox.SelectedItem = OptionRight.Call;
        }

        /// <summary>
        /// The security entered, once OK was accepted.
        /// </summary>
        public Security Security { get; private set; }

        private SecurityType SelectedType
        {
            get { return (SecurityType)typeComboBox.SelectedItem; }
        }

        private bool NeedsExpiry
        {
            // Future needs an expiry but no strike or right; Option and FutureOption need all
            // three.
            get { return SelectedType == SecurityType.Option || SelectedType == SecurityType.Future || SelectedType == SecurityType.FutureOption; }
        }

        private bool NeedsStrike
        {
            get { return SelectedType == SecurityType.Option || SelectedType == SecurityType.FutureOption; }
        }

        private void typeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetRequired(expiryLabel, expiryDateTimePicker, NeedsExpiry);
            SetRequired(strikeLabel, strikeTextBox, NeedsStrike);
            SetRequired(rightLabel, rightComboBox, NeedsStrike);
        }

        private void SetRequired(Label label, Control field, bool required)
        {
            label.Font = new Font(label.Font, required ? FontStyle.Bold : FontStyle.Regular);
            // A disabled field keeps its old text and value. okButton_Click still reads them, but
            // passes expiry, strike and right only to the factories whose types need them.
            field.Enabled = required;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string symbol = symbolTextBox.Text.Trim();
            string exchange = exchangeTextBox.Text.Trim();
            string strike = strikeTextBox.Text.Trim();
            // Emptiness is checked before parsing, so a blank strike shows the fill-in message
            // rather than the parse error. The expiry is never checked, since the date picker
            // always holds a date.
            if (symbol.Length == 0 || exchange.Length == 0 || (NeedsStrike && strike.Length == 0))
            {
                MessageBox.Show(this, Resources.enterAllBoldInfo, Resources.info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            decimal strikePrice = 0;
            // The strike is parsed in the user's culture, so with en-US the text "1,234.5" gives
            // 1234.5. For types without a strike, strikePrice stays 0.
            if (NeedsStrike && !decimal.TryParse(strike, NumberStyles.Number, CultureInfo.CurrentCulture, out strikePrice))
            {
                MessageBox.Show(this, Resources.errorValidating, Resources.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Date drops the time of day the picker carries.
            DateTime expiry = expiryDateTimePicker.Value.Date;
            OptionRight right = (OptionRight)rightComboBox.SelectedItem;
            symbol = symbol.ToUpperInvariant();
            exchange = exchange.ToUpperInvariant();
            switch (SelectedType)
            {
                case SecurityType.Option:
                    Security = Security.CreateOption(symbol, exchange, expiry, strikePrice, right);
                    break;
                case SecurityType.Future:
                    Security = Security.CreateFuture(symbol, exchange, expiry);
                    break;
                case SecurityType.Index:
                    Security = Security.CreateIndex(symbol, exchange);
                    break;
                case SecurityType.FutureOption:
                    Security = Security.CreateFutureOption(symbol, exchange, expiry, strikePrice, right);
                    break;
                case SecurityType.Cash:
                    Security = Security.CreateCash(symbol, exchange);
                    break;
                // Covers Stock and any SecurityType value not listed above.
                default:
                    Security = Security.CreateStock(symbol, exchange);
                    break;
            }
            // Setting DialogResult on a modal form closes it. Security is assigned just before, so
            // the caller can read it once ShowDialog returns OK. The earlier returns leave the
            // dialog open with Security unchanged.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.symbolLabel = new System.Windows.Forms.Label();
            this.symbolTextBox = new System.Windows.Forms.TextBox();
            this.exchangeLabel = new System.Windows.Forms.Label();
            this.exchangeTextBox = new System.Windows.Forms.TextBox();
            this.typeLabel = new System.Windows.Forms.Label();
            this.typeComboBox = new System.Windows.Forms.ComboBox();
            this.expiryLabel = new System.Windows.Forms.Label();
            this.expiryDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.strikeLabel = new System.Windows.Forms.Label();
            this.strikeTextBox = new System.Windows.Forms.TextBox();
            this.rightLabel = new System.Windows.Forms.Label();
            this.rightComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // symbolLabel
            // 
            this.symbolLabel.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.symbolLabel.Location = new System.Drawing.Point(12, 15);
            this.symbolLabel.Name = "symbolLabel";
            this.symbolLabel.Size = new System.Drawing.Size(90, 20);
            this.symbolLabel.Text = "Symbol";
            // 
            // symbolTextBox
            // 
            this.symbolTextBox.Location = new System.Drawing.Point(110, 12);
            this.symbolTextBox.Name = "symbolTextBox";
            this.symbolTextBox.Size = new System.Drawing.Size(150, 20);
            // 
            // exchangeLabel
            // 
            this.exchangeLabel.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.exchangeLabel.Location = new System.Drawing.Point(12, 43);
            this.exchangeLabel.Name = "exchangeLabel";
            this.exchangeLabel.Size = new System.Drawing.Size(90, 20);
            this.exchangeLabel.Text = "Exchange";
            // 
            // exchangeTextBox
            // 
            this.exchangeTextBox.Location = new System.Drawing.Point(110, 40);
            this.exchangeTextBox.Name = "exchangeTextBox";
            this.exchangeTextBox.Size = new System.Drawing.Size(150, 20);
            this.exchangeTextBox.Text = "SMART";
            // 
            // typeLabel
            // 
            this.typeLabel.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.typeLabel.Location = new System.Drawing.Point(12, 71);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(90, 20);
            this.typeLabel.Text = "Type";
            // 
            // typeComboBox
            // 
            this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeComboBox.Location = new System.Drawing.Point(110, 68);
            this.typeComboBox.Name = "typeComboBox";
            this.typeComboBox.Size = new System.Drawing.Size(150, 21);
            this.typeComboBox.SelectedIndexChanged += new System.EventHandler(this.typeComboBox_SelectedIndexChanged);
            // 
            // expiryLabel
            // 
            this.expiryLabel.Location = new System.Drawing.Point(12, 99);
            this.expiryLabel.Name = "expiryLabel";
            this.expiryLabel.Size = new System.Drawing.Size(90, 20);
            this.expiryLabel.Text = "Expiry";
            // 
            // expiryDateTimePicker
            // 
            this.expiryDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.expiryDateTimePicker.Location = new System.Drawing.Point(110, 96);
            this.expiryDateTimePicker.Name = "expiryDateTimePicker";
            this.expiryDateTimePicker.Size = new System.Drawing.Size(150, 20);
            // 
            // strikeLabel
            // 
            this.strikeLabel.Location = new System.Drawing.Point(12, 127);
            this.strikeLabel.Name = "strikeLabel";
            this.strikeLabel.Size = new System.Drawing.Size(90, 20);
            this.strikeLabel.Text = "Strike";
            // 
            // strikeTextBox
            // 
            this.strikeTextBox.Location = new System.Drawing.Point(110, 124);
            this.strikeTextBox.Name = "strikeTextBox";
            this.strikeTextBox.Size = new System.Drawing.Size(150, 20);
            // 
            // rightLabel
            // 
            this.rightLabel.Location = new System.Drawing.Point(12, 155);
            this.rightLabel.Name = "rightLabel";
            this.rightLabel.Size = new System.Drawing.Size(90, 20);
            this.rightLabel.Text = "Right";
            // 
            // rightComboBox
            // 
            this.rightComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rightComboBox.Location = new System.Drawing.Point(110, 152);
            this.rightComboBox.Name = "rightComboBox";
            this.rightComboBox.Size = new System.Drawing.Size(150, 21);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(104, 188);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(185, 188);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            // 
            // SecurityDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(274, 223);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.symbolLabel, this.symbolTextBox, this.exchangeLabel, this.exchangeTextBox,
            this.typeLabel, this.typeComboBox, this.expiryLabel, this.expiryDateTimePicker,
            this.strikeLabel, this.strikeTextBox, this.rightLabel, this.rightComboBox,
            this.okButton, this.cancelButton});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SecurityDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New chart";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
