/*
 * Checks the Stop status tab and the event messages of the "safemove" pendant. Led finds a stop
 * function's LED as the picture box that shares the label's parent and sits two pixels above it.
 * It then compares that image with the resource manager's LED image of the named colour. State
 * changes reach the screen through the applet's timer, so those checks pump until the condition
 * holds.
 */
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    public class StopAndEventTests
    {
        private static bool Led(Pendant pendant, string stopFunction, string colour)
        {
            TpsLabel label = pendant.Find<TpsLabel>(l => l.Text == stopFunction);
            PictureBox led = pendant.Find<PictureBox>(p => p.Parent == label.Parent && p.Top == label.Top - 2);
            // The == on Image compares references, so this holds only when GetImage returns the
            // same instance that the applet displays.
            return led.Visible && led.Image == new TpsResourceManager().GetImage("tpu-led-" + colour + ".png");
        }

        [Fact]
        public void EachStopFunctionShowsItsSignalAndTheTimerFollowsIt()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                pendant.Tab("Stop status");
                Assert.True(Led(pendant, "Emergency stop", "green"));
                Assert.True(Led(pendant, "Safety door", "red"));
                // Labels for stop functions that are not shown stay hidden, even though the
                // controls exist.
                Assert.False(pendant.Find<TpsLabel>(l => l.Text == "Light curtain").Visible);
                Assert.False(pendant.Find<TpsLabel>(l => l.Text == "Stop function 4 undefined").Visible);

                // Setting the last Signal to 1 should turn the safety-door LED green once the
                // timer reads the state; Pump waits for that.
                pendant.EditState(state => state.Elements("Signal").Last().SetAttributeValue("Value", 1));
                Pendant.Pump(() => Led(pendant, "Safety door", "green"));
            }
        }

        [Fact]
        public void AnOutOfSyncEventIsShownOtherEventsAreNot()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                // Two events are added, but only Id 90507 produces a message: its title and
                // consequences separated by a blank line, with no second message box after it.
                pendant.EditState(state => state.Add(
                    new XElement("Event", new XAttribute("Id", "10012"), new XAttribute("Title", "Guard stop")),
                    new XElement("Event", new XAttribute("Id", "90507"), new XAttribute("Title", "Safety controller out of sync"),
                        new XAttribute("Consequences", "The robot cannot move."))));
                Assert.Equal("Safety controller out of sync\n\nThe robot cannot move.", Pendant.Answer("OK"));
                Assert.Null(Pendant.MessageBox());
            }
        }
    }
}
