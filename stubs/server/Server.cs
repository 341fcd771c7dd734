// Stand-in for the PC server that GRemote remote-controls (UDP port 5656). It answers the search,
// authorises a client with a random challenge and the password given on its command line, sends
// its settings as acknowledged 0x66 frames and prints every packet it receives, decoded. It moves
// no mouse and presses no key.
//   mono GRemoteServer.exe --password P [--keyboard-auto 0|1] [--keyboard-mode 0|1] [--vibra 0|1] [--ibmtp 0|1]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

class Server
{
    const int Port = 5656;
    const byte AuthAnswer = 20, AuthReq = 21, AuthAck = 22, Logout = 23, AuthRej = 24, Race = 0x19;
    const byte GComm = 0x66, Ack = 0x22, Req = 0x33;
    static readonly string[] FTypes = { "", "LeftBtnPress", "LeftBtnRel", "RightBtnPress", "RightBtnRel",
        "MouseDown", "MouseUp", "MouseMove", "EchoPing", "ScrollWheel", "EchoSearchQuery", "EchoSearchRes",
        "KeyDown", "KeyUp", "KeyPress", "TouchPadMove", "TouchPadUp", "TouchPadDown", "TouchPadVelocity" };
    static readonly string[] Settings = { "KeyboardAuto", "KeyboardMode", "Vibra", "IbmTP" };

    class Client
    {
        public byte[] Challenge;
        public bool Authorised;
        public int NextSetting = -1;   // index of the setting frame waiting for its ACK
        public DateTime SentAt;
    }

    static Socket sock;
    static string password = "";
    static readonly byte[] values = { 0, 1, 1, 0 };

    static void Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--password": password = v; break;
                case "--keyboard-auto": values[0] = byte.Parse(v); break;
                case "--keyboard-mode": values[1] = byte.Parse(v); break;
                case "--vibra": values[2] = byte.Parse(v); break;
                case "--ibmtp": values[3] = byte.Parse(v); break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return;
            }
        }
        sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        sock.EnableBroadcast = true;
        sock.Bind(new IPEndPoint(IPAddress.Any, Port));
        sock.ReceiveTimeout = 250;
        Console.WriteLine("server " + Dns.GetHostName() + " listening on UDP " + Port);
        var clients = new Dictionary<IPAddress, Client>();
        byte[] buf = new byte[1024];
        while (true)
        {
            EndPoint from = new IPEndPoint(IPAddress.Any, 0);
            int len = 0;
            try { len = sock.ReceiveFrom(buf, ref from); }
            catch (SocketException) { }
            foreach (var c in clients)
                if (c.Value.NextSetting >= 0 && (DateTime.Now - c.Value.SentAt).TotalMilliseconds > 500)
                    SendSetting(c.Key, c.Value);
            if (len == 0)
                continue;
            IPAddress ip = ((IPEndPoint)from).Address;
            Console.WriteLine(ip + ": " + Decode(buf, len));
            Console.Out.Flush();
            if (buf[0] == 10)
            {
                byte[] res = Encoding.ASCII.GetBytes(" " + Dns.GetHostName());
                res[0] = 11;
                Send(ip, res);
                continue;
            }
            Client cl;
            if (!clients.TryGetValue(ip, out cl))
                clients[ip] = cl = new Client();
            if (buf[0] == GComm && len >= 2)
            {
                if (buf[1] == Ack && cl.NextSetting >= 0)
                {
                    cl.NextSetting++;
                    if (cl.NextSetting < Settings.Length)
                        SendSetting(ip, cl);
                    else
                        cl.NextSetting = -1;
                }
                else if (buf[1] == Req)
                    Send(ip, new byte[] { GComm, Ack });
                continue;
            }
            if (buf[0] == AuthAnswer && len == 33 && cl.Challenge != null)
            {
                byte[] expected = Hash(cl.Challenge, password);
                bool ok = true;
                for (int i = 0; i < 32; i++)
                    ok &= buf[i + 1] == expected[i];
                cl.Challenge = null;
                cl.Authorised = ok;
                Send(ip, new byte[] { ok ? AuthAck : AuthRej });
                Console.WriteLine(ip + ": " + (ok ? "authorised" : "wrong password, rejected"));
                if (ok)
                {
                    cl.NextSetting = 0;
                    SendSetting(ip, cl);
                }
                continue;
            }
            if (buf[0] == Logout)
            {
                cl.Authorised = false;
                cl.NextSetting = -1;
                continue;
            }
            if (!cl.Authorised)
            {
                if (cl.Challenge == null)
                {
                    cl.Challenge = new byte[32];
                    using (var rng = RandomNumberGenerator.Create())
                        rng.GetBytes(cl.Challenge);
                }
                byte[] req = new byte[33];
                req[0] = AuthReq;
                Array.Copy(cl.Challenge, 0, req, 1, 32);
                Send(ip, req);
            }
        }
    }

    // The same computation as the client's AuthUtils: SHA-256 over challenge + UTF-8 password.
    static byte[] Hash(byte[] challenge, string pass)
    {
        byte[] p = Encoding.UTF8.GetBytes(pass);
        byte[] input = new byte[challenge.Length + p.Length];
        challenge.CopyTo(input, 0);
        p.CopyTo(input, challenge.Length);
        using (var sha = SHA256.Create())
            return sha.ComputeHash(input);
    }

    static void SendSetting(IPAddress ip, Client cl)
    {
        int i = cl.NextSetting;
        Send(ip, new byte[] { GComm, Req, 2, (byte)i, values[i] });
        cl.SentAt = DateTime.Now;
        Console.WriteLine(ip + ": sent setting " + Settings[i] + " = " + values[i]);
    }

    static void Send(IPAddress ip, byte[] data)
    {
        sock.SendTo(data, new IPEndPoint(ip, Port));
    }

    static string Decode(byte[] b, int len)
    {
        byte t = b[0];
        int a = len > 1 ? b[1] : 0, c = len > 2 ? b[2] : 0, d = len > 3 ? b[3] : 0;
        switch (t)
        {
            case 5: case 7: return FTypes[t] + " tilt X " + (a - 128) + " Y " + (c - 128) + " Z " + (d - 128);
            case 9: return "ScrollWheel " + (a - 128);
            case 12: case 13: return FTypes[t] + " key " + a + " (" + (System.ConsoleKey)a + ")";
            case 14: return "KeyPress char '" + (char)a + "'";
            case 15: case 18: return FTypes[t] + " dx " + (a - 128) + " dy " + (c - 128) + " ticks " + d;
            case 16: return "TouchPadUp ticks " + a;
            case AuthAnswer: return "AuthAnswer (" + (len - 1) + " bytes)";
            case Logout: return "Logout";
            case Race:
                if (a == 4 && c == 1 && len >= 6)
                    return "Race tilt X " + (d - 128) + " Y " + (b[4] - 128) + " Z " + (b[5] - 128);
                if (a == 3 && c == 2 && len >= 5)
                    return "Race key " + d + (b[4] != 0 ? " pressed" : " released");
                break;
            case GComm:
                if (a == Ack) return "GComm ACK";
                if (a == Req) return "GComm REQ length " + c;
                break;
        }
        if (t < FTypes.Length && t > 0)
            return FTypes[t];
        return "unknown type " + t + " length " + len;
    }
}
