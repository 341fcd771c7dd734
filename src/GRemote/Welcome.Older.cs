/*
 * Runs the startup form. It loads the saved server IP into the combo box and enables Go only while
 * the text before the first space is a dotted IPv4 address; each valid entry is saved to
 * settings.xml next to the program. Find listens, sends a broadcast, waits about three seconds and
 * then lists the servers counted. Go creates the GRemote form once and shows that same instance on
 * later clicks.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text.RegularExpressions;

namespace GRemote 
{
	public partial class Welcome : System.Windows.Forms.Form
	{
		private Settings settings = new Settings();
		private UDPReciver FindUDP;
		GRemote gremote;
		public Welcome() {
			InitializeComponent();
			ServerIPText.Text = settings.ServerIP;
		}
		void Connect_Click(object sender, EventArgs e) {
			if (gremote == null) {
				gremote = new GRemote();
			};
			gremote.Show();
		}
		
		void ExitBtn_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		void ServerIPText_TextChanged(object sender, EventArgs e) {
			string pattern = @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
			Regex reg = new Regex(pattern);

			bool Matched = false;
			string tmpstring = "";
			int pos = ServerIPText.Text.IndexOf(' ');
			if (pos == -1) {
				pos = ServerIPText.Text.Length;
			};
			tmpstring = ServerIPText.Text.Substring(0, pos);
			if (tmpstring == "") {
				Matched = false;
			}
			else {
				Matched = reg.IsMatch(tmpstring);
			};
			Connect.Enabled = Matched;
			if (Matched) {
				settings.ServerIP = ServerIPText.Text;
				settings.save();

			}
		}

		private void FindUDPRecive(object sender, EventArgs e)
		{
		}

		private void FindBtn_Click(object sender, EventArgs e)
		{
			FindUDP = new UDPReciver();
			FindBtn.Enabled = false;
			ServerIPText.Enabled = false;
			// Changing the text fires TextChanged; "Please wait" fails the pattern, so Go is
			// disabled during the search.
			ServerIPText.Text = "Please wait";
			FindUDP.ServerCount = 0;
			FindUDP.AddressIP = IPAddress.Any;
			FindUDP.parentForm = this;
			FindUDP.ReciveEvent += new UDPReciveEventHandler(FindUDPRecive);
			FindUDP.StartListen();
			FindUDP.SendBroadcastMessage();
			// Ten sleeps of 300 ms block this thread for about 3 s between StartListen and
			// StopListen.
			for (int i = 0; i < 10; i++)
			{
				Thread.Sleep(300);
				ServerIPText.Text += ".";
			};
			FindUDP.StopListen();
			ServerIPText.Items.Clear();
			if (FindUDP.ServerCount == 0)
			{
				ServerIPText.Text = "Not found.";
			}
			else
			{
				for (int i = 0; i < FindUDP.ServerCount; i++)
				{
					ServerIPText.Items.Add(FindUDP.Servers[i]);
				};
				ServerIPText.SelectedIndex = 0;
			};
			FindBtn.Enabled = true;
			ServerIPText.Enabled = true;
		}

		private void Welcome_Load(object sender, EventArgs e)
		{
			IntPtr foreHwnd = Util.GetForegroundWindow();
			Util.SHFullScreen(foreHwnd, Util.SHFS.SHOWTASKBAR | Util.SHFS.SHOWSIPBUTTON | Util.SHFS.SHOWSTARTICON);
			Util.UnhideTaskbar();
			ScreenMode screenmode = new ScreenMode();
			screenmode.ChangeMode(0);
		}
	}

	class Settings {

        public static string fullAppName = System.Reflection.Assembly.GetCallingAssembly().GetName().CodeBase;
        public static string fullAppPath = System.IO.Path.GetDirectoryName(fullAppName);
		/// <summary>
		/// The settings file lives in the directory taken from the calling assembly's CodeBase.
		/// </summary>
		private string xmlFile = fullAppPath + "\\settings.xml";
		private string serverip;
		public string ServerIP {
		  get { return serverip; }
		  set { serverip = value; }
		}
		public Settings() {
			load();
		}

		public void save() {
			XmlDocument doc = new XmlDocument();
			XmlNode settings = doc.CreateElement("Settings");
			XmlElement tmpel = doc.CreateElement("ServerIP");
			tmpel.SetAttribute("value", serverip);
			settings.AppendChild(tmpel);
			doc.AppendChild(settings);
			doc.Save(xmlFile);
		}
		private void load() {
			if (System.IO.File.Exists(xmlFile)) {
				XmlDocument xDoc = new XmlDocument();
				// With no resolver, loading fetches no external resources named in the document.
				xDoc.XmlResolver = null;
				xDoc.Load(xmlFile);
				XmlNodeReader r = new XmlNodeReader(xDoc);
				while (r.Read())
				{
					if (r.NodeType == XmlNodeType.Element)
					{
						switch (r.Name)
						{
							case "ServerIP":
								// If the file holds several ServerIP elements, the last "value"
								// attribute read wins.
								while (r.MoveToNextAttribute()) {
									if (r.Name == "value") {
										serverip = r.Value;
									};
								};
								break;
						}
					}
				}
		
			}
			else {
				// A missing file is created at once from the current, unloaded value, so later
				// loads find it.
				save();
			}
		}
	}
}
