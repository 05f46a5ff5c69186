// Test helpers: a copy of a sample system folder for the controller stand-in, the applet opened as the
// pendant host opens it, and a user's taps on its controls and message boxes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Tps.Host;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    /// <summary>
    /// Each test owns one instance. It redirects Console.Out and sets a process-wide environment
    /// variable, which is why test parallelization is disabled for the assembly.
    /// </summary>
    public sealed class Pendant : IDisposable
    {
        private readonly StringWriter _console = new StringWriter();
        /// <summary>
        /// The original writer is kept so Dispose can restore it.
        /// </summary>
        private readonly TextWriter _stdout = Console.Out;

        /// <summary>Copies the sample system folder and points the controller stand-in at the copy.</summary>
        public Pendant(string sample)
        {
            // A fresh folder per instance. The "N" GUID format is 32 hex digits without dashes, so
            // copies from earlier tests never collide.
            Folder = Path.Combine(Path.GetTempPath(), "pendant-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(Path.GetDirectoryName(typeof(Pendant).Assembly.Location), "systems", sample), Folder);
            // Process-wide: the applet finds the copied system through this variable, so only one
            // Pendant may be live at a time.
            Environment.SetEnvironmentVariable("DRAVEVIO_SYSTEM_DIR", Folder);
            // Everything the controller side writes to the console becomes ControllerLog.
            Console.SetOut(_console);
        }

        public string Folder { get; private set; }

        public Form Applet { get; private set; }

        /// <summary>What the controller stand-in said it did.</summary>
        public string ControllerLog { get { return _console.ToString(); } }

        /// <summary>Opens the applet as the host does and shows it.</summary>
        public Form Open()
        {
            Applet = Program.Open();
            Applet.Show();
            Pump();
            return Applet;
        }

        public void EditState(Action<XElement> edit)
        {
            // Load, edit, save: the applet sees the change only through the file.
            string file = Path.Combine(Folder, "state.xml");
            XElement state = XElement.Load(file);
            edit(state);
            state.Save(file);
        }

        /// <summary>
        /// Reloaded on each access, never cached, so it shows what the applet wrote.
        /// </summary>
        public XElement State { get { return XElement.Load(Path.Combine(Folder, "state.xml")); } }

        /// <summary>Runs the message loop until the condition holds (or for a moment when there is none).</summary>
        public static void Pump(Func<bool> until = null, int timeoutMs = 5000)
        {
            // Without a condition the loop runs for about 100 ms. With one it polls roughly every
            // 20 ms until timeoutMs: about 250 polls for the default 5000.
            DateTime end = DateTime.Now.AddMilliseconds(until == null ? 100 : timeoutMs);
            // do-while: the condition is evaluated at least once, even with a zero timeout.
            do
            {
                Application.DoEvents();
                if (until != null && until())
                {
                    return;
                }
                Thread.Sleep(20);
            }
            while (DateTime.Now < end);
            // Only a condition that never held fails the test. A plain pump always passes.
            Assert.True(until == null, "condition not met in time");
        }

        public T Find<T>(Func<T, bool> match = null) where T : Control
        {
            // First throws when nothing matches, so a missing control fails the test at that
            // point.
            return All<T>(Applet).First(c => match == null || match(c));
        }

        /// <summary>
        /// Lazy pre-order depth-first walk. The children of a match are searched too.
        /// </summary>
        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (T inner in All<T>(child))
                {
                    yield return inner;
                }
            }
        }

        /// <summary>The message box on top, or null when none is open.</summary>
        public static GTPUMessageBox MessageBox()
        {
            // OpenForms keeps opening order, so the last message box is the one on top.
            return Application.OpenForms.OfType<GTPUMessageBox>().LastOrDefault();
        }

        /// <summary>Presses a button of the message box on top and returns its text.</summary>
        public static string Answer(string button)
        {
            Pump(() => MessageBox() != null);
            GTPUMessageBox box = MessageBox();
            // The first label in the box is taken as the message text.
            string text = All<Label>(box).First().Text;
            All<Button>(box).First(b => b.Text == button).PerformClick();
            Pump();
            return text;
        }

        /// <summary>The command bar button of that text.</summary>
        public Button CommandButton(string text)
        {
            // Only buttons in a FlowLayoutPanel placed directly on the applet count. Same-text
            // buttons such as "OK" on the number pad or in dialogs are skipped.
            return Find<Button>(b => b.Text == text && b.Parent is FlowLayoutPanel && b.Parent.Parent == Applet);
        }

        /// <summary>Presses the command bar button of that text.</summary>
        public void Command(string text)
        {
            CommandButton(text).PerformClick();
            Pump();
        }

        /// <summary>A tap on a row of a list view: it selects the row and activates it.</summary>
        public static void Tap(System.Windows.Forms.ListView list, int row)
        {
            list.Items[row].Selected = true;
            // Setting Selected does not raise ItemActivate, so the protected OnItemActivate is
            // invoked directly.
            typeof(System.Windows.Forms.ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { EventArgs.Empty });
            Pump();
        }

        /// <summary>Taps the tab of that text.</summary>
        public void Tab(string text)
        {
            Find<Button>(b => b.Text == text && b.Parent.Parent is DRAVEVIO.Robotics.Tps.Windows.Forms.TabControl).PerformClick();
            Pump();
        }

        /// <summary>A tap on a control.</summary>
        public static void Click(Control control)
        {
            // Control has no public way to raise Click, so the protected OnClick is invoked.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });
            Pump();
        }

        public void Dispose()
        {
            // Snapshot first: closing a form changes OpenForms while it is enumerated.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Close();
            }
            Pump();
            // The console is restored only after the last pump, so output from closing still lands
            // in the log.
            Console.SetOut(_stdout);
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Recursive copy. File.Copy throws on an existing target, which the fresh GUID folder
        /// rules out.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }
    }
}
