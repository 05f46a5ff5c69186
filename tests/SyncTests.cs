/*
 * Covers the Synchronization tab of the "safemove" pendant: the table of sync positions beside
 * actual positions, the LED for the selected drive module, the Drive module menu and the
 * Synchronize command. Rows flattens each list row into trimmed sub-items joined by pipes, so
 * whole rows compare as strings. Led takes the picture box at y = 3 on the Synchronization page,
 * and DriveModule reads a module from the state by its integer Id. Values from the state arrive
 * through the applet's timer, so those checks pump until the condition holds, some with an 8000 ms
 * limit.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Tps.Resources;
using Xunit;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using MenuItem = DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem;
using PictureBox = DRAVEVIO.Robotics.Tps.Windows.Forms.PictureBox;

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    public class SyncTests
    {
        private static string[] Rows(Pendant pendant)
        {
            return pendant.Find<ListView>().Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text.Trim()))).ToArray();
        }

        private static bool Led(Pendant pendant, string colour)
        {
            PictureBox led = pendant.Find<PictureBox>(p => p.Parent.Text == "Synchronization" && p.Location.Y == 3);
            return led.Image == new TpsResourceManager().GetImage("tpu-led-" + colour + ".png");
        }

        private static XElement DriveModule(Pendant pendant, int id)
        {
            // Single throws unless exactly one module has the Id, and the int cast throws when the
            // Id attribute is missing.
            return pendant.State.Elements("DriveModule").Single(d => (int)d.Attribute("Id") == id);
        }

        [Fact]
        public void SyncPositionsStandBesideTheActualPositionsWhichTheTimerRefreshes()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Synchronization");
                // Each row holds the joint number, the sync position and the actual position, all
                // with two decimals: joints 1 to 6 in deg and joint 7 in mm.
                Assert.Equal(new[]
                {
                    "1|0.00 deg|12.50 deg", "2|-30.00 deg|-30.25 deg", "3|30.00 deg|29.80 deg", "4|0.00 deg|0.00 deg",
                    "5|90.00 deg|90.10 deg", "6|-45.00 deg|-45.00 deg", "7|1250.00 mm|1249.50 mm"
                }, Rows(pendant));

                // Changing Rax_1 on the first Task moves joint 1's actual value once the timer
                // refreshes.
                pendant.EditState(state => state.Elements("Task").First().SetAttributeValue("Rax_1", "-7.25"));
                Pendant.Pump(() => Rows(pendant)[0] == "1|0.00 deg|-7.25 deg");
                // When the first task names the mechanical unit ROB_9, joint 1's actual value
                // becomes a question mark.
                pendant.EditState(state => state.Elements("Task").First().SetAttributeValue("MechanicalUnit", "ROB_9"));
                Pendant.Pump(() => Rows(pendant)[0] == "1|0.00 deg|?");
                pendant.Applet.Close();

                string configFile = System.IO.Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml");
                XElement config = XElement.Load(configFile);
                XElement driveModule = config.Element("DriveModule");
                // Adds a sync position for joint 8 and a copy of the external axis named TRACK_2
                // whose joint is 8, so the table gains an eighth row; the position 0.5 is shown as
                // 500.00 mm.
                driveModule.Element("SyncCheck").Add(new XElement("SyncPosition", new XAttribute("JointId", 8), new XAttribute("Position", 0.5)));
                XElement secondAxis = new XElement(driveModule.Element("ExternalAxis"));
                secondAxis.SetAttributeValue("Name", "TRACK_2");
                secondAxis.Element("Joint").SetAttributeValue("JointId", 8);
                driveModule.Add(secondAxis);
                config.Save(configFile);
                // The first task goes back to ROB_1, and the second task now drives TRACK_2; its
                // Eax_b of 500 becomes row 8's actual value.
                pendant.EditState(state =>
                {
                    state.Elements("Task").First().SetAttributeValue("MechanicalUnit", "ROB_1");
                    state.Elements("Task").ElementAt(1).SetAttributeValue("MechanicalUnit", "TRACK_2");
                    state.Elements("Task").ElementAt(1).SetAttributeValue("Eax_b", 500);
                });
                pendant.Open();
                pendant.Tab("Synchronization");
                Assert.Equal("8|500.00 mm|500.00 mm", Rows(pendant)[7]);
            }
        }

        [Fact]
        public void TheLedShowsWhetherTheDriveModuleIsSynchronized()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Synchronization");
                // The first drive module starts unsynchronized, so the LED is red until
                // Synchronized becomes true and the timer reads it.
                Assert.True(Led(pendant, "red"));
                pendant.EditState(state => state.Elements("DriveModule").First().SetAttributeValue("Synchronized", true));
                Pendant.Pump(() => Led(pendant, "green"), 8000);
            }
        }

        [Fact]
        public void AnotherDriveModuleIsChosenFromTheDriveModuleMenu()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Synchronization");
                // The command button's Tag holds the drop-down menu, whose items are the drive
                // module numbers.
                MenuItem menu = (MenuItem)pendant.CommandButton("Drive module").Tag;
                Assert.Equal(new[] { "1", "2" }, menu.MenuItems.Cast<MenuItem>().Select(i => i.Text));
                Assert.True(menu.MenuItems[0].Checked);
                Assert.Contains(Pendant.All<Label>(pendant.Applet), l => l.Text == "Drive module 1");

                // Choosing module 2 moves the check mark, relabels the page and leaves the table
                // empty.
                menu.MenuItems[1].PerformClick();
                Pendant.Pump();
                Assert.True(menu.MenuItems[1].Checked);
                Assert.False(menu.MenuItems[0].Checked);
                Assert.Contains(Pendant.All<Label>(pendant.Applet), l => l.Text == "Drive module 2");
                Assert.Empty(Rows(pendant));
            }
        }

        [Fact]
        public void SynchronizeConfirmsThePositionsInAutoWithTheGrant()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Synchronization");
                // Declining the confirmation leaves Synchronized false.
                pendant.Command("Synchronize");
                Pendant.Answer("No");
                Assert.Equal("false", DriveModule(pendant, 1).Attribute("Synchronized").Value);

                pendant.Command("Synchronize");
                // Answering Yes stores true, and the LED turns green once the timer reads it.
                Assert.StartsWith("Is the robot at its sync positions?", Pendant.Answer("Yes"));
                Assert.Equal("true", DriveModule(pendant, 1).Attribute("Synchronized").Value);
                Pendant.Pump(() => Led(pendant, "green"), 8000);

                // In ManualReduced mode the command disables itself on the next refresh; in Auto
                // it still needs UAS_SAFETY_SYNCHRONIZATION.
                pendant.EditState(state => state.SetAttributeValue("OperatingMode", "ManualReduced"));
                Pendant.Pump(() => !pendant.CommandButton("Synchronize").Enabled);
                pendant.Applet.Close();

                pendant.EditState(state =>
                {
                    state.SetAttributeValue("OperatingMode", "Auto");
                    state.Elements("Grant").Where(g => g.Attribute("Name").Value == "UAS_SAFETY_SYNCHRONIZATION").Remove();
                });
                pendant.Open();
                pendant.Tab("Synchronization");
                Assert.False(pendant.CommandButton("Synchronize").Enabled);
            }
        }
    }
}
