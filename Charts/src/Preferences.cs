/*
 * Preferences dialog that loads application settings into its controls and lets the user edit
 * chart flags, color schemes, mouse-button tools, time frames and the TWS connection, then writes
 * them all back when OK is pressed. The constructor builds the controls and fills each tab from
 * Properties.Settings.Default. From then on the tab handlers work on the controls or on the
 * working timeFrames list, not on the settings. okButton_Click validates the TWS fields first and
 * only then copies every tab back and saves. The Save and Delete color scheme buttons are the
 * exception: they change the scheme collection and save at once, so Cancel does not undo them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Linq;

using WellaRio.Settings;
using WellaRio.Tools;


namespace WellaRio {
    public class Preferences : Form {

        /// <summary>
        /// Holds designer components; Dispose releases it only when it was created.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        private Button okButton;
        private Button cancelButton;
        private Label label1;
        private ComboBox lmbComboBox;
        private ComboBox mmbComboBox;
        private Label label3;
        private ComboBox rmbComboBox;
        private Label label2;
        private Label label4;
        private PropertyGrid backColorPropertyGrid;
        private Label label6;
        private PropertyGrid foreColorPropertyGrid;
        private Label label5;
        private CheckBox drawOverChartCheckBox;
        private ComboBox colorSchemeComboBox;
        private Button saveColorSchemeButton;
        private Button deleteColorSchemeButton;
        private PropertyGrid axisColorPropertyGrid;
        private Label label8;
        private PropertyGrid toolColorPropertyGrid;
        private Label label7;
        private PropertyGrid labelColorPropertyGrid;
        private Label label9;
        private CheckBox drawGridVerticalCheckBox;
        private CheckBox drawGridHorizontalCheckBox;
        private CheckBox drawCursorCrossCheckBox;
        private CheckBox drawPriceAxisCheckBox;
        private CheckBox drawTimeAxisCheckBox;
        private ListView timeFrameListView;
        private Button removeTimeFrameButton;
        private Button addTimeFrameButton;
        private ComboBox timeFrameComboBox;
        /// <summary>
        /// Working copy of the time frames shown in the list view; add, remove and reset edit only
        /// this list, and okButton_Click copies it into the settings.
        /// </summary>
        private List<TimeFrame> timeFrames = new List<TimeFrame>();
        private Button resetTimeFramesButton;
        private NumericUpDown timeFrameNumericUpDown;
        public TabPage chartTabPage;
        public TabPage colorsTabPage;
        public TabPage mouseTabPage;
        public TabPage timeFramesTabPage;
        private ColumnHeader columnHeader1;
        private CheckBox drawLocalTimeZoneCheckBox;
        private TabPage dataTabPage;
        private ListBox dataFeedListBox;
        private TabControlEx dataFeedSettingsTabControlEx;
        private TabPage TWSTabPage;
        private CheckBox twsConnecLocalCheckBox;
        private Label label10;
        private TextBox twsClientIDTextBox;
        private Label label12;
        private TextBox twsPortTextBox;
        private Label label11;
        private TextBox twsHostNameTextBox;



        /// <summary>
        /// InitializeComponent must run first because every Initialize method writes to controls it
        /// creates. The designer has already wired the event handlers at that point, so the
        /// selections made below fire them.
        /// </summary>
        public Preferences() {
            InitializeComponent();
            
            InitializeChart();
            InitializeColorScheme();
            // Runs after InitializeColorScheme, whose selection has already loaded the grids
            // through the combo's event. This call overwrites them with the active colorScheme
            // setting, so the grids start from the scheme in use rather than the saved one picked
            // in the combo.
            InitializeColors(Properties.Settings.Default.colorScheme);
            InitializeMouse();
            InitializeTimeFrame(true);
            InitializeData();
        }


        /// <summary>
        /// Callers pass one of the public tab page fields to open the dialog on that page; a page
        /// that is not in tabControl1 is ignored, and the default tab stays selected.
        /// </summary>
        public DialogResult ShowDialog(TabPage initialTabPage) {
            if (tabControl1.TabPages.Contains(initialTabPage)) {
                tabControl1.SelectedTab = initialTabPage;
            }

            return ShowDialog();
        }


        #region Initialization

        /// <summary>
        /// Copies each boolean chart setting into its check box; okButton_Click writes the same
        /// pairs back in reverse.
        /// </summary>
        private void InitializeChart() {
            drawGridHorizontalCheckBox.Checked = Properties.Settings.Default.drawGridHorizontal;
            drawGridVerticalCheckBox.Checked = Properties.Settings.Default.drawGridVertical;
            drawPriceAxisCheckBox.Checked = Properties.Settings.Default.drawPriceAxis;
            drawTimeAxisCheckBox.Checked = Properties.Settings.Default.drawTimeAxis;
            drawCursorCrossCheckBox.Checked = Properties.Settings.Default.drawCursorCross;
            drawOverChartCheckBox.Checked = Properties.Settings.Default.drawChartFirst;
            drawLocalTimeZoneCheckBox.Checked = Properties.Settings.Default.drawLocalTimes;
        }


        /// <summary>
        /// Binds the scheme combo to the saved scheme collection and selects the scheme named by
        /// selectedColorScheme. It is called again after every save or delete so the combo reflects
        /// the changed collection.
        /// </summary>
        private void InitializeColorScheme() {

            #region Null check

            // Guarantees a collection exists, so the binding, Count checks and Add/Remove calls
            // below never meet null.
            if (Properties.Settings.Default.colorSchemes == null) {
                Properties.Settings.Default.colorSchemes = new ColorSchemeCollection();
            }

            #endregion

            #region ColorScheme combo box

            // Clearing the data source before reassigning it makes the combo rebind to the
            // collection after schemes were added or removed.
            colorSchemeComboBox.DataSource = null;
            colorSchemeComboBox.Refresh();
            
            colorSchemeComboBox.DataSource = Properties.Settings.Default.colorSchemes;
            colorSchemeComboBox.DisplayMember = "Name";
            
            if (Properties.Settings.Default.colorSchemes.Count > 0) {

                // Matching is by Name; with no match, for example after the selected scheme was
                // deleted, the first scheme is chosen.
                var colorScheme = Properties.Settings.Default.colorSchemes.Where(cs => cs.Name == Properties.Settings.Default.selectedColorScheme).FirstOrDefault();
                colorSchemeComboBox.SelectedItem =
                    colorScheme != null ? colorScheme : Properties.Settings.Default.colorSchemes[0];
            }

            // Delete stays disabled while no scheme exists, so there is nothing to remove.
            if (Properties.Settings.Default.colorSchemes.Count == 0) {
                deleteColorSchemeButton.Enabled = false;
            }
            else {
                deleteColorSchemeButton.Enabled = true;
            }

            #endregion
        }


        /// <summary>
        /// Each grid edits a fresh ColorClass wrapper holding one color, so changes in a grid do
        /// not touch the scheme until FillColorScheme copies them back.
        /// </summary>
        private void InitializeColors(ColorScheme colorScheme) {

            #region Property grids

            foreColorPropertyGrid.SelectedObject = new ColorClass() { color = colorScheme.foreColor };
            backColorPropertyGrid.SelectedObject = new ColorClass() { color = colorScheme.backColor };
            axisColorPropertyGrid.SelectedObject = new ColorClass() { color = colorScheme.axisColor };
            toolColorPropertyGrid.SelectedObject = new ColorClass() { color = colorScheme.toolColor };
            labelColorPropertyGrid.SelectedObject = new ColorClass() { color = colorScheme.labelColor };

            #endregion
        }


        /// <summary>
        /// Fills the three mouse-button combos with one instance of every public class in this
        /// assembly that implements an interface named ITool, sorted by Name.
        /// Activator.CreateInstance needs a public parameterless constructor on each such class. At
        /// least one tool must exist, because tools[0] is the fallback choice.
        /// </summary>
        private void InitializeMouse() {

            var tools = GetType().Assembly.GetTypes().Where(t => t.IsPublic
                && t.IsClass
                && t.GetInterface("ITool") != null
                ).Select(t => (ITool)Activator.CreateInstance(t))
                .OrderBy(t => t.Name)
                .ToList();

            ITool lmb = null;
            ITool rmb = null;
            ITool mmb = null;

            #region Assigned

            // Settings hold the tool's type FullName, written in okButton_Click. A null or
            // unresolvable name makes Type.GetType throw or return null, and either case leaves
            // the button unassigned.
            try {
                Type lmbType = Type.GetType(Properties.Settings.Default.lmbToolType);
                lmb = tools.Where(t => t.GetType() == lmbType).FirstOrDefault();
            } catch { }

            try {
                Type rmbType = Type.GetType(Properties.Settings.Default.rmbToolType);
                rmb = tools.Where(t => t.GetType() == rmbType).FirstOrDefault();
            } catch { }

            try {
                Type mmbType = Type.GetType(Properties.Settings.Default.mmbToolType);
                mmb = tools.Where(t => t.GetType() == mmbType).FirstOrDefault();
            } catch { }



            #endregion

            #region Combo boxes

            // Each combo holds the tools as items, not bound through a data source, so the three
            // selections stay apart and each item's own Name is shown, whatever its type. The tool
            // instances themselves are shared, so SelectedItem matches them by reference.
            lmbComboBox.Items.AddRange(tools.ToArray());
            lmbComboBox.DisplayMember = "Name";
            // An unassigned or unknown tool falls back to the first tool in name order.
            lmbComboBox.SelectedItem = lmb == null ? tools[0] : lmb;

            rmbComboBox.Items.AddRange(tools.ToArray());
            rmbComboBox.DisplayMember = "Name";
            rmbComboBox.SelectedItem = rmb == null ? tools[0] : rmb;

            mmbComboBox.Items.AddRange(tools.ToArray());
            mmbComboBox.DisplayMember = "Name";
            mmbComboBox.SelectedItem = mmb == null ? tools[0] : mmb;

            #endregion
        }


        /// <summary>
        /// With hard set, reloads the list from the settings and rebuilds the unit combo; otherwise
        /// it only re-sorts and redraws the working list after an edit. Both paths sort by
        /// interval, so the list always shows the shortest frame first.
        /// </summary>
        private void InitializeTimeFrame(bool hard) {

            #region Time frames

            if (!hard) {
                timeFrames = timeFrames.OrderBy(tf => tf.interval).ToList();
            } else {
                // ToList makes a new list, so later edits leave the settings' own list untouched
                // until OK.
                timeFrames = Properties.Settings.Default.timeFrames.OrderBy(tf => tf.interval).ToList();
            }

            timeFrameListView.Items.Clear();
            timeFrameListView.SuspendLayout();
            timeFrames.ForEach(tf => {
                var item = new ListViewItem(tf.displayName);
                // The Tag keeps the TimeFrame itself, which removeTimeFrameButton_Click uses to
                // remove that exact object.
                item.Tag = tf;
                timeFrameListView.Items.Add(item);
            });
            timeFrameListView.ResumeLayout(true);
            timeFrameListView.Refresh();

            #endregion

            if (hard) {

                #region Combo box

                // Item order defines the indices read by the two switch statements below: 0
                // minute, 1 hour, 2 day, 3 week, 4 month.
                timeFrameComboBox.Items.Clear();
                timeFrameComboBox.Items.Add(WellaRio.Properties.Resources.minute);
                timeFrameComboBox.Items.Add(WellaRio.Properties.Resources.hour);
                timeFrameComboBox.Items.Add(WellaRio.Properties.Resources.day);
                timeFrameComboBox.Items.Add(WellaRio.Properties.Resources.week);
                timeFrameComboBox.Items.Add(WellaRio.Properties.Resources.month);
                // Selecting index 0 fires timeFrameComboBox_SelectedIndexChanged, which sets the
                // minute range.
                timeFrameComboBox.SelectedIndex = 0;

                #endregion
            }

        }


        private void InitializeData() {
            InitializeTWS();
        }


        #endregion

        #region Colors

        /// <summary>
        /// A null item can appear while the combo is being rebound, so the grids are only reloaded
        /// for a real scheme.
        /// </summary>
        private void colorSchemeComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            
            var colorScheme = (ColorScheme)colorSchemeComboBox.SelectedItem;
            if (colorScheme != null) {
                InitializeColors(colorScheme);
            }
        }


        /// <summary>
        /// Copies the five grid colors into the given scheme. It assumes the grids still hold the
        /// ColorClass objects that InitializeColors set.
        /// </summary>
        private void FillColorScheme(ColorScheme colorScheme) {
                
            colorScheme.foreColor = ((ColorClass)foreColorPropertyGrid.SelectedObject).color;
            colorScheme.backColor = ((ColorClass)backColorPropertyGrid.SelectedObject).color;
            colorScheme.axisColor = ((ColorClass)axisColorPropertyGrid.SelectedObject).color;
            colorScheme.toolColor = ((ColorClass)toolColorPropertyGrid.SelectedObject).color;
            colorScheme.labelColor = ((ColorClass)labelColorPropertyGrid.SelectedObject).color;
        }


        /// <summary>
        /// The suggested name is the selected scheme's name, or the colorScheme resource text
        /// followed by a number from 0 to 99 when nothing is selected.
        /// </summary>
        private void saveColorSchemeButton_Click(object sender, EventArgs e) {

            // create enter name form
            var colorSchemeName = colorSchemeComboBox.SelectedItem != null ?
                ((ColorScheme)colorSchemeComboBox.SelectedItem).Name
                : string.Format("{0} {1}", WellaRio.Properties.Resources.colorScheme, new System.Random().Next(100));

            var form = new EnterName(colorSchemeName);
            if (form.ShowDialog() != DialogResult.OK) {
                return;
            }

            // Keeping the selected name overwrites that scheme in place; any other name adds a new
            // scheme and makes it the selected one.
            ColorScheme colorScheme = null;

            // does it exists
            if (colorSchemeComboBox.SelectedItem != null
                && ((ColorScheme)colorSchemeComboBox.SelectedItem).Name == form.EnteredName) {
                colorScheme = (ColorScheme)colorSchemeComboBox.SelectedItem;
            }
            else {
                // create new one
                colorScheme = new ColorScheme();
                colorScheme.Name = form.EnteredName;
                Properties.Settings.Default.colorSchemes.Add(colorScheme);
                Properties.Settings.Default.selectedColorScheme = form.EnteredName;
            }

            FillColorScheme(colorScheme);
            // Persists at once, independent of OK or Cancel, and then rebinds the combo to show
            // the change.
            Properties.Settings.Default.Save();
            InitializeColorScheme();
        }


        private void deleteColorSchemeButton_Click(object sender, EventArgs e) {

            if (colorSchemeComboBox.SelectedItem == null) {
                return;
            }

            // The rebind that follows selects by the saved selectedColorScheme name, or falls back
            // to the first scheme when the deleted one was that name.
            Properties.Settings.Default.colorSchemes.Remove((ColorScheme)colorSchemeComboBox.SelectedItem);

            InitializeColorScheme();
            Properties.Settings.Default.Save();
        }

        #endregion

        #region TimeFrame


        /// <summary>
        /// Caps the count per unit: 60 minutes, 24 hours, 7 days, 1 week, 12 months. Lowering
        /// Maximum below the current value pulls the value down to it.
        /// </summary>
        private void timeFrameComboBox_SelectedIndexChanged(object sender, EventArgs e) {

            switch (timeFrameComboBox.SelectedIndex) {
                case 0:
                    timeFrameNumericUpDown.Maximum = 60;
                    break;
                case 1:
                    timeFrameNumericUpDown.Maximum = 24;
                    break;
                case 2:
                    timeFrameNumericUpDown.Maximum = 7;
                    break;
                case 3:
                    timeFrameNumericUpDown.Maximum = 1;
                    break;
                case 4:
                    timeFrameNumericUpDown.Maximum = 12;
                    break;
            }
        }


        /// <summary>
        /// Builds a time frame in minutes from the count and unit. For example, 4 with hour gives
        /// interval 240, labelled with the count and the combo's text.
        /// </summary>
        private void addTimeFrameButton_Click(object sender, EventArgs e) {

            #region Create new

            var timeFrame = new TimeFrame() {
                displayName = string.Format("{0} {1}", timeFrameNumericUpDown.Value, timeFrameComboBox.Text)
            };

            switch (timeFrameComboBox.SelectedIndex) {
                case 0:
                    timeFrame.interval = (int)timeFrameNumericUpDown.Value;
                    break;
                case 1:
                    timeFrame.interval = (int)timeFrameNumericUpDown.Value * 60;
                    break;
                case 2:
                    timeFrame.interval = (int)timeFrameNumericUpDown.Value * Bar.dayTotalMinutes;
                    break;
                case 3:
                    // Weeks ignore the count; the cap of 1 keeps the label consistent with a
                    // single week.
                    timeFrame.interval = Bar.weekTotalMinutes;
                    break;
                case 4:
                    timeFrame.interval = (int)timeFrameNumericUpDown.Value * Bar.monthTotalMinutes;
                    break;
            }

            #endregion

            // Frames are unique by interval, so adding 60 minutes when 1 hour exists does nothing.
            var timeFrameExists = timeFrames.Where(tf => tf.interval == timeFrame.interval).FirstOrDefault();
            if (timeFrameExists != null) {
                return;
            }

            timeFrames.Add(timeFrame);
            InitializeTimeFrame(false);
        }


        private void removeTimeFrameButton_Click(object sender, EventArgs e) {

            if (timeFrameListView.SelectedItems.Count == 0) {
                return;
            }

            // At least one time frame must remain.
            if (timeFrames.Count == 1) {
                MessageBox.Show(Properties.Resources.canNotRemoveLastTimeFrame,
                    Properties.Resources.info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var selectedTimeFrame = (TimeFrame)timeFrameListView.SelectedItems[0].Tag;
            timeFrames.Remove(selectedTimeFrame);

            InitializeTimeFrame(false);
        }


        /// <summary>
        /// Replaces the working list with nine fixed frames from 1 minute to 1 month; like other
        /// edits, it reaches the settings only on OK.
        /// </summary>
        private void resetTimeFramesButton_Click(object sender, EventArgs e) {
            timeFrames.Clear();

            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("1 {0}", Properties.Resources.minute),
                interval = 1
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("2 {0}", Properties.Resources.minute),
                interval = 2
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("5 {0}", Properties.Resources.minute),
                interval = 5
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("15 {0}", Properties.Resources.minute),
                interval = 15
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("30 {0}", Properties.Resources.minute),
                interval = 30
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("1 {0}", Properties.Resources.hour),
                interval = 60
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("1 {0}", Properties.Resources.day),
                interval = Bar.dayTotalMinutes
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("1 {0}", Properties.Resources.week),
                interval = Bar.weekTotalMinutes
            });
            timeFrames.Add(new TimeFrame() {
                displayName = string.Format("1 {0}", Properties.Resources.month),
                interval = Bar.monthTotalMinutes
            });
            InitializeTimeFrame(false);
        }

        #endregion

        #region Data

        /// <summary>
        /// An empty saved host name means a local connection, so the host box is disabled and left
        /// empty.
        /// </summary>
        private void InitializeTWS() {
            twsConnecLocalCheckBox.Checked = string.IsNullOrEmpty(Properties.Settings.Default.twsHostName);
            twsClientIDTextBox.Text = Properties.Settings.Default.twsClientID.ToString();
            twsHostNameTextBox.Enabled = !twsConnecLocalCheckBox.Checked;
            twsHostNameTextBox.Text = Properties.Settings.Default.twsHostName;
            twsPortTextBox.Text = Properties.Settings.Default.twsPort.ToString();
        }

        private void twsConnecLocalCheckBox_CheckedChanged(object sender, EventArgs e) {
            twsHostNameTextBox.Enabled = !twsConnecLocalCheckBox.Checked;
        }

        /// <summary>
        /// Parses and checks the TWS fields and writes them to the settings only if all three pass.
        /// It returns false after showing an error on the Data tab.
        /// </summary>
        private bool SaveTWSDataFeed() {

            int clientID;
            string hostName;
            int port;

            try {
                clientID = int.Parse(twsClientIDTextBox.Text);
                // A negative client ID is turned into an exception so it shares the catch path
                // with parse failures.
                if (clientID < 0) {
                    throw new ApplicationException();
                }

                hostName = twsConnecLocalCheckBox.Checked ? string.Empty : twsHostNameTextBox.Text;
                // Parsing as ushort limits the port to 0..65535; other values fail validation.
                port = ushort.Parse(twsPortTextBox.Text);

            } catch {
                // Switches to the Data tab so the invalid field is visible behind the message box.
                tabControl1.SelectTab(dataTabPage);
                MessageBox.Show(Properties.Resources.errorValidating, Properties.Resources.error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            Properties.Settings.Default.twsClientID = clientID;
            Properties.Settings.Default.twsHostName = hostName;
            Properties.Settings.Default.twsPort = port;

            return true;
        }
        #endregion

        #region Buttons
        private void okButton_Click(object sender, EventArgs e) {

            #region Data

            // Validation runs first; on failure the method returns before any setting is written,
            // so the dialog stays open and Cancel leaves the settings as they were.
            if (!SaveTWSDataFeed()) {
                return;
            }

            #endregion

            #region Chart

            Properties.Settings.Default.drawGridHorizontal = drawGridHorizontalCheckBox.Checked;
            Properties.Settings.Default.drawGridVertical = drawGridVerticalCheckBox.Checked;
            Properties.Settings.Default.drawPriceAxis = drawPriceAxisCheckBox.Checked;
            Properties.Settings.Default.drawTimeAxis = drawTimeAxisCheckBox.Checked;
            Properties.Settings.Default.drawCursorCross = drawCursorCrossCheckBox.Checked;
            Properties.Settings.Default.drawChartFirst = drawOverChartCheckBox.Checked;
            Properties.Settings.Default.drawLocalTimes = drawLocalTimeZoneCheckBox.Checked;
            
            #endregion

            #region Color schemes

            // An empty name is stored when no saved scheme is selected.
            Properties.Settings.Default.selectedColorScheme = colorSchemeComboBox.SelectedItem != null ?
                ((ColorScheme)colorSchemeComboBox.SelectedItem).Name : string.Empty;

            // Writes the grid colors into the active colorScheme setting, not into the saved
            // scheme shown in the combo.
            FillColorScheme(Properties.Settings.Default.colorScheme);

            #endregion

            #region Mouse

            // Stores FullName so InitializeMouse can resolve it with Type.GetType next time.
            Properties.Settings.Default.lmbToolType = ((ITool)lmbComboBox.SelectedItem).GetType().FullName;
            Properties.Settings.Default.rmbToolType = ((ITool)rmbComboBox.SelectedItem).GetType().FullName;
            Properties.Settings.Default.mmbToolType = ((ITool)mmbComboBox.SelectedItem).GetType().FullName;
            #endregion

            #region Time frame

            // Clearing first makes the settings match the working list exactly, including
            // removals.
            Properties.Settings.Default.timeFrames.Clear();
            Properties.Settings.Default.timeFrames.AddRange(timeFrames);
            #endregion

            Properties.Settings.Default.Save();
            // Setting DialogResult closes the modal dialog and makes ShowDialog return OK.
            DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// The designer also sets this button's DialogResult and makes it the form's CancelButton,
        /// so Escape closes the dialog the same way. Nothing is written, but scheme saves and
        /// deletes already made stay saved.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the designer components before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer code that creates the controls, places them on the five tabs, sets layout and
        /// text, and wires the event handlers. twsConnecLocalCheckBox starts checked here, and
        /// InitializeTWS later sets it from the saved host name.
        /// </summary>
        private void InitializeComponent() {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.chartTabPage = new System.Windows.Forms.TabPage();
            this.drawLocalTimeZoneCheckBox = new System.Windows.Forms.CheckBox();
            this.drawCursorCrossCheckBox = new System.Windows.Forms.CheckBox();
            this.drawPriceAxisCheckBox = new System.Windows.Forms.CheckBox();
            this.drawTimeAxisCheckBox = new System.Windows.Forms.CheckBox();
            this.drawGridVerticalCheckBox = new System.Windows.Forms.CheckBox();
            this.drawGridHorizontalCheckBox = new System.Windows.Forms.CheckBox();
            this.drawOverChartCheckBox = new System.Windows.Forms.CheckBox();
            this.colorsTabPage = new System.Windows.Forms.TabPage();
            this.labelColorPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.label9 = new System.Windows.Forms.Label();
            this.axisColorPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.label8 = new System.Windows.Forms.Label();
            this.toolColorPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.label7 = new System.Windows.Forms.Label();
            this.deleteColorSchemeButton = new System.Windows.Forms.Button();
            this.saveColorSchemeButton = new System.Windows.Forms.Button();
            this.colorSchemeComboBox = new System.Windows.Forms.ComboBox();
            this.backColorPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.label6 = new System.Windows.Forms.Label();
            this.foreColorPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.mouseTabPage = new System.Windows.Forms.TabPage();
            this.mmbComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.rmbComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lmbComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.timeFramesTabPage = new System.Windows.Forms.TabPage();
            this.timeFrameNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.resetTimeFramesButton = new System.Windows.Forms.Button();
            this.addTimeFrameButton = new System.Windows.Forms.Button();
            this.timeFrameComboBox = new System.Windows.Forms.ComboBox();
            this.removeTimeFrameButton = new System.Windows.Forms.Button();
            this.timeFrameListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.dataTabPage = new System.Windows.Forms.TabPage();
            this.dataFeedSettingsTabControlEx = new WellaRio.TabControlEx();
            this.TWSTabPage = new System.Windows.Forms.TabPage();
            this.label12 = new System.Windows.Forms.Label();
            this.twsPortTextBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.twsHostNameTextBox = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.twsClientIDTextBox = new System.Windows.Forms.TextBox();
            this.twsConnecLocalCheckBox = new System.Windows.Forms.CheckBox();
            this.dataFeedListBox = new System.Windows.Forms.ListBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.chartTabPage.SuspendLayout();
            this.colorsTabPage.SuspendLayout();
            this.mouseTabPage.SuspendLayout();
            this.timeFramesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeFrameNumericUpDown)).BeginInit();
            this.dataTabPage.SuspendLayout();
            this.dataFeedSettingsTabControlEx.SuspendLayout();
            this.TWSTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.chartTabPage);
            this.tabControl1.Controls.Add(this.colorsTabPage);
            this.tabControl1.Controls.Add(this.mouseTabPage);
            this.tabControl1.Controls.Add(this.timeFramesTabPage);
            this.tabControl1.Controls.Add(this.dataTabPage);
            this.tabControl1.Location = new System.Drawing.Point(12, 9);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(462, 285);
            this.tabControl1.TabIndex = 0;
            // 
            // chartTabPage
            // 
            this.chartTabPage.Controls.Add(this.drawLocalTimeZoneCheckBox);
            this.chartTabPage.Controls.Add(this.drawCursorCrossCheckBox);
            this.chartTabPage.Controls.Add(this.drawPriceAxisCheckBox);
            this.chartTabPage.Controls.Add(this.drawTimeAxisCheckBox);
            this.chartTabPage.Controls.Add(this.drawGridVerticalCheckBox);
            this.chartTabPage.Controls.Add(this.drawGridHorizontalCheckBox);
            this.chartTabPage.Controls.Add(this.drawOverChartCheckBox);
            this.chartTabPage.Location = new System.Drawing.Point(4, 22);
            this.chartTabPage.Name = "chartTabPage";
            this.chartTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.chartTabPage.Size = new System.Drawing.Size(454, 259);
            this.chartTabPage.TabIndex = 0;
            this.chartTabPage.Text = "Chart";
            this.chartTabPage.UseVisualStyleBackColor = true;
            // 
            // drawLocalTimeZoneCheckBox
            // 
            this.drawLocalTimeZoneCheckBox.AutoSize = true;
            this.drawLocalTimeZoneCheckBox.Location = new System.Drawing.Point(173, 181);
            this.drawLocalTimeZoneCheckBox.Name = "drawLocalTimeZoneCheckBox";
            this.drawLocalTimeZoneCheckBox.Size = new System.Drawing.Size(162, 17);
            this.drawLocalTimeZoneCheckBox.TabIndex = 6;
            this.drawLocalTimeZoneCheckBox.Text = "Draw times in local time zone";
            this.drawLocalTimeZoneCheckBox.UseVisualStyleBackColor = true;
            // 
            // drawCursorCrossCheckBox
            // 
            this.drawCursorCrossCheckBox.AutoSize = true;
            this.drawCursorCrossCheckBox.Location = new System.Drawing.Point(173, 135);
            this.drawCursorCrossCheckBox.Name = "drawCursorCrossCheckBox";
            this.drawCursorCrossCheckBox.Size = new System.Drawing.Size(135, 17);
            this.drawCursorCrossCheckBox.TabIndex = 5;
            this.drawCursorCrossCheckBox.Text = "Draw cursor cross lines";
            this.drawCursorCrossCheckBox.UseVisualStyleBackColor = true;
            // 
            // drawPriceAxisCheckBox
            // 
            this.drawPriceAxisCheckBox.AutoSize = true;
            this.drawPriceAxisCheckBox.Location = new System.Drawing.Point(173, 89);
            this.drawPriceAxisCheckBox.Name = "drawPriceAxisCheckBox";
            this.drawPriceAxisCheckBox.Size = new System.Drawing.Size(128, 17);
            this.drawPriceAxisCheckBox.TabIndex = 4;
            this.drawPriceAxisCheckBox.Text = "Draw price axis labels";
            this.drawPriceAxisCheckBox.UseVisualStyleBackColor = true;
            // 
            // drawTimeAxisCheckBox
            // 
            this.drawTimeAxisCheckBox.AutoSize = true;
            this.drawTimeAxisCheckBox.Location = new System.Drawing.Point(173, 112);
            this.drawTimeAxisCheckBox.Name = "drawTimeAxisCheckBox";
            this.drawTimeAxisCheckBox.Size = new System.Drawing.Size(124, 17);
            this.drawTimeAxisCheckBox.TabIndex = 3;
            this.drawTimeAxisCheckBox.Text = "Draw time axis labels";
            this.drawTimeAxisCheckBox.UseVisualStyleBackColor = true;
            // 
            // drawGridVerticalCheckBox
            // 
            this.drawGridVerticalCheckBox.AutoSize = true;
            this.drawGridVerticalCheckBox.Location = new System.Drawing.Point(173, 66);
            this.drawGridVerticalCheckBox.Name = "drawGridVerticalCheckBox";
            this.drawGridVerticalCheckBox.Size = new System.Drawing.Size(181, 17);
            this.drawGridVerticalCheckBox.TabIndex = 2;
            this.drawGridVerticalCheckBox.Text = "Draw axis grid - time vertical lines";
            this.drawGridVerticalCheckBox.UseVisualStyleBackColor = true;
            // 
            // drawGridHorizontalCheckBox
            // 
            this.drawGridHorizontalCheckBox.AutoSize = true;
            this.drawGridHorizontalCheckBox.Location = new System.Drawing.Point(173, 43);
            this.drawGridHorizontalCheckBox.Margin = new System.Windows.Forms.Padding(170, 40, 3, 3);
            this.drawGridHorizontalCheckBox.Name = "drawGridHorizontalCheckBox";
            this.drawGridHorizontalCheckBox.Size = new System.Drawing.Size(196, 17);
            this.drawGridHorizontalCheckBox.TabIndex = 1;
            this.drawGridHorizontalCheckBox.Text = "Draw axis grid - horizontal price lines";
            this.drawGridHorizontalCheckBox.UseVisualStyleBackColor = true;
            // 
            // drawOverChartCheckBox
            // 
            this.drawOverChartCheckBox.AutoSize = true;
            this.drawOverChartCheckBox.Location = new System.Drawing.Point(173, 158);
            this.drawOverChartCheckBox.Name = "drawOverChartCheckBox";
            this.drawOverChartCheckBox.Size = new System.Drawing.Size(150, 17);
            this.drawOverChartCheckBox.TabIndex = 0;
            this.drawOverChartCheckBox.Text = "Draw indicators over chart";
            this.drawOverChartCheckBox.UseVisualStyleBackColor = true;
            // 
            // colorsTabPage
            // 
            this.colorsTabPage.Location = new System.Drawing.Point(4, 22);
            this.colorsTabPage.Name = "colorsTabPage";
            this.colorsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.colorsTabPage.Size = new System.Drawing.Size(454, 259);
            this.colorsTabPage.TabIndex = 1;
            this.colorsTabPage.Text = "Colors";
            this.colorsTabPage.UseVisualStyleBackColor = true;
            // 
            // labelColorPropertyGrid
            // 
            this.labelColorPropertyGrid.BackColor = System.Drawing.SystemColors.Window;
            this.labelColorPropertyGrid.CommandsVisibleIfAvailable = false;
            this.labelColorPropertyGrid.HelpVisible = false;
            this.labelColorPropertyGrid.LineColor = System.Drawing.SystemColors.Window;
            this.labelColorPropertyGrid.Location = new System.Drawing.Point(173, 197);
            this.labelColorPropertyGrid.Margin = new System.Windows.Forms.Padding(170, 3, 3, 3);
            this.labelColorPropertyGrid.Name = "labelColorPropertyGrid";
            this.labelColorPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.labelColorPropertyGrid.Size = new System.Drawing.Size(184, 19);
            this.labelColorPropertyGrid.TabIndex = 16;
            this.labelColorPropertyGrid.ToolbarVisible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(33, 200);
            this.label9.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(59, 13);
            this.label9.TabIndex = 15;
            this.label9.Text = "Label color";
            // 
            // axisColorPropertyGrid
            // 
            this.axisColorPropertyGrid.BackColor = System.Drawing.SystemColors.Window;
            this.axisColorPropertyGrid.CommandsVisibleIfAvailable = false;
            this.axisColorPropertyGrid.HelpVisible = false;
            this.axisColorPropertyGrid.LineColor = System.Drawing.SystemColors.Window;
            this.axisColorPropertyGrid.Location = new System.Drawing.Point(173, 147);
            this.axisColorPropertyGrid.Margin = new System.Windows.Forms.Padding(170, 3, 3, 3);
            this.axisColorPropertyGrid.Name = "axisColorPropertyGrid";
            this.axisColorPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.axisColorPropertyGrid.Size = new System.Drawing.Size(184, 19);
            this.axisColorPropertyGrid.TabIndex = 14;
            this.axisColorPropertyGrid.ToolbarVisible = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(33, 150);
            this.label8.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(52, 13);
            this.label8.TabIndex = 13;
            this.label8.Text = "Axis color";
            // 
            // toolColorPropertyGrid
            // 
            this.toolColorPropertyGrid.BackColor = System.Drawing.SystemColors.Window;
            this.toolColorPropertyGrid.CommandsVisibleIfAvailable = false;
            this.toolColorPropertyGrid.HelpVisible = false;
            this.toolColorPropertyGrid.LineColor = System.Drawing.SystemColors.Window;
            this.toolColorPropertyGrid.Location = new System.Drawing.Point(173, 172);
            this.toolColorPropertyGrid.Margin = new System.Windows.Forms.Padding(170, 3, 3, 3);
            this.toolColorPropertyGrid.Name = "toolColorPropertyGrid";
            this.toolColorPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.toolColorPropertyGrid.Size = new System.Drawing.Size(184, 19);
            this.toolColorPropertyGrid.TabIndex = 12;
            this.toolColorPropertyGrid.ToolbarVisible = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(33, 175);
            this.label7.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(92, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Simple study color";
            // 
            // deleteColorSchemeButton
            // 
            this.deleteColorSchemeButton.Location = new System.Drawing.Point(282, 68);
            this.deleteColorSchemeButton.Name = "deleteColorSchemeButton";
            this.deleteColorSchemeButton.Size = new System.Drawing.Size(75, 23);
            this.deleteColorSchemeButton.TabIndex = 10;
            this.deleteColorSchemeButton.Text = "Delete";
            this.deleteColorSchemeButton.UseVisualStyleBackColor = true;
            this.deleteColorSchemeButton.Click += new System.EventHandler(this.deleteColorSchemeButton_Click);
            // 
            // saveColorSchemeButton
            // 
            this.saveColorSchemeButton.Location = new System.Drawing.Point(201, 68);
            this.saveColorSchemeButton.Name = "saveColorSchemeButton";
            this.saveColorSchemeButton.Size = new System.Drawing.Size(75, 23);
            this.saveColorSchemeButton.TabIndex = 9;
            this.saveColorSchemeButton.Text = "Save";
            this.saveColorSchemeButton.UseVisualStyleBackColor = true;
            this.saveColorSchemeButton.Click += new System.EventHandler(this.saveColorSchemeButton_Click);
            // 
            // colorSchemeComboBox
            // 
            this.colorSchemeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorSchemeComboBox.FormattingEnabled = true;
            this.colorSchemeComboBox.Location = new System.Drawing.Point(173, 41);
            this.colorSchemeComboBox.Margin = new System.Windows.Forms.Padding(170, 40, 3, 3);
            this.colorSchemeComboBox.MaxDropDownItems = 20;
            this.colorSchemeComboBox.Name = "colorSchemeComboBox";
            this.colorSchemeComboBox.Size = new System.Drawing.Size(184, 21);
            this.colorSchemeComboBox.TabIndex = 8;
            this.colorSchemeComboBox.SelectedIndexChanged += new System.EventHandler(this.colorSchemeComboBox_SelectedIndexChanged);
            // 
            // backColorPropertyGrid
            // 
            this.backColorPropertyGrid.BackColor = System.Drawing.SystemColors.Window;
            this.backColorPropertyGrid.CommandsVisibleIfAvailable = false;
            this.backColorPropertyGrid.HelpVisible = false;
            this.backColorPropertyGrid.LineColor = System.Drawing.SystemColors.Window;
            this.backColorPropertyGrid.Location = new System.Drawing.Point(173, 97);
            this.backColorPropertyGrid.Margin = new System.Windows.Forms.Padding(170, 3, 3, 3);
            this.backColorPropertyGrid.Name = "backColorPropertyGrid";
            this.backColorPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.backColorPropertyGrid.Size = new System.Drawing.Size(184, 19);
            this.backColorPropertyGrid.TabIndex = 6;
            this.backColorPropertyGrid.ToolbarVisible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(33, 100);
            this.label6.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(58, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Back color";
            // 
            // foreColorPropertyGrid
            // 
            this.foreColorPropertyGrid.BackColor = System.Drawing.SystemColors.Window;
            this.foreColorPropertyGrid.CommandsVisibleIfAvailable = false;
            this.foreColorPropertyGrid.HelpVisible = false;
            this.foreColorPropertyGrid.LineColor = System.Drawing.SystemColors.Window;
            this.foreColorPropertyGrid.Location = new System.Drawing.Point(173, 122);
            this.foreColorPropertyGrid.Margin = new System.Windows.Forms.Padding(170, 3, 3, 3);
            this.foreColorPropertyGrid.Name = "foreColorPropertyGrid";
            this.foreColorPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.foreColorPropertyGrid.Size = new System.Drawing.Size(184, 19);
            this.foreColorPropertyGrid.TabIndex = 4;
            this.foreColorPropertyGrid.ToolbarVisible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(33, 125);
            this.label5.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Fore color";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(33, 44);
            this.label4.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Color scheme";
            // 
            // colorsTabPage controls, added once their settings are made
            // 
            this.colorsTabPage.Controls.Add(this.labelColorPropertyGrid);
            this.colorsTabPage.Controls.Add(this.label9);
            this.colorsTabPage.Controls.Add(this.axisColorPropertyGrid);
            this.colorsTabPage.Controls.Add(this.label8);
            this.colorsTabPage.Controls.Add(this.toolColorPropertyGrid);
            this.colorsTabPage.Controls.Add(this.label7);
            this.colorsTabPage.Controls.Add(this.deleteColorSchemeButton);
            this.colorsTabPage.Controls.Add(this.saveColorSchemeButton);
            this.colorsTabPage.Controls.Add(this.colorSchemeComboBox);
            this.colorsTabPage.Controls.Add(this.backColorPropertyGrid);
            this.colorsTabPage.Controls.Add(this.label6);
            this.colorsTabPage.Controls.Add(this.foreColorPropertyGrid);
            this.colorsTabPage.Controls.Add(this.label5);
            this.colorsTabPage.Controls.Add(this.label4);
            // 
            // mouseTabPage
            // 
            this.mouseTabPage.Controls.Add(this.mmbComboBox);
            this.mouseTabPage.Controls.Add(this.label3);
            this.mouseTabPage.Controls.Add(this.rmbComboBox);
            this.mouseTabPage.Controls.Add(this.label2);
            this.mouseTabPage.Controls.Add(this.lmbComboBox);
            this.mouseTabPage.Controls.Add(this.label1);
            this.mouseTabPage.Location = new System.Drawing.Point(4, 22);
            this.mouseTabPage.Name = "mouseTabPage";
            this.mouseTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.mouseTabPage.Size = new System.Drawing.Size(454, 259);
            this.mouseTabPage.TabIndex = 2;
            this.mouseTabPage.Text = "Mouse";
            this.mouseTabPage.UseVisualStyleBackColor = true;
            // 
            // mmbComboBox
            // 
            this.mmbComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mmbComboBox.FormattingEnabled = true;
            this.mmbComboBox.Location = new System.Drawing.Point(173, 97);
            this.mmbComboBox.Margin = new System.Windows.Forms.Padding(170, 3, 3, 3);
            this.mmbComboBox.Name = "mmbComboBox";
            this.mmbComboBox.Size = new System.Drawing.Size(142, 21);
            this.mmbComboBox.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(33, 100);
            this.label3.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(107, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Middle mouse buttom";
            // 
            // rmbComboBox
            // 
            this.rmbComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rmbComboBox.FormattingEnabled = true;
            this.rmbComboBox.Location = new System.Drawing.Point(173, 70);
            this.rmbComboBox.Margin = new System.Windows.Forms.Padding(170, 3, 3, 3);
            this.rmbComboBox.Name = "rmbComboBox";
            this.rmbComboBox.Size = new System.Drawing.Size(142, 21);
            this.rmbComboBox.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(33, 73);
            this.label2.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(101, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Right mouse buttom";
            // 
            // lmbComboBox
            // 
            this.lmbComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lmbComboBox.FormattingEnabled = true;
            this.lmbComboBox.Location = new System.Drawing.Point(173, 43);
            this.lmbComboBox.Margin = new System.Windows.Forms.Padding(170, 40, 3, 3);
            this.lmbComboBox.Name = "lmbComboBox";
            this.lmbComboBox.Size = new System.Drawing.Size(142, 21);
            this.lmbComboBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(33, 46);
            this.label1.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Left mouse buttom";
            // 
            // timeFramesTabPage
            // 
            this.timeFramesTabPage.Controls.Add(this.timeFrameNumericUpDown);
            this.timeFramesTabPage.Controls.Add(this.resetTimeFramesButton);
            this.timeFramesTabPage.Controls.Add(this.addTimeFrameButton);
            this.timeFramesTabPage.Controls.Add(this.timeFrameComboBox);
            this.timeFramesTabPage.Controls.Add(this.removeTimeFrameButton);
            this.timeFramesTabPage.Controls.Add(this.timeFrameListView);
            this.timeFramesTabPage.Location = new System.Drawing.Point(4, 22);
            this.timeFramesTabPage.Name = "timeFramesTabPage";
            this.timeFramesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.timeFramesTabPage.Size = new System.Drawing.Size(454, 259);
            this.timeFramesTabPage.TabIndex = 3;
            this.timeFramesTabPage.Text = "Time Frames";
            this.timeFramesTabPage.UseVisualStyleBackColor = true;
            // 
            // timeFrameNumericUpDown
            // 
            this.timeFrameNumericUpDown.Location = new System.Drawing.Point(173, 34);
            this.timeFrameNumericUpDown.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.timeFrameNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeFrameNumericUpDown.Name = "timeFrameNumericUpDown";
            this.timeFrameNumericUpDown.Size = new System.Drawing.Size(45, 20);
            this.timeFrameNumericUpDown.TabIndex = 7;
            this.timeFrameNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // resetTimeFramesButton
            // 
            this.resetTimeFramesButton.Location = new System.Drawing.Point(173, 208);
            this.resetTimeFramesButton.Name = "resetTimeFramesButton";
            this.resetTimeFramesButton.Size = new System.Drawing.Size(104, 23);
            this.resetTimeFramesButton.TabIndex = 6;
            this.resetTimeFramesButton.Text = "Reset to defaults";
            this.resetTimeFramesButton.UseVisualStyleBackColor = true;
            this.resetTimeFramesButton.Click += new System.EventHandler(this.resetTimeFramesButton_Click);
            // 
            // addTimeFrameButton
            // 
            this.addTimeFrameButton.Location = new System.Drawing.Point(313, 32);
            this.addTimeFrameButton.Name = "addTimeFrameButton";
            this.addTimeFrameButton.Size = new System.Drawing.Size(75, 23);
            this.addTimeFrameButton.TabIndex = 5;
            this.addTimeFrameButton.Text = "Add";
            this.addTimeFrameButton.UseVisualStyleBackColor = true;
            this.addTimeFrameButton.Click += new System.EventHandler(this.addTimeFrameButton_Click);
            // 
            // timeFrameComboBox
            // 
            this.timeFrameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.timeFrameComboBox.FormattingEnabled = true;
            this.timeFrameComboBox.Location = new System.Drawing.Point(224, 33);
            this.timeFrameComboBox.Name = "timeFrameComboBox";
            this.timeFrameComboBox.Size = new System.Drawing.Size(83, 21);
            this.timeFrameComboBox.TabIndex = 4;
            this.timeFrameComboBox.SelectedIndexChanged += new System.EventHandler(this.timeFrameComboBox_SelectedIndexChanged);
            // 
            // removeTimeFrameButton
            // 
            this.removeTimeFrameButton.Location = new System.Drawing.Point(173, 67);
            this.removeTimeFrameButton.Name = "removeTimeFrameButton";
            this.removeTimeFrameButton.Size = new System.Drawing.Size(75, 23);
            this.removeTimeFrameButton.TabIndex = 2;
            this.removeTimeFrameButton.Text = "Remove";
            this.removeTimeFrameButton.UseVisualStyleBackColor = true;
            this.removeTimeFrameButton.Click += new System.EventHandler(this.removeTimeFrameButton_Click);
            // 
            // timeFrameListView
            // 
            this.timeFrameListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.timeFrameListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.timeFrameListView.Location = new System.Drawing.Point(16, 19);
            this.timeFrameListView.Margin = new System.Windows.Forms.Padding(16);
            this.timeFrameListView.MultiSelect = false;
            this.timeFrameListView.Name = "timeFrameListView";
            this.timeFrameListView.Size = new System.Drawing.Size(138, 221);
            this.timeFrameListView.TabIndex = 0;
            this.timeFrameListView.UseCompatibleStateImageBehavior = false;
            this.timeFrameListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 115;
            // 
            // dataTabPage
            // 
            this.dataTabPage.Controls.Add(this.dataFeedSettingsTabControlEx);
            this.dataTabPage.Controls.Add(this.dataFeedListBox);
            this.dataTabPage.Location = new System.Drawing.Point(4, 22);
            this.dataTabPage.Name = "dataTabPage";
            this.dataTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.dataTabPage.Size = new System.Drawing.Size(454, 259);
            this.dataTabPage.TabIndex = 4;
            this.dataTabPage.Text = "Data";
            this.dataTabPage.UseVisualStyleBackColor = true;
            // 
            // dataFeedSettingsTabControlEx
            // 
            this.dataFeedSettingsTabControlEx.Controls.Add(this.TWSTabPage);
            this.dataFeedSettingsTabControlEx.Location = new System.Drawing.Point(173, 19);
            this.dataFeedSettingsTabControlEx.Name = "dataFeedSettingsTabControlEx";
            this.dataFeedSettingsTabControlEx.SelectedIndex = 0;
            this.dataFeedSettingsTabControlEx.ShowTabHeaders = false;
            this.dataFeedSettingsTabControlEx.Size = new System.Drawing.Size(266, 212);
            this.dataFeedSettingsTabControlEx.TabIndex = 1;
            // 
            // TWSTabPage
            // 
            this.TWSTabPage.Controls.Add(this.label12);
            this.TWSTabPage.Controls.Add(this.twsPortTextBox);
            this.TWSTabPage.Controls.Add(this.label11);
            this.TWSTabPage.Controls.Add(this.twsHostNameTextBox);
            this.TWSTabPage.Controls.Add(this.label10);
            this.TWSTabPage.Controls.Add(this.twsClientIDTextBox);
            this.TWSTabPage.Controls.Add(this.twsConnecLocalCheckBox);
            this.TWSTabPage.Location = new System.Drawing.Point(4, 22);
            this.TWSTabPage.Name = "TWSTabPage";
            this.TWSTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.TWSTabPage.Size = new System.Drawing.Size(258, 186);
            this.TWSTabPage.TabIndex = 0;
            this.TWSTabPage.Text = "TWS";
            this.TWSTabPage.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(8, 94);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(26, 13);
            this.label12.TabIndex = 6;
            this.label12.Text = "Port";
            // 
            // twsPortTextBox
            // 
            this.twsPortTextBox.Location = new System.Drawing.Point(95, 91);
            this.twsPortTextBox.Name = "twsPortTextBox";
            this.twsPortTextBox.Size = new System.Drawing.Size(121, 20);
            this.twsPortTextBox.TabIndex = 5;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 68);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(60, 13);
            this.label11.TabIndex = 4;
            this.label11.Text = "Host Name";
            // 
            // twsHostNameTextBox
            // 
            this.twsHostNameTextBox.Location = new System.Drawing.Point(95, 65);
            this.twsHostNameTextBox.Name = "twsHostNameTextBox";
            this.twsHostNameTextBox.Size = new System.Drawing.Size(121, 20);
            this.twsHostNameTextBox.TabIndex = 3;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 42);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(47, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "Client ID";
            // 
            // twsClientIDTextBox
            // 
            this.twsClientIDTextBox.Location = new System.Drawing.Point(95, 39);
            this.twsClientIDTextBox.Name = "twsClientIDTextBox";
            this.twsClientIDTextBox.Size = new System.Drawing.Size(121, 20);
            this.twsClientIDTextBox.TabIndex = 1;
            // 
            // twsConnecLocalCheckBox
            // 
            this.twsConnecLocalCheckBox.AutoSize = true;
            this.twsConnecLocalCheckBox.Checked = true;
            this.twsConnecLocalCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.twsConnecLocalCheckBox.Location = new System.Drawing.Point(6, 6);
            this.twsConnecLocalCheckBox.Name = "twsConnecLocalCheckBox";
            this.twsConnecLocalCheckBox.Size = new System.Drawing.Size(174, 17);
            this.twsConnecLocalCheckBox.TabIndex = 0;
            this.twsConnecLocalCheckBox.Text = "Connect to local TWS instance";
            this.twsConnecLocalCheckBox.UseVisualStyleBackColor = true;
            this.twsConnecLocalCheckBox.CheckedChanged += new System.EventHandler(this.twsConnecLocalCheckBox_CheckedChanged);
            // 
            // dataFeedListBox
            // 
            this.dataFeedListBox.FormattingEnabled = true;
            this.dataFeedListBox.Items.AddRange(new object[] {
            "Interactive Brokers"});
            this.dataFeedListBox.Location = new System.Drawing.Point(16, 19);
            this.dataFeedListBox.Margin = new System.Windows.Forms.Padding(16);
            this.dataFeedListBox.Name = "dataFeedListBox";
            this.dataFeedListBox.Size = new System.Drawing.Size(138, 212);
            this.dataFeedListBox.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(313, 304);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(394, 304);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // Preferences
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(483, 341);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Preferences";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preferences";
            this.tabControl1.ResumeLayout(false);
            this.chartTabPage.ResumeLayout(false);
            this.chartTabPage.PerformLayout();
            this.colorsTabPage.ResumeLayout(false);
            this.colorsTabPage.PerformLayout();
            this.mouseTabPage.ResumeLayout(false);
            this.mouseTabPage.PerformLayout();
            this.timeFramesTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeFrameNumericUpDown)).EndInit();
            this.dataTabPage.ResumeLayout(false);
            this.dataFeedSettingsTabControlEx.ResumeLayout(false);
            this.TWSTabPage.ResumeLayout(false);
            this.TWSTabPage.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
