/*
 * Drives the unit list of the "psc" pendant: tapping a row, typing a PIN on the on-screen number
 * pad, sending the PINs with the OK command, and opening the file viewer. Each test builds its own
 * Pendant in a using block and opens the applet before touching controls. Where a test changes
 * state or files and then reopens, it first closes the applet so that the next Open reads the
 * changed inputs. Keys presses number-pad buttons by caption, and Pin reads a row's PIN column.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Controls;
using Xunit;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    public class PscTests
    {
        /// <summary>
        /// Clicks the number-pad button whose caption equals each key, in order, then pumps once so
        /// the applet handles the clicks; First throws when no button has that caption, which fails
        /// the test.
        /// </summary>
        private static void Keys(Pendant pendant, params string[] keys)
        {
            TpsCtrlNumPadWrapper numPad = pendant.Find<TpsCtrlNumPadWrapper>();
            foreach (string key in keys)
            {
                Pendant.All<Button>(numPad).First(b => b.Text == key).PerformClick();
            }
            Pendant.Pump();
        }

        /// <summary>
        /// The third sub-item is the PIN column; an empty string means no PIN has been accepted for
        /// that row.
        /// </summary>
        private static string Pin(ListView units, int row)
        {
            return units.Items[row].SubItems[2].Text;
        }

        [Fact]
        public void TappingAUnitShowsItsNumericalSignatureAndEnablesView()
        {
            using (Pendant pendant = new Pendant("psc"))
            {
                pendant.Open();
                // Row 0 is the enabled unit: tapping it shows its signature label and enables
                // View, but the number pad stays off, unlike for row 1 in the next test.
                Pendant.Tap(pendant.Find<ListView>(), 0);
                Assert.Contains(Pendant.All<Label>(pendant.Applet), l => l.Text == "5f2c81d0a9e3b7c4");
                Assert.True(pendant.CommandButton("View").Enabled);
                Assert.False(pendant.Find<TpsCtrlNumPadWrapper>().Enabled);
            }
        }

        [Fact]
        public void APinOfFourDigitsGoesIntoTheRowOtherLengthsAreRefused()
        {
            using (Pendant pendant = new Pendant("psc"))
            {
                pendant.Open();
                ListView units = pendant.Find<ListView>();
                Pendant.Tap(units, 1);
                Assert.True(pendant.Find<TpsCtrlNumPadWrapper>().Enabled);
                // Three digits followed by OK are refused with a message, and the row stays empty.
                Keys(pendant, "2", "4", "6", "OK");
                Assert.StartsWith("Wrong number of digits", Pendant.Answer("OK"));
                Assert.Equal(string.Empty, Pin(units, 1));
                // The three digits typed earlier are still held, so one more digit makes 2468;
                // this four-digit PIN goes into the row and enables the OK command.
                Keys(pendant, "8", "OK");
                Assert.Equal("2468", Pin(units, 1));
                Assert.True(pendant.CommandButton("OK").Enabled);
            }
        }

        [Fact]
        public void PinEntryNeedsTheSafetyConfigGrantAndHideCoversTheScreen()
        {
            using (Pendant pendant = new Pendant("psc"))
            {
                // Removing every Grant element takes away the safety-config grant, so tapping a
                // row gives a refusal and the pad stays disabled.
                pendant.EditState(state => state.Elements("Grant").Remove());
                pendant.Open();
                Pendant.Tap(pendant.Find<ListView>(), 1);
                Assert.Equal("You are not allowed to change the safety configuration.", Pendant.Answer("OK"));
                Assert.False(pendant.Find<TpsCtrlNumPadWrapper>().Enabled);
                // Closing here makes the next Open read the settings file written below.
                pendant.Applet.Close();

                // A view level of Hide makes the applet lay a panel holding a label over its page.
                File.WriteAllText(Path.Combine(pendant.Folder, "fp_settings.xml"), "<FPSystemSettings><UASViewLevel level=\"Hide\" /></FPSystemSettings>");
                pendant.Open();
                Panel cover = pendant.Find<Panel>(p => p.Parent == pendant.Applet && p.Controls.OfType<Label>().Any());
                Assert.Equal("You are not authorized to view this page.", cover.Controls[0].Text);
                // Child index 0 is the front of the z-order, so the cover sits above every other
                // control of the applet.
                Assert.Equal(0, pendant.Applet.Controls.GetChildIndex(cover));
            }
        }

        [Fact]
        public void SendingThePinsEnablesTheUnitsWhosePinMatchesAndOffersARestart()
        {
            using (Pendant pendant = new Pendant("psc"))
            {
                pendant.Open();
                Pendant.Tap(pendant.Find<ListView>(), 1);
                // The PIN 1234 does not match unit 2, so its status becomes Error; a warm-start
                // restart is still logged.
                Keys(pendant, "1", "2", "3", "4", "OK");
                pendant.Command("OK");
                Assert.Contains("safety controller: 2", Pendant.Answer("Restart"));
                Assert.Equal("Error", pendant.State.Elements("PSCUnit").Last().Attribute("Status").Value);
                Assert.Contains("WarmStart restart", pendant.ControllerLog);

                Pendant.Tap(pendant.Find<ListView>(), 1);
                // Four Del presses clear the four digits left from the first try, and then the
                // matching PIN 2468 is typed.
                Keys(pendant, "Del", "Del", "Del", "Del", "2", "4", "6", "8", "OK");
                pendant.Command("OK");
                Assert.StartsWith("The PIN codes are correct", Pendant.Answer("Restart"));
                Assert.Equal("Ok", pendant.State.Elements("PSCUnit").Last().Attribute("Status").Value);
            }
        }

        [Fact]
        public void ViewShowsTheUnitFileAsATreeWithoutItsPin()
        {
            using (Pendant pendant = new Pendant("psc"))
            {
                pendant.Open();
                Pendant.Tap(pendant.Find<ListView>(), 1);
                // Cancel leaves the number pad without entering a PIN, and row 1 stays selected
                // for View.
                Keys(pendant, "Cancel");
                pendant.Command("View");
                // The viewer is a form of its own, so it is found among the application's open
                // forms and not inside the applet.
                Form viewer = Application.OpenForms.OfType<ConfigFileCtrlViewer>().Single();
                System.Windows.Forms.ListView tree = Pendant.All<System.Windows.Forms.ListView>(viewer).Single();
                Assert.Equal("PSCConfiguration", tree.Items[0].Text.Trim());
                // Tapping the root expands it to its two children; the attribute box for the unit
                // shows only its name, with no PIN. A second tap collapses the root back to a
                // single item.
                Pendant.Tap(tree, 0);
                Assert.Equal(new[] { "PSCConfiguration", "Seal", "Unit" }, tree.Items.Cast<ListViewItem>().Select(i => i.Text.Trim()));
                Assert.Equal("Name=\"Safety controller 2\"", Pendant.All<TextBox>(viewer).Single().Text.Trim());
                Pendant.Tap(tree, 0);
                Assert.Single(tree.Items);
                Pendant.All<Button>(viewer).First(b => b.Text == "OK").PerformClick();
                Pendant.Pump();
                Assert.Empty(Application.OpenForms.OfType<ConfigFileCtrlViewer>());

                // Deleting the file for unit 1 makes View on row 0 report that the file is not
                // available.
                File.Delete(Path.Combine(pendant.Folder, "internal/options/psc/psc_user_1.sxml"));
                Pendant.Tap(pendant.Find<ListView>(), 0);
                pendant.Command("View");
                Assert.Equal("The safety configuration file is not available.", Pendant.Answer("OK"));
            }
        }
    }
}
