/*
 * Checks that presets and layouts carry a chart's indicators, colours and display choices to
 * another chart window or a rebuilt one. It also checks that they survive XML serialization and a
 * save and reload of the application settings. Windows are opened through Ui against the connected
 * feed, given an SMA and an RSI by WithIndicators, and compared by AssertSameIndicators. Because
 * the tests write the shared Settings.Default, the class captures its colour scheme, presets and
 * layouts on construction and writes them back and saves in Dispose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using WellaRio;
using WellaRio.AxisProvider;
using WellaRio.Drawing;
using WellaRio.Indicators;
using WellaRio.Settings;
using Xunit;
using Settings = WellaRio.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// In the shared "feed" collection, so these tests never run in parallel with the others there
    /// that use the feed or change Settings.Default.
    /// </summary>
    [Collection("feed")]
    public class PresetLayoutTests : IDisposable
    {
        readonly ColorScheme colors = Settings.Default.colorScheme;
        /// <summary>
        /// The current presets and layouts wrapped in new collections at construction, so Dispose
        /// can put them back after a test replaces them.
        /// </summary>
        readonly PresetCollection presets = new PresetCollection(Settings.Default.presets);
        readonly LayoutCollection layouts = new LayoutCollection(Settings.Default.layouts);

        public PresetLayoutTests()
        {
            FeedCollection.Connect();
        }

        public void Dispose()
        {
            // Saving after restoring returns the persisted settings to what they were, since
            // SettingsKeepPresetsAndLayouts saves its own values.
            Settings.Default.colorScheme = colors;
            Settings.Default.presets = presets;
            Settings.Default.layouts = layouts;
            Settings.Default.Save();
        }

        static ChartWindow WithIndicators()
        {
            // The window is already backfilled by Ui.Open when the indicators are added.
            ChartWindow window = Ui.Open(Security.CreateStock("ACME", "SMART"));
            window.AddIndicator(new SMA { Period = 20, Color = Color.Blue });
            window.AddIndicator(new RSI { Period = 5 });
            return window;
        }

        static void AssertSameIndicators(ChartWindow window)
        {
            // Order matters: the SMA must come before the RSI, and no other indicator may be
            // present.
            Assert.Equal(new[] { "SMA", "RSI" }, window.Indicators.Select(i => i.GetType().Name));
            SMA sma = window.Indicators.OfType<SMA>().Single();
            Assert.Equal(20, sma.Period);
            // Colours are compared as ARGB values because Color equality also compares whether a
            // colour is named, so a deserialized blue may not equal Color.Blue.
            Assert.Equal(Color.Blue.ToArgb(), sma.Color.ToArgb());
            Assert.Equal(5, window.Indicators.OfType<RSI>().Single().Period);
            // Exactly one indicator panel must exist for the two indicators.
            Assert.Single(window.IndicatorPanels);
        }

        static T RoundTrip<T>(T value)
        {
            // Serializes to an XML string and reads it back, so anything XmlSerializer does not
            // keep is missing from the returned copy.
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                using (var reader = new StringReader(writer.ToString()))
                    return (T)serializer.Deserialize(reader);
            }
        }

        [Fact]
        public void SavedPresetGivesAnotherChartItsIndicatorsAndColours()
        {
            ChartWindow first = WithIndicators(), second = null;
            try
            {
                // The black background is set on a fresh default scheme so the preset saved next
                // carries it.
                Settings.Default.colorScheme = ColorScheme.Default;
                Settings.Default.colorScheme.backColor = Color.Black;
                first.SavePreset("test preset");
                int count = Settings.Default.presets.Count;
                // a preset of the same name is replaced only when the user agrees
                var messages = Ui.AnswerMessageBoxes(() => first.SavePreset("test preset"));
                Assert.Equal(new[] { string.Format(WellaRio.Properties.Resources.confirmProfileOverwrite, "test preset") }, messages);
                // The confirmation box is closed by AnswerMessageBoxes, and the preset count must
                // stay the same: no second preset of that name is added.
                Assert.Equal(count, Settings.Default.presets.Count);

                // The scheme is reset so the black background can only come back through the
                // preset.
                Settings.Default.colorScheme = ColorScheme.Default;
                second = Ui.Open(Security.CreateStock("WIDG", "SMART"));
                // The EMA checks that applying the preset replaces the window's indicators instead
                // of adding to them.
                second.AddIndicator(new EMA());
                // The preset is taken from an XML round trip of the saved collection, as it would
                // be after the settings are stored.
                second.ApplyPreset(RoundTrip(Settings.Default.presets).Single(p => p.name == "test preset"));
                Ui.PumpUntil(() => !second.IsBackFilling);

                AssertSameIndicators(second);
                Assert.Equal(Color.Black.ToArgb(), Settings.Default.colorScheme.backColor.ToArgb());
                Assert.Equal(Color.Black.ToArgb(), second.BackColor.ToArgb());
            }
            finally
            {
                first.Close();
                if (second != null)
                    second.Close();
            }
        }

        [Fact]
        public void LayoutRebuildsTheChartWindow()
        {
            ChartWindow window = WithIndicators(), rebuilt = null;
            try
            {
                // Display choices the layout must carry; the time frame change starts a backfill,
                // awaited below.
                window.TimeFrame = 60;
                window.chartType = BarDisplayEnum.OHLC;
                window.yAxisType = AxisTypeEnum.DecimalLogaritmic;
                Ui.PumpUntil(() => !window.IsBackFilling);

                // The layout goes through XML inside a LayoutCollection, the type the settings
                // keep layouts in, before the original window is closed.
                Layout layout = RoundTrip(new LayoutCollection { window.GetLayout() }).Single();
                window.Close();
                rebuilt = new ChartWindow(layout);
                rebuilt.Show();
                Ui.PumpUntil(() => !rebuilt.IsBackFilling);

                Assert.Equal(window.Security, rebuilt.Security);
                Assert.Equal(60, rebuilt.TimeFrame);
                // 35 non-empty hourly bars, the same count ChartWindowTests expects after
                // switching to 60 minutes.
                Assert.Equal(35, rebuilt.BarList.Count(b => !b.IsEmpty()));
                Assert.Equal(BarDisplayEnum.OHLC, rebuilt.chartType);
                Assert.Equal(AxisTypeEnum.DecimalLogaritmic, rebuilt.yAxisType);
                AssertSameIndicators(rebuilt);

                // a time frame that the settings no longer list leaves the chart on the one its box shows
                rebuilt.Close();
                // With timeUnit 10, the bar list interval and the time frame box must both show 5
                // minutes, so data and display agree.
                layout.timeUnit = 10;
                rebuilt = new ChartWindow(layout);
                rebuilt.Show();
                Ui.PumpUntil(() => !rebuilt.IsBackFilling);
                Assert.Equal(5, rebuilt.BarList.Interval);
                Assert.Equal("5 min", Ui.Find<System.Windows.Forms.ToolStrip>(rebuilt, "toolStrip").Items["timeFrameComboBox"].Text);
            }
            finally
            {
                window.Close();
                if (rebuilt != null)
                    rebuilt.Close();
            }
        }

        [Fact]
        public void SettingsKeepPresetsAndLayouts()
        {
            ChartWindow window = WithIndicators();
            Layout layout = window.GetLayout();
            // A single preset named kept replaces all presets, and the same layout is stored
            // twice.
            Settings.Default.presets = new PresetCollection { window.CreatePreset("kept") };
            Settings.Default.layouts = new LayoutCollection { layout, layout };
            window.Close();
            // Saved to the settings store so the new Settings instance below has persisted values
            // to read.
            Settings.Default.Save();

            // A new Settings object loads the saved values, so presets and layouts are checked
            // after passing through the settings store.
            var loaded = new Settings();
            Preset preset = loaded.presets.Single();
            Assert.Equal("kept", preset.name);
            Assert.Equal(new[] { "SMA", "RSI" }, preset.usedIndicators.Select(i => i.GetType().Name));
            Assert.Equal(20, preset.usedIndicators.OfType<SMA>().Single().Period);
            Assert.Equal(5, preset.usedIndicators.OfType<RSI>().Single().Period);
            // A preset carries a configuration for every indicator type the provider knows, not
            // only for the two in use.
            Assert.Equal(IndicatorKnownTypesProvider.GetKnownTypes().Count, preset.configuredIndicators.Count);
            Assert.Equal("ACME", loaded.layouts[0].symbol.Symbol);
            // The restored layout keeps the window's two indicators.
            Assert.Equal(2, loaded.layouts[0].usedIndicators.Count);

            // the free edition reopens the first kept chart only
            var charts = new Charts();
            try
            {
                charts.RestoreLayouts();
                // Two layouts were stored, yet only one window opens.
                Assert.Single(charts.ChartWindows);
                Ui.PumpUntil(() => !charts.ChartWindows[0].IsBackFilling);
            }
            finally
            {
                charts.ChartWindows.ToList().ForEach(w => w.Close());
                charts.Dispose();
            }
        }
    }
}
