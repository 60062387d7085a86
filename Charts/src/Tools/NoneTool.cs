/*
 * Tool that does nothing: it shows the default cursor, Use ignores every point and button state,
 * and the element properties are only stored, never read or set by the tool itself.
 */
using System.Windows.Forms;
using System.Drawing;
using WellaRio.Drawing;

namespace WellaRio.Tools
{
    public class NoneTool : ITool
    {
        public NoneTool()
        {
        }

        /// <summary>
        /// Only stores the window and axis; Use never reads them.
        /// </summary>
        public NoneTool( ChartWindow window, Axis axis )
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
        public Cursor Cursor { get { return Cursors.Default; } }
        public string Name { get { return "None"; } }

        public void Use( Point point, bool isMouseButtonDown )
        {
        }

        #endregion
    }
}
