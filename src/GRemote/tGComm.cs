/*
 * Adds acknowledged, in-order delivery on top of UDP. Export wraps a payload as header, REQ,
 * length and data in the next slot of a 10-slot ring. It sends the frame at once only when nothing
 * is waiting for an acknowledgement; otherwise the frame waits its turn. Import handles incoming
 * frames: an ACK frees the oldest slot and sends the next one. Any other frame is checked,
 * acknowledged and passed to OnRecive without its 3-byte header. The cStoper timeout resends the
 * oldest unacknowledged frame and re-arms itself until an ACK arrives or Cancel stops it.
 */
using System;
using System.Net.Sockets;


namespace GRemote
{
    internal class tGComm
    {
        readonly byte GCOMM_HEADER = 0x66;
        readonly byte ACK = 0x22;
        readonly byte REQ = 0x33;
        readonly int FifoBuffers = 10;

        /// <summary>
        /// True from the first send until the ring is empty; while it is set, Export only queues.
        /// </summary>
        Boolean WaitForAck;

        cStoper Timer;
        public tUDPSender UDP;

        /// <summary>
        /// Head is the next slot to fill and Tail the oldest unacknowledged slot. Head == Tail
        /// means empty while WaitForAck is false.
        /// </summary>
        int Head;
        int Tail;

        struct tCommBuff{
            public Byte[] buff;
            public int len;
        };
        tCommBuff[] CommFifo;

        public event delegateGCommOnRecive OnRecive;

        public tGComm(String IP, int port)
        {
            Timer = new cStoper();
            Timer.OnTimeout += new delegateOnTimerCallback(Timer_OnTimeout);

            UDP.IP = IP;
            UDP.Port = port;
            UDP.Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            UDP.EP = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(UDP.IP), port);

            CommFifo = new tCommBuff[FifoBuffers];
            for (int i = 0; i < FifoBuffers; i++)
            {
                CommFifo[i].len = 0;
                // Each slot holds at most 255 bytes, so a payload can be at most 252 bytes.
                CommFifo[i].buff = new Byte[255];
            }

            Head = Tail = 0;
            WaitForAck = false;

            OnRecive = null;
        }

        /// <summary>
        /// Resends the frame at Tail, if one is pending, and re-arms the timer, so an unanswered
        /// frame repeats until it is acknowledged.
        /// </summary>
        private void Timer_OnTimeout()
        {
            Timer.Stop();
            if (CommFifo[Tail].len > 0)
            {
                UDP.Socket.SendTo(CommFifo[Tail].buff, CommFifo[Tail].len, SocketFlags.None, UDP.EP);
                Timer.Start(250, 1);
            }
        }

        public void Import(Byte[] buff, int len)
        {
            if (buff[1] == ACK)
            {
                // Only an ACK stops the resend; a data frame from the peer leaves it running.
                Timer.Stop();
                // An ACK with nothing outstanding is ignored.
                if (WaitForAck == false)
                    return;

                CommFifo[Tail].len = 0;
                Tail++;
                if (Tail >= FifoBuffers)
                    Tail = 0;

                // Ring drained: waiting stops, so the next Export sends at once.
                if (Tail == Head)
                {
                    WaitForAck = false;
                    return;
                }

                UDP.Socket.SendTo(CommFifo[Tail].buff, CommFifo[Tail].len, SocketFlags.None, UDP.EP);
                Timer.Start(250, 1);
                return;
            }
            else
            {
                Byte[] ack = new Byte[5];
                Byte[] payload = new byte[len];
                // A data frame must carry its payload length in byte 2; e.g. a 5-byte frame needs
                // buff[2] = 2. A frame that doesn't match is dropped without an ACK.
                if (buff[2] != (len - 3))
                    return;

                ack[0] = GCOMM_HEADER;
                ack[1] = ACK;
                // The ACK is just the 2-byte header.
                UDP.Socket.SendTo(ack, 2, SocketFlags.None, UDP.EP);

                Array.Copy(buff, 3, payload, 0, len-3);
                if (OnRecive != null)
                    OnRecive(payload, len - 3);
            }
            return;
        }

        public void Export(byte[] buff, int len)
        {
            // A full ring (ten frames unacknowledged) takes no more, so none is overwritten.
            if (WaitForAck && Head == Tail)
                return;

            // E.g. payload {0xAA, 0xBB} with len 2 fills the slot with 0x66, 0x33, 0x02, 0xAA,
            // 0xBB and sets its len to 5.
            CommFifo[Head].buff[0] = GCOMM_HEADER;
            CommFifo[Head].buff[1] = REQ;
            CommFifo[Head].buff[2] = (byte)len;

            for (int i = 0; i < len; i++)
            {
                CommFifo[Head].buff[i + 3] = buff[i];
            }
            CommFifo[Head].len = len + 3;
            Head++;
            if (Head >= FifoBuffers)
                Head = 0;

        
            // If a frame is already in flight, this one is sent later, by Import once the frame
            // ahead of it is acknowledged.
            if (WaitForAck)
                return;

            WaitForAck = true;
            UDP.Socket.SendTo(CommFifo[Tail].buff, CommFifo[Tail].len, SocketFlags.None, UDP.EP);
            Timer.Start(250, 1);
 
        }

        /// <summary>
        /// Stops resending; queued frames stay in the ring.
        /// </summary>
        public void Cancel()
        {
            Timer.Stop();
        }
    }
}
