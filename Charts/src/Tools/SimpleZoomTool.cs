/*
 * Horizontal zoom tool whose selection rectangle runs from the top to the bottom of the plot area
 * Axis.r, so the user chooses only the bar range. The first press creates it at the press x, and
 * later presses move its second corner with y pinned to the bottom. On release, a rectangle under
 * 3 pixels wide or high zooms out; otherwise the view shows the bars it covers.
 */
using System.Windows.Forms;
using System.Drawing;
using WellaRio.Drawing;
using WellaRio.Properties;

namespace WellaRio.Tools
{
    public class SimpleZoomTool : IZoomTool
    {
        public SimpleZoomTool()
        {
        }

        public SimpleZoomTool( ChartWindow window, Axis axis )
        {
            Window = window;
            Axis = axis;
        }

        private bool isFirstTime = true;

        #region ITool Members

        public ChartWindow Window { get; set; }
        public Axis Axis { get; set; }
        public ICustomElement ToolElement { get; set; }
        public ICustomElement MouseOverElement { get; set; }
        public ICustomElement SimpleStudyElement { get; set; }
        public Cursor Cursor { get { return Cursors.Hand; } }
        public string Name { get { return "Simple Zoom"; } }

        public void Use( Point point, bool isMouseButtonDown )
        {
            if( isMouseButtonDown )
            {
                if( isFirstTime )
                {
                    isFirstTime = false;

                    Point start = point;
                    Point end = point;

                    start.Y = Axis.r.Y;
                    end.Y = Axis.r.Bottom;

                    ToolElement = new SelectionRectangle( start, end, Properties.Settings.Default.colorScheme.axisColor, Axis );
                }
                else
                {
                    ITwoPointsElement twoPointsElement = ToolElement as ITwoPointsElement;

                    if( twoPointsElement != null )
                    {
                        Point p = point;
                        // Pinning y keeps the height at the plot height, so only the width changes
                        // while dragging.
                        p.Y = Axis.r.Bottom;
                        twoPointsElement.P2 = Axis.Get( p );
                    }
                }
            }
            else
            {
                // A press must have come before the release, so that ToolElement is the rectangle.
                Rectangle rect = ( ToolElement as SelectionRectangle ).Rectangle;

                if( rect.Width < 3 || rect.Height < 3 )
                {
                    Window.ZoomOut( true );
                }
                else
                {
                    int x = Axis.GetXValueNormalized( rect.X );

                    // The bar count is inclusive: bars 20 to 29 give 10.
                    Window.ZoomIn( x, Axis.GetXValueNormalized( rect.Right ) - x + 1 );
                }
            }
        }

        #endregion
    }
}
