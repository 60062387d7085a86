/*
 * Contract shared by the chart's mouse tools: the window and axis they act on, the elements they
 * create or drag, their cursor and name, and Use, called with each pointer position and button
 * state.
 */
using System.Drawing;
using System.Windows.Forms;
using WellaRio.Drawing;

namespace WellaRio.Tools
{
    public interface ITool
    {
        ChartWindow Window { get; set; }
        Axis Axis { get; set; }
        ICustomElement ToolElement { get; set; }
        ICustomElement MouseOverElement { get; set; }
        ICustomElement SimpleStudyElement { get; set; }
        Cursor Cursor { get; }
        string Name { get; }
        void Use( Point point, bool isMouseButtonDown );
    }
}
