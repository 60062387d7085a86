/*
 * Declares five axis kinds: time, volume, two decimal scales, indicator.
 */
namespace WellaRio.AxisProvider
{
    public enum AxisTypeEnum
    {
        Time,
        Volume,
        DecimalLinear,
        DecimalLogaritmic,
        Indicator
    }
}
