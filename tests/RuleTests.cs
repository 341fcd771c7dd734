using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;

namespace GRemote.Tests
{
    public class RuleTests
    {
        // The program's acknowledged channel to a PC on loopback.
        class Comm : IDisposable
        {
            public readonly Pc Pc = new Pc();
            public readonly object Ring;
            public readonly List<string> Delivered = new List<string>();

            public Comm()
            {
                var t = typeof(GRemote).Assembly.GetType("GRemote.tGComm");
                Ring = Activator.CreateInstance(t, "127.0.0.1", Pc.Port);
                t.GetEvent("OnRecive").AddEventHandler(Ring, new delegateGCommOnRecive((b, n) => Delivered.Add(string.Join(",", b.Take(n)))));
            }

            public void Export(params byte[] b) { Ui.Call(Ring, "Export", b, b.Length); }
            public void Import(params byte[] b) { Ui.Call(Ring, "Import", b, b.Length); }
            public string[] Sent(int ms = 100) { return Pc.Received(ms).Select(p => string.Join(",", p)).ToArray(); }
            public void Dispose() { Ui.Call(Ring, "Cancel"); Pc.Dispose(); }
        }

        [Fact]
        public void RingSendsOneFrameAtATimeInOrderAndResendsUntilAcknowledged()
        {
            using (var c = new Comm())
            {
                c.Export(1, 1); c.Export(2); c.Export(3);
                Assert.Equal(new[] { "102,51,2,1,1" }, c.Sent());
                c.Import(0x66, 0x22);
                Assert.Equal(new[] { "102,51,1,2" }, c.Sent());
                var again = c.Sent(700);                                      // resent about every 500 ms
                Assert.NotEmpty(again);
                Assert.All(again, f => Assert.Equal("102,51,1,2", f));
                c.Import(0x66, 0x22);
                Assert.Equal(new[] { "102,51,1,3" }, c.Sent());
                c.Import(0x66, 0x22);
                c.Import(0x66, 0x22);                                         // nothing outstanding
                Assert.Empty(c.Sent(700));
                c.Export(4);
                Assert.Equal(new[] { "102,51,1,4" }, c.Sent());
                c.Import(0x66, 0x33, 1, 9);                                   // a frame from the PC meanwhile
                Assert.Equal(new[] { "102,34" }, c.Sent(50));
                Assert.Contains("102,51,1,4", c.Sent(700));                   // 4 is still resent
                c.Import(0x66, 0x22);
                c.Sent();

                for (byte b = 10; b < 21; b++) c.Export(b);                   // the ring holds ten
                var sent = c.Sent(20).ToList();
                for (int i = 0; i < 10; i++) { c.Import(0x66, 0x22); sent.AddRange(c.Sent(20)); }
                Assert.Equal(Enumerable.Range(10, 10).Select(b => "102,51,1," + b), sent);
            }
        }

        [Fact]
        public void FramesAreAcknowledgedAndDeliveredOnlyWhenTheirLengthFits()
        {
            using (var c = new Comm())
            {
                c.Import(0x66, 0x33, 2, 9, 8);
                Assert.Equal(new[] { "102,34" }, c.Sent());
                c.Import(0x66, 0x33, 5, 7, 7);
                c.Import(0x66, 0x33, 0, 7);
                Assert.Empty(c.Sent());
                Assert.Equal(new[] { "9,8" }, c.Delivered);
            }
        }

        [Fact]
        public void AuthAnswerDependsOnChallengeAndPassword()
        {
            var auth = new AuthUtils();
            var req = new byte[33];
            req[0] = 21;
            for (int i = 1; i < 33; i++) req[i] = (byte)(i * 7);
            byte[] a = auth.GenerateHashedPass(req, "secret");
            Assert.Equal(32, a.Length);
            Assert.Equal(a, auth.GenerateHashedPass((byte[])req.Clone(), "secret"));
            Assert.NotEqual(a, auth.GenerateHashedPass(req, "secret2"));
            Assert.NotEqual(a, auth.GenerateHashedPass(req, ""));
            req[32] ^= 1;
            Assert.NotEqual(a, auth.GenerateHashedPass(req, "secret"));
        }
    }
}
