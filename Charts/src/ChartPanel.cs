/*
 * Builds and lays out a chart panel: each full Reset recreates the drawable element list from the
 * owning window's bar list, the indicators, the user-added studies and the cursors, with the chart
 * area framed by time and value axis strips. Elements are appended in a fixed sequence, except
 * that a setting decides whether the bar list comes before or after the indicators.
 * ProcessContextMenu filters the menu items and sets menuIsShowing, which the Opening handler then
 * reads to allow or cancel the menu. The two menu item handlers act on mouseOverElement, the study
 * under the pointer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WellaRio.Drawing;
using WellaRio.Indicators;
using WellaRio.Properties;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace WellaRio
{
    public class ChartPanel : BufferedPanel
    {
        #region Public properties

        /// <summary>
        /// Reset subtracts these margins from the client rectangle to get the chart rectangle. The
        /// right and bottom margins hold the value and time axis strips.
        /// </summary>
        public const int leftBorder = 15;
        public const int rightBorder = 60;
        public const int topBorder = 25;
        public const int bottomBorder = 45;

        /// <summary>
        /// Snapshot of the designer's item list. ProcessContextMenu restores the menu from it
        /// before removing items, so items removed for one opening return on the next.
        /// </summary>
        private System.Windows.Forms.ToolStripItem[] contextMenuItemOrder;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem removeStudyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem studyPropertiesToolStripMenuItem;

        #endregion

        public ChartPanel()
        {
            this.InitializeComponent();
            // In design mode no handlers are wired and the snapshot stays null.
            if (this.DesignMode)
            {
                return;
            }
            //Save the orignal menu item order for filtering/reseting
            this.contextMenuItemOrder = this.contextMenuStrip.Items.Cast<ToolStripItem>().ToArray();
            this.contextMenuStrip.Opening += this.contextMenuStrip_Opening;
            this.studyPropertiesToolStripMenuItem.Click += this.studyPropertiesToolStripMenuItem_Click;
            this.removeStudyToolStripMenuItem.Click += this.removeStudyToolStripMenuItem_Click;
        }

        /// <summary>
        /// Only types implementing ITool are accepted as tools.
        /// </summary>
        protected override bool IsToolEnabled(Type tool)
        {
            return typeof (WellaRio.Tools.ITool).IsAssignableFrom(tool);
        }

        public override void RemoveIndicator(IIndicator indicator)
        {
            base.RemoveIndicator(indicator);
            // A full Reset rebuilds the element list so the removed indicator's elements are gone.
            Reset(false);
        }
        private void AddBarList()
        {
            // Uses the axis built earlier in Reset, so this must run after the axis is created.
            this.elements.Add(new WellaRio.Drawing.BarList(this.Window.BarList, this.Window.chartType, this.axis, this.Window.ForeColor)); 
        }
        private void AddIndicators()
        {
            // Each indicator gets the current axis and bar interval before Refresh(true), so its
            // values are computed against the new layout before their elements are collected and
            // reset.
            foreach (IIndicator iInd in this.indicators)
            {
                //Refresh indicator elements
                iInd.Axis = this.axis;
                iInd.DisplayInterval = this.Window.BarList.Interval;
                iInd.Refresh(true);
                foreach (IndicatorValue iv in iInd.IndicatorValueList)
                {
                    this.elements.AddRange(iv.Elements);
                    iv.Elements.ForEach(e => e.Reset());
                }
            }
        }
        /// <summary>Recreates the drawable elements based on the latest bar list</summary>
        public override void Reset(bool onlyCache)
        {
            base.Reset(onlyCache);

            // Without a window nothing is laid out, though the base reset above has still run.
            if (this.Window == null)
                return;

            // A cache-only reset keeps the existing layout, axis and elements.
            if (onlyCache)
            {
                return;
            }

            //Create a base rectangle for all the chart elements
            Rectangle rect = this.ClientRectangle;
            // The borders are taken off each side, so a 400x300 client gives a 325x230 chart
            // rectangle.
            this.chartRect = new Rectangle(new Point(rect.Location.X + ChartPanel.leftBorder,
                                                     rect.Location.Y + ChartPanel.topBorder),
                                           new Size(rect.Size.Width - (leftBorder + rightBorder), rect.Size.Height - (topBorder + bottomBorder)));

            // The time strip starts one pixel below the chart and the value strip one pixel to its
            // right. With a 400x300 client the chart ends at x 340 and y 255, so the value strip
            // spans 341 to 400 and the time strip 256 to 300, filling the borders exactly.
            this.timeAxisRect = new Rectangle(new Point(this.chartRect.X, this.chartRect.Bottom + 1), new Size(this.chartRect.Width, 44));
            this.valueAxisRect = new Rectangle(new Point(this.chartRect.Right + 1, this.chartRect.Y), new Size(59, this.chartRect.Height));

            //Calculate a new drawing axis for the new bar list and rectangle
            this.axis = new Axis(Window.DateTime, Window.Price, Window.BarCount,
                                 Window.PriceRange, chartRect, Window.BarList, Window.yAxisType,
                                 Properties.Settings.Default.drawLocalTimes);

            //Create all the drawable elements
            elements.Clear();

            // While backfilling or with no non-empty bars, only a label is shown. The return skips
            // grid, bars, axes, labels and cursors.
            if (Window.IsBackFilling || Window.BarList.GetNotEmptyCount() == 0)
            {
                elements.Add(new BackFillLabel(Window.ForeColor,
                                               Properties.Settings.Default.colorScheme.axisColor,
                                               Window.Font, this.ClientRectangle, Window.Text));
                return;
            }

            //Create all the drawable elements

            if (Properties.Settings.Default.drawGridHorizontal)
                elements.Add(new ValueLines(this.axis, Window.Font, Properties.Settings.Default.colorScheme.axisColor));

            if (Properties.Settings.Default.drawGridVertical)
                elements.Add(new TimeLines(this.axis, Properties.Settings.Default.colorScheme.axisColor, Window.Chart.Security));

            // The drawChartFirst setting controls whether the bar list element precedes the
            // indicator elements in the list.
            if (Properties.Settings.Default.drawChartFirst)
            {
                this.AddBarList();
                this.AddIndicators();
            }
            else
            {
                this.AddIndicators();
                this.AddBarList();
            }

            // User-added studies are rebound to the new axis, since the previous axis no longer
            // matches the current rectangle.
            foreach (ICustomElement e in this.simpleStudyElements)
            {
                e.Axis = this.axis;
                e.Reset();
            }
            elements.AddRange(this.simpleStudyElements.Cast<IDrawableElement>());
            this.simpleStudyElements.ForEach(e => e.Reset());

            // Added after the price and study elements, followed by the axes and the chart frame.
            elements.Add(new ChartOuterBackground(this.ClientRectangle, this.axis, Window.BackColor));

            //Set the value axis if needed
            if (Properties.Settings.Default.drawPriceAxis)
                elements.Add(new ValueAxis(this.valueAxisRect, axis, Window.ForeColor, Window.BackColor, Properties.Settings.Default.colorScheme.axisColor, Window.Font));

            //Set the time axis if needed
            if (Properties.Settings.Default.drawTimeAxis)
                elements.Add(new TimeAxis(this.timeAxisRect, axis, Window.ForeColor, Window.BackColor, Properties.Settings.Default.colorScheme.axisColor, Window.Font));
            
            elements.Add(new ChartRectangle(axis, Properties.Settings.Default.colorScheme.axisColor));

            //Add all the Indicators Values Labels
            List<string> indNames = new List<string>();
            List<Color> indColors = new List<Color>();
            foreach (IIndicator ind in this.indicators)
            {
                indNames.AddRange(ind.IndicatorValueList.Select(vl => vl.Name));
                // One colour per indicator value, taken from its first element. A value with no
                // elements gives the default Color, which keeps names and colours index-aligned.
                indColors.AddRange(ind.IndicatorValueList.Select(vl => vl.Elements.Select(c => c.Color).FirstOrDefault()));
            }
            // The 600x16 label strip sits six pixels in from the client corner, inside the top
            // border.
            elements.Add(new MultiLabel(indNames.ToArray(), indColors.ToArray(),
                                        new Rectangle(rect.Location.X + 6, rect.Location.Y + 6, 600, 16), Window.Font));
            //Cursors
            elements.AddRange(this.cursorElements);
        }

        /// <summary>
        /// Outside the chart, both study items are removed. With only the two designer items, that
        /// leaves none, so the menu is suppressed. Inside the chart over a study, all items stay.
        /// Inside without a study, the menu is suppressed and the items are left untouched.
        /// </summary>
        protected override void ProcessContextMenu()
        {
            //Filter the menu items
            if (!chartRect.Contains(this.PointToClient(Control.MousePosition)) || this.mouseOverElement != null)
            {
                this.contextMenuStrip.Items.Clear();
                this.contextMenuStrip.Items.AddRange(this.contextMenuItemOrder);
                if (chartRect.Contains(this.PointToClient(Control.MousePosition)))
                {
                    if (this.mouseOverElement == null)
                    {
                        this.contextMenuStrip.Items.Remove(this.studyPropertiesToolStripMenuItem);
                        this.contextMenuStrip.Items.Remove(this.removeStudyToolStripMenuItem);
                    }
                }
                else
                {
                    this.contextMenuStrip.Items.Remove(this.studyPropertiesToolStripMenuItem);
                    this.contextMenuStrip.Items.Remove(this.removeStudyToolStripMenuItem);
                }
                if (this.contextMenuStrip.Items.Count == 0)
                    this.menuIsShowing = false;
                else
                    this.menuIsShowing = true;
            }
            else
                this.menuIsShowing = false;
        }

        /// <summary>
        /// Cancelling here stops the strip from opening whenever ProcessContextMenu found nothing
        /// to show.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.menuIsShowing)
            {
                e.Cancel = true;
                return;
            }
            this.contextMenuStrip.Invalidate();
        }

        private void studyPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.mouseOverElement == null)
                return;
            // The dialog edits the element directly. The element is reset only when the dialog
            // returns OK.
            PropertiesWindow pw = new WellaRio.PropertiesWindow(this.mouseOverElement, this.mouseOverElement.Name);
            //Give indicators a chance to recalculate
            if (pw.ShowDialog() == DialogResult.OK)
            {
                this.mouseOverElement.Reset();
            }
        }

        private void removeStudyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.mouseOverElement == null)
                return;
            // Removing the element from both lists keeps the next Reset from adding it back.
            // Clearing mouseOverElement stops later clicks from acting on it.
            this.elements.Remove(this.mouseOverElement);
            this.simpleStudyElements.Remove(this.mouseOverElement);
            this.mouseOverElement = null;
            this.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the context menu strip created in InitializeComponent.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Assigning ContextMenuStrip makes right-clicks open the strip, which the Opening handler
        /// can still cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.studyPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeStudyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // contextMenuStrip
            //
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
            this.studyPropertiesToolStripMenuItem,
            this.removeStudyToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(128, 48);
            //
            // studyPropertiesToolStripMenuItem
            //
            this.studyPropertiesToolStripMenuItem.Name = "studyPropertiesToolStripMenuItem";
            this.studyPropertiesToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.studyPropertiesToolStripMenuItem.Text = "Properties";
            //
            // removeStudyToolStripMenuItem
            //
            this.removeStudyToolStripMenuItem.Name = "removeStudyToolStripMenuItem";
            this.removeStudyToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.removeStudyToolStripMenuItem.Text = "Remove";
            //
            // ChartPanel
            //
            this.ContextMenuStrip = this.contextMenuStrip;
            this.MinimumSize = new System.Drawing.Size(100, 125);
            this.Size = new System.Drawing.Size(100, 125);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
