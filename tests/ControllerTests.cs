using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace GRemote.Tests
{
    // The remote form's screens, each reached through the GCenter hub as a user taps it, sending
    // to a PC on loopback.
    public class ControllerTests
    {
        static void Sent(List<byte[]> packets, params byte[] expected)
        {
            Assert.True(packets.Any(p => p.SequenceEqual(expected)), "not sent: " + string.Join(",", expected));
        }

        // Taps the hub's button for a screen at the layout's point for it (config.cs).
        static void Open(Remote r, int button)
        {
            var p = r.Form.Res.GCenter[button];
            Ui.Tap(r.Form, new Point(p.X + 20, p.Y + 20));
            r.Pc.Received();
        }

        [Fact]
        public void GCenterSwitchesToEveryScreenAtItsLayoutPointAndLogsOut()
        {
            using (var r = new Remote())
            {
                Assert.Equal(4, r.Form.Res.MaskDiv);   // the 480x640 layout
                var screens = new[] { tSelectedControler.GMouse, tSelectedControler.Touchpad, tSelectedControler.GPad,
                    tSelectedControler.GMedia, tSelectedControler.Keyboard, tSelectedControler.GRace };
                for (int i = 0; i < screens.Length; i++)
                {
                    Open(r, i);
                    Assert.Equal(screens[i], r.Selected);
                    r.Form.ChangeControler(tSelectedControler.GCenter);
                }
                Ui.Tap(r.Form, Ui.Hit("GCenter_mask", 0, 255, 0));
                Sent(r.Pc.Received(), 23);
                Assert.True(r.Form.ParentForm.Visible);
            }
        }

        [Fact]
        public void GMouseSendsTiltButtonsScrollAndTouchFree()
        {
            using (var r = new Remote())
            {
                Open(r, 0);
                var pad = new Point(240, 300);
                Ui.Down(r.Form, pad);
                var sent = r.Pc.Received(300);
                Assert.Equal(new byte[] { 5, 157, 108, 226 }, sent[0]);   // tilt 300 -200 1000
                Sent(sent, 7, 157, 108, 226);
                Ui.Move(r.Form, new Point(240, 240));
                Ui.Up(r.Form, new Point(240, 240));
                sent = r.Pc.Received();
                Sent(sent, 9, 130);
                Sent(sent, 6);
                Assert.Empty(r.Pc.Commands(200));

                var free = Ui.Hit("GMouse_mask", 255, 255, 0);
                Ui.Tap(r.Form, free);
                r.Pc.Received();
                Sent(r.Pc.Received(200), 7, 157, 108, 226);
                Ui.Tap(r.Form, free);
                r.Pc.Received();
                Assert.Empty(r.Pc.Commands(200));

                Ui.Tap(r.Form, Ui.Hit("GMouse_mask", 0, 0, 0));
                Ui.Tap(r.Form, Ui.Hit("GMouse_mask", 0, 255, 0));
                sent = r.Pc.Received();
                Sent(sent, 1); Sent(sent, 2); Sent(sent, 3); Sent(sent, 4);

                Ui.Tap(r.Form, Ui.Hit("GMouse_mask", 255, 0, 0));
                Assert.Equal(tSelectedControler.GCenter, r.Selected);
            }
        }

        [Fact]
        public void GMouseWithoutSensorSaysSoAndStaysOnTheHub()
        {
            using (var r = new Remote(sensor: false))
            {
                Open(r, 0);
                Ui.Pump(500, () => Boxes.Has("GSensor not found!!!"));
                Assert.True(Boxes.Has("GSensor not found!!!"));
                Assert.Equal(tSelectedControler.GCenter, r.Selected);
            }
        }

        [Fact]
        public void KeyboardTurnsTheScreenAndSendsKeysCharsAndHeldModifiers()
        {
            using (var r = new Remote())
            {
                string log = Native.Log(() => Open(r, 4));
                Assert.Contains("ChangeDisplaySettingsEx orientation 90", log);

                Ui.Call(r.Form, "OnKeyDown", new KeyEventArgs(Keys.Left));
                Ui.Call(r.Form, "OnKeyUp", new KeyEventArgs(Keys.Left));
                var sent = r.Pc.Commands();
                Sent(sent, 12, 37); Sent(sent, 13, 37);

                var ctrl = Ui.Hit("Keyboard_mask", 0, 255, 255);
                Ui.Tap(r.Form, ctrl);                                     // one-shot Ctrl
                Ui.Call(r.Form, "OnKeyPress", new KeyPressEventArgs('c'));
                sent = r.Pc.Commands();
                Assert.Equal(new[] { "12,162", "16,0", "14,99", "13,162" }, sent.Select(p => string.Join(",", p)));

                Ui.Tap(r.Form, ctrl); Ui.Tap(r.Form, ctrl);               // held Ctrl stays down
                Ui.Call(r.Form, "OnKeyPress", new KeyPressEventArgs('v'));
                Ui.Tap(r.Form, ctrl);
                sent = r.Pc.Commands();
                Assert.Equal(new[] { "12,162", "14,118", "13,162" }, sent.Where(p => p[0] != 16).Select(p => string.Join(",", p)));

                Ui.Tap(r.Form, Ui.Hit("Keyboard_mask", 0, 0, 255));
                Ui.Tap(r.Form, Ui.Hit("Keyboard_mask", 0, 255, 0));
                Ui.Tap(r.Form, Ui.Hit("Keyboard_mask", 198, 195, 198));
                sent = r.Pc.Commands();
                Sent(sent, 12, 9); Sent(sent, 13, 9); Sent(sent, 12, 46); Sent(sent, 13, 46); Sent(sent, 12, 27); Sent(sent, 13, 27);

                var pad = Ui.Hit("Keyboard_mask", 0, 255, 132);
                Ui.Down(r.Form, pad);
                Ui.Move(r.Form, new Point(pad.X + 10, pad.Y));
                Ui.Up(r.Form, new Point(pad.X + 10, pad.Y));
                sent = r.Pc.Commands();
                Sent(sent, 17);
                Assert.Contains(sent, p => p[0] == 15 && p[1] > 128);

                var sip = Ui.Get<Microsoft.WindowsCE.Forms.InputPanel>(r.Form, "SIP");
                Ui.Tap(r.Form, Ui.Hit("Keyboard_mask", 255, 0, 0));
                Assert.True(sip.Enabled);

                log = Native.Log(() => Ui.Tap(r.Form, Ui.Hit("Keyboard_mask", 0, 0, 0)));
                Assert.Equal(tSelectedControler.GCenter, r.Selected);
                Assert.Contains("ChangeDisplaySettingsEx orientation 0", log);
            }
        }

        [Fact]
        public void TouchpadSendsMovesButtonsScrollAndEnter()
        {
            using (var r = new Remote())
            {
                Open(r, 1);
                Ui.Down(r.Form, new Point(200, 200));
                Ui.Move(r.Form, new Point(200 + r.Form.Width / 12, 200 - r.Form.Width / 24));
                Ui.Up(r.Form, new Point(200 + r.Form.Width / 12, 200 - r.Form.Width / 24));
                var sent = r.Pc.Commands();
                Assert.Equal(new byte[] { 17 }, sent[0]);
                Assert.Equal(new byte[] { 15, 128 + 20, 128 - 10 }, sent[1].Take(3));
                Assert.Equal(16, sent[2][0]);

                Ui.Tap(r.Form, Ui.Hit("Touchpad_mask", 255, 0, 0));
                Ui.Tap(r.Form, Ui.Hit("Touchpad_mask", 255, 255, 0));
                var wheel = Ui.Hit("Touchpad_mask", 0, 0, 0);
                Ui.Down(r.Form, wheel);
                Ui.Move(r.Form, new Point(wheel.X, wheel.Y + 60));
                Ui.Call(r.Form, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Ui.Call(r.Form, "OnKeyUp", new KeyEventArgs(Keys.Enter));
                sent = r.Pc.Commands();
                Sent(sent, 1); Sent(sent, 2); Sent(sent, 3); Sent(sent, 4);
                Sent(sent, 9, 126);

                Ui.Tap(r.Form, Ui.Hit("Touchpad_mask", 0, 255, 255));
                Assert.Equal(tSelectedControler.GCenter, r.Selected);
            }
        }

        [Fact]
        public void GPadSendsEachKeyHeldUntilReleasedAndSwitches()
        {
            using (var r = new Remote())
            {
                Open(r, 2);
                var keys = new[] { new[] { 0, 0, 0, 8 }, new[] { 132, 130, 132, 38 }, new[] { 198, 195, 198, 27 }, new[] { 255, 0, 0, 37 },
                    new[] { 255, 255, 0, 13 }, new[] { 0, 255, 0, 39 }, new[] { 255, 0, 132, 91 }, new[] { 132, 255, 255, 40 } };
                foreach (var k in keys)
                {
                    var p = Ui.Hit("GPad_mask", k[0], k[1], k[2]);
                    Ui.Down(r.Form, p);
                    Assert.Equal(new[] { "12," + k[3] }, r.Pc.Commands().Select(s => string.Join(",", s)));
                    Ui.Up(r.Form, p);
                    Assert.Equal(new[] { "13," + k[3] }, r.Pc.Commands().Select(s => string.Join(",", s)));
                }
                Ui.Tap(r.Form, Ui.Hit("GPad_mask", 0, 0, 255));
                Assert.Equal(new[] { "12,164", "12,115", "13,115", "13,164" }, r.Pc.Commands().Select(s => string.Join(",", s)));

                Ui.Tap(r.Form, Ui.Hit("GPad_mask", 0, 130, 0));
                Assert.Equal(tSelectedControler.GMedia, r.Selected);
            }
        }

        [Fact]
        public void GMediaSendsTheMediaKeysAndSwitches()
        {
            using (var r = new Remote())
            {
                Open(r, 3);
                var keys = new[] { new[] { 0, 255, 255, 174 }, new[] { 255, 130, 66, 175 }, new[] { 132, 130, 132, 176 },
                    new[] { 0, 130, 0, 177 }, new[] { 0, 255, 0, 178 }, new[] { 0, 130, 255, 179 } };
                foreach (var k in keys)
                {
                    Ui.Tap(r.Form, Ui.Hit("GMedia_mask", k[0], k[1], k[2]));
                    Assert.Equal(new[] { "12," + k[3], "13," + k[3] }, r.Pc.Commands().Select(s => string.Join(",", s)));
                }
                Ui.Tap(r.Form, Ui.Hit("GMedia_mask", 255, 0, 0));
                Assert.Equal(tSelectedControler.GPad, r.Selected);
            }
        }

        [Fact]
        public void GRaceStreamsTiltAndSendsItsButtonsUntilBackIsHeld()
        {
            using (var r = new Remote())
            {
                Open(r, 5);
                var tilt = r.Pc.Commands(500).Where(p => p[1] == 4).ToList();
                Assert.InRange(tilt.Count, 3, 15);                       // every 50 ms
                Assert.Equal(new byte[] { 0x19, 4, 1, 157, 108, 226 }, tilt[0]);

                var buttons = new[] { new[] { 0, 130, 0 }, new[] { 0, 0, 255 }, new[] { 0, 0, 0 }, new[] { 0, 255, 255 },
                    new[] { 255, 255, 0 }, new[] { 255, 0, 132 }, new[] { 255, 0, 0 } };
                for (int k = 0; k < buttons.Length; k++)
                {
                    Ui.Tap(r.Form, Ui.Hit("GRace_mask", buttons[k][0], buttons[k][1], buttons[k][2]));
                    Assert.Equal(new[] { "25,3,2," + k + ",1", "25,3,2," + k + ",0" },
                        r.Pc.Commands(0).Where(p => p[1] == 3).Select(s => string.Join(",", s)));
                }
                Ui.Call(r.Form, "OnKeyDown", new KeyEventArgs(Keys.Up));
                Ui.Call(r.Form, "OnKeyUp", new KeyEventArgs(Keys.Up));
                Assert.Equal(new[] { "25,3,2,9,1", "25,3,2,9,0" }, r.Pc.Commands(0).Where(p => p[1] == 3).Select(s => string.Join(",", s)));

                Ui.Down(r.Form, Ui.Hit("GRace_mask", 0, 255, 0));
                Ui.Pump(1000);
                Assert.Equal(tSelectedControler.GRace, r.Selected);
                Ui.Pump(3000, () => r.Selected == tSelectedControler.GCenter);
                Assert.Equal(tSelectedControler.GCenter, r.Selected);
                r.Pc.Received();
                Assert.Empty(r.Pc.Commands(200));
            }
        }

        // The server's settings arrive as tGComm frames on port 5656, each acknowledged.
        static void Setting(Remote r, byte setting, byte value)
        {
            r.Pc.Sock.SendTo(new byte[] { 0x66, 0x33, 2, setting, value }, new IPEndPoint(IPAddress.Loopback, 5656));
            Assert.Equal(new[] { "102,34" }, r.Pc.Commands(300).Select(s => string.Join(",", s)));
        }

        [Fact]
        public void ServerSettingsReachTheScreens()
        {
            using (var r = new Remote())
            {
                Setting(r, 0, 1);
                Setting(r, 1, 0);
                Setting(r, 3, 1);
                Assert.True(Ui.Get<bool>(r.Form, "AutoSip"));
                Assert.Contains("ChangeDisplaySettingsEx orientation 270", Native.Log(() => Open(r, 4)));
                r.Form.ChangeControler(tSelectedControler.GCenter);

                Open(r, 1);                                             // IBM touchpad: joystick moves
                Ui.Down(r.Form, new Point(200, 200));
                Ui.Move(r.Form, new Point(200 + r.Form.Width / 6, 200));
                Assert.Equal(new byte[] { 18, 128 + 20, 128 }, r.Pc.Commands().Last().Take(3));

                r.Form.WindowState = FormWindowState.Normal;            // turned by hand: Keyboard, input panel
                r.Form.Size = new Size(640, 480);
                Assert.True(Ui.Pump(1000, () => r.Selected == tSelectedControler.Keyboard && Ui.Get<Microsoft.WindowsCE.Forms.InputPanel>(r.Form, "SIP").Enabled));
            }
        }

        [Fact]
        public void HitsVibrateUnlessTheServerTurnedVibraOff()
        {
            using (var r = new Remote())
            {
                var hub = Ui.Hit("GCenter_mask", 255, 255, 0);
                string log = Native.Log(() => Ui.Down(r.Form, hub));
                Assert.Contains("Led 1 On", log);
                Assert.Contains("Led 1 Off", log);
                Ui.Up(r.Form, hub);
                r.Form.ChangeControler(tSelectedControler.GCenter);

                Setting(r, 2, 0);
                Assert.DoesNotContain("Led", Native.Log(() => Ui.Down(r.Form, hub)));
            }
        }
    }
}
