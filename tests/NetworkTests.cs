using System;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace GRemote.Tests
{
    // Find and Connect against the server stand-in (password "secret", settings that differ from
    // the program's defaults), the phone in its own network namespace. Needs root.
    public class NetworkTests : IClassFixture<Network>
    {
        readonly Network net;
        public NetworkTests(Network n) { net = n; }

        static string Find(Welcome w)
        {
            Ui.Call(w, "ProfilesBt_Click", w, EventArgs.Empty);
            var p = w.profiles;
            Ui.Call(p, "BtFind_Click", p, EventArgs.Empty);
            string found = Ui.Get<TextBox>(p, "EdAddressIP").Text + " " + Ui.Get<TextBox>(p, "EdProfile").Text;
            Ui.Call(p, "Cancel_Click", p, EventArgs.Empty);
            return found;
        }

        [Fact]
        public void FindFillsInTheServerOrSaysNotFound()
        {
            ProfileTests.Store(null);
            var w = ProfileTests.Start();
            using (Network.Enter("gremote-phone"))
                Assert.Equal("10.56.0.1 " + Dns.GetHostName(), Find(w));

            Process.Start("ip", "netns add gremote-alone").WaitForExit();
            try
            {
                using (Network.Enter("gremote-alone"))
                    Assert.Equal("Not found. ", Find(w));
            }
            finally { Process.Start("ip", "netns del gremote-alone").WaitForExit(); }
        }

        [Fact]
        public void ConnectAuthorisesRejectsOrTimesOut()
        {
            ProfileTests.Store("0", "10.56.0.1", "pc", "secret", "10.56.0.1", "pc", "wrong", "10.56.0.9", "none", "secret");
            using (Network.Enter("gremote-phone"))
            {
                var w = ProfileTests.Start();
                var combo = Ui.Get<ComboBox>(w, "ProfilesCombo");
                Action go = () =>
                {
                    Ui.Call(w, "GoBtn_Click", w, EventArgs.Empty);
                    Ui.Call(w.gremote, "OnActivated", EventArgs.Empty);
                };
                combo.SelectedIndex = 2;   // no server there, then the same form goes to the PC
                go();
                var remote = w.gremote;
                Assert.False(Ui.Pump(9000, () => Boxes.Has("Connection timeout!!!")));
                Assert.True(Ui.Pump(3000, () => Boxes.Has("Connection timeout!!!") && !remote.Visible));
                Assert.True(w.Visible);
                Ui.Call(remote, "OnDeactivate", EventArgs.Empty);

                combo.SelectedIndex = 0;
                go();
                var authTimer = Ui.Get<Timer>(remote.CommTimer, "timer");
                Assert.True(Ui.Pump(3000, () => net.Printed("10.56.0.2: authorised") && !authTimer.Enabled));
                Assert.True(Ui.Pump(2500, () => net.Printed("10.56.0.2: EchoPing")));
                Assert.True(Ui.Pump(2000, () => net.Printed("sent setting IbmTP = 1") && !remote.NormalTouchpad));
                remote.ChangeControler(tSelectedControler.GPad);
                Ui.Call(remote, "GRemote_KeyDown", remote, new KeyEventArgs(Keys.Up));
                Assert.True(Ui.Pump(2000, () => net.Printed("10.56.0.2: KeyDown key 38")));
                Ui.Call(remote, "OnDeactivate", EventArgs.Empty);
                Assert.True(Ui.Pump(2000, () => net.Printed("10.56.0.2: Logout")));
                Assert.True(w.Visible);

                combo.SelectedIndex = 1;
                go();
                Assert.True(Ui.Pump(3000, () => Boxes.Has("Authorization fail!!!") && !remote.Visible));
                Assert.True(net.Printed("wrong password, rejected"));
                int answers = net.Count("AuthAnswer");   // one box; no more pings or answers
                Assert.False(Ui.Pump(3000, () => net.Count("AuthAnswer") > answers));
                Ui.Call(remote, "OnDeactivate", EventArgs.Empty);
                w.Dispose();
            }
        }
    }
}
