/*
 * Draws one or more indicators in a panel with its own value axis, and also supplies the help file
 * path and a cached list of concrete indicator classes found by reflection. Reset builds the chart
 * rectangle and a provisional 0–100 axis, lets each indicator refresh and hand over its elements,
 * then measures the minimum and maximum of all indicator values. It rebuilds the axis to that
 * range, rebinds every element to it and appends the background, value axis, frame, value label
 * and cursors. ProcessContextMenu trims the menu items and sets menuIsShowing, which the Opening
 * handler reads to decide whether to cancel the menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using WellaRio.Drawing;
using WellaRio.Indicators;
using WellaRio.Tools;
using WellaRio.Properties;
using System.Linq;

namespace WellaRio
{
    public class HelpProvider
    {
        public static string GetHelpFile()
        {
            // The help file is looked up in the application's startup folder, so it must sit
            // beside the executable.
            return System.IO.Path.Combine(Application.StartupPath, "Charts.chm");
        }
    }

    public class IndicatorKnownTypesProvider
    {
        /// <summary>
        /// Null until the first call to GetKnownTypes; after that every call returns this same list
        /// without scanning again.
        /// </summary>
        private static List<Type> indicatorTypes;

        public static List<Type> GetKnownTypes()
        {
            if (indicatorTypes != null)
                return indicatorTypes;

            indicatorTypes = new List<Type>();
            // Only the assembly that defines IIndicator is scanned, so indicator classes in other
            // assemblies are not listed.
            Type[] assemblyTypes = typeof(IIndicator).Assembly.GetTypes();
            foreach (Type t in assemblyTypes)
            {
                // IsClass drops the interface itself and any structs, and the abstract check drops
                // classes that cannot be instantiated.
                if (typeof(IIndicator).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                    indicatorTypes.Add(t);
            }
            return indicatorTypes;
        }
    }

    /// <summary>
    /// Represents a panel containing an oscillator chart
    /// </summary>
    public class IndicatorPanel : BufferedPanel
    {
        /// <summary>
        /// The chart area is inset by these margins, and the right one is wider because the value
        /// axis is drawn in that strip.
        /// </summary>
        public const int leftBorder = 15;
        public const int rightBorder = 60;
        public const int topBorder = 6;
        public const int bottomBorder = 6;

        /// <summary>
        /// Holds the designer's items in order so that ProcessContextMenu can put back items it
        /// removed on an earlier opening.
        /// </summary>
        private ToolStripItem[] contextMenuItemOrder;

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem closePanelToolStripMenuItem;
        private ToolStripMenuItem studyPropertiesToolStripMenuItem;
        private ToolStripMenuItem removeStudyToolStripMenuItem;

        public IndicatorPanel()
        {
            InitializeComponent();

            if (DesignMode)
                return;

            // This can not be done in the designer as we need the order in code later on
            contextMenuItemOrder = contextMenuStrip.Items.Cast<ToolStripItem>().ToArray();

            // Events
            contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(contextMenuStrip_Opening);            
            studyPropertiesToolStripMenuItem.Click += new EventHandler(studyPropertiesToolStripMenuItem_Click);
            removeStudyToolStripMenuItem.Click += new EventHandler(removeStudyToolStripMenuItem_Click);
            closePanelToolStripMenuItem.Click += new EventHandler(closePanelToolStripMenuItem_Click);
        }

        /// <summary>
        /// Allows only the draw and simple zoom tools, and each of them only if the base class
        /// allows it too.
        /// </summary>
        protected override bool IsToolEnabled(Type tool)
        {
            if (!base.IsToolEnabled(tool))
                return false;
            if (tool == typeof(DrawTool))
                return true;
            if (tool == typeof(SimpleZoomTool))
                return true;
            return false;
        }

        // Generic to indicators
        public override void RemoveIndicator(IIndicator indicator)
        {
            // The panel is removed from its window along with the indicator.
            base.RemoveIndicator(indicator);
            Window.RemovePanel(this);
        }

        /// <summary>
        /// On reset, we rebind elements to their presentation axes and paint the charts
        /// </summary>
        /// <param name="onlyCache">True if only the paint should be done</param>
        public override void Reset(bool onlyCache)
        {
            base.Reset(onlyCache);

            if (Window == null)
                return;

            // A cache-only reset stops after the base call and keeps the current axis and
            // elements.
            if (onlyCache)
                return;

            // Default axis
            Rectangle rect = ClientRectangle;
            // The borders are taken off each side, so a 100x60 panel gives a 25x48 chart area at
            // (15,6).
            chartRect = new Rectangle(new Point(rect.Location.X + leftBorder, rect.Location.Y + topBorder), new Size(rect.Size.Width - (leftBorder + rightBorder), rect.Size.Height - (topBorder + bottomBorder)));
            // The value axis strip lies directly right of the chart, rightBorder wide and as tall
            // as the chart.
            valueAxisRect = new Rectangle(new Point(chartRect.Right, chartRect.Y), new Size(rightBorder, chartRect.Height));
            axis = new Axis(Window.DateTime, 0, Window.BarCount, 100, chartRect, Window.BarList, AxisProvider.AxisTypeEnum.Indicator, Properties.Settings.Default.drawLocalTimes);
            // Clearing first means a repeated Reset does not stack duplicate elements.
            elements.Clear();

            // Calculate axis
            if (Window.IsBackFilling || Window.BarList.GetNotEmptyCount() == 0)
            {
                // While backfilling or with no non-empty bars, the panel is left with no elements
                // and the provisional axis.
                return;
            }

            if (Properties.Settings.Default.drawGridHorizontal)
                elements.Add(new ValueLines(axis, Window.Font, Properties.Settings.Default.colorScheme.axisColor));

            foreach (IIndicator indicator in indicators)
            {
                indicator.Axis = axis;
                indicator.DisplayInterval = Window.BarList.Interval;
                // Indicators recalculate against the provisional axis before their elements are
                // collected.
                indicator.Refresh(true);
                foreach (IndicatorValue v in indicator.IndicatorValueList)
                    elements.AddRange(v.Elements);
            }
            // Int sentinels stand for "no value yet"; for example, values from 20 to 80 give min
            // 20, max 80 and an axis range of 60.
            decimal min = int.MaxValue, max = int.MinValue;
            foreach (IIndicator indicator in indicators)
                foreach (IndicatorValue v in indicator.IndicatorValueList)
                    if (v.Values.Count>0)
                    {
                        min = Math.Min(v.Values.Min(p => p.y), min);
                        max = Math.Max(v.Values.Max(p => p.y), max);
                    }
            // Both bounds are updated together, so when no value exists both keep their sentinels
            // and fall back to the range 0 to 100.
            if (min == int.MaxValue) // No values created
                min = 0;
            if (max == int.MinValue)
                max = 100;
            axis = new Axis(Window.DateTime, min, Window.BarCount, max - min, chartRect, Window.BarList, AxisProvider.AxisTypeEnum.Indicator, Properties.Settings.Default.drawLocalTimes);
            // This rebinds everything gathered so far, including the grid lines, to the final
            // axis.
            foreach (IDrawableElement element in elements)
            {
                element.Axis = axis;
                element.Reset();
            }
            // Simple study elements live in their own list that survives the clear above, so they
            // are rebound and added again on each reset.
            foreach (ICustomElement element in simpleStudyElements)
            {
                element.Axis = axis;
                element.Reset();
            }
            elements.AddRange(simpleStudyElements.Cast<IDrawableElement>());

            // Add some basic elements
            elements.Add(new ChartOuterBackground(ClientRectangle, axis, Window.BackColor));
            if (Properties.Settings.Default.drawPriceAxis)
                elements.Add(new ValueAxis(valueAxisRect, axis, Window.ForeColor, Window.BackColor, Properties.Settings.Default.colorScheme.axisColor, Window.Font));
            elements.Add(new ChartRectangle(axis, Properties.Settings.Default.colorScheme.axisColor));

            // Indicator values label
            List<string> valueLabelList = new List<string>();
            List<Color> indicatorValueColors = new List<Color>();
            foreach (IIndicator ind in indicators)
            {
                valueLabelList.AddRange(ind.IndicatorValueList.Select(vl => vl.Name));
                // Takes the colour of each value's first element, or the default Color when it has
                // none, so the names and colours stay matched by index.
                indicatorValueColors.AddRange(ind.IndicatorValueList.Select(vl => vl.Elements.Select(c => c.Color).FirstOrDefault()));
            }
            // The label box sits 6 pixels in from the panel's top-left corner and is 100 by 16
            // pixels.
            elements.Add(new MultiLabel(valueLabelList.ToArray(), indicatorValueColors.ToArray(), new Rectangle(rect.Location.X + 6, rect.Location.Y + 6, 100, 16), Window.Font));

            // Add extra cursors
            elements.AddRange(cursorElements);
        }

        #region contextmenu

        /// <summary>
        /// Inside the chart over an element, all three items show. Outside the chart, Properties
        /// and Close panel show. Inside the chart with no element under the mouse, no menu shows.
        /// </summary>
        protected override void ProcessContextMenu()
        {
            // Inside the chart but not over an element: no menu
            if (chartRect.Contains(PointToClient(MousePosition)) && mouseOverElement == null)
            {
                menuIsShowing = false;
                return;
            }

            // Reset commands
            contextMenuStrip.Items.Clear();
            // Restores the full designer order before this opening's removals.
            contextMenuStrip.Items.AddRange(contextMenuItemOrder);

            // Add and remove tools
            if (chartRect.Contains(PointToClient(MousePosition)))
            {
                if (mouseOverElement == null)
                {
                    contextMenuStrip.Items.Remove(studyPropertiesToolStripMenuItem);
                    contextMenuStrip.Items.Remove(removeStudyToolStripMenuItem);
                }
            }
            else
                contextMenuStrip.Items.Remove(removeStudyToolStripMenuItem);

            // Show no menu?
            if (contextMenuStrip.Items.Count == 0)
            {
                menuIsShowing = false;
                return;
            }
            menuIsShowing = true;
        }

        /// <summary>
        /// Cancels the opening whenever the last ProcessContextMenu call decided on no menu.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!menuIsShowing)
            {
                e.Cancel = true;
                return;
            }

            contextMenuStrip.Invalidate();
        }

        private void studyPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no element under the mouse, which happens when the menu opened outside the
            // chart, this edits the first indicator and then fully rebuilds the panel.
            if (mouseOverElement == null)
            {
                StudyProperties study = new StudyProperties(indicators[0], null, false);
                if (study.ShowDialog() == DialogResult.OK)
                    Reset(false);
            }
            else
            {
                // Editing an element resets only that element instead of the whole panel.
                PropertiesWindow window = new PropertiesWindow(mouseOverElement, mouseOverElement.Name);
                if (window.ShowDialog() == DialogResult.OK)
                    mouseOverElement.Reset();
            }
            Refresh();
        }

        private void removeStudyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (mouseOverElement == null)
                return;

            elements.Remove(mouseOverElement);
            // Removing the element from simpleStudyElements as well keeps the next Reset from
            // adding it back.
            simpleStudyElements.Remove(mouseOverElement);
            mouseOverElement = null;
            Refresh();
        }

        private void closePanelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Window.RemovePanel(this);
        }

        #endregion contextmenu

        #region dispose

        protected override void Dispose(bool disposing)
        {
            // The components container owns the context menu, so disposing it releases the menu
            // too.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion dispose

        /// <summary>
        /// The 100 by 60 minimum size leaves a chart area of 25 by 48 pixels once the border
        /// constants are taken off.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closePanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.studyPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeStudyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.studyPropertiesToolStripMenuItem,
            this.removeStudyToolStripMenuItem,
            this.closePanelToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(136, 70);
            // 
            // closePanelToolStripMenuItem
            // 
            this.closePanelToolStripMenuItem.Name = "closePanelToolStripMenuItem";
            this.closePanelToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.closePanelToolStripMenuItem.Text = "Close panel";
            // 
            // studyPropertiesToolStripMenuItem
            // 
            this.studyPropertiesToolStripMenuItem.Name = "studyPropertiesToolStripMenuItem";
            this.studyPropertiesToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.studyPropertiesToolStripMenuItem.Text = "Properties";
            // 
            // removeStudyToolStripMenuItem
            // 
            this.removeStudyToolStripMenuItem.Name = "removeStudyToolStripMenuItem";
            this.removeStudyToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.removeStudyToolStripMenuItem.Text = "Remove";
            // 
            // IndicatorPanel
            // 
            this.ContextMenuStrip = this.contextMenuStrip;
            this.MinimumSize = new System.Drawing.Size(100, 60);
            this.Size = new System.Drawing.Size(100, 60);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
