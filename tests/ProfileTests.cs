using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace GRemote.Tests
{
    // The start screen and the profiles kept in the registry (HKCU\SOFTWARE\GRemote, which the
    // tests rewrite).
    public class ProfileTests
    {
        public static void Store(string defaultIndex, params string[] ipNamePass)
        {
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\GRemote", false);
            var k = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GRemote");
            for (int i = 0; i < ipNamePass.Length / 3; i++)
            {
                k.SetValue("IP" + i, ipNamePass[3 * i]);
                k.SetValue("Name" + i, ipNamePass[3 * i + 1]);
                k.SetValue("Password" + i, ipNamePass[3 * i + 2]);
            }
            if (defaultIndex != null)
                k.SetValue("Default", defaultIndex);
        }

        public static Welcome Start()
        {
            Boxes.Clear();
            var w = new Welcome();
            w.Show();
            Ui.Pump(200);
            return w;
        }

        static string[] Items(ComboBox c) { return c.Items.Cast<object>().Select(o => o.ToString()).ToArray(); }
        static string[] Items(ListBox l) { return l.Items.Cast<object>().Select(o => o.ToString()).ToArray(); }

        [Fact]
        public void WelcomeLoadsTheProfilesAndSelectsTheDefault()
        {
            Store("1", "10.56.0.1", "pc", "secret", "10.56.0.7", "lab", "x");
            Registry.CurrentUser.CreateSubKey("SOFTWARE\\GRemote").SetValue("AutoLoad", "1");
            var w = Start();
            var combo = Ui.Get<ComboBox>(w, "ProfilesCombo");
            Assert.Equal(new[] { "pc(10.56.0.1)", "lab(10.56.0.7)" }, Items(combo));
            Assert.Equal(1, combo.SelectedIndex);
            Assert.True(Ui.Get<CheckBox>(w, "LoadChb").Checked);
            Assert.True(Ui.Get<Button>(w, "GoBtn").Enabled);

            Store("5", "10.56.0.1", "pc", "secret");              // a default out of range
            w.ProfilesLoad();
            Assert.Equal(0, combo.SelectedIndex);

            Store(null);
            w.ProfilesLoad();
            Assert.Empty(Items(combo));
            Assert.False(Ui.Get<CheckBox>(w, "LoadChb").Checked);
            Assert.False(Ui.Get<Button>(w, "GoBtn").Enabled);
            w.Dispose();
        }

        static Profiles Open(Welcome w)
        {
            Ui.Call(w, "ProfilesBt_Click", w, EventArgs.Empty);
            Ui.Pump(200);
            return w.profiles;
        }

        static void Add(Profiles p, string name, string ip, string pass)
        {
            Ui.Get<TextBox>(p, "EdProfile").Text = name;
            Ui.Get<TextBox>(p, "EdAddressIP").Text = ip;
            Ui.Get<TextBox>(p, "EdPassword").Text = pass;
            Ui.Call(p, "BtAdd_Click", p, EventArgs.Empty);
        }

        static void Select(Profiles p, string action, int index)
        {
            Ui.Get<ListBox>(p, "ProfileList").SelectedIndex = index;
            Ui.Call(p, action, p, EventArgs.Empty);
        }

        [Fact]
        public void ProfilesAreAddedCheckedRemovedMadeDefaultAndSaved()
        {
            Store(null);
            var w = Start();
            var p = Open(w);
            Add(p, "", "10.56.0.1", "");
            Ui.Pump(300, () => Boxes.Has("Enter profile name!!!"));
            Add(p, "pc", "", "");
            Ui.Pump(300, () => Boxes.Has("Enter address IP!!!"));
            Assert.Equal(new[] { "Enter profile name!!!", "Enter address IP!!!" }, Boxes.Shown);

            Add(p, "pc", "10.56.0.1", "secret");
            Add(p, "lab", "10.56.0.7", "x");
            Add(p, "home", "192.168.1.5", "y");
            Select(p, "DefaultBt_Click", 1);
            Assert.Equal(new[] { "pc(10.56.0.1)", "lab(10.56.0.7)*", "home(192.168.1.5)" }, Items(Ui.Get<ListBox>(p, "ProfileList")));
            Ui.Call(p, "Save_Click", p, EventArgs.Empty);
            var combo = Ui.Get<ComboBox>(w, "ProfilesCombo");
            Assert.Equal(3, combo.Items.Count);
            Assert.Equal(1, combo.SelectedIndex);
            Assert.True(w.Visible);

            p = Open(w);                                  // remove one saved earlier
            Select(p, "BtRemove_Click", 0);
            Assert.Equal(2, Ui.Get<ListBox>(p, "ProfileList").Items.Count);
            Ui.Call(p, "Save_Click", p, EventArgs.Empty);
            Assert.Equal(new[] { "lab(10.56.0.7)", "home(192.168.1.5)" }, Items(combo));
            Assert.Equal(0, combo.SelectedIndex);                 // the default moved with it

            p = Open(w);                                  // Cancel keeps what was saved
            Add(p, "other", "10.0.0.9", "");
            Ui.Call(p, "Cancel_Click", p, EventArgs.Empty);
            w.ProfilesLoad();
            Assert.Equal(2, combo.Items.Count);
            Assert.Null(w.profiles);

            p = Open(w);                                  // Remove takes effect at once, the later profiles stay
            Select(p, "BtRemove_Click", 0);
            Ui.Call(p, "Cancel_Click", p, EventArgs.Empty);
            w.ProfilesLoad();
            Assert.Equal(new[] { "home(192.168.1.5)" }, Items(combo));
            Assert.Equal(0, combo.SelectedIndex);
            w.Dispose();
        }

        [Fact]
        public void AddIsEnabledOnlyForAnIPv4Address()
        {
            Store(null);
            var p = Open(Start());
            var ip = Ui.Get<TextBox>(p, "EdAddressIP");
            var add = Ui.Get<Button>(p, "BtAdd");
            foreach (var good in new[] { "10.56.0.1", "1.0.0.0", "255.255.255.255", "192.168.0.10 (pc)" })
            {
                ip.Text = good;
                Assert.True(add.Enabled, good);
            }
            foreach (var bad in new[] { "", "0.1.2.3", "256.1.1.1", "1.2.3", "1.2.3.4.5", "01.2.3.4", "1.2.3.04", "Please wait...", "a.b.c.d" })
            {
                ip.Text = bad;
                Assert.False(add.Enabled, bad);
            }
            p.Dispose();
        }
    }
}
