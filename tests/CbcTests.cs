using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;
using GroupBox = DRAVEVIO.Robotics.Tps.Windows.Forms.GroupBox;
using MenuItem = DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem;

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    public class CbcTests
    {
        /// <summary>
        /// Keeps only labels with a silver background or a non-bold font, which drops the bold
        /// captions and leaves the value labels. All walks the controls depth-first, so the order
        /// follows control nesting rather than screen position, and callers sort before comparing.
        /// </summary>
        private static string[] Texts(Pendant pendant, string group)
        {
            GroupBox box = pendant.Find<GroupBox>(g => g.Text == group);
            return Pendant.All<TpsLabel>(box).Where(l => l.BackColor == System.Drawing.Color.Silver || l.Font.Bold == false)
                .Select(l => l.Text).ToArray();
        }

        /// <summary>
        /// Reads state.xml fresh on each call, so it shows what the applet has loaded or unloaded.
        /// Single throws when no task, or more than one, has that name.
        /// </summary>
        private static string[] Modules(Pendant pendant, string task)
        {
            return pendant.State.Elements("Task").Single(t => t.Attribute("Name").Value == task)
                .Elements("Module").Select(m => m.Attribute("Name").Value).ToArray();
        }

        [Fact]
        public void EachDriveModuleShowsItsIntervalNextCheckResultAndStatus()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Cyclic brake check");
                // Both sides are sorted, so the check holds whichever label carries which text.
                // Drive module 1 in the sample is in order, while drive module 2 is due now.
                Assert.Equal(new[] { "OK", "OK", "5 h", "24 h" }.OrderBy(t => t), Texts(pendant, "Drive module 1").OrderBy(t => t));
                Assert.Equal(new[] { "Brake check required", "Warning", "now", "12 h" }.OrderBy(t => t), Texts(pendant, "Drive module 2").OrderBy(t => t));
                // Only checks that the group box raises Layout when asked to lay out.
                bool laidOut = false;
                GroupBox driveModule1 = pendant.Find<GroupBox>(g => g.Text == "Drive module 1");
                driveModule1.Layout += delegate { laidOut = true; };
                driveModule1.PerformLayout();
                Assert.True(laidOut);

                // The applet stays open here. Pump polls for up to 5000 ms until "3 h" appears, so
                // the next-check value must follow state.xml without a reopen.
                pendant.EditState(state => state.Elements("DriveModule").First().SetAttributeValue("NextCBC", 3));
                Pendant.Pump(() => Texts(pendant, "Drive module 1").Contains("3 h"));
                pendant.Applet.Close();

                // The new safety configuration has one drive module with an 8-hour interval. It is
                // read when the applet opens, hence the close and reopen. With only one module
                // configured, the second group box is hidden.
                System.IO.File.WriteAllText(System.IO.Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml"),
                    "<SafetyConfiguration><DriveModule Id=\"1\"><Robot Name=\"ROB_1\" /><CyclicBrakeCheck TestInterval=\"8\" /></DriveModule></SafetyConfiguration>");
                pendant.Open();
                pendant.Tab("Cyclic brake check");
                Assert.Contains("8 h", Texts(pendant, "Drive module 1"));
                Assert.False(pendant.Find<GroupBox>(g => g.Text == "Drive module 2").Visible);
            }
        }

        [Fact]
        public void ExecuteRunsTheBrakeCheckRoutineOnlyWithMotorsOnAndRapidStopped()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                // Execute starts disabled while RAPID runs. After ExecutionStatus changes to
                // Stopped, Pump waits for the button to enable while the applet is still open.
                pendant.EditState(state => state.SetAttributeValue("ExecutionStatus", "Running"));
                pendant.Open();
                pendant.Tab("Cyclic brake check");
                Assert.False(pendant.CommandButton("Execute").Enabled);

                pendant.EditState(state => state.SetAttributeValue("ExecutionStatus", "Stopped"));
                Pendant.Pump(() => pendant.CommandButton("Execute").Enabled);
                pendant.Command("Execute");
                Assert.Equal("Switch the motors on to run the cyclic brake check.", Pendant.Answer("OK"));

                // With the motors on, Cancel on the confirmation loads nothing. OK appends
                // PosSafeCtrlMain after the task's existing modules, sets the program pointer to
                // main and calls CyclicBrakeCheck.
                pendant.EditState(state => state.SetAttributeValue("MotorState", "MotorOn"));
                pendant.Command("Execute");
                Pendant.Answer("Cancel");
                Assert.DoesNotContain("calls routine", pendant.ControllerLog);

                pendant.Command("Execute");
                Pendant.Answer("OK");
                Assert.Equal(new[] { "BrakeCheck", "user", "PosSafeCtrlMain" }, Modules(pendant, "T_ROB1"));
                Assert.Contains("T_ROB1 program pointer to main", pendant.ControllerLog);
                Assert.Contains("T_ROB1 calls routine CyclicBrakeCheck", pendant.ControllerLog);
                pendant.Applet.Close();

                // Adds a routine named main to the first task's last module. After the reopen,
                // Execute leaves T_ROB1 at BrakeCheck and user, with no PosSafeCtrlMain loaded.
                pendant.EditState(state => state.Elements("Task").First().Elements("Module").Last()
                    .Add(new XElement("Routine", new XAttribute("Name", "main"))));
                pendant.Open();
                pendant.Tab("Cyclic brake check");
                pendant.Command("Execute");
                Pendant.Answer("OK");
                Assert.Equal(new[] { "BrakeCheck", "user" }, Modules(pendant, "T_ROB1"));
            }
        }

        [Fact]
        public void ClosingTheAppletRemovesTheModuleFromEveryTaskItWasLoadedInto()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.EditState(state =>
                {
                    state.SetAttributeValue("MotorState", "MotorOn");
                    state.Elements("Task").Last().Elements("Module").First().Remove();
                });
                pendant.Open();
                // Each pass selects a drive module and runs the check once, so the module is
                // loaded into T_ROB1 and then into T_ROB2.
                for (int driveModule = 0; driveModule < 2; driveModule++)
                {
                    pendant.Tab("Synchronization");
                    ((MenuItem)pendant.CommandButton("Drive module").Tag).MenuItems[driveModule].PerformClick();
                    pendant.Tab("Cyclic brake check");
                    pendant.Command("Execute");
                    Pendant.Answer("OK");
                }
                Assert.Contains("PosSafeCtrlMain", Modules(pendant, "T_ROB1"));
                Assert.Contains("PosSafeCtrlMain", Modules(pendant, "T_ROB2"));
                // Closing through the Close command disposes the form and unloads PosSafeCtrlMain
                // from both tasks. T_ROB2 keeps only what remained after its first module was
                // removed.
                pendant.Command("Close");
                Assert.True(pendant.Applet.IsDisposed);
                Assert.Equal(new[] { "BrakeCheck", "user" }, Modules(pendant, "T_ROB1"));
                Assert.Equal(new[] { "BrakeCheck" }, Modules(pendant, "T_ROB2"));
            }
        }
    }
}
