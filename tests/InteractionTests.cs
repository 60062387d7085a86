/*
 * Drives a shown chart window and its drawing pieces the way a user would, then checks the
 * results. It reads the window's public state, and uses reflection on private fields where nothing
 * public exposes them. InteractionTests opens a fresh window for each test, feeds synthetic mouse
 * events into the chart panel through Drag, and restores the left-button tool setting afterwards.
 * StudyTests and GraphTests use no window: they build an Axis by hand over generated daily bars.
 * With it they test hit regions, marker drags and painted pixels, deriving pixel and price
 * expectations from the Axis arguments each test passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WellaRio;
using WellaRio.AxisProvider;
using WellaRio.Drawing;
using WellaRio.Indicators;
using WellaRio.Properties;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing the "feed" collection keeps xUnit from running these tests in parallel with the
    /// other classes in that collection, which use the same feed and settings.
    /// </summary>
    [Collection("feed")]
    public class InteractionTests : IDisposable
    {
        readonly ChartWindow window;
        /// <summary>
        /// Captured when the instance is built, before the test changes it; xUnit builds one
        /// instance per test, so Dispose puts back the value that test found.
        /// </summary>
        readonly string leftTool = Settings.Default.lmbToolType;

        /// <summary>
        /// Connects before opening the window, since the window backfills its bars from the feed
        /// while Ui.Open pumps messages until backfilling ends.
        /// </summary>
        public InteractionTests()
        {
            FeedCollection.Connect();
            window = Ui.Open(Security.CreateStock("ACME", "SMART"));
        }

        /// <summary>
        /// Restoring the tool setting matters because Drag writes it into the shared
        /// Settings.Default, which later tests read.
        /// </summary>
        public void Dispose()
        {
            Settings.Default.lmbToolType = leftTool;
            window.Close();
        }

        /// <summary>
        /// Reads a private instance field by name. The field must be declared on BufferedPanel
        /// itself, because GetField with these flags does not see private fields of base classes.
        /// An unknown name makes the GetValue call fail on a null FieldInfo.
        /// </summary>
        static T Field<T>(BufferedPanel panel, string name)
        {
            return (T)typeof(BufferedPanel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
        }

        /// <summary>
        /// Calls the protected handler named by handler through reflection, so the panel's own
        /// override runs just as for a real event: always the left button, one click, no wheel
        /// delta, at the given panel coordinates.
        /// </summary>
        static void Mouse(Control control, string handler, Point point)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });
        }

        /// <summary>
        /// A left-button drag, as the panel receives it.
        /// </summary>
        void Drag(string tool, Point from, Point to)
        {
            // The tool is chosen through the shared left-button setting before any event arrives;
            // Dispose restores it.
            Settings.Default.lmbToolType = tool;
            // A move to the start point comes first so the panel has seen the pointer there before
            // the button goes down.
            Mouse(window.ChartPanel, "OnMouseMove", from);
            Mouse(window.ChartPanel, "OnMouseDown", from);
            // One intermediate move at the midpoint, for example (200, 150) for a drag from (100,
            // 100) to (300, 200), so the pointer is seen moving before the release.
            Mouse(window.ChartPanel, "OnMouseMove", new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            Mouse(window.ChartPanel, "OnMouseMove", to);
            // Releasing at the end point completes the gesture with the same coordinates as the
            // last move.
            Mouse(window.ChartPanel, "OnMouseUp", to);
        }

        [Fact]
        public void DrawToolLeavesOneStudyAtTheDraggedPoints()
        {
            // Chooses which study the draw tool creates, so the drag below builds a FreeLine.
            window.SelectedEditTool = typeof(FreeLine);
            // The panel's own axis, so pixel points can be turned into chart points the same way
            // the panel does.
            Axis axis = Field<Axis>(window.ChartPanel, "axis");
            Drag("WellaRio.Tools.DrawTool", new Point(100, 100), new Point(300, 200));

            // The drag must leave exactly one element in the panel's study list, with its end
            // points equal to the chart points under the press and release pixels.
            var studies = Field<List<ICustomElement>>(window.ChartPanel, "simpleStudyElements");
            FreeLine line = Assert.IsType<FreeLine>(Assert.Single(studies));
            Assert.Equal(axis.Get(new Point(100, 100)), line.P1);
            Assert.Equal(axis.Get(new Point(300, 200)), line.P2);
            // The new study must also be in the panel's general element list.
            Assert.Contains(line, Field<List<IDrawableElement>>(window.ChartPanel, "elements"));

            // with no study chosen, a drag over empty chart draws nothing
            window.SelectedEditTool = null;
            Drag("WellaRio.Tools.DrawTool", new Point(100, 250), new Point(300, 260));
            // studies is the same list object read earlier, so this checks that it still holds
            // only the first line.
            Assert.Single(studies);
        }

        [Fact]
        public void SimpleZoomShowsTheRangesBarsAndAClickZoomsOut()
        {
            // The bar count shown before zooming, which the zoom-out click must bring back.
            int fittedCount = window.BarCount;
            Axis axis = Field<Axis>(window.ChartPanel, "axis");
            // Bar positions under the drag's two end pixels, read before the drag changes the
            // axis; say first is 40 and last 60.
            int first = axis.GetXValueNormalized(100), last = axis.GetXValueNormalized(300);
            Drag("WellaRio.Tools.SimpleZoomTool", new Point(100, 150), new Point(300, 150));

            // The zoomed view starts at the bar under the press point.
            Assert.Equal(window.BarList[first].dateTime, window.DateTime);
            // Both end bars are included, so bars 40 to 60 give 21.
            Assert.Equal(last - first + 1, window.BarCount);
            List<WellaRio.Bar> shown = window.BarList.Get(first, last - first + 1);
            // The price window must strictly enclose every low and high of the shown bars: Price
            // is its bottom and Price plus PriceRange its top.
            Assert.True(window.Price < shown.Min(b => b.Low) && window.Price + window.PriceRange > shown.Max(b => b.High));

            // A press and release at the same pixel is a click, and it returns the view to the bar
            // count it had before zooming.
            Drag("WellaRio.Tools.SimpleZoomTool", new Point(200, 150), new Point(200, 150));
            Assert.Equal(fittedCount, window.BarCount);
        }

        [Fact]
        public void FullZoomSetsThePriceRangeToo()
        {
            Axis axis = Field<Axis>(window.ChartPanel, "axis");
            Drag("WellaRio.Tools.FullZoomTool", new Point(100, 80), new Point(300, 200));

            // Like the simple zoom, the bar count covers both end bars inclusively.
            Assert.Equal(axis.GetXValueNormalized(300) - axis.GetXValueNormalized(100) + 1, window.BarCount);
            // Pixel y grows downward, so the lower drag edge at y 200 gives the bottom price.
            Assert.Equal(axis.GetYValue(200), window.Price);
            // The range is the price at the upper edge, y 80, minus the price at y 200.
            Assert.Equal(axis.GetYValue(80) - axis.GetYValue(200), window.PriceRange);
        }

        [Fact]
        public void IndicatorsGoOnTheirPanelsPaintAndLeave()
        {
            // Runs the add, paint and remove cycle for each indicator type the provider lists, one
            // at a time on the same window, so each pass starts with no indicators.
            foreach (Type type in IndicatorKnownTypesProvider.GetKnownTypes())
            {
                // Each listed type needs a public parameterless constructor.
                var indicator = (IIndicator)Activator.CreateInstance(type);
                window.AddIndicator(indicator);
                // Adding an indicator starts a backfill, and its values are checked only after
                // that ends.
                Ui.PumpUntil(() => !window.IsBackFilling);

                // SingleOrDefault fails the test if more than one indicator panel exists, and
                // gives null when no panel was made.
                IndicatorPanel panel = window.IndicatorPanels.SingleOrDefault();
                // Overlays are drawn on the chart panel itself; any other indicator must get a
                // panel holding only itself.
                if (indicator.IsOverlay)
                    Assert.Contains(indicator, window.ChartPanel.Indicators);
                else
                    Assert.Equal(new[] { indicator }, panel.Indicators);
                // Paints the chart panel and, when present, the indicator panel off screen, so an
                // exception in their painting fails the test; the Where drops the null panel of an
                // overlay.
                foreach (Control shown in new Control[] { window.ChartPanel, panel }.Where(c => c != null))
                    using (var bitmap = new Bitmap(shown.Width, shown.Height))
                        shown.DrawToBitmap(bitmap, new Rectangle(Point.Empty, shown.Size));
                // Every value list the indicator produced must hold values once the backfill is
                // done.
                Assert.All(indicator.IndicatorValueList, v => Assert.NotEmpty(v.Values));

                // Removing must leave neither the indicator nor its panel behind, and the panel it
                // used is disposed.
                window.RemoveIndicator(indicator);
                Assert.Empty(window.Indicators);
                Assert.Empty(window.IndicatorPanels);
                if (panel != null)
                    Assert.True(panel.IsDisposed);
            }
        }

        [Fact]
        public void CancelledStudyPropertiesRestoreTheEditedValues()
        {
            // The period set before the dialog opens is the value Cancel must bring back.
            var sma = new SMA { Period = 12 };
            using (var study = new StudyProperties(sma, null, false))
            {
                // Shown modelessly so the test keeps running and can change values while the
                // dialog is open.
                study.Show();
                // as the property grid sets them
                sma.Period = 30;
                sma.Color = Color.Blue;
                // Cancel is pressed through the button found by name, as a user would.
                Ui.Find<Button>(study, "cancelButton").PerformClick();
                Assert.Equal(DialogResult.Cancel, study.DialogResult);
            }
            // Both values are restored: the period to 12, and the colour, never set here, to Red,
            // the value this SMA started with.
            Assert.Equal(12, sma.Period);
            Assert.Equal(Color.Red, sma.Color);
        }
    }

    /// <summary>
    /// Hit testing and dragging of drawn studies against hand-built axes, with no window or feed.
    /// </summary>
    public class StudyTests
    {
        [Fact]
        public void StudiesFarOutsideAZoomedChartKeepTheirHitRegionsOnIt()
        {
            // three of two hundred daily bars, 125 pixels each: the studies reach tens of thousands of pixels past the chart
            var axis = new Axis(new DateTime(2010, 4, 11), 100m, 3, 10m, new Rectangle(0, 0, 500, 400), AxisTests.DailyBars(200), AxisTypeEnum.DecimalLinear, false);
            // The line runs from before the first daily bar to far past the shown range and from
            // price 0 to 200, so at this zoom its ends lie far outside the 500 by 400 chart.
            var from = new ChartPoint(new DateTime(2010, 1, 1), 0m);
            var to = new ChartPoint(new DateTime(2010, 7, 19), 200m);
            var line = new FreeLine(from, to, WellaRio.Settings.ColorScheme.Default, 1, DashStyle.Solid, axis, SystemFonts.DefaultFont);
            // The pixel ends come from Get with false; their horizontal span of more than 20000
            // pixels shows they are not held inside the chart.
            Point a = axis.Get(from, false), b = axis.Get(to, false);
            Assert.True(b.X - a.X > 20000);

            // The line's y at x 250 by linear interpolation between the far ends. The product is
            // taken in long because both factors can reach tens of thousands of pixels and could
            // overflow int before the division.
            int x = 250, y = a.Y + (int)((long)(b.Y - a.Y) * (x - a.X) / (b.X - a.X));
            // The interpolated point lies inside the chart, so the hit tests below are about a
            // visible part of the line.
            Assert.InRange(y, 0, 400);
            // A point on the line hits it while one 30 pixels below misses, so the hit region
            // follows the line even with both ends far off the chart.
            Assert.True(line.Contains(new Point(x, y)));
            Assert.False(line.Contains(new Point(x, y + 30)));

            // The Fibonacci study built on the same two points must also be hit at that point on
            // their connecting line.
            var fibonacci = new FibonacciLines(from, to, WellaRio.Settings.ColorScheme.Default, 1, DashStyle.Solid, axis, SystemFonts.DefaultFont);
            Assert.True(fibonacci.Contains(new Point(x, y)));
        }

        [Fact]
        public void DraggedMarkersKeepTheirPriceInsideTheBar()
        {
            // bars from 9 to 11, 10 pixels a bar and a unit
            var axis = new Axis(new DateTime(2010, 1, 1), 0m, 10, 20m, new Rectangle(0, 0, 110, 200), AxisTests.DailyBars(20), AxisTypeEnum.DecimalLinear, false);
            // A time and price inside a bar, used as both points of each marker.
            var at = new ChartPoint(new DateTime(2010, 1, 3), 10.5m);
            foreach (ICustomElement marker in new ICustomElement[] {
                new BuyMarker(at, at, WellaRio.Settings.ColorScheme.Default, 1, DashStyle.Solid, axis, SystemFonts.DefaultFont),
                new SellMarker(at, at, WellaRio.Settings.ColorScheme.Default, 1, DashStyle.Solid, axis, SystemFonts.DefaultFont) })
            {
                // Reads Price and Time by reflection from the marker's concrete type.
                Func<string, object> get = name => marker.GetType().GetProperty(name).GetValue(marker);
                Point p = axis.Get(at, false);
                // The drag begins at the marker's own pixel.
                marker.Drag(p, true);
                // Twenty pixels right is two bars at 10 pixels a bar, so the time moves two days
                // while the price stays 10.5.
                marker.Drag(p + new Size(20, 0), true);
                Assert.Equal(10.5m, get("Price"));
                Assert.Equal(new DateTime(2010, 1, 5), get("Time"));
                // Fifty pixels up would be five price units, 15.5, but the price is held at the
                // bar's top of 11.
                marker.Drag(p + new Size(20, -50), true);
                Assert.Equal(11m, get("Price"));
                // Each marker's sequence ends with false back at the start pixel before the next
                // marker is tried.
                marker.Drag(p, false);
            }
        }
    }

    /// <summary>
    /// Paints elements straight onto bitmaps and compares pixels.
    /// </summary>
    public class GraphTests
    {
        /// <summary>
        /// Paints one element on a new bitmap, which starts fully transparent. The Graphics is
        /// disposed here, but the bitmap goes to the caller.
        /// </summary>
        static Bitmap Paint(IDrawableElement element, Size size)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                element.Paint(g);
            return bitmap;
        }

        [Fact]
        public void DotsOutsideTheViewAreSkippedOnAnAxisAwayFromTheOrigin()
        {
            // view of bars 5 to 14 at x 50, 10 pixels a bar: bar 2 is left of it, bar 9 sits at x 50 + 50
            var axis = new Axis(new DateTime(2010, 1, 6), 0m, 10, 20m, new Rectangle(50, 20, 110, 200), AxisTests.DailyBars(20), AxisTypeEnum.DecimalLinear, false);
            // One dot on a bar left of the view and one inside it, both at price 10.
            var dots = new List<ChartPoint> { new ChartPoint(new DateTime(2010, 1, 3), 10m), new ChartPoint(new DateTime(2010, 1, 10), 10m) };
            Bitmap bitmap = Paint(new DottedGraph(dots, Color.Red, axis), new Size(300, 300));
            int y = axis.GetY(10m, false);
            // The pixel at the view's left edge stays transparent, so the dot outside the view is
            // neither painted nor pulled onto the edge.
            Assert.Equal(0, bitmap.GetPixel(50, y).A);
            // The dot inside the view lands at x 100 in the exact red it was given.
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(100, y).ToArgb());
        }

        [Fact]
        public void ALineOfOnePointDrawsNothing()
        {
            var axis = new Axis(new DateTime(2010, 1, 1), 0m, 10, 20m, new Rectangle(0, 0, 110, 200), AxisTests.DailyBars(20), AxisTypeEnum.DecimalLinear, false);
            // A line graph given a single point.
            var line = new LineGraph(new List<ChartPoint> { new ChartPoint(new DateTime(2010, 1, 3), 10m) }, Color.Red, 1, DashStyle.Solid, axis);
            Bitmap bitmap = Paint(line, new Size(120, 210));
            // The bitmap stays fully transparent where that point lands, so nothing at all is
            // drawn for it.
            Assert.Equal(0, bitmap.GetPixel(30, 100).A);
        }

        [Theory]
        [InlineData(7 * 1440)]
        [InlineData(30 * 1440)]
        public void WeekAndMonthLabelsDependOnTheDisplayedBarsOnly(int interval)
        {
            // the same ten displayed bars, once at the end of a long history and once alone
            Func<int, Bitmap> paintLastTen = count =>
            {
                // Builds count bars of the given interval that end just before a fixed anchor,
                // each bar one step earlier than the next.
                var stock = Security.CreateStock("ABC", "SMART");
                var list = new WellaRio.BarList(interval, stock, true, null);
                for (int i = 0; i < count; i++)
                {
                    // 10080 is 7 * 1440, the weekly case of the theory data, stepping back seven
                    // days a bar; the 30-day case steps back calendar months.
                    DateTime time = interval == 10080 ? new DateTime(2015, 1, 5).AddDays(7 * (i - count)) : new DateTime(2015, 1, 1).AddMonths(i - count);
                    list.Add(new WellaRio.Bar(interval, 10m, 11m, 9m, 10m, 1, time, stock));
                }
                // The axis starts ten bars before the end and shows ten bars, so both histories
                // display the same last ten.
                var axis = new Axis(list[count - 10].dateTime, 0m, 10, 20m, new Rectangle(0, 0, 600, 30), list, AxisTypeEnum.DecimalLinear, false);
                // The bitmap is one pixel wider and taller than the axis rectangle, so marks on
                // its right and bottom edges are compared too.
                return Paint(new TimeAxis(axis.r, axis, Color.Black, Color.White, Color.Gray, SystemFonts.DefaultFont), new Size(601, 31));
            };
            // Ten bars alone against the same last ten after 390 earlier ones.
            Bitmap alone = paintLastTen(10), afterHistory = paintLastTen(400);
            // Every pixel must match, so a label that depended on bars outside the view would show
            // up as a difference.
            for (int x = 0; x < alone.Width; x++)
                for (int y = 0; y < alone.Height; y++)
                    Assert.Equal(alone.GetPixel(x, y), afterHistory.GetPixel(x, y));
        }
    }
}
