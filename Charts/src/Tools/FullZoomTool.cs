/*
 * Zoom tool that draws a selection rectangle while the button is held and zooms to it on release.
 * The first press creates the rectangle at the press point, and later calls with the button down
 * set its second corner through Axis.Get. On release, a rectangle under 3 pixels in width or
 * height zooms out; otherwise the bars and prices it covers become the new view.
 */
using System.Windows.Forms;
using System.Drawing;
using WellaRio.Drawing;
using WellaRio.Properties;

namespace WellaRio.Tools
{
    public class FullZoomTool : IZoomTool
    {
        public FullZoomTool()
        {
        }

        public FullZoomTool( ChartWindow window, Axis axis )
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
        public string Name { get { return "Full Zoom"; } }

        public void Use( Point point, bool isMouseButtonDown )
        {
            if( isMouseButtonDown )
            {
                if( isFirstTime )
                {
                    isFirstTime = false;
                    ToolElement = new SelectionRectangle( point, point, Properties.Settings.Default.colorScheme.axisColor, Axis );
                }
                else
                {
                    ITwoPointsElement twoPointsElement = ToolElement as ITwoPointsElement;

                    if( twoPointsElement != null )
                    {
                        twoPointsElement.P2 = Axis.Get( point );
                    }
                }
            }
            else
            {
                // A press must have come first, so that ToolElement holds a SelectionRectangle.
                Rectangle rect = ( ToolElement as SelectionRectangle ).Rectangle;

                if( rect.Width < 3 || rect.Height < 3 )
                {
                    Window.ZoomOut( false );
                }
                else
                {
                    int x = Axis.GetXValueNormalized( rect.X );
                    // Counts bars inclusively: a left bar of 10 and a right bar of 14 give dx = 5.
                    int dx = Axis.GetXValueNormalized( rect.Right ) - x + 1;

                    // The bottom pixel edge gives the base value Y and the top edge gives the
                    // other end, so dY is the span between them.
                    decimal Y1 = Axis.GetYValue( rect.Bottom );
                    decimal Y2 = Axis.GetYValue( rect.Y );
                    decimal Y = Y1;
                    decimal dY = Y2 - Y1;

                    Window.ZoomIn( x, dx, Y, dY );
                }
            }
        }

        #endregion
    }
}
