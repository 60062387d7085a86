/*
 * Holds saved layouts. Each Layout records window bounds and state, display flags, the symbol,
 * duration and study choices, and two indicator collections that use IndicatorCollection's custom
 * XML.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WellaRio.Settings
{
    public class LayoutCollection : List<Layout>
    {
        public LayoutCollection()
            : base()
        {
        }

        public LayoutCollection(IEnumerable<Layout> collection)
            : base(collection)
        {
        }

        public LayoutCollection(int capacity)
            : base(capacity)
        {
        }
    }

    public class Layout
    {
        public Rectangle clientRectangle;

        public FormWindowState windowState;

        public bool alwaysOnTop;

        public bool fullScreen;

        /// <summary>
        /// Both collections start empty, so a newly built layout has empty lists rather than null
        /// ones.
        /// </summary>
        public IndicatorCollection configuredIndicators = new IndicatorCollection();
        public IndicatorCollection usedIndicators = new IndicatorCollection();

        public Security symbol;

        public Duration duration;
        public int timeUnit;

        public bool keepChartUpdated;

        public string selectedSimpleStudy;
        public int selectedAdvancedStudy;
        public WellaRio.Drawing.BarDisplayEnum chartType;
        public WellaRio.AxisProvider.AxisTypeEnum yAxisType;
    }
}
