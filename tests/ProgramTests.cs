/*
 * Supplies Ui, the helpers the test classes use to open chart windows, pump Windows Forms
 * messages, find child controls and collect message box texts. It also tests chart window
 * backfilling, the free edition's window limit, and the validation in the security and preferences
 * dialogs. Everything runs on the test thread. Modal dialogs and message boxes are handled by
 * Windows Forms timers, whose ticks arrive inside the modal loop those boxes run, so a test can
 * answer a box while the call that showed it is still blocked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WellaRio;
using WellaRio.Properties;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the program's windows on the test's thread: pumps their messages and answers the
    /// message boxes they show, keeping each box's text.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Runs pending messages every 10 milliseconds until done returns true or the wall-clock
        /// deadline, 15 seconds by default, passes. done is checked once more at the end, so the
        /// test fails with "timed out" if it never came true.
        /// </summary>
        public static void PumpUntil(Func<bool> done, int milliseconds = 15000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        public static List<string> AnswerMessageBoxes(Action action)
        {
            var texts = new List<string>();
            // A Windows Forms timer ticks on this thread and is also dispatched while a modal
            // message box runs its own loop inside action, which lets boxes be closed while action
            // is still waiting on them.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Boxes are found by their form's type name; the list is copied first because
                // closing a box changes Application.OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    var field = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    // Takes the message text from the box's private field when that field exists,
                    // otherwise the form's Text.
                    texts.Add(field != null ? (string)field.GetValue(box) : box.Text);
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                action();
                PumpUntil(() => true);
            }
            finally
            {
                // Stopped in finally so a failing action leaves no timer closing boxes in later
                // tests.
                timer.Stop();
            }
            // Texts in the order the boxes were closed; empty when none appeared.
            return texts;
        }

        /// <summary>
        /// A chart window for the security, shown and backfilled.
        /// </summary>
        public static ChartWindow Open(Security security)
        {
            var window = new ChartWindow(security);
            window.Show();
            // Returns only after the first backfill ends, so callers see the full bar list.
            PumpUntil(() => !window.IsBackFilling);
            return window;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single fails when no control, or more than one, has the
            // name.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }

    [Collection("feed")]
    public class ChartWindowTests
    {
        public ChartWindowTests()
        {
            // Connects before each test builds windows, since Show starts the backfill from the
            // feed.
            FeedCollection.Connect();
        }

        [Fact]
        public void ChartWindowBackfillsItsSecurity()
        {
            var window = new ChartWindow(Security.CreateStock("ACME", "SMART"));
            try
            {
                window.Show();
                // Backfill has already begun when Show returns, and is waited out below.
                Assert.True(window.IsBackFilling);
                Ui.PumpUntil(() => !window.IsBackFilling);

                // The description comes from the feed, not from the stock created above.
                Assert.Equal("Acme Corporation", window.Security.Description);
                // A new window uses five-minute bars.
                Assert.Equal(5, window.BarList.Interval);
                // a week: five days of 78 five minute bars
                Assert.Equal(390, window.BarList.Count(b => !b.IsEmpty()));
                Bar bar = window.BarList.Get(new DateTime(2026, 12, 11, 9, 30, 0));
                Assert.Equal("261211,0930,93.94,94.15,93.82,93.91,11400", bar.ToString());
                Assert.Equal(new DateTime(2026, 12, 11, 15, 55, 0), window.BarList.GetLastNotEmpty().dateTime);
                // The view ends at the latest bar: the first shown bar's index is the non-empty
                // count minus the shown count, for example 390 - 100 = 290.
                Assert.Equal(window.BarList.GetNotEmptyCount() - window.BarCount, window.BarList.IndexOf(window.DateTime));
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void TimeFrameChangeBackfillsTheNewInterval()
        {
            ChartWindow window = Ui.Open(Security.CreateStock("ACME", "SMART"));
            try
            {
                // Setting TimeFrame starts a new backfill at once.
                window.TimeFrame = 60;
                Assert.True(window.IsBackFilling);
                Ui.PumpUntil(() => !window.IsBackFilling);

                Assert.Equal(60, window.BarList.Interval);
                // Hourly bars over the same period give 35 non-empty bars.
                Assert.Equal(35, window.BarList.Count(b => !b.IsEmpty()));
                Assert.Equal(new DateTime(2026, 12, 7, 9, 0, 0), window.BarList.First(b => !b.IsEmpty()).dateTime);
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void FreeEditionOpensOneChartWindow()
        {
            var charts = new Charts();
            try
            {
                // The window limit below applies in the free edition, so the test first checks
                // that it is on.
                Assert.True(charts.IsFreeEdition);
                // Show and both OpenChart calls run while message boxes are answered, since each
                // may show one.
                List<string> messages = Ui.AnswerMessageBoxes(() =>
                {
                    charts.Show();
                    Assert.NotNull(charts.OpenChart(Security.CreateStock("ACME", "SMART")));
                    // A second window is refused with null, leaving the first open.
                    Assert.Null(charts.OpenChart(Security.CreateStock("WIDG", "SMART")));
                });
                // The order is fixed: the acknowledgement first, then the limit message for the
                // refused window.
                Assert.Equal(new[] { Resources.trialOverAcknowledge, Resources.freeVersionMaxWindowsExceeded }, messages);
                Assert.Single(charts.ChartWindows);
                Ui.PumpUntil(() => !charts.ChartWindows[0].IsBackFilling);
            }
            finally
            {
                charts.ChartWindows.ToList().ForEach(w => w.Close());
                charts.Close();
            }
        }
    }

    /// <summary>
    /// These tests open dialogs and never connect the feed; the collection still keeps them from
    /// running in parallel with classes that change Settings.Default.
    /// </summary>
    [Collection("feed")]
    public class DialogTests
    {
        [Fact]
        public void SecurityDialogRefusesAnEmptyRequiredField()
        {
            using (var dialog = new SecurityDialog())
            {
                dialog.Show();
                // Pressing OK with every field empty shows one message and sets no security.
                List<string> messages = Ui.AnswerMessageBoxes(() => Ui.Find<Button>(dialog, "okButton").PerformClick());
                Assert.Equal(new[] { Resources.enterAllBoldInfo }, messages);
                Assert.Null(dialog.Security);

                Ui.Find<TextBox>(dialog, "symbolTextBox").Text = "acme";
                // An option also needs a strike, so symbol and type alone are still refused.
                Ui.Find<ComboBox>(dialog, "typeComboBox").SelectedItem = SecurityType.Option;
                messages = Ui.AnswerMessageBoxes(() => Ui.Find<Button>(dialog, "okButton").PerformClick());
                Assert.Equal(new[] { Resources.enterAllBoldInfo }, messages);

                Ui.Find<TextBox>(dialog, "strikeTextBox").Text = "90";
                // With the strike filled in, no message appears and the dialog closes with OK.
                Assert.Empty(Ui.AnswerMessageBoxes(() => Ui.Find<Button>(dialog, "okButton").PerformClick()));
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                // The lower-case symbol that was typed comes back upper-cased.
                Assert.Equal("ACME", dialog.Security.Symbol);
                Assert.Equal(SecurityType.Option, dialog.Security.SecurityType);
                Assert.Equal(90m, dialog.Security.StrikePrice);
            }
        }

        [Fact]
        public void PreferencesTakeOnlyAPortAndCancelKeepsTheSavedSettings()
        {
            // Kept so the saved port can be restored at the end of the test.
            int port = Settings.Default.twsPort;
            using (var preferences = new Preferences())
            {
                preferences.Show();
                // A negative port is refused with the validation message; the dialog stays open
                // with no result and the setting unchanged.
                Ui.Find<TextBox>(preferences, "twsPortTextBox").Text = "-5";
                List<string> messages = Ui.AnswerMessageBoxes(() => Ui.Find<Button>(preferences, "okButton").PerformClick());

                Assert.Equal(new[] { Resources.errorValidating }, messages);
                Assert.True(preferences.Visible);
                Assert.Equal(DialogResult.None, preferences.DialogResult);
                Assert.Equal(port, Settings.Default.twsPort);

                Ui.Find<TextBox>(preferences, "twsPortTextBox").Text = "50000";
                Ui.Find<Button>(preferences, "okButton").PerformClick();
                Assert.Equal(DialogResult.OK, preferences.DialogResult);
                // A new Settings instance reads the saved store, showing that OK saved the port
                // and did not only set it in memory.
                Assert.Equal(50000, new Settings().twsPort);
            }
            // Puts the original port back and saves it, undoing the save made by OK.
            Settings.Default.twsPort = port;
            Settings.Default.Save();

            // the main window's Preferences: an OK refused for the port, then Cancel
            bool priceAxis = Settings.Default.drawPriceAxis;
            var charts = new Charts();
            // ShowPreferences blocks on its dialog, so this timer drives the dialog from inside
            // that dialog's loop once it appears.
            var driver = new System.Windows.Forms.Timer { Interval = 50 };
            Rectangle bounds = Rectangle.Empty;
            driver.Tick += (sender, e) =>
            {
                Preferences shown = Application.OpenForms.OfType<Preferences>().SingleOrDefault();
                if (shown == null)
                    return;
                // Stopped first so the dialog is driven only once.
                driver.Stop();
                // Bounds are recorded to check later that the dialog opened inside the primary
                // screen.
                bounds = shown.Bounds;
                Ui.Find<CheckBox>(shown, "drawPriceAxisCheckBox").Checked = !priceAxis;
                Ui.Find<TextBox>(shown, "twsPortTextBox").Text = "abc";
                // OK with a port that is not a number raises the validation message, answered by
                // the AnswerMessageBoxes timer, and leaves the dialog open for Cancel.
                Ui.Find<Button>(shown, "okButton").PerformClick();
                Ui.Find<Button>(shown, "cancelButton").PerformClick();
            };
            List<string> shownMessages = Ui.AnswerMessageBoxes(() =>
            {
                driver.Start();
                typeof(Charts).GetMethod("ShowPreferences", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(charts, new object[] { null });
            });
            charts.Dispose();
            Assert.Equal(new[] { Resources.errorValidating }, shownMessages);
            Assert.True(Screen.PrimaryScreen.Bounds.Contains(bounds), bounds.ToString());
            // After Cancel, both the flipped check box and the bad port are discarded.
            Assert.Equal(priceAxis, Settings.Default.drawPriceAxis);
            Assert.Equal(port, Settings.Default.twsPort);
        }

        [Fact]
        public void PreferencesKeepOneTimeFrameAndNoDuplicate()
        {
            // Number of time frames saved before the dialog opens.
            int count = Settings.Default.timeFrames.Count;
            using (var preferences = new Preferences())
            {
                preferences.Show();
                // The time frame controls sit on their own tab, which is selected first.
                Ui.Find<TabControl>(preferences, "tabControl1").SelectedTab = preferences.timeFramesTabPage;
                var list = Ui.Find<ListView>(preferences, "timeFrameListView");
                var number = Ui.Find<NumericUpDown>(preferences, "timeFrameNumericUpDown");
                number.Value = 5;
                // Adding 5 leaves the list unchanged because it is already listed; 7 is new and
                // adds one entry.
                Ui.Find<Button>(preferences, "addTimeFrameButton").PerformClick();
                Assert.Equal(count, list.Items.Count);
                number.Value = 7;
                Ui.Find<Button>(preferences, "addTimeFrameButton").PerformClick();
                Assert.Equal(count + 1, list.Items.Count);

                List<string> messages = Ui.AnswerMessageBoxes(() =>
                {
                    // Removes the top entry until one remains; these removals show no message.
                    while (list.Items.Count > 1)
                    {
                        list.Items[0].Selected = true;
                        Ui.Find<Button>(preferences, "removeTimeFrameButton").PerformClick();
                    }
                    list.Items[0].Selected = true;
                    // Removing the last entry is refused with a message, and the entry stays.
                    Ui.Find<Button>(preferences, "removeTimeFrameButton").PerformClick();
                });
                Assert.Equal(new[] { Resources.canNotRemoveLastTimeFrame }, messages);
                Assert.Single(list.Items.Cast<ListViewItem>());

                // Cancel discards the additions and removals, so the saved list keeps its count.
                Ui.Find<Button>(preferences, "cancelButton").PerformClick();
                Assert.Equal(count, Settings.Default.timeFrames.Count);
            }
        }
    }
}
