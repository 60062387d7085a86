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
        protected Axis axis;
        protected Rectangle chartRect;
        protected Rectangle valueAxisRect;
        protected Rectangle timeAxisRect;

        protected List<IDrawableElement> elements = new List<IDrawableElement>();
        protected List<IIndicator> indicators = new List<IIndicator>();
        protected List<ICustomElement> simpleStudyElements = new List<ICustomElement>();
        protected List<IDrawableElement> cursorElements = new List<IDrawableElement>();
        protected ICustomElement mouseOverElement;
        protected bool menuIsShowing;

        public BufferedPanel()
        {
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
            foreach (IDrawableElement element in elements.ToList())
                element.Paint(e.Graphics);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            if (Window != null && ClientSize.Width > 0 && ClientSize.Height > 0)
                Reset(false);
        }
    }
}
