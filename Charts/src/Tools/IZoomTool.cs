namespace WellaRio.Tools
{
    /// <summary>
    /// A tool that changes the visible part of the chart rather than drawing on it.
    /// </summary>
    public interface IZoomTool : ITool
    {
    }
}
