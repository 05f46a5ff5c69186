/*
 * Checks when the safety controller applet is listed and which layout it opens with: the
 * "safemove" pendant opens on tabs, and the "psc" pendant opens on the unit list with no tabs.
 * ShowInCPListView depends on the pendant state, so removing the Option elements hides the applet
 * and makes the host's Open return null.
 */
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;

namespace DRAVEVIO.Robotics.Tps.ControlPanel.Tests
{
    public class StartTests
    {
        [Fact]
        public void ListedOnlyWithASafetyControllerOption()
        {
            using (Pendant pendant = new Pendant("psc"))
            {
                Assert.True(new Validate().ShowInCPListView());
                pendant.EditState(state => state.Elements("Option").Remove());
                Assert.False(new Validate().ShowInCPListView());
                // With no safety controller option, the host opens nothing.
                Assert.Null(DRAVEVIO.Robotics.Tps.Host.Program.Open());
            }
        }

        [Fact]
        public void SafeMoveControllerOpensOnTheSupervisionConfigurationWithItsTabs()
        {
            using (Pendant pendant = new Pendant("safemove"))
            {
                pendant.Open();
                TabControl tabs = pendant.Find<TabControl>();
                Assert.Equal(new[] { "Supervision configuration", "Mode", "Synchronization", "Stop status", "Cyclic brake check" },
                    tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal(0, tabs.SelectedIndex);
                // The last tab is selected and then the sync tab is removed through reflection,
                // because RemoveTabPage is non-public. Cyclic brake check moves from index 4 to 3,
                // and the selection must follow the page, not keep its old index.
                tabs.SelectedIndex = 4;
                typeof(TpsControlPanelPosSafeCtrl).GetMethod("RemoveTabPage", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(pendant.Applet, new object[] { TpsControlPanelPosSafeCtrl.Tabs.SYNC });
                Assert.Equal("Cyclic brake check", tabs.TabPages[tabs.SelectedIndex].Text);
                Assert.Equal("Safety Controller", pendant.Applet.Text);
                Assert.Contains(Pendant.All<System.Windows.Forms.TextBox>(pendant.Applet), t => t.Text == "Cell 4 SafeMove");
            }
        }

        [Fact]
        public void PscControllerOpensOnTheListOfUnits()
        {
            using (Pendant pendant = new Pendant("psc"))
            {
                pendant.Open();
                ListView units = pendant.Find<ListView>();
                // Each row joins its sub-items with spaces; unit 2 has an empty PIN column, which
                // gives the trailing space.
                Assert.Equal(new[] { "1 Enabled xxxx", "2 Disabled " },
                    units.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>().Select(s => s.Text))));
                Assert.Empty(Pendant.All<TabControl>(pendant.Applet));
            }
        }
    }
}
