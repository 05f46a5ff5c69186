/*
 * Checks the applet's Mode tab, which shows one radio button per safety controller mode. The mode
 * lives in the Mode attribute of state.xml's Safety element. The tests cover a confirmation before
 * any change and a refusal while the motors are on. They also cover enabling each button by
 * operating mode, which is followed while the applet is open, and by user grants, which are read
 * when it opens.
 */
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using Xunit;

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    public class ModeTests
    {
        /// <summary>
        /// The radio buttons are captioned with the mode name followed by " mode".
        /// </summary>
        private static RadioButton Mode(Pendant pendant, string text)
        {
            return pendant.Find<RadioButton>(r => r.Text == text + " mode");
        }

        private static string SafetyMode(Pendant pendant)
        {
            // Reads state.xml directly, so it reflects what the applet wrote rather than which
            // button is checked.
            return pendant.State.Element("Safety").Attribute("Mode").Value;
        }

        [Fact]
        public void TheControllersModeIsCheckedAndAnUnknownOneShowsTheError()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Mode");
                Assert.True(Mode(pendant, "Supervision").Checked);
                Assert.False(pendant.Find<TextBox>(t => t.Name == "txtModeError").Visible);

                // Leaving the tab and returning makes the applet read the mode again. An
                // unrecognised value leaves every radio button unchecked and shows txtModeError.
                pendant.EditState(state => state.Element("Safety").SetAttributeValue("Mode", "Unknown"));
                pendant.Tab("Supervision configuration");
                pendant.Tab("Mode");
                Assert.DoesNotContain(Pendant.All<RadioButton>(pendant.Applet), r => r.Checked);
                Assert.True(pendant.Find<TextBox>(t => t.Name == "txtModeError").Visible);
            }
        }

        [Fact]
        public void AnotherModeIsSetAfterYesKeptAfterNoAndRefusedWithMotorsOn()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Mode");
                Mode(pendant, "Service").PerformClick();
                // Answering No keeps Supervision both in state.xml and on screen.
                Assert.Equal("Change the safety controller from Supervision mode to Service mode?", Pendant.Answer("No"));
                Assert.Equal("Supervision", SafetyMode(pendant));
                Assert.True(Mode(pendant, "Supervision").Checked);

                Mode(pendant, "Service").PerformClick();
                Pendant.Answer("Yes");
                Assert.Equal("Service", SafetyMode(pendant));
                Assert.True(Mode(pendant, "Service").Checked);

                // With the motors on, Yes to the confirmation is followed by a refusal message.
                // Both the stored mode and the checked button stay at Service.
                pendant.EditState(state => state.SetAttributeValue("MotorState", "MotorOn"));
                Mode(pendant, "Commissioning").PerformClick();
                Pendant.Answer("Yes");
                Assert.Equal("The motors must be off.", Pendant.Answer("OK"));
                Assert.Equal("Service", SafetyMode(pendant));
                Assert.True(Mode(pendant, "Service").Checked);
            }
        }

        [Fact]
        public void ButtonsFollowTheGrantsAndTheOperatingModeWhileOpen()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Mode");
                Assert.True(Mode(pendant, "Service").Enabled);

                // In ManualReduced only Service turns off. In ManualFull, Supervision and
                // Commissioning are disabled as well.
                pendant.EditState(state => state.SetAttributeValue("OperatingMode", "ManualReduced"));
                Pendant.Pump(() => !Mode(pendant, "Service").Enabled);
                Assert.True(Mode(pendant, "Supervision").Enabled);
                Assert.True(Mode(pendant, "Commissioning").Enabled);

                pendant.EditState(state => state.SetAttributeValue("OperatingMode", "ManualFull"));
                Pendant.Pump(() => !Mode(pendant, "Supervision").Enabled);
                Assert.False(Mode(pendant, "Commissioning").Enabled);
                pendant.Applet.Close();

                // Removing the commissioning grant takes effect at the next open. In Auto,
                // Commissioning is then disabled while Service stays enabled.
                pendant.EditState(state =>
                {
                    state.SetAttributeValue("OperatingMode", "Auto");
                    state.Elements("Grant").Where(g => g.Attribute("Name").Value == "UAS_SAFETY_COMMISSIONING_MODE").Remove();
                });
                pendant.Open();
                pendant.Tab("Mode");
                Assert.True(Mode(pendant, "Service").Enabled);
                Assert.False(Mode(pendant, "Commissioning").Enabled);
            }
        }
    }
}
