/*
 * Runs the main window: it labels the edition from the licence, opens chart windows on request or
 * from layouts saved at the last close, and connects the data feed before any chart opens. Each
 * chart goes through Show, which tracks it in chartWindows until it closes. That list drives the
 * free edition's one-window limit, the question on close, and applying preferences. Error messages
 * from the feed are shown on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WellaRio.Properties;

namespace WellaRio
{
    /// <summary>
    /// The main window: opens chart windows, which it owns, and the preferences, and connects the
    /// data feed when a chart first needs it.
    /// </summary>
    public class Charts : Form
    {
        private readonly int daysLeft;
        /// <summary>
        /// Holds only open windows: Show adds each one and its FormClosed handler removes it.
        /// </summary>
        private readonly List<ChartWindow> chartWindows = new List<ChartWindow>();

        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newChartToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem preferencesToolStripMenuItem;
        private ToolStripMenuItem chartSettingsToolStripMenuItem;
        private ToolStripMenuItem colorsToolStripMenuItem;
        private ToolStripMenuItem mouseToolStripMenuItem;
        private ToolStripMenuItem timeFramesToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStrip toolStrip;
        private ToolStripButton newChartToolStripButton;
        private ToolStripButton preferencesToolStripButton;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel editionStatusLabel;

        public Charts()
        {
            InitializeComponent();

            // The licence decides the edition: 0 is paid, a positive number the trial's days
            // left, and a negative one the free edition.
            daysLeft = TrialHelper.GetDaysLeft();
            if (daysLeft == 0)
                editionStatusLabel.Text = Resources.paidVersionDescription;
            else if (daysLeft > 0)
                editionStatusLabel.Text = string.Format(Resources.trialVersionDescription, daysLeft);
            else
                editionStatusLabel.Text = Resources.freeVersionDescription;

            // The feed is a singleton that outlives this form, so Dispose unsubscribes this
            // handler again.
            TWSServer.Instance.ErrorMessage += Server_ErrorMessage;
        }

        public bool IsFreeEdition
        {
            get { return daysLeft < 0; }
        }

        public List<ChartWindow> ChartWindows
        {
            get { return chartWindows; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // In the free edition the notice comes before the restore, so it shows before any
            // chart opens.
            if (IsFreeEdition)
                MessageBox.Show(this, Resources.trialOverAcknowledge, Resources.notice, MessageBoxButtons.OK, MessageBoxIcon.Information);
            RestoreLayouts();
        }

        /// <summary>
        /// Opens the chart windows kept at the last close; the free edition opens the first only.
        /// </summary>
        public void RestoreLayouts()
        {
            // For example, with three saved layouts the free edition opens only the first, and
            // other editions open all three.
            List<Settings.Layout> layouts = Properties.Settings.Default.layouts.Take(IsFreeEdition ? 1 : int.MaxValue).ToList();
            // The feed is connected only when there is something to restore; if the connection
            // fails, ConnectDataFeed has shown the error and no window opens.
            if (layouts.Count > 0 && ConnectDataFeed())
                layouts.ForEach(layout => Show(new ChartWindow(layout)));
        }

        /// <summary>
        /// With charts open, the user chooses whether they open again at the next start.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // With no chart open nothing is asked and keep is false.
            bool keep = chartWindows.Count > 0 && MessageBox.Show(this, Resources.windowCloseChoise, Resources.windowCloseChoise2,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            // Saving an empty collection when not keeping means the next start restores nothing.
            Properties.Settings.Default.layouts = new Settings.LayoutCollection(keep ? chartWindows.Select(w => w.GetLayout()) : new Settings.Layout[0]);
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Opens a chart window for the security; the free edition opens one at a time.
        /// </summary>
        public ChartWindow OpenChart(Security security)
        {
            // Returns null here and on a failed connection, and newChart_Click ignores the result.
            if (IsFreeEdition && chartWindows.Count >= 1)
            {
                MessageBox.Show(this, Resources.freeVersionMaxWindowsExceeded, Resources.notice, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            if (!ConnectDataFeed())
                return null;

            return Show(new ChartWindow(security));
        }

        private ChartWindow Show(ChartWindow window)
        {
            // An owned window is minimized and closed together with its owner.
            window.Owner = this;
            window.FormClosed += (sender, e) => chartWindows.Remove(window);
            chartWindows.Add(window);
            window.Show();
            return window;
        }

        /// <summary>
        /// Connects with the host, port and client ID from settings only when not already
        /// connected, then checks IsConnected again to decide the result; it shows an error and
        /// returns false on failure.
        /// </summary>
        private bool ConnectDataFeed()
        {
            if (!TWSServer.Instance.IsConnected)
                TWSServer.Instance.Connect(Properties.Settings.Default.twsHostName, Properties.Settings.Default.twsPort, Properties.Settings.Default.twsClientID);
            if (TWSServer.Instance.IsConnected)
                return true;
            MessageBox.Show(this, Resources.cannotConnectToTWS, Resources.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        private void Server_ErrorMessage(object sender, ErrorMessageEventArgs e)
        {
            try
            {
                // BeginInvoke needs a window handle and posts the box to the UI thread; the catch
                // covers a handle that goes away between the check and the call.
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke((Action)(() => MessageBox.Show(this, string.Format(Resources.errorReceived, e.message),
                        Resources.error, MessageBoxButtons.OK, MessageBoxIcon.Warning)));
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Opens the preferences, on the public tab page of that name if one is given, and shows
        /// their changes on the open charts.
        /// </summary>
        private void ShowPreferences(string pageName)
        {
            using (Preferences preferences = new Preferences())
            {
                // Centred on the small main window, its title bar and tabs could be off the screen.
                preferences.StartPosition = FormStartPosition.CenterScreen;
                // pageName must name a public field of Preferences holding a tab page, found by
                // reflection, so renaming that field breaks the matching menu Tag.
                DialogResult result = pageName == null ? preferences.ShowDialog(this)
                    : preferences.ShowDialog((TabPage)typeof(Preferences).GetField(pageName).GetValue(preferences));
                // Open charts take the new settings only when the dialog ends with OK.
                if (result == DialogResult.OK)
                    chartWindows.ForEach(w => w.ApplySettings());
            }
        }

        private void newChart_Click(object sender, EventArgs e)
        {
            using (SecurityDialog dialog = new SecurityDialog())
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenChart(dialog.Security);
        }

        private void preferences_Click(object sender, EventArgs e)
        {
            ShowPreferences(null);
        }

        private void preferencesPage_Click(object sender, EventArgs e)
        {
            // Each item names the tab page it opens.
            ShowPreferences((string)((ToolStripItem)sender).Tag);
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, HelpProvider.GetHelpFile());
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribed before disposing so the singleton feed stops calling into this form.
            TWSServer.Instance.ErrorMessage -= Server_ErrorMessage;
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, toolbar and status label; the toolbar buttons share the New chart and
        /// Preferences handlers with the menu items.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newChartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mouseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timeFramesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.newChartToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.preferencesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.editionStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newChartToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newChartToolStripMenuItem
            // 
            this.newChartToolStripMenuItem.Name = "newChartToolStripMenuItem";
            this.newChartToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            this.newChartToolStripMenuItem.Text = "&New chart...";
            this.newChartToolStripMenuItem.Click += new System.EventHandler(this.newChart_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.preferencesToolStripMenuItem,
            this.chartSettingsToolStripMenuItem,
            this.colorsToolStripMenuItem,
            this.mouseToolStripMenuItem,
            this.timeFramesToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            this.preferencesToolStripMenuItem.Text = "&Preferences...";
            this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.preferences_Click);
            // 
            // chartSettingsToolStripMenuItem
            // 
            this.chartSettingsToolStripMenuItem.Name = "chartSettingsToolStripMenuItem";
            this.chartSettingsToolStripMenuItem.Tag = "chartTabPage";
            this.chartSettingsToolStripMenuItem.Text = "&Chart...";
            this.chartSettingsToolStripMenuItem.Click += new System.EventHandler(this.preferencesPage_Click);
            // 
            // colorsToolStripMenuItem
            // 
            this.colorsToolStripMenuItem.Name = "colorsToolStripMenuItem";
            this.colorsToolStripMenuItem.Tag = "colorsTabPage";
            this.colorsToolStripMenuItem.Text = "C&olors...";
            this.colorsToolStripMenuItem.Click += new System.EventHandler(this.preferencesPage_Click);
            // 
            // mouseToolStripMenuItem
            // 
            this.mouseToolStripMenuItem.Name = "mouseToolStripMenuItem";
            this.mouseToolStripMenuItem.Tag = "mouseTabPage";
            this.mouseToolStripMenuItem.Text = "&Mouse...";
            this.mouseToolStripMenuItem.Click += new System.EventHandler(this.preferencesPage_Click);
            // 
            // timeFramesToolStripMenuItem
            // 
            this.timeFramesToolStripMenuItem.Name = "timeFramesToolStripMenuItem";
            this.timeFramesToolStripMenuItem.Tag = "timeFramesTabPage";
            this.timeFramesToolStripMenuItem.Text = "&Time frames...";
            this.timeFramesToolStripMenuItem.Click += new System.EventHandler(this.preferencesPage_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.contentsToolStripMenuItem.Text = "&Contents";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newChartToolStripButton,
            this.preferencesToolStripButton});
            this.toolStrip.Name = "toolStrip";
            // 
            // newChartToolStripButton
            // 
            this.newChartToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.newChartToolStripButton.Name = "newChartToolStripButton";
            this.newChartToolStripButton.Text = "New chart";
            this.newChartToolStripButton.Click += new System.EventHandler(this.newChart_Click);
            // 
            // preferencesToolStripButton
            // 
            this.preferencesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.preferencesToolStripButton.Name = "preferencesToolStripButton";
            this.preferencesToolStripButton.Text = "Preferences";
            this.preferencesToolStripButton.Click += new System.EventHandler(this.preferences_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editionStatusLabel});
            this.statusStrip.Name = "statusStrip";
            // 
            // editionStatusLabel
            // 
            this.editionStatusLabel.Name = "editionStatusLabel";
            // 
            // Charts
            // 
            this.ClientSize = new System.Drawing.Size(420, 100);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.statusStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "Charts";
            this.Text = "Charts";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
