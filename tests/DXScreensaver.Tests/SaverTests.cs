/*
 * Run the whole saver end to end through TestSaver, a Screensaver that counts its updates and
 * calls a test's callback after each one, so a test can act on a chosen frame, inject input,
 * screenshot the form or end the run. Input reaches the window by invoking the protected Control
 * handlers through reflection, and the private Program methods are reached the same way. Settings
 * live in the registry under KeyName; tests that depend on them delete the key first to start from
 * defaults. Tests run one at a time, as they share that key, the primary screen and the static
 * InputManager counter.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DXScreensaver;
using Microsoft.Win32;
using GameTime = Microsoft.Xna.Framework.GameTime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DXScreensaver.Tests
{
    /// <summary>Runs a Screensaver and calls EachFrame after each of its updates.</summary>
    class TestSaver : Screensaver
    {
        /// <summary>
        /// Number of updates finished so far; several tests assert it to prove on which frame the
        /// saver ended.
        /// </summary>
        public int Frames;
        /// <summary>
        /// Empty by default, so Update can call it unconditionally.
        /// </summary>
        public Action<TestSaver> EachFrame = delegate { };

        public TestSaver() { }
        public TestSaver(IntPtr hwnd) : base(hwnd) { }

        public Form Form { get { return (Form)Control.FromHandle(Window.Handle); } }

        /// <summary>
        /// The saver updates before the callback, so the callback sees this frame's state; the
        /// 1000-frame stop ends a run whose callback never calls Exit.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Frames++;
            EachFrame(this);
            if (Frames == 1000) Exit();
        }

        public Bitmap Shot()
        {
            Bitmap shot = new Bitmap(Form.ClientSize.Width, Form.ClientSize.Height);
            Form.DrawToBitmap(shot, Form.ClientRectangle);
            return shot;
        }

        public void Raise(string on, EventArgs e)
        {
            // Invokes a protected Control handler such as OnKeyDown on the form, as the window
            // would on real input.
            typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { e });
        }
    }

    class Within : System.Collections.Generic.IEqualityComparer<int>
    {
        readonly int tolerance;

        public Within(int tolerance) { this.tolerance = tolerance; }
        /// <summary>
        /// Two values count as equal when they differ by at most the tolerance, e.g. 123 and 124
        /// with a tolerance of 1.
        /// </summary>
        public bool Equals(int x, int y) { return Math.Abs(x - y) <= tolerance; }
        /// <summary>
        /// A constant hash sends any hash-based comparison on to Equals, since values within the
        /// tolerance need not share a hash.
        /// </summary>
        public int GetHashCode(int value) { return 0; }
    }

    /// <summary>The jobs, each through the program's own classes. HOME points at a scratch folder
    /// (see the README), where Mono keeps the registry.</summary>
    public class SaverTests
    {
        const string KeyName = "SOFTWARE\\DXHRInGameScreenSaver";

        /// <summary>
        /// Passing false makes a missing key no error, so a fresh registry works too.
        /// </summary>
        static void DeleteSettings() { Registry.CurrentUser.DeleteSubKeyTree(KeyName, false); }

        /// <summary>
        /// Runs the saver until the stopwatch passes the given time, checks that the form covers
        /// the whole primary screen, then takes a screenshot and exits; the result stays null if
        /// the run ends before that.
        /// </summary>
        static Bitmap RunFor(TimeSpan time)
        {
            Bitmap shot = null;
            Stopwatch clock = Stopwatch.StartNew();
            using (TestSaver saver = new TestSaver())
            {
                saver.EachFrame = s =>
                {
                    if (clock.Elapsed < time) return;
                    Assert.Equal(Screen.PrimaryScreen.Bounds, s.Form.Bounds);
                    shot = s.Shot();
                    s.Exit();
                };
                saver.Run();
            }
            return shot;
        }

        static Color[] Pixels(Bitmap shot)
        {
            // Samples every fourth pixel in each direction: a 1920 × 1080 screen gives 480 × 270 =
            // 129600 colours.
            return (from x in Enumerable.Range(0, shot.Width / 4) from y in Enumerable.Range(0, shot.Height / 4) select shot.GetPixel(x * 4, y * 4)).ToArray();
        }

        static Color Commonest(Color[] pixels)
        {
            // The stable descending sort keeps a tie in the order the colours were first met.
            return pixels.GroupBy(c => c.ToArgb()).OrderByDescending(g => g.Count()).First().First();
        }

        [Fact]
        public void FullScreenDrawsTheDefaultBackgroundTextRingsAndParticles()
        {
            DeleteSettings();
            Color[] pixels = Pixels(RunFor(TimeSpan.FromSeconds(6)));

            // The stdScreenhrgamma placeholder (150, 150, 60) under the LightGray tint.
            Color background = Commonest(pixels);
            // 150 × 211 ÷ 255 ≈ 124.1 and 60 × 211 ÷ 255 ≈ 49.6, so 124, 124, 50, give or take
            // one.
            Assert.Equal(new[] { 124, 124, 50 }, new int[] { background.R, background.G, background.B }, new Within(1));
            // The background meets neither condition, so these pixels must come from what is drawn
            // over it.
            Assert.Contains(pixels, c => c.R < 60 && c.G < 60);
            Assert.Contains(pixels, c => c.R > c.G + 15);
        }

        [Fact]
        public void AKeyEndsTheFullScreenSaverAndMouseMovesAloneDoNot()
        {
            DeleteSettings();
            using (TestSaver saver = new TestSaver())
            {
                saver.EachFrame = s =>
                {
                    // Twenty moves on frame 1 must not end the run; the key on frame 2 must,
                    // leaving Frames at 2.
                    if (s.Frames == 1)
                        for (int i = 0; i < 20; i++) s.Raise("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, i, i, 0));
                    if (s.Frames == 2) s.Raise("OnKeyDown", new KeyEventArgs(Keys.A));
                };
                saver.Run();
                saver.Raise("OnKeyUp", new KeyEventArgs(Keys.A));
                Assert.Equal(2, saver.Frames);
            }
        }

        [Fact]
        public void PreviewRunsInsideAVisibleHostAndEndsOnceItIsHidden()
        {
            using (Form form = new Form())
            {
                // A preview panel, as in the host example.
                Panel host = new Panel { Bounds = new Rectangle(10, 10, 320, 240) };
                form.Controls.Add(host);
                form.Show();
                // Lets the host form process its pending messages before the saver attaches to the
                // panel.
                Application.DoEvents();
                IntPtr parent = IntPtr.Zero;
                Size size = Size.Empty;
                using (TestSaver saver = new TestSaver(host.Handle))
                {
                    saver.EachFrame = s =>
                    {
                        // On the third update the test records the window's parent and size, then
                        // hides the host; one more update follows, hence 4 frames.
                        if (s.Frames != 3) return;
                        parent = Screensaver.Natives.GetParent(s.Window.Handle);
                        size = s.Form.ClientSize;
                        host.Hide();
                    };
                    saver.Run();
                    Assert.Equal(4, saver.Frames);
                }
                Assert.Equal(host.Handle, parent);
                Assert.Equal(host.ClientSize, size);

                // A host that is already hidden ends the preview on its first update.
                using (TestSaver saver = new TestSaver(host.Handle))
                {
                    saver.Run();
                    Assert.Equal(1, saver.Frames);
                }
            }
        }

        [Fact]
        public void PreviewEndsAfterMoreThanTenMouseMoves()
        {
            using (Form host = new Form())
            {
                host.Show();
                // Reset so moves counted in earlier tests don't end this run early.
                InputManager.ExitMouseMove = 0;
                using (TestSaver saver = new TestSaver(host.Handle))
                {
                    // Ten moves, then one more each frame: more than ten have been counted when
                    // the twelfth comes.
                    saver.EachFrame = s =>
                    {
                        for (int i = 0; i < (s.Frames == 1 ? 10 : 1); i++)
                            s.Raise("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, i, i, 0));
                    };
                    saver.Run();
                    // Ten moves on frame 1, an eleventh on frame 2 and a twelfth on frame 3 end
                    // the run after 3 frames.
                    Assert.Equal(3, saver.Frames);
                }
            }
        }

        /// <summary>Runs the program's code and acts on the first open form that fits, once it
        /// shows.</summary>
        static void WhenOpen(Func<Form, bool> which, Action<Form> act, Action run)
        {
            // A Windows Forms timer fires only while run pumps messages, which a modal dialog or a
            // saver run does; stopping before act keeps act to one call.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(which);
                    if (form == null || !form.Visible) return;
                    timer.Stop();
                    act(form);
                };
                timer.Start();
                run();
            }
        }

        static void CallMain(string name, params object[] arguments)
        {
            Type program = typeof(Screensaver).Assembly.GetType("DXScreensaver.Program");
            // Reflection wraps any exception the method throws in a TargetInvocationException.
            program.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
        }

        [Fact]
        public void SettingsConfirmedWithOkAreWhatTheNextRunLoads()
        {
            DeleteSettings();
            using (Form host = new Form())
            {
                // The host hands its Settings button's handle; the dialog belongs to its window.
                Button settings = new Button();
                host.Controls.Add(settings);
                host.Show();
                // Opens the dialog through ShowOptions with the button's handle, records the combo
                // boxes' texts once it shows, runs the given action on it and returns those texts.
                Func<Action<Form>, string[]> show = act =>
                {
                    string[] shown = null;
                    WhenOpen(f => f is SettingsForm, form =>
                    {
                        Assert.Same(host, form.Owner);
                        shown = form.Controls.OfType<ComboBox>().Select(l => l.Text).ToArray();
                        act(form);
                    }, () => CallMain("ShowOptions", settings.Handle));
                    return shown;
                };
                // Picks the second entry of the i-th combo box.
                Action<Form, int> other = (form, i) => form.Controls.OfType<ComboBox>().ElementAt(i).SelectedIndex = 1;
                Func<Form, string, Button> button = (form, text) => form.Controls.OfType<Button>().Single(b => b.Text == text);

                Assert.Equal(new[] { "StandardScreen", "Animated", "HighRez", "Quality", "Gamma" },
                    show(form => { other(form, 0); button(form, "Cancel").PerformClick(); }));
                // Cancel must write nothing, so the key deleted at the start is still missing.
                Assert.Null(Registry.CurrentUser.OpenSubKey(KeyName));

                // Changing the first two boxes and pressing OK must save them: the next opening
                // shows SecondaryScreen and Still.
                show(form => { other(form, 0); other(form, 1); button(form, "OK").PerformClick(); });
                Assert.Equal(new[] { "SecondaryScreen", "Still", "HighRez", "Quality", "Gamma" }, show(form => form.Close()));
            }

            // A bare /c, as from the desktop, opens the dialog with no owner.
            bool opened = false;
            WhenOpen(f => f is SettingsForm, form => { opened = form.Owner == null; form.Close(); },
                () => CallMain("Main", new object[] { new[] { "/c" } }));
            Assert.True(opened);

            // The secScreenhrgamma placeholder (40, 120, 200), with the shimmer and no particles.
            Color[] pixels = Pixels(RunFor(TimeSpan.FromSeconds(3)));
            Color background = Commonest(pixels);
            // Blue above green, and green above red by more than 20, fits the 40, 120, 200
            // background.
            Assert.True(background.B > background.G && background.G > background.R + 20, background.ToString());
            Assert.DoesNotContain(pixels, c => c.R > c.G + 15);
        }

        [Fact]
        public void ABadArgumentShowsAnErrorBox()
        {
            string[] said = null;
            WhenOpen(f => f.Text == "Invalid Command Line Argument", box =>
            {
                // Collects the box's private string fields, one of which is expected to hold the
                // message text.
                said = box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.GetValue(box)).OfType<string>().ToArray();
                box.Close();
            }, () => CallMain("Main", new object[] { new[] { "/x" } }));
            Assert.Contains("Invalid command line argument :/x", said);
        }
    }
}
