using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// One GRemote form at a time holds UDP port 5656, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GRemote.Tests
{
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Any).Invoke(o, args);
        }

        public static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        // Runs the form's message loop until the condition holds or the time runs out.
        public static bool Pump(int ms, Func<bool> until = null)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (until != null && until())
                    return true;
                Thread.Sleep(10);
            }
            return until == null;
        }

        public static void Down(Form f, Point p) { Call(f, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
        public static void Move(Form f, Point p) { Call(f, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
        public static void Up(Form f, Point p) { Call(f, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
        public static void Tap(Form f, Point p) { Down(f, p); Up(f, p); }

        // The middle of the block of this colour in a hit-test mask, in screen coordinates (MaskDiv 4).
        public static Point Hit(string mask, int r, int g, int b)
        {
            var bmp = (Bitmap)new System.Resources.ResourceManager("GRemote.Resources.Images", typeof(GRemote).Assembly).GetObject(mask);
            int n = 0, sx = 0, sy = 0;
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                    if (bmp.GetPixel(x, y).ToArgb() == Color.FromArgb(r, g, b).ToArgb()) { n++; sx += x; sy += y; }
            Assert.True(n > 0, mask + " has no block of " + r + "," + g + "," + b);
            return new Point(sx / n * 4 + 2, sy / n * 4 + 2);
        }
    }

    // Closes every message box that the program opens, on whatever thread, and keeps its text.
    static class Boxes
    {
        public static readonly List<string> Shown = new List<string>();

        static Boxes()
        {
            var t = new Thread(() =>
            {
                var field = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic).GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                while (true)
                {
                    Thread.Sleep(50);
                    try
                    {
                        foreach (Form f in Application.OpenForms)
                            if (f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated && f.Visible && f.Tag == null)
                            {
                                f.Tag = "closed";
                                lock (Shown) Shown.Add((string)field.GetValue(f));
                                f.BeginInvoke(new MethodInvoker(f.Close));
                            }
                    }
                    catch (InvalidOperationException) { }
                }
            });
            t.IsBackground = true;
            t.Start();
        }

        public static void Clear() { lock (Shown) Shown.Clear(); }
        public static bool Has(string text) { lock (Shown) return Shown.Contains(text); }
    }

    // What the phone's native stand-in writes to stderr while the action runs.
    static class Native
    {
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);
        [DllImport("libc")] static extern int close(int fd);

        public static string Log(Action a)
        {
            string file = Path.GetTempFileName();
            int saved = dup(2);
            using (var fs = new FileStream(file, FileMode.Create))
            {
                dup2((int)fs.SafeFileHandle.DangerousGetHandle(), 2);
                try { a(); }
                finally { dup2(saved, 2); close(saved); }
            }
            string s = File.ReadAllText(file);
            File.Delete(file);
            return s;
        }
    }

    // A UDP end point on loopback that stands where the PC is: the remote forms send to it.
    class Pc : IDisposable
    {
        public readonly Socket Sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        public int Port { get { return ((IPEndPoint)Sock.LocalEndPoint).Port; } }

        public Pc()
        {
            Sock.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        }

        // All datagrams that have arrived, pumping the forms' loop for the given time first.
        public List<byte[]> Received(int ms = 150)
        {
            Ui.Pump(ms);
            var all = new List<byte[]>();
            while (Sock.Available > 0)
            {
                var b = new byte[1024];
                int n = Sock.Receive(b);
                Array.Resize(ref b, n);
                all.Add(b);
            }
            return all;
        }

        // The datagrams other than the one-second EchoPing (8).
        public List<byte[]> Commands(int ms = 150)
        {
            return Received(ms).FindAll(b => !(b.Length == 1 && b[0] == 8));
        }

        public void Dispose() { Sock.Close(); }
    }

    // The remote form for a profile at 127.0.0.1, with the G-sensor tilted as the file says, or
    // no sensor at all.
    class Remote : IDisposable
    {
        public static readonly string Tilt = Path.Combine(Path.GetTempPath(), "gremote-test-tilt");
        public readonly Pc Pc = new Pc();
        public readonly GRemote Form;

        public Remote(bool sensor = true)
        {
            File.WriteAllText(Tilt, "300 -200 1000");
            Environment.SetEnvironmentVariable("GREMOTE_TILT", sensor ? Tilt : null);
            Form = new GRemote("127.0.0.1", Pc.Port, "secret", false);
            Form.ParentForm = new Welcome();
            Form.Handle.ToString();   // as when Welcome shows it: packets are handled on its thread
            Boxes.Clear();
            Ui.Pump(300);
        }

        public tSelectedControler Selected { get { return Ui.Get<tSelectedControler>(Form, "SelectedCtrl"); } }

        public void Dispose()
        {
            Ui.Call(Form, "OnDeactivate", EventArgs.Empty);   // leaves: timers and listening stop
            Form.ParentForm.Dispose();
            Form.Dispose();
            Pc.Dispose();
        }
    }

    // Two network namespaces with the server stand-in in the PC's, made by stubs/netns; a test
    // thread enters the phone's to make its sockets there.
    public class Network : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly List<string> ServerOut = new List<string>();
        readonly Process script;

        [DllImport("libc", SetLastError = true)] static extern int setns(int fd, int nstype);

        static string FindRoot()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(d, "stubs", "netns")))
                d = Path.GetDirectoryName(d.TrimEnd('/'));
            return d;
        }

        public Network()
        {
            var psi = new ProcessStartInfo("bash", "stubs/netns --password secret --keyboard-auto 1 --keyboard-mode 0 --vibra 0 --ibmtp 1 -- cat")
            { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            script = Process.Start(psi);
            script.OutputDataReceived += (s, e) => { if (e.Data != null) lock (ServerOut) ServerOut.Add(e.Data); };
            script.BeginOutputReadLine();
            Assert.True(Ui.Pump(20000, () => Printed("listening")), "server stand-in did not start");
        }

        public bool Printed(string text)
        {
            lock (ServerOut) return ServerOut.Exists(l => l.Contains(text));
        }

        public int Count(string text)
        {
            lock (ServerOut) return ServerOut.FindAll(l => l.Contains(text)).Count;
        }

        // Moves the calling thread into a namespace until the result is disposed.
        public static IDisposable Enter(string ns)
        {
            var home = new FileStream("/proc/thread-self/ns/net", FileMode.Open, FileAccess.Read);
            using (var f = new FileStream("/var/run/netns/" + ns, FileMode.Open, FileAccess.Read))
                Assert.Equal(0, setns((int)f.SafeFileHandle.DangerousGetHandle(), 0x40000000));
            return new Leave(home);
        }

        class Leave : IDisposable
        {
            readonly FileStream home;
            public Leave(FileStream h) { home = h; }
            public void Dispose()
            {
                setns((int)home.SafeFileHandle.DangerousGetHandle(), 0x40000000);
                home.Dispose();
            }
        }

        public void Dispose()
        {
            script.StandardInput.Close();
            script.WaitForExit(10000);
        }
    }
}
