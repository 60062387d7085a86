/*
 * Enumerations for how chart bars are drawn and whether a position is opening or closing.
 */
using System.Xml.Serialization;

namespace WellaRio.Drawing
{
    // chart
    public enum BarDisplayEnum
    {
        OHLC,
        Candlestick,
        Line
    }

    // position
    public enum PositionOpenCloseEnum
    {
        Opening, 
        Closing 
    };
}
