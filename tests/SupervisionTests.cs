/*
 * Exercises the Supervision configuration tab of the "safemove" pendant: the detail fields, the
 * checksum popup, the Validated and Locked check boxes, Load, View, CopyFile, and the forced
 * unlock offered when the status is Mismatch. The details combine the configuration file under
 * internal/options/sc with attributes of the Safety element in the pendant state. The ConfigStatus
 * attribute decides which boxes are checked or enabled. Load starts a timer before issuing the
 * command, so the file dialog the command opens can be filled in and confirmed while it is
 * showing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    public class SupervisionTests
    {
        private static string Value(Pendant pendant, string name)
        {
            // Detail boxes are named txtSafety plus the name plus Value, so the name passed in
            // must match exactly, CongDateAndTime included.
            return pendant.Find<TextBox>(t => t.Name == "txtSafety" + name + "Value").Text;
        }

        private static CheckBox Box(Pendant pendant, string text)
        {
            return pendant.Find<CheckBox>(c => c.Text == text);
        }

        private static void SetStatus(Pendant pendant, string status)
        {
            // ConfigStatus on the Safety element sets the validated and locked state that these
            // tests check.
            pendant.EditState(state => state.Element("Safety").SetAttributeValue("ConfigStatus", status));
        }

        [Fact]
        public void DetailsComeFromTheConfigurationFileAndTheControllerState()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                // The stored validation time has a fractional second and an offset; the displayed
                // value drops the fraction and keeps the offset.
                pendant.EditState(state => state.Element("Safety").SetAttributeValue("ValidatedDate", "2026-12-01T09:30:12.4-05:00"));
                pendant.Open();
                Assert.Equal("Cell 4 SafeMove", Value(pendant, "UniqueName"));
                // The checksum field shows a shortened value ending in an ellipsis; the whole
                // value appears only in the popup tested next.
                Assert.Equal("8a3f09c2d1e4b7a65c0f3e...", Value(pendant, "CheckSum"));
                Assert.Equal("Admin", Value(pendant, "CreatedBy"));
                Assert.Equal("1.2", Value(pendant, "Version"));
                Assert.Equal("2026-11-28 14:05:41+01:00", Value(pendant, "CongDateAndTime"));
                Assert.Equal("Admin", Value(pendant, "ValidatedBy"));
                Assert.Equal("2026-12-01 09:30:12-05:00", Value(pendant, "ValidatedDateAndTime"));
                Assert.True(Box(pendant, "Validated").Checked);
                Assert.False(Box(pendant, "Locked").Checked);
                // The Lock group stays hidden while the configuration is not locked.
                Assert.False(pendant.Find<GroupBox>(g => g.Text == "Lock").Visible);
            }
        }

        [Fact]
        public void TappingTheChecksumShowsItWholeInLinesOfTwenty()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                Pendant.Click(pendant.Find<TextBox>(t => t.Text.StartsWith("8a3f")));
                // The popup breaks the full checksum into lines of twenty characters, so this
                // 36-character value gives one line of 20 and one of 16.
                Assert.Equal("8a3f09c2d1e4b7a65c0f\n3e92d18b4a7c6e5f", Pendant.Answer("OK"));
                pendant.Applet.Close();

                // Without the configuration file there is no checksum, and tapping the field shows
                // no message.
                File.Delete(Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml"));
                pendant.Open();
                Pendant.Click(pendant.Find<TextBox>(t => t.Name == "txtSafetyCheckSumValue"));
                Assert.Null(Pendant.MessageBox());
            }
        }

        [Fact]
        public void ValidationIsRecordedAndClearedAndRefusedWhileLocked()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                // Confirming the uncheck sets the status to NotValidated and hides the Validation
                // group.
                Pendant.Click(Box(pendant, "Validated"));
                Pendant.Answer("Yes");
                Assert.Equal("NotValidated", pendant.State.Element("Safety").Attribute("ConfigStatus").Value);
                Assert.False(Box(pendant, "Validated").Checked);
                Assert.False(pendant.Find<GroupBox>(g => g.Text == "Validation").Visible);

                // Checking the box again records a new validation stamped with today's date.
                Pendant.Click(Box(pendant, "Validated"));
                Pendant.Answer("Yes");
                Assert.True(Box(pendant, "Validated").Checked);
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd "), Value(pendant, "ValidatedDateAndTime"));

                // With the status LockedAndValidate, the change is still confirmed but then fails
                // with the locked message.
                SetStatus(pendant, "LockedAndValidate");
                Pendant.Click(Box(pendant, "Validated"));
                Pendant.Answer("Yes");
                Assert.Equal("Failed: the safety configuration is locked.", Pendant.Answer("OK"));
            }
        }

        [Fact]
        public void LockNeedsAValidatedConfigurationAndTheGrants()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                // Locking a validated configuration stores the user as LockedBy, shows the Lock
                // group, and disables both Validated and Load.
                Pendant.Click(Box(pendant, "Locked"));
                Pendant.Answer("Yes");
                Assert.True(Box(pendant, "Locked").Checked);
                Assert.Equal("Admin", pendant.State.Element("Safety").Attribute("LockedBy").Value);
                Assert.True(pendant.Find<GroupBox>(g => g.Text == "Lock").Visible);
                Assert.False(Box(pendant, "Validated").Enabled);
                Assert.False(pendant.CommandButton("Load").Enabled);

                // Unlocking returns the status to Validate.
                Pendant.Click(Box(pendant, "Locked"));
                Pendant.Answer("Yes");
                Assert.Equal("Validate", pendant.State.Element("Safety").Attribute("ConfigStatus").Value);

                // An unvalidated configuration cannot be locked, and the refusal comes after the
                // confirmation.
                SetStatus(pendant, "NotValidated");
                Pendant.Click(Box(pendant, "Locked"));
                Pendant.Answer("Yes");
                Assert.Equal("The safety configuration must be validated before it is locked.", Pendant.Answer("OK"));
                pendant.Applet.Close();

                // Keeping only UAS_SAFETY_CONFIG removes the other grants, which disables both
                // boxes on the next open.
                pendant.EditState(state => state.Elements("Grant").Where(g => g.Attribute("Name").Value != "UAS_SAFETY_CONFIG").Remove());
                pendant.Open();
                Assert.False(Box(pendant, "Locked").Enabled);
                Assert.False(Box(pendant, "Validated").Enabled);
            }
        }

        [Fact]
        public void AMismatchedLockIsForcedOpenWithTheLockGrantOnly()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                // Opening with the status Mismatch asks at once about forcing the unlock. With the
                // lock grant, two Yes answers reset the status to Validate and log a controller
                // restart.
                SetStatus(pendant, "Mismatch");
                pendant.Open();
                Assert.Contains("force the unlock", Pendant.Answer("Yes"));
                Assert.Contains("restarted", Pendant.Answer("Yes"));
                Assert.Equal("Validate", pendant.State.Element("Safety").Attribute("ConfigStatus").Value);
                Assert.Contains("controller: restart", pendant.ControllerLog);
                pendant.Applet.Close();

                SetStatus(pendant, "Mismatch");
                // Without UAS_SAFETY_LOCK, the applet only says that a user with the grant must
                // unlock, and the status stays Mismatch.
                pendant.EditState(state => state.Elements("Grant").Where(g => g.Attribute("Name").Value == "UAS_SAFETY_LOCK").Remove());
                pendant.Open();
                Assert.Contains("A user with the lock grant must unlock it.", Pendant.Answer("OK"));
                Assert.Equal("Mismatch", pendant.State.Element("Safety").Attribute("ConfigStatus").Value);
            }
        }

        /// <summary>
        /// Polls every 200 ms for a form that has an Open button and stops polling once it is
        /// found. It then types the path into the visible editable combo box and clicks Open. The
        /// ampersand is stripped because it marks a mnemonic in button captions.
        /// </summary>
        private static void Load(Pendant pendant, string file)
        {
            Timer chooser = new Timer { Interval = 200 };
            chooser.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => Pendant.All<Button>(f).Any(b => b.Text.Replace("&", "") == "Open"));
                if (dialog != null)
                {
                    chooser.Stop();
                    Pendant.All<ComboBox>(dialog).First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    Pendant.All<Button>(dialog).First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                }
            };
            chooser.Start();
            pendant.Command("Load");
        }

        [Fact]
        public void LoadInstallsASafetyConfigurationAndOffersARestart()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                string chosen = Path.Combine(pendant.Folder, "HOME.xml");
                // The chosen copy differs from the installed file only in its cell name, so
                // finding Cell 5 afterwards shows that the file was installed.
                File.WriteAllText(chosen, File.ReadAllText(Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml")).Replace("Cell 4", "Cell 5"));
                Load(pendant, chosen);
                // Declining the restart still leaves the new file in place and sets the status to
                // NotValidated.
                Assert.Contains("restarted", Pendant.Answer("No"));
                Assert.Contains("Cell 5", File.ReadAllText(Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml")));
                Assert.Equal("NotValidated", pendant.State.Element("Safety").Attribute("ConfigStatus").Value);

                // A file whose root is not a safety configuration is refused with a message.
                File.WriteAllText(chosen, "<Other />");
                Load(pendant, chosen);
                Assert.Equal("The file could not be loaded as a safety configuration.", Pendant.Answer("OK"));
            }
        }

        [Fact]
        public void ViewShowsTheConfigurationFileOrSaysItIsMissing()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Command("View");
                ListView tree = Pendant.All<ListView>(Application.OpenForms.OfType<ConfigFileCtrlViewer>().Single()).Single();
                // Expanding the root lists two drive modules and three stop functions from the
                // configuration file.
                Pendant.Tap(tree, 0);
                Assert.Equal(new[] { "SafetyConfiguration", "DriveModule 1", "DriveModule 2", "StopFunction 1", "StopFunction 2", "StopFunction 3" },
                    tree.Items.Cast<ListViewItem>().Select(i => i.Text.Trim()));
                pendant.Applet.Close();

                File.Delete(Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml"));
                // With the file deleted and the option renamed to SAFEMOVEBASIC, View reports that
                // the file is not available.
                pendant.EditState(state => state.Element("Option").SetAttributeValue("Name", "SAFEMOVEBASIC"));
                pendant.Open();
                pendant.Command("View");
                Assert.Equal("The safety configuration file is not available.", Pendant.Answer("OK"));

                string configFile = Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml");
                // Truncated XML makes View throw; the empty root written afterwards leaves a file
                // that can be parsed when the test ends.
                File.WriteAllText(configFile, "<SafetyConfiguration><DriveModule>");
                Assert.ThrowsAny<Exception>(() => pendant.Command("View"));
                File.WriteAllText(configFile, "<SafetyConfiguration />");
            }
        }

        [Fact]
        public void CopyFileMakesAControllerFileTheActiveConfiguration()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                TpsControlPanelPosSafeCtrl applet = (TpsControlPanelPosSafeCtrl)pendant.Open();
                Directory.CreateDirectory(Path.Combine(pendant.Folder, "HOME"));
                string source = Path.Combine(pendant.Folder, "HOME/cell5.xml");
                File.WriteAllText(source, "<SafetyConfiguration UniqueName=\"Cell 5\" />");
                // On success CopyFile returns true and the active file's text equals the source;
                // for a missing source it returns false, and the earlier copy stays in place.
                Assert.True(applet.CopyFile(source));
                Assert.Equal(File.ReadAllText(source), File.ReadAllText(Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml")));
                Assert.False(applet.CopyFile(Path.Combine(pendant.Folder, "HOME/missing.xml")));
                Assert.Equal(File.ReadAllText(source), File.ReadAllText(Path.Combine(pendant.Folder, "internal/options/sc/sc_cfg.xml")));
            }
        }
    }
}
