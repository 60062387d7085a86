/*
 * Mouse tool that either drags the element under the cursor or draws a new element of the type in
 * Window.SelectedEditTool. The first press creates the element with both points at the press
 * position. Later calls while the button is down, and the release, move its second point through
 * Axis.Get. Release clears ToolElement, while SimpleStudyElement keeps the created element.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WellaRio.Drawing;
using WellaRio.Properties;

namespace WellaRio.Tools
{
    public class DrawTool : ITool
    {
        public DrawTool()
        {
        }

        public DrawTool( ChartWindow window, Axis axis )
        {
            Window = window;
            Axis = axis;
        }

        /// <summary>
        /// Set to false by the first press and never reset here, so one instance creates at most
        /// one element.
        /// </summary>
        private bool isFirstTime = true;

        #region ITool Members

        public ChartWindow Window { get; set; }
        public Axis Axis { get; set; }
        public ICustomElement ToolElement { get; set; }
        public ICustomElement MouseOverElement { get; set; }
        public ICustomElement SimpleStudyElement { get; set; }
        public Cursor Cursor { get { return Cursors.Cross; } }
        public string Name { get { return "Draw"; } }

        public void Use( Point point, bool isMouseButtonDown )
        {
            if( MouseOverElement != null )
            {
                MouseOverElement.Drag( point, isMouseButtonDown );
            }
            else if( typeof( ICustomElement ).IsAssignableFrom( Window.SelectedEditTool ) )
            {
                // Null when no element exists yet or the element is not a two-point one; such
                // elements are created but never stretched.
                ITwoPointsElement twoPointsElement = ToolElement as ITwoPointsElement;

                if( isMouseButtonDown )
                {
                    if( isFirstTime )
                    {
                        isFirstTime = false;

                        ChartPoint chartPoint = Axis.Get( point );
                        // The chosen type needs a constructor taking two chart points, the color
                        // scheme, width, dash style, axis and font, in that order.
                        ICustomElement customElement = (ICustomElement)Activator.CreateInstance( Window.SelectedEditTool, new object[] { chartPoint, chartPoint, Properties.Settings.Default.colorScheme, Properties.Settings.Default.defaultEditToolWidth, System.Drawing.Drawing2D.DashStyle.Solid, Axis, Window.Font } );

                        ToolElement = customElement;
                        SimpleStudyElement = customElement;
                    }
                    else if( twoPointsElement != null )
                    {
                        twoPointsElement.P2 = Axis.Get( point );
                    }
                }
                else
                {
                    if( twoPointsElement != null )
                    {
                        twoPointsElement.P2 = Axis.Get( point );
                    }

                    ToolElement = null;
                }
            }
        }

        #endregion
    }
}
