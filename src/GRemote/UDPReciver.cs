using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using System.Text;

namespace GRemote
{

	public delegate void UDPReciveEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Listens on UDP port 5656 for replies to the broadcast search and keeps a list of the servers
	/// that answered, at most 100.
	/// </summary>
	public class UDPReciver
	{
		public event UDPReciveEventHandler ReciveEvent;
		// Fired on the receive thread for every datagram.
		public event ReceivedHandler OnDataReceived;

		Socket Socket;
        EndPoint LocalEP;
		Thread ReciveThread;
		public int ServerCount;
		public IPAddress AddressIP;
		public Form parentForm;

		public string[] Servers = new string[100];

		public bool Listening
		{
			get { return this.ReciveThread != null; }
		}

		protected virtual void OnRecive(EventArgs e)
		{
			// Make temporary copy of a single-cast delegate.
			UDPReciveEventHandler Temp = ReciveEvent;

			if (Temp != null)
			{
					Temp(this, e);
			}
		}

	

		private void OnReciveMainThread()
		{
			OnRecive(EventArgs.Empty);
		}

		private void ReciveIdle()
		{
			byte[] BReciv = new byte[1024];
			// The same port is used to send the query and to receive replies; AddressIP picks the
			// local interface to bind.
			this.LocalEP = new IPEndPoint(this.AddressIP, 5656);
			this.Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            this.Socket.Bind(this.LocalEP);

            while (true)
            { 
				// ReceiveFrom overwrites LocalEP with the sender's address, which is read back
				// below to get the server IP.
				int Len;
				try
				{
					Len = this.Socket.ReceiveFrom(  BReciv, ref this.LocalEP);
				}
				catch (SocketException) { return; }
				catch (ObjectDisposedException) { return; }
				ReceivedHandler Received = OnDataReceived;
				if (Received != null)
				{
					byte[] Data = new byte[Len];
					Array.Copy(BReciv, Data, Len);
					Received(this, new ReceivedEventArgs(Data, Len, this.LocalEP.Create(this.LocalEP.Serialize())));
				}
                if (BReciv[0] == System.Convert.ToByte(FType.EchoSearchRes))
				{
					string IpOfServer = LocalEP.ToString();
					IpOfServer = IpOfServer.Substring(0, IpOfServer.IndexOf(':'));
                    
                    BReciv[0] = (byte)'(';

                    IpOfServer += " "+System.Text.Encoding.ASCII.GetString(BReciv, 0, Len)+")"; // dodaj IP servera



					// do innego watku cos mi nie komunikowalo tych eventow gdy dany Server zostal wczesniej znaleziony
					int i;
					// A server that answers twice is stored once; when the list is full, new
					// servers are dropped but the event still fires.
					for (i = 0; i < this.ServerCount; i++)
						if (IpOfServer == Servers[i])
							break;
					// The event is marshalled to the form's thread, so parentForm must be set and
					// its handle created before StartListen.
					if(i == this.ServerCount && this.ServerCount < Servers.Length)
					{
						Servers[this.ServerCount] = IpOfServer;
						this.ServerCount++;
					}

					// trzeba odpali w innym watku event reciv
					if (this.parentForm != null)
						this.parentForm.BeginInvoke(new DelegateThreadRecive(this.OnReciveMainThread));
				}
            }
		}

		public void StartListen()
		{
			// Only the count is reset, so a second search rebuilds the list over the old entries;
			// the thread is started once.
			this.ServerCount = 0;
			if(this.ReciveThread == null)
			{
				this.ReciveThread = new Thread(new ThreadStart(this.ReciveIdle));
				this.ReciveThread.Name = "UDPReciveThread";
				this.ReciveThread.IsBackground = true;
				this.ReciveThread.Start();
			}
		}

		/// <summary>
		/// Closing the socket after Abort also unblocks a pending ReceiveFrom.
		/// </summary>
		public void StopListen()
		{
			if(this.ReciveThread != null)
					this.ReciveThread.Abort();
			this.ReciveThread = null;
			if(this.Socket != null)
				this.Socket.Close();
		}

		/// <summary>
		/// Sends a one-byte search query to the whole subnet; any send error is ignored and the
		/// socket is always closed.
		/// </summary>
		public void SendBroadcastMessage()
		{
			Socket sock = null;
			try 
			{
				sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				IPEndPoint IPep = new IPEndPoint(IPAddress.Broadcast,5656);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                byte[] data = new byte[1];
                data[0] = System.Convert.ToByte(FType.EchoSearchQuery);
                sock.SendTo(data, IPep);
				
            }
            catch{}
            finally
            {
                if(sock!=null)
                    sock.Close();
            }

		}
	}
}
