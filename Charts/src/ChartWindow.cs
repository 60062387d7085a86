/*
 * Shows one security's chart in a form with a toolbar, a chart panel and indicator panels docked
 * below it. The view state (first bar, bar count, lowest price, price range) is fitted to the
 * latest bars by UpdateView unless a zoom fixes it, and Redraw recomputes the view before
 * resetting every panel. Loading data is a state machine: StartBackFill moves to WaitingTurn, and
 * a 300 ms timer retries until no other window is busy and the feed is free. The window then asks
 * for contract details once, goes on to request historical bars, and returns to Idle when a null
 * bar or an end-of-backfill error arrives, resuming ticks if the chart is kept updated. Feed
 * callbacks are queued onto the UI thread and dropped unless the state expects them. Layouts and
 * presets hold cloned indicators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WellaRio.AxisProvider;
using WellaRio.Drawing;
using WellaRio.Indicators;
using WellaRio.Settings;

namespace WellaRio
{
    /// <summary>
    /// The window that shows one security's chart: a ChartPanel over any IndicatorPanels. It is the
    /// program's strategy: it takes the contract details, the backfill and, while the chart is kept
    /// updated, the ticks of its security from the data feed.
    /// </summary>
    public class ChartWindow : Form, IStrategy
    {
        /// <summary>
        /// Only Idle counts as not backfilling; the other states follow each other in the order
        /// listed.
        /// </summary>
        private enum BackFillState
        {
            Idle,
            WaitingTurn,
            AwaitingDetails,
            BackFilling
        }

        // One window at a time asks for contract details and backfills, as the feed answers
        // details to the last asker and drops a second backfill.
        private static ChartWindow busyWindow;

        public BarDisplayEnum chartType = BarDisplayEnum.Candlestick;
        public AxisTypeEnum yAxisType = AxisTypeEnum.DecimalLinear;

        /// <summary>
        /// Bar interval in minutes, and the key of the bar list shown from Chart.
        /// </summary>
        private int timeFrame = 5;
        private Duration duration = Duration.Week;
        private bool detailsKnown;
        /// <summary>
        /// Starts as WaitingTurn, so a new window counts as backfilling until its first backfill
        /// ends.
        /// </summary>
        private BackFillState state = BackFillState.WaitingTurn;

        // visible part of the chart: bars from firstBar on, prices from price up
        private bool timeZoomed;
        private bool priceZoomed;
        /// <summary>
        /// firstBar indexes BarList; price and priceRange keep these defaults until UpdateView fits
        /// them or a zoom sets them.
        /// </summary>
        private int firstBar;
        private int barCount = 100;
        private decimal price;
        private decimal priceRange = 100;

        private List<IndicatorPanel> indicatorPanels = new List<IndicatorPanel>();

        // one configured instance of every indicator type, offered when adding an indicator
        private List<IIndicator> configuredIndicators = IndicatorKnownTypesProvider.GetKnownTypes()
            .Select(t => (IIndicator)Activator.CreateInstance(t)).ToList();
        /// <summary>
        /// Index into configuredIndicators of the type that the add-indicator dialog offers first.
        /// </summary>
        private int selectedAdvancedStudy;

        // the simple studies that the draw tool places
        private static readonly Type[] simpleStudyTypes = { typeof(FreeLine), typeof(HorizontalLine), typeof(VerticalLine),
            typeof(FibonacciLines), typeof(PriceLine), typeof(BuyMarker), typeof(SellMarker) };

        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip;
        private ToolStripComboBox timeFrameComboBox;
        private ToolStripComboBox durationComboBox;
        private ToolStripComboBox chartTypeComboBox;
        private ToolStripComboBox axisTypeComboBox;
        private ToolStripButton keepUpdatedButton;
        private ToolStripComboBox studyComboBox;
        private ToolStripButton addIndicatorButton;
        private ToolStripDropDownButton indicatorsDropDownButton;
        private ToolStripDropDownButton presetsDropDownButton;
        private ToolStripButton onTopButton;
        private ToolStripButton fullScreenButton;
        private Panel panelsContainer;
        private ChartPanel chartPanel;
        private Timer backFillTimer;

        public ChartWindow(Security security)
        {
            InitializeComponent();

            // Security is set before Chart is built from it.
            Security = security;
            Text = security.ToString();
            Chart = new Chart(security, timeFrame);
            Server = TWSServer.Instance;

            FillComboBox(durationComboBox, duration, new object[] { Duration.Day, Duration.TwoDays, Duration.Week, Duration.Month, Duration.ThreeMonths, Duration.Year },
                "1 day", "2 days", "1 week", "1 month", "3 months", "1 year");
            FillComboBox(chartTypeComboBox, chartType, new object[] { BarDisplayEnum.OHLC, BarDisplayEnum.Candlestick, BarDisplayEnum.Line },
                "OHLC", "Candlestick", "Line");
            FillComboBox(axisTypeComboBox, yAxisType, new object[] { AxisTypeEnum.DecimalLinear, AxisTypeEnum.DecimalLogaritmic },
                "Linear", "Logarithmic");

            // Entry 0, typeof(void), stands for no study; each study type is instantiated once
            // only to read its Name, so each needs a parameterless constructor.
            FillComboBox(studyComboBox, typeof(void), new object[] { typeof(void) }.Concat(simpleStudyTypes).ToArray(),
                new[] { "No study" }.Concat(simpleStudyTypes.Select(t => ((ICustomElement)Activator.CreateInstance(t)).Name)).ToArray());

            chartPanel.Window = this;
            // Fills the time frame box and fits the view before any handler is attached.
            ApplySettings();

            // Handlers are attached only after the boxes are filled, so the filling above starts
            // no backfill or redraw.
            durationComboBox.SelectedIndexChanged += durationComboBox_SelectedIndexChanged;
            chartTypeComboBox.SelectedIndexChanged += chartTypeComboBox_SelectedIndexChanged;
            axisTypeComboBox.SelectedIndexChanged += axisTypeComboBox_SelectedIndexChanged;
            timeFrameComboBox.SelectedIndexChanged += timeFrameComboBox_SelectedIndexChanged;
            keepUpdatedButton.CheckedChanged += keepUpdatedButton_CheckedChanged;
            studyComboBox.SelectedIndexChanged += studyComboBox_SelectedIndexChanged;
            addIndicatorButton.Click += addIndicatorButton_Click;
            indicatorsDropDownButton.DropDownOpening += indicatorsDropDownButton_DropDownOpening;
            presetsDropDownButton.DropDownOpening += presetsDropDownButton_DropDownOpening;
            onTopButton.CheckedChanged += (sender, e) => TopMost = onTopButton.Checked;
            fullScreenButton.CheckedChanged += (sender, e) => FullScreen = fullScreenButton.Checked;
        }

        /// <summary>
        /// Rebuilds a chart window from its layout; it backfills again once shown.
        /// </summary>
        public ChartWindow(Layout layout)
            : this(layout.symbol)
        {
            // An empty saved rectangle leaves the default start position.
            if (!layout.clientRectangle.IsEmpty)
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = layout.clientRectangle;
            }
            WindowState = layout.windowState;
            // These setters fire the CheckedChanged handlers attached in the other constructor, so
            // TopMost and FullScreen follow.
            onTopButton.Checked = layout.alwaysOnTop;
            fullScreenButton.Checked = layout.fullScreen;

            UseConfigured(layout.configuredIndicators);
            // Clamps a saved index to the list, e.g. 12 with 10 known types gives 9, and -1 gives
            // 0.
            selectedAdvancedStudy = Math.Max(0, Math.Min(layout.selectedAdvancedStudy, configuredIndicators.Count - 1));
            SelectedEditTool = simpleStudyTypes.FirstOrDefault(t => t.FullName == layout.selectedSimpleStudy);
            SelectValue(chartTypeComboBox, layout.chartType);
            SelectValue(axisTypeComboBox, layout.yAxisType);
            // Backfills started here wait, as the handle does not exist yet; OnLoad starts the
            // real one.
            Duration = layout.duration;
            TimeFrame = layout.timeUnit;
            // The window is still WaitingTurn, so ticks are not subscribed here; EndBackFill
            // subscribes them.
            KeepChartUpdated = layout.keepChartUpdated;
            foreach (IIndicator indicator in layout.usedIndicators)
                AddIndicator(indicator);
        }

        #region Chart state used by the panels and the tools

        public Chart Chart { get; set; }

        public BarList BarList
        {
            get { return Chart[timeFrame]; }
        }

        /// <summary>
        /// Bar interval in minutes, one of the settings' time frames; a new one is backfilled.
        /// </summary>
        public int TimeFrame
        {
            get { return timeFrame; }
            set
            {
                // An unlisted value leaves the box with no selection; the handler ignores that.
                SelectValue(timeFrameComboBox, value);
                // One that the settings no longer list leaves the chart on the one its box showed.
                if (timeFrameComboBox.SelectedItem == null)
                    SelectValue(timeFrameComboBox, timeFrame);
            }
        }

        /// <summary>
        /// How far back the backfill reaches; a new one is backfilled.
        /// </summary>
        public Duration Duration
        {
            get { return duration; }
            set { SelectValue(durationComboBox, value); }
        }

        public bool KeepChartUpdated
        {
            get { return keepUpdatedButton.Checked; }
            set { keepUpdatedButton.Checked = value; }
        }

        /// <summary>
        /// Time of the first visible bar.
        /// </summary>
        public DateTime DateTime
        {
            // DateTime.MinValue when firstBar lies past the bars, including when there are none.
            get { return BarList.Count > firstBar ? BarList[firstBar].dateTime : DateTime.MinValue; }
        }

        /// <summary>
        /// Lowest visible price.
        /// </summary>
        public decimal Price
        {
            get { return price; }
        }

        public int BarCount
        {
            get { return barCount; }
        }

        public decimal PriceRange
        {
            get { return priceRange; }
        }

        public bool IsBackFilling
        {
            get { return state != BackFillState.Idle; }
        }

        /// <summary>
        /// The simple study that the draw tool places, or null for none.
        /// </summary>
        public Type SelectedEditTool
        {
            // Index 0 is the "No study" entry.
            get { return studyComboBox.SelectedIndex > 0 ? (Type)SelectedValue(studyComboBox) : null; }
            // null selects the "No study" entry; a type that is not listed leaves no selection.
            set { SelectValue(studyComboBox, value ?? typeof(void)); }
        }

        /// <summary>
        /// The indicators shown, on the chart panel and the indicator panels.
        /// </summary>
        public List<IIndicator> Indicators
        {
            // A new list on each call, with the chart panel's indicators first, so callers may
            // change the panels while going through it.
            get { return chartPanel.Indicators.Concat(indicatorPanels.SelectMany(p => p.Indicators)).ToList(); }
        }

        public List<IIndicator> ConfiguredIndicators
        {
            get { return configuredIndicators; }
        }

        /// <summary>
        /// Borderless over the whole screen; off, the window is put back as it was.
        /// </summary>
        public bool FullScreen
        {
            get { return FormBorderStyle == FormBorderStyle.None; }
            set
            {
                // Setting fullScreenButton.Checked below re-enters this setter through its
                // handler, and this return stops the loop.
                if (value == FullScreen)
                    return;
                fullScreenButton.Checked = value;
                if (value)
                {
                    // Kept so that turning full screen off restores, e.g., Normal rather than
                    // Maximized.
                    windowStateBeforeFullScreen = WindowState;
                    FormBorderStyle = FormBorderStyle.None;
                    WindowState = FormWindowState.Maximized;
                }
                else
                {
                    FormBorderStyle = FormBorderStyle.Sizable;
                    WindowState = windowStateBeforeFullScreen;
                }
            }
        }

        private FormWindowState windowStateBeforeFullScreen;

        /// <summary>
        /// The window's state, from which it can be built again.
        /// </summary>
        public Layout GetLayout()
        {
            // RestoreBounds is taken when the window is maximised or minimised, so a rebuilt
            // window gets its normal size; in full screen the state from before full screen is
            // saved. The indicators are cloned, so the layout shares none with the live chart.
            return new Layout()
            {
                clientRectangle = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds,
                windowState = FullScreen ? windowStateBeforeFullScreen : WindowState,
                alwaysOnTop = TopMost,
                fullScreen = FullScreen,
                configuredIndicators = CopyOf(configuredIndicators),
                usedIndicators = CopyOf(Indicators),
                symbol = Security,
                duration = duration,
                timeUnit = timeFrame,
                keepChartUpdated = KeepChartUpdated,
                selectedSimpleStudy = SelectedEditTool == null ? null : SelectedEditTool.FullName,
                selectedAdvancedStudy = selectedAdvancedStudy,
                chartType = chartType,
                yAxisType = yAxisType
            };
        }

        #endregion

        #region Presets

        /// <summary>
        /// The chart's indicators, configured and used, and the colour scheme in use.
        /// </summary>
        public Preset CreatePreset(string name)
        {
            return new Preset()
            {
                name = name,
                configuredIndicators = CopyOf(configuredIndicators),
                usedIndicators = CopyOf(Indicators),
                colors = Copy(Properties.Settings.Default.colorScheme)
            };
        }

        private static IndicatorCollection CopyOf(IEnumerable<IIndicator> indicators)
        {
            return new IndicatorCollection(indicators.Select(i => i.Clone()));
        }

        /// <summary>
        /// Takes the kept settings of each indicator type; a type that they lack keeps its own.
        /// </summary>
        private void UseConfigured(IndicatorCollection configured)
        {
            // Only known types are kept: for each one, the saved instance of the same type is
            // cloned if there is one, else its current instance is cloned; saved types that are
            // not known are dropped.
            configuredIndicators = configuredIndicators
                .Select(i => (configured.FirstOrDefault(c => c.GetType() == i.GetType()) ?? i).Clone()).ToList();
        }

        private static ColorScheme Copy(ColorScheme colors)
        {
            // A field-by-field copy, so the preset and the settings do not share one scheme
            // object.
            return new ColorScheme()
            {
                Name = colors.Name,
                backColor = colors.backColor,
                foreColor = colors.foreColor,
                axisColor = colors.axisColor,
                toolColor = colors.toolColor,
                labelColor = colors.labelColor
            };
        }

        /// <summary>
        /// Keeps the chart's preset under the name; one of the same name is replaced once the user
        /// agrees.
        /// </summary>
        public void SavePreset(string name)
        {
            PresetCollection presets = Properties.Settings.Default.presets;
            // Names are compared exactly, so case matters.
            Preset existing = presets.FirstOrDefault(p => p.name == name);
            if (existing != null)
            {
                if (MessageBox.Show(this, string.Format(Properties.Resources.confirmProfileOverwrite, name), Properties.Resources.preset,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                presets.Remove(existing);
            }
            presets.Add(CreatePreset(name));
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The preset's indicators replace the chart's, and its colours become the scheme in use.
        /// </summary>
        public void ApplyPreset(Preset preset)
        {
            // Indicators is a fresh list, so removing while iterating is allowed.
            Indicators.ForEach(RemoveIndicator);
            UseConfigured(preset.configuredIndicators);
            foreach (IIndicator indicator in preset.usedIndicators)
                AddIndicator(indicator.Clone());

            Properties.Settings.Default.colorScheme = Copy(preset.colors);
            Properties.Settings.Default.Save();
            // This window is included even if OpenForms does not list it yet, and Distinct stops
            // it being updated twice.
            foreach (ChartWindow window in Application.OpenForms.OfType<ChartWindow>().Concat(new[] { this }).Distinct())
                window.ApplySettings();
        }

        private void presetsDropDownButton_DropDownOpening(object sender, EventArgs e)
        {
            // Rebuilt on every opening, so the menu follows the saved presets.
            presetsDropDownButton.DropDownItems.Clear();
            presetsDropDownButton.DropDownItems.Add("Save preset...", null, (s, a) =>
            {
                // The default name counts on from the saved presets, e.g. with 2 saved it proposes
                // the preset name followed by 3.
                using (EnterName enterName = new EnterName(string.Format("{0} {1}", Properties.Resources.preset, Properties.Settings.Default.presets.Count + 1)))
                    if (enterName.ShowDialog(this) == DialogResult.OK)
                        SavePreset(enterName.EnteredName);
            });
            if (Properties.Settings.Default.presets.Count > 0)
                presetsDropDownButton.DropDownItems.Add(new ToolStripSeparator());
            foreach (Preset preset in Properties.Settings.Default.presets)
            {
                Preset applied = preset;
                presetsDropDownButton.DropDownItems.Add(preset.name, null, (s, a) => ApplyPreset(applied));
            }
        }

        public ChartPanel ChartPanel
        {
            get { return chartPanel; }
        }

        public List<IndicatorPanel> IndicatorPanels
        {
            get { return indicatorPanels; }
        }

        #endregion

        #region View

        /// <summary>
        /// Shows bars x to x + dx - 1, with the price range fitted to them.
        /// </summary>
        public void ZoomIn(int x, int dx)
        {
            ZoomIn(x, dx, 0, 0);
        }

        /// <summary>
        /// Shows bars x to x + dx - 1 and prices y to y + dy; with no price range, prices are
        /// fitted to the bars.
        /// </summary>
        public void ZoomIn(int x, int dx, decimal y, decimal dy)
        {
            // x is raised to 0 and dx to 2, e.g. ZoomIn(-5, 1) shows bars 0 and 1; a dy of 0 or
            // less keeps fitting prices.
            timeZoomed = true;
            priceZoomed = dy > 0;
            firstBar = Math.Max(0, x);
            barCount = Math.Max(2, dx);
            if (priceZoomed)
            {
                price = y;
                priceRange = dy;
            }
            Redraw();
        }

        /// <summary>
        /// Back to the latest bars; the price range is fitted again unless onlyTime is set.
        /// </summary>
        public void ZoomOut(bool onlyTime)
        {
            timeZoomed = false;
            if (!onlyTime)
                priceZoomed = false;
            Redraw();
        }

        private void UpdateView()
        {
            BarList barList = BarList;
            if (!timeZoomed)
            {
                // Without a time zoom, one bar is shown per 7 pixels of inner width, at least 20;
                // e.g. an inner width of 700 gives 100 bars and 100 gives 20.
                barCount = Math.Max(20, (chartPanel.ClientSize.Width - ChartPanel.leftBorder - ChartPanel.rightBorder) / 7);
                // The view ends at the bar count that GetNotEmptyCount reports.
                firstBar = Math.Max(0, barList.GetNotEmptyCount() - barCount);
            }
            // Keeps firstBar on an existing bar, or at 0 when the list is empty, including after a
            // time zoom.
            firstBar = Math.Min(firstBar, Math.Max(0, barList.Count - 1));
            if (priceZoomed)
                return;

            // Empty bars take no part in the range; with none left, the previous range stays.
            List<Bar> bars = barList.Get(firstBar, barCount).Where(b => !b.IsEmpty()).ToList();
            if (bars.Count == 0)
                return;
            decimal low = bars.Min(b => b.Low);
            decimal high = bars.Max(b => b.High);
            // A twentieth of the range is left free above and below the bars.
            decimal margin = high > low ? (high - low) / 20 : Math.Max(Math.Abs(high) / 100, 0.01m);
            price = low - margin;
            priceRange = high - low + 2 * margin;
        }

        /// <summary>
        /// Rebuilds every panel for the current data and view.
        /// </summary>
        public void Redraw()
        {
            // The view is fitted first so the panels rebuild from the new numbers.
            UpdateView();
            chartPanel.Reset(false);
            indicatorPanels.ForEach(p => p.Reset(false));
        }

        public void ApplySettings()
        {
            ForeColor = Properties.Settings.Default.colorScheme.foreColor;
            BackColor = Properties.Settings.Default.colorScheme.backColor;
            // The tool strip keeps the system text colour whatever the scheme's foreground.
            toolStrip.ForeColor = System.Drawing.SystemColors.ControlText;

            // Detached so that refilling the box does not count as a user choice.
            timeFrameComboBox.SelectedIndexChanged -= timeFrameComboBox_SelectedIndexChanged;
            // Sorted by interval so the box lists time frames from shortest to longest.
            var timeFrames = Properties.Settings.Default.timeFrames.OrderBy(tf => tf.interval).ToList();
            FillComboBox(timeFrameComboBox, timeFrame, timeFrames.Select(tf => (object)tf.interval).ToArray(), timeFrames.Select(tf => tf.displayName).ToArray());
            timeFrameComboBox.SelectedIndexChanged += timeFrameComboBox_SelectedIndexChanged;
            // A chart whose time frame was taken out of the settings goes to the first one listed.
            if (timeFrameComboBox.SelectedItem == null)
                timeFrameComboBox.SelectedIndex = 0;

            Redraw();
        }

        /// <summary>
        /// Puts an overlay indicator on the chart panel, and any other in a new panel below it.
        /// </summary>
        public void AddIndicator(IIndicator indicator)
        {
            // The indicator is bound to the chart before its bars are checked and before a panel
            // shows it.
            indicator.Chart = Chart;
            // A BaseInterval of 0 needs no bar list of its own.
            bool needsBars = indicator.BaseInterval != 0 && !Chart.HasBarList(indicator.BaseInterval);
            if (indicator.IsOverlay)
                chartPanel.AddIndicator(indicator);
            else
            {
                // Each non-overlay indicator gets its own 120-pixel panel at the bottom; bringing
                // the fill-docked chart panel to the front makes it dock last and take the space
                // that is left.
                IndicatorPanel panel = new IndicatorPanel();
                panel.Window = this;
                panel.Dock = DockStyle.Bottom;
                panel.Height = 120;
                indicatorPanels.Add(panel);
                panelsContainer.Controls.Add(panel);
                chartPanel.BringToFront();
                panel.AddIndicator(indicator);
            }
            // An indicator on another time frame gets its bars from a new backfill.
            if (needsBars)
                StartBackFill();
            else
                Redraw();
        }

        public void RemoveIndicator(IIndicator indicator)
        {
            // An indicator that no indicator panel holds is removed from the chart panel.
            BufferedPanel panel = indicatorPanels.FirstOrDefault(p => p.Indicators.Contains(indicator));
            (panel ?? chartPanel).RemoveIndicator(indicator);
        }

        /// <summary>
        /// Offers every indicator type, starting from the last one chosen; the one configured is
        /// added, and its settings are offered the next time.
        /// </summary>
        public void ShowAddIndicator()
        {
            // The dialog works on a clone, so cancelling leaves the configured settings unchanged.
            StudyProperties study = new StudyProperties(configuredIndicators[selectedAdvancedStudy].Clone(), configuredIndicators, true);
            if (study.ShowDialog(this) != DialogResult.OK)
                return;
            IIndicator indicator = study.Indicator;
            // The index follows the type of the returned indicator, so the next dialog opens on
            // it.
            selectedAdvancedStudy = configuredIndicators.FindIndex(i => i.GetType() == indicator.GetType());
            // The stored settings and the added indicator are kept as separate objects.
            configuredIndicators[selectedAdvancedStudy] = indicator.Clone();
            AddIndicator(indicator);
        }

        public void RemovePanel(IndicatorPanel panel)
        {
            indicatorPanels.Remove(panel);
            panelsContainer.Controls.Remove(panel);
            // The panel is removed from the container before it is disposed.
            panel.Dispose();
            Redraw();
        }

        #endregion

        #region Toolbar

        /// <summary>
        /// texts must have an entry for each value; each item shows its Text.
        /// </summary>
        private static void FillComboBox(ToolStripComboBox comboBox, object selected, object[] values, params string[] texts)
        {
            comboBox.Items.Clear();
            for (int i = 0; i < values.Length; i++)
                comboBox.Items.Add(new ComboBoxItem() { Value = values[i], Text = texts[i], Selectable = true });
            comboBox.ComboBox.DisplayMember = "Text";
            SelectValue(comboBox, selected);
        }

        private static void SelectValue(ToolStripComboBox comboBox, object value)
        {
            // Value.Equals compares boxed values, so an int 5 matches an item holding 5; no match
            // clears the selection.
            comboBox.SelectedItem = comboBox.Items.Cast<ComboBoxItem>().FirstOrDefault(i => i.Value.Equals(value));
        }

        private static object SelectedValue(ToolStripComboBox comboBox)
        {
            return ((ComboBoxItem)comboBox.SelectedItem).Value;
        }

        private void timeFrameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, or reselecting the current time frame as the TimeFrame setter
            // does, starts nothing.
            if (timeFrameComboBox.SelectedItem == null || (int)SelectedValue(timeFrameComboBox) == timeFrame)
                return;
            timeFrame = (int)SelectedValue(timeFrameComboBox);
            // The new bar list is added before the zoom is cleared and the backfill fills it.
            Chart.AddBarList(timeFrame);
            timeZoomed = false;
            priceZoomed = false;
            StartBackFill();
        }

        private void durationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            duration = (Duration)SelectedValue(durationComboBox);
            StartBackFill();
        }

        private void chartTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            chartType = (BarDisplayEnum)SelectedValue(chartTypeComboBox);
            Redraw();
        }

        private void axisTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            yAxisType = (AxisTypeEnum)SelectedValue(axisTypeComboBox);
            Redraw();
        }

        private void studyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chart gets the focus back, so the drawing starts at once.
            chartPanel.Focus();
        }

        private void addIndicatorButton_Click(object sender, EventArgs e)
        {
            ShowAddIndicator();
        }

        /// <summary>
        /// Lists the chart's indicators, each with its properties and its removal.
        /// </summary>
        private void indicatorsDropDownButton_DropDownOpening(object sender, EventArgs e)
        {
            indicatorsDropDownButton.DropDownItems.Clear();
            foreach (IIndicator indicator in Indicators)
            {
                IIndicator shown = indicator;
                ToolStripMenuItem item = new ToolStripMenuItem(indicator.DisplayName);
                item.DropDownItems.Add("Properties...", null, (s, a) =>
                {
                    // The live indicator is edited in place, and the chart is redrawn however the
                    // dialog closes.
                    new StudyProperties(shown, null, false).ShowDialog(this);
                    Redraw();
                });
                item.DropDownItems.Add("Remove", null, (s, a) => RemoveIndicator(shown));
                indicatorsDropDownButton.DropDownItems.Add(item);
            }
            // A disabled placeholder, so the drop-down is never empty.
            if (indicatorsDropDownButton.DropDownItems.Count == 0)
                indicatorsDropDownButton.DropDownItems.Add(new ToolStripMenuItem("No indicators") { Enabled = false });
        }

        private void keepUpdatedButton_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking stops ticks at once; checking during a backfill leaves the subscription
            // to EndBackFill.
            if (!KeepChartUpdated)
                Server.UnsubscribeTicks(this);
            else if (!IsBackFilling)
                Server.SubscribeTicks(this);
        }

        #endregion

        #region Data feed

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The window joins the feed only once it loads; StartBackFill can now proceed, as the
            // handle exists.
            TWSServer.Instance.AddStrategy(this);
            TWSServer.Instance.ErrorMessage += Server_ErrorMessage;
            StartBackFill();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            TWSServer.Instance.ErrorMessage -= Server_ErrorMessage;
            backFillTimer.Stop();
            Server.UnsubscribeTicks(this);
            // A window closed while busy ends its request and frees the turn for the others.
            if (busyWindow == this)
            {
                Server.UnsubscribeHistoricalData(this);
                busyWindow = null;
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Loads the time frame's bars for the chosen duration again, once the feed is free.
        /// </summary>
        public void StartBackFill()
        {
            // Ticks stop for the whole backfill; EndBackFill resumes them.
            Server.UnsubscribeTicks(this);
            // A request while details are awaited or bars arrive starts nothing new; the running
            // backfill continues.
            if (state == BackFillState.Idle)
                state = BackFillState.WaitingTurn;
            Redraw();
            TryStartBackFill();
            // The timer runs only while the window waits for its turn.
            backFillTimer.Enabled = state == BackFillState.WaitingTurn;
        }

        private void backFillTimer_Tick(object sender, EventArgs e)
        {
            TryStartBackFill();
            backFillTimer.Enabled = state == BackFillState.WaitingTurn;
        }

        private void TryStartBackFill()
        {
            // Waits for the handle, which OnUiThread needs, and for no other window or feed
            // backfill to be running.
            if (state != BackFillState.WaitingTurn || !IsHandleCreated || busyWindow != null || Server.IsBackFilling)
                return;
            busyWindow = this;
            // Details are asked for once per window; later backfills go straight to the bars.
            if (detailsKnown)
                SubscribeHistoricalData();
            else
            {
                state = BackFillState.AwaitingDetails;
                RequestContractDetails();
            }
        }

        private void SubscribeHistoricalData()
        {
            state = BackFillState.BackFilling;
            // A new chart takes the session hours of the security, and its bar lists start empty.
            Chart = new Chart(Security, timeFrame);
            // The indicators are moved onto the new chart, and their bar lists are added again
            // before the bars arrive.
            foreach (IIndicator indicator in Indicators)
            {
                indicator.Chart = Chart;
                if (indicator.BaseInterval != 0)
                    Chart.AddBarList(indicator.BaseInterval);
            }
            RequestedHistoricalBarInterval = timeFrame;
            Server.SubscribeHistoricalData(this, TWSServer.GetMarketTime(Security.TimeZone), timeFrame, duration, false);
        }

        private void EndBackFill()
        {
            // Frees the turn, resumes ticks if wanted, and refits the view to the loaded bars.
            state = BackFillState.Idle;
            busyWindow = null;
            if (KeepChartUpdated)
                Server.SubscribeTicks(this);
            Redraw();
        }

        private void Server_ErrorMessage(object sender, ErrorMessageEventArgs e)
        {
            // Only errors that mark a backfill's end matter here.
            if (!e.backFillEnd)
                return;
            OnUiThread(() =>
            {
                // Every window gets the event; only the busy one ends its backfill.
                if (busyWindow != this)
                    return;
                Server.UnsubscribeHistoricalData(this);
                EndBackFill();
            });
        }

        /// <summary>
        /// The feed answers on its own threads; the chart is changed on the window's.
        /// </summary>
        private void OnUiThread(Action action)
        {
            try
            {
                // BeginInvoke only queues the action; the InvalidOperationException that follows
                // when the handle goes away after the check is ignored.
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        #endregion

        #region IStrategy

        public Security Security { get; set; }

        public ITradeServer Server { get; set; }

        public int RequestedHistoricalBarInterval { get; set; }

        public bool IsActive
        {
            // IsActive is false and the trading members do nothing, as the window only charts.
            get { return false; }
        }

        public void StartTrading()
        {
        }

        public void StopTrading()
        {
        }

        public void RecieveTick(Tick t)
        {
            OnUiThread(() =>
            {
                // Ticks that arrive during a backfill are dropped.
                if (IsBackFilling)
                    return;
                Chart.NewTick(t);
                Redraw();
            });
        }

        public void RecieveHistoricalBar(Bar b)
        {
            OnUiThread(() =>
            {
                // Bars outside BackFilling are ignored; a null bar marks the end of the backfill.
                if (state != BackFillState.BackFilling)
                    return;
                if (b != null)
                    Chart.NewBar(b);
                else
                    EndBackFill();
            });
        }

        public void UpdatePosition(int position)
        {
        }

        public void RequestContractDetails()
        {
            Server.RequestContractDetails(this);
        }

        public void RecieveContractDetails(string description, string tradingHours, string liquidHours, string timeZoneAbbreviation)
        {
            OnUiThread(() =>
            {
                // Details that arrive when this window is not waiting for them are ignored.
                if (state != BackFillState.AwaitingDetails)
                    return;
                Security.Description = description;
                Security.SetTradingHours(tradingHours);
                Security.SetLiquidHours(liquidHours);
                detailsKnown = true;
                // The title shows the description only when it adds something beyond the symbol.
                if (!string.IsNullOrEmpty(description) && description != Security.Symbol)
                    Text = string.Format("{0} - {1}", Security, description);
                SubscribeHistoricalData();
            });
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // components holds the back-fill timer, so it is disposed here.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel container is added before the tool strip, so the strip docks first at the top
        /// and the fill-docked container takes the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.timeFrameComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.durationComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.chartTypeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.axisTypeComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.keepUpdatedButton = new System.Windows.Forms.ToolStripButton();
            this.studyComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.addIndicatorButton = new System.Windows.Forms.ToolStripButton();
            this.indicatorsDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.presetsDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.onTopButton = new System.Windows.Forms.ToolStripButton();
            this.fullScreenButton = new System.Windows.Forms.ToolStripButton();
            this.panelsContainer = new System.Windows.Forms.Panel();
            this.chartPanel = new WellaRio.ChartPanel();
            this.backFillTimer = new System.Windows.Forms.Timer(this.components);
            this.toolStrip.SuspendLayout();
            this.panelsContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.timeFrameComboBox,
            this.durationComboBox,
            this.chartTypeComboBox,
            this.axisTypeComboBox,
            this.keepUpdatedButton,
            this.studyComboBox,
            this.addIndicatorButton,
            this.indicatorsDropDownButton,
            this.presetsDropDownButton,
            this.onTopButton,
            this.fullScreenButton});
            this.toolStrip.Name = "toolStrip";
            // 
            // timeFrameComboBox
            // 
            this.timeFrameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.timeFrameComboBox.Name = "timeFrameComboBox";
            this.timeFrameComboBox.Size = new System.Drawing.Size(90, 25);
            this.timeFrameComboBox.ToolTipText = "Time frame";
            // 
            // durationComboBox
            // 
            this.durationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.durationComboBox.Name = "durationComboBox";
            this.durationComboBox.Size = new System.Drawing.Size(100, 25);
            this.durationComboBox.ToolTipText = "Backfill duration";
            // 
            // chartTypeComboBox
            // 
            this.chartTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chartTypeComboBox.Name = "chartTypeComboBox";
            this.chartTypeComboBox.Size = new System.Drawing.Size(110, 25);
            this.chartTypeComboBox.ToolTipText = "Chart type";
            // 
            // axisTypeComboBox
            // 
            this.axisTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.axisTypeComboBox.Name = "axisTypeComboBox";
            this.axisTypeComboBox.Size = new System.Drawing.Size(110, 25);
            this.axisTypeComboBox.ToolTipText = "Price axis";
            // 
            // keepUpdatedButton
            // 
            this.keepUpdatedButton.CheckOnClick = true;
            this.keepUpdatedButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.keepUpdatedButton.Name = "keepUpdatedButton";
            this.keepUpdatedButton.Text = "Keep updated";
            this.keepUpdatedButton.ToolTipText = "Keep the chart updated";
            // 
            // studyComboBox
            // 
            this.studyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.studyComboBox.Name = "studyComboBox";
            this.studyComboBox.Size = new System.Drawing.Size(120, 25);
            this.studyComboBox.ToolTipText = "Study to draw";
            // 
            // addIndicatorButton
            // 
            this.addIndicatorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addIndicatorButton.Name = "addIndicatorButton";
            this.addIndicatorButton.Text = "Add indicator";
            // 
            // indicatorsDropDownButton
            // 
            this.indicatorsDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.indicatorsDropDownButton.Name = "indicatorsDropDownButton";
            this.indicatorsDropDownButton.Text = "Indicators";
            // 
            // presetsDropDownButton
            // 
            this.presetsDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.presetsDropDownButton.Name = "presetsDropDownButton";
            this.presetsDropDownButton.Text = "Presets";
            // 
            // onTopButton
            // 
            this.onTopButton.CheckOnClick = true;
            this.onTopButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.onTopButton.Name = "onTopButton";
            this.onTopButton.Text = "On top";
            this.onTopButton.ToolTipText = "Always on top";
            // 
            // fullScreenButton
            // 
            this.fullScreenButton.CheckOnClick = true;
            this.fullScreenButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.fullScreenButton.Name = "fullScreenButton";
            this.fullScreenButton.Text = "Full screen";
            // 
            // panelsContainer
            // 
            this.panelsContainer.Controls.Add(this.chartPanel);
            this.panelsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelsContainer.Name = "panelsContainer";
            // 
            // chartPanel
            // 
            this.chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartPanel.Name = "chartPanel";
            // 
            // backFillTimer
            // 
            this.backFillTimer.Interval = 300;
            this.backFillTimer.Tick += new System.EventHandler(this.backFillTimer_Tick);
            // 
            // ChartWindow
            // 
            this.ClientSize = new System.Drawing.Size(1100, 600);
            this.Controls.Add(this.panelsContainer);
            this.Controls.Add(this.toolStrip);
            this.Name = "ChartWindow";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panelsContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
