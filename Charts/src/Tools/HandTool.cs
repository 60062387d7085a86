/*
 * Pans the chart by dragging. The first press records the axis origin and the pixel where the drag
 * started. Each later call with the button down shifts that origin by the distance dragged,
 * keeping the current bar count and price range.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WellaRio.Drawing;

namespace WellaRio.Tools
{
    public class HandTool : IZoomTool
    {
        private ChartPoint axisStartChartPoint;
        private Point dragStartPoint = Point.Empty;

        public HandTool()
        {
        }

        public HandTool( ChartWindow window, Axis axis )
        {
            Window = window;
            Axis = axis;
        }

        #region ITool Members

        public ChartWindow Window { get; set; }
        public Axis Axis { get; set; }
        public ICustomElement ToolElement { get; set; }
        public ICustomElement MouseOverElement { get; set; }
        public ICustomElement SimpleStudyElement { get; set; }
        public Cursor Cursor { get { return Cursors.SizeAll; } }
        public string Name { get { return "Free Move"; } }

        public void Use( Point point, bool isMouseButtonDown )
        {
            if( isMouseButtonDown )
            {
                if( dragStartPoint.IsEmpty )
                {
                    axisStartChartPoint = new ChartPoint( Axis.x, Axis.Y );
                    dragStartPoint = point;
                }
                else
                {
                    ChartPoint start = Axis.Get( dragStartPoint, false );
                    ChartPoint end = Axis.Get( point, false );

                    // Dragging left from bar 120 to bar 115, with the view starting at bar 100,
                    // gives 100 + 120 - 115 = 105; the price origin moves the same way.
                    int dx = Axis.barList.IndexOf( axisStartChartPoint.x ) + Axis.barList.IndexOf( start.x ) - Axis.barList.IndexOf( end.x );

                    // Keeps the first shown bar from going below index 0.
                    dx = Math.Max( dx, 0 );

                    Window.ZoomIn( dx, Window.BarCount, axisStartChartPoint.y + start.y - end.y, Window.PriceRange );
                }
            }
        }

        #endregion
    }
}
