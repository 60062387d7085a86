/*
 * Keeps a list of drawable elements and paints it in list order onto a double-buffered panel, with
 * the active tool's element painted on top. The panel also holds the indicators and the studies
 * that tools leave behind. When a mouse button is pressed, the panel makes an instance of the tool
 * type that the settings give that button and feeds it every move until the same button is
 * released; any study the tool produced is then kept. Without a tool, each move looks for the
 * study under the pointer and rebuilds the cursor cross, whose elements are swapped in and out of
 * the element list. Window and axis must be set before the mouse does anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WellaRio.Drawing;
using WellaRio.Indicators;
using WellaRio.Tools;

namespace WellaRio
{
    /// <summary>
    /// Base of the chart's panels: keeps the drawable elements and paints them in list order into
    /// a double buffer, rebuilding them when the panel is resized.
    /// </summary>
    public class BufferedPanel : Panel
    {
        /// <summary>
        /// Converts pixel positions to price and time for the cursor labels; while it is null,
        /// mouse presses and moves do nothing.
        /// </summary>
        protected Axis axis;
        /// <summary>
        /// Area that the cursor cross is limited to; a pointer outside it shows no cross.
        /// </summary>
        protected Rectangle chartRect;
        /// <summary>
        /// An empty rectangle means no price label is drawn with the cursor.
        /// </summary>
        protected Rectangle valueAxisRect;
        protected Rectangle timeAxisRect;

        /// <summary>
        /// Painted front to back in this order, so later entries cover earlier ones.
        /// </summary>
        protected List<IDrawableElement> elements = new List<IDrawableElement>();
        protected List<IIndicator> indicators = new List<IIndicator>();
        protected List<ICustomElement> simpleStudyElements = new List<ICustomElement>();
        /// <summary>
        /// The part of elements that belongs to the cursor cross; it is removed from elements and
        /// rebuilt on every move.
        /// </summary>
        protected List<IDrawableElement> cursorElements = new List<IDrawableElement>();
        /// <summary>
        /// The topmost study under the pointer at the last move without a tool; it is handed to
        /// each new tool.
        /// </summary>
        protected ICustomElement mouseOverElement;
        protected bool menuIsShowing;

        // the tool of the mouse button held down, from press to release
        private ITool activeTool;
        /// <summary>
        /// Only the release of this button ends the active tool.
        /// </summary>
        private MouseButtons activeButton;

        public BufferedPanel()
        {
            // All painting happens in OnPaint into an off-screen buffer, with no separate
            // background erase, so repaints do not flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        public ChartWindow Window { get; set; }

        public List<IIndicator> Indicators
        {
            get { return indicators; }
        }

        /// <summary>
        /// With onlyCache the elements only drop their caches, for new data on the same view;
        /// otherwise the subclass rebuilds them.
        /// </summary>
        public virtual void Reset(bool onlyCache)
        {
            if (Window != null)
                BackColor = Window.BackColor;
            if (onlyCache)
            {
                // Without onlyCache, the base only recolours and repaints; rebuilding the elements
                // is left to overrides.
                indicators.ForEach(i => i.Refresh(false));
                elements.ForEach(e => e.Refresh());
            }
            Invalidate();
        }

        public virtual void AddIndicator(IIndicator indicator)
        {
            indicators.Add(indicator);
            Reset(false);
        }

        public virtual void RemoveIndicator(IIndicator indicator)
        {
            indicators.Remove(indicator);
        }

        protected virtual bool IsToolEnabled(Type tool)
        {
            // The base allows any ITool type; this check also keeps OnMouseDown from casting a
            // type that is not a tool.
            return typeof(ITool).IsAssignableFrom(tool);
        }

        /// <summary>
        /// Decides the context menu's items, and sets menuIsShowing when there are any.
        /// </summary>
        protected virtual void ProcessContextMenu()
        {
            menuIsShowing = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A snapshot is painted, so an element that changes the list while painting does not
            // break the loop.
            foreach (IDrawableElement element in elements.ToList())
                element.Paint(e.Graphics);
            if (activeTool != null && activeTool.ToolElement != null)
                activeTool.ToolElement.Paint(e.Graphics);
        }

        #region Mouse

        /// <summary>
        /// The tool that the settings give the button, if this panel allows it.
        /// </summary>
        private Type GetToolType(MouseButtons button)
        {
            string name = null;
            if (button == MouseButtons.Left)
                name = Properties.Settings.Default.lmbToolType;
            else if (button == MouseButtons.Middle)
                name = Properties.Settings.Default.mmbToolType;
            else if (button == MouseButtons.Right)
                name = Properties.Settings.Default.rmbToolType;
            // Only the left, middle and right buttons have a setting; any other button, an empty
            // name, or a name that Type.GetType cannot resolve gives null.
            Type type = string.IsNullOrEmpty(name) ? null : Type.GetType(name);
            return type != null && IsToolEnabled(type) ? type : null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The context menu is decided on every right press, before the checks below, even
            // while another button's tool is held.
            if (e.Button == MouseButtons.Right)
                ProcessContextMenu();
            // One tool at a time: a second button pressed while one is held is ignored, and no
            // tool starts during a backfill.
            if (activeTool != null || axis == null || Window == null || Window.IsBackFilling)
                return;
            Type toolType = GetToolType(e.Button);
            if (toolType == null)
                return;

            // The tool type needs a constructor that takes the window and the axis, or
            // CreateInstance throws.
            activeTool = (ITool)Activator.CreateInstance(toolType, Window, axis);
            activeButton = e.Button;
            activeTool.MouseOverElement = mouseOverElement;
            Cursor = activeTool.Cursor;
            // true marks the button as still held; the release passes false.
            activeTool.Use(e.Location.Fit(chartRect), true);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (axis == null)
                return;
            // While a tool is held, the hover search is skipped, so mouseOverElement keeps the
            // study found before the press.
            if (activeTool != null)
                activeTool.Use(e.Location.Fit(chartRect), true);
            else
                FindMouseOverElement(e.Location);
            SetCursorElements(e.Location);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (activeTool == null || e.Button != activeButton)
                return;
            // Clearing the field before the last Use stops the tool's element from being painted
            // after release and lets a new press start a tool.
            ITool tool = activeTool;
            activeTool = null;
            Cursor = Cursors.Default;
            tool.Use(e.Location.Fit(chartRect), false);
            // A study that the tool drew stays on the panel.
            if (tool.SimpleStudyElement != null)
            {
                simpleStudyElements.Add(tool.SimpleStudyElement);
                // Reset(false) so that the override rebuilds the elements with the new study.
                Reset(false);
            }
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // The cross is rebuilt at (0,0), so it is dropped unless the chart area reaches that
            // corner.
            SetCursorElements(Point.Empty);
            Invalidate();
        }

        /// <summary>
        /// The topmost study under the point; every study learns whether the mouse is over it.
        /// </summary>
        private void FindMouseOverElement(Point point)
        {
            // Later elements overwrite earlier matches, so the last match, which is painted on
            // top, wins.
            mouseOverElement = null;
            foreach (ICustomElement element in elements.OfType<ICustomElement>().ToList())
                if (element.Contains(point))
                    mouseOverElement = element;
        }

        /// <summary>
        /// Puts the cursor cross, with the price and time at the pointer, into the elements.
        /// </summary>
        private void SetCursorElements(Point point)
        {
            // The old cross is taken out before any early return, so it disappears whenever the
            // conditions below fail.
            elements.RemoveAll(e => cursorElements.Contains(e));
            cursorElements.Clear();
            if (!Properties.Settings.Default.drawCursorCross || Window == null || Window.IsBackFilling || !chartRect.Contains(point))
                return;

            Settings.ColorScheme colors = Properties.Settings.Default.colorScheme;
            cursorElements.Add(new CursorLines(point, axis, colors.axisColor));
            if (!valueAxisRect.IsEmpty && Properties.Settings.Default.drawPriceAxis)
                cursorElements.Add(new ValueLabel(axis.GetYValue(point.Y), colors.labelColor, Window.ForeColor, valueAxisRect, axis, Window.Font));
            if (!timeAxisRect.IsEmpty && Properties.Settings.Default.drawTimeAxis)
                cursorElements.Add(new TimeLabel(axis.GetXValue(point.X, true), axis.barList.Interval, colors.labelColor, Window.ForeColor, Window.Font, timeAxisRect, axis));
            // Appended last, so the cross and its labels are painted over every other element.
            elements.AddRange(cursorElements);
        }

        #endregion

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // A zero-size client area, such as a minimised window, is not rebuilt.
            if (Window != null && ClientSize.Width > 0 && ClientSize.Height > 0)
                Reset(false);
        }
    }
}
