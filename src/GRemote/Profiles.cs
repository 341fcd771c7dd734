/*
 * Edits a list of connection profiles (name, IP address, password) kept in the current user's
 * registry as numbered values Name0/IP0/Password0, Name1/IP1/Password1 and so on, plus a Default
 * index. Profiles_Load reads those values into TabProfiles, and BtAdd_Click and DefaultBt_Click
 * change only that in-memory list; ReloadProfiles then rebuilds the list box from it. Save_Click
 * writes the list back, and Cancel_Click closes the form and returns control to ParentForm.
 * BtRemove_Click differs: it also renumbers the registry values at once. BtFind_Click broadcasts a
 * UDP search and takes the first reply as the address to add.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace GRemote
{
	/// <summary>
	/// Summary description for Profiles.
	/// </summary>
	public class Profiles : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem Save;
		private System.Windows.Forms.MenuItem Cancel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button DefaultBt;
		private System.Windows.Forms.Button BtRemove;
		private System.Windows.Forms.Button BtAdd;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox EdProfile;
		private System.Windows.Forms.ListBox ProfileList;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox EdPassword;
		private System.Windows.Forms.Button BtFind;
		private System.Windows.Forms.TextBox EdAddressIP;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Soft input panel; its EnabledChanged handler shrinks panel1 so the fields above the
		/// on-screen keyboard stay reachable.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		public Welcome ParentForm;
		/// <summary>
		/// Height of panel1 captured in Profiles_Load, restored when the input panel hides.
		/// </summary>
		private int PanelSize;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.Save = new System.Windows.Forms.MenuItem();
			this.Cancel = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.ProfileList = new System.Windows.Forms.ListBox();
			this.DefaultBt = new System.Windows.Forms.Button();
			this.BtRemove = new System.Windows.Forms.Button();
			this.BtAdd = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.EdProfile = new System.Windows.Forms.TextBox();
			this.BtFind = new System.Windows.Forms.Button();
			this.EdAddressIP = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.EdPassword = new System.Windows.Forms.TextBox();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();

			// mainMenu1

			this.mainMenu1.MenuItems.Add(this.Save);
			this.mainMenu1.MenuItems.Add(this.Cancel);

			// Save

			this.Save.Text = "Save";
			this.Save.Click += new System.EventHandler(this.Save_Click);
			
			// Cancel

			this.Cancel.Text = "Cancel";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			
			// panel1

			this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.EdPassword);
			this.panel1.Controls.Add(this.BtFind);
			this.panel1.Controls.Add(this.EdAddressIP);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.DefaultBt);
			this.panel1.Controls.Add(this.BtRemove);
			this.panel1.Controls.Add(this.BtAdd);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.EdProfile);
			this.panel1.Controls.Add(this.ProfileList);
			
			this.panel1.Location = new System.Drawing.Point(2, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(235, 268);
	
		
			// ProfileList

			
			this.ProfileList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.ProfileList.Location = new System.Drawing.Point(8, 6);
			this.ProfileList.Name = "ProfileList";
			this.ProfileList.Size = new System.Drawing.Size(221, 156);
			
			this.ProfileList.TabIndex = 10;



			// DefaultBt
			
			this.DefaultBt.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.DefaultBt.Location = new System.Drawing.Point(163, 167);
			this.DefaultBt.Name = "DefaultBt";
			this.DefaultBt.Size = new System.Drawing.Size(66, 20);
			
			this.DefaultBt.TabIndex = 20;
			this.DefaultBt.Text = "Default";
			this.DefaultBt.Click += new System.EventHandler(this.DefaultBt_Click);
			
			// BtRemove
			
			this.BtRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.BtRemove.Location = new System.Drawing.Point(79, 167);
			this.BtRemove.Name = "BtRemove";
			this.BtRemove.Size = new System.Drawing.Size(78, 20);
			this.BtRemove.TabIndex = 19;
			this.BtRemove.Text = "Remove";
			this.BtRemove.Click += new System.EventHandler(this.BtRemove_Click);
			// 
			// BtAdd
			
			this.BtAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.BtAdd.Enabled = false;
			this.BtAdd.Location = new System.Drawing.Point(8, 167);
			this.BtAdd.Name = "BtAdd";
			this.BtAdd.Size = new System.Drawing.Size(67, 20);
			this.BtAdd.TabIndex = 18;
			this.BtAdd.Text = "Add";
			this.BtAdd.Click += new System.EventHandler(this.BtAdd_Click);
			// 
			// label1
			
			this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.label1.Location = new System.Drawing.Point(-2, 199);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 14);
			this.label1.Text = "Profile name:";
			// 
			// EdProfile
			
			this.EdProfile.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.EdProfile.Location = new System.Drawing.Point(79, 196);
			this.EdProfile.Name = "EdProfile";
			this.EdProfile.Size = new System.Drawing.Size(150, 21);
			this.EdProfile.TabIndex = 17;
			// 
			// BtFind
			
			this.BtFind.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.BtFind.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.BtFind.Location = new System.Drawing.Point(184, 219);
			this.BtFind.Name = "BtFind";
			this.BtFind.Size = new System.Drawing.Size(45, 21);
			
			this.BtFind.TabIndex = 24;
			this.BtFind.Text = "Find...";
			this.BtFind.Click += new System.EventHandler(this.BtFind_Click);
			// 
			// EdAddressIP
			
			this.EdAddressIP.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.EdAddressIP.Location = new System.Drawing.Point(79, 219);
			this.EdAddressIP.Name = "EdAddressIP";
			this.EdAddressIP.Size = new System.Drawing.Size(102, 21);
			
			this.EdAddressIP.TabIndex = 23;
			this.EdAddressIP.TextChanged += new System.EventHandler(this.EdAddressIP_TextChanged);
			// 
			// label2
			
			this.label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.label2.Location = new System.Drawing.Point(8, 223);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(67, 14);
			
			this.label2.Text = "Address IP:";
			// 
			// label3
			
			this.label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.label3.Location = new System.Drawing.Point(15, 247);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(60, 14);
			
			this.label3.Text = "Password:";
			// 
			// EdPassword
			
			this.EdPassword.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			
			this.EdPassword.Location = new System.Drawing.Point(79, 243);
			this.EdPassword.Name = "EdPassword";
			this.EdPassword.PasswordChar = '*';
			this.EdPassword.Size = new System.Drawing.Size(150, 21);
			this.EdPassword.TabIndex = 27;

			// SIP

			this.SIP.EnabledChanged += new System.EventHandler(this.SIP_EnabledChanged);

			// Profiles
			
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Menu = this.mainMenu1;
			this.Name = "Profiles";
			this.Text = "Profiles";
			this.Load += new System.EventHandler(this.Profiles_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Filled by FindUDPRecive from the first search reply; BtFind_Click polls IPAddressText to
		/// know when a reply has arrived.
		/// </summary>
		private string IPAddressText="";
		private string Hostname="";
		/// <summary>
		/// Index into TabProfiles of the default profile, or -1 for none; that row gets a trailing
		/// "*" in the list.
		/// </summary>
		private int Default=-1;
		/// <summary>
		/// sProfile entries in the same order as the registry indexes and the list box rows.
		/// </summary>
		private ArrayList TabProfiles= new ArrayList();
		public Profiles()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			TabProfiles.Clear();
		}

		

		#region Save_Click and Cancel_Click
		private void Save_Click(object sender, System.EventArgs e)
		{
			Microsoft.Win32.RegistryKey key= Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\GRemote");
			// Default is written inside the loop, so it is stored only when at least one profile
			// exists.
			for(int i=0;i<TabProfiles.Count;i++)
			{
				key.SetValue("Default",Default.ToString());
				key.SetValue("Name"+i.ToString(),((sProfile)TabProfiles[i]).Name);
				key.SetValue("IP"+i.ToString(),((sProfile)TabProfiles[i]).IP);
				key.SetValue("Password"+i.ToString(),((sProfile)TabProfiles[i]).Pass);
			}
			key.Close();
			// Closes this form and shows the parent before ParentForm.ProfilesLoad runs.
			Cancel_Click(sender,e);
			ParentForm.ProfilesLoad();
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
			this.Dispose();	
			ParentForm.BringToFront();
			ParentForm.Show();
			// Clears the parent's reference to this form.
			ParentForm.profiles =null;
		}
		#endregion

		#region FindUDPRecive, BtFind_Click
		private void FindUDPRecive(object sender, ReceivedEventArgs e)
		{
			string s;
			byte[] data = e.Data;
			// Only packets whose first byte is EchoSearchRes count, and only the first such reply,
			// because IPAddressText must still be empty.
			if(data[0]==Convert.ToByte(FType.EchoSearchRes) && IPAddressText.Length==0)
			{
				s=e.RemoteHost.ToString();
				IPAddressText=s.Substring(0,s.IndexOf(':'));
				Hostname=System.Text.Encoding.ASCII.GetString(data,1,e.Len-1);
			}
		}

		private void BtFind_Click(object sender, System.EventArgs e)
		{
			UDPReciver UDPS= new UDPReciver();
			int n;
			BtFind.Enabled=false;
			EdAddressIP.Enabled=false;
			EdProfile.Enabled=false;
			EdAddressIP.Text="Please wait";
			UDPS.AddressIP=System.Net.IPAddress.Any;
			UDPS.OnDataReceived+=new ReceivedHandler(FindUDPRecive);
			// Reset before listening so that a result from an earlier search is not mistaken for a
			// new reply.
			IPAddressText="";
			Hostname="";
			UDPS.StartListen();
			UDPS.SendBroadcastMessage();
			// Polls up to 10 times at 300 ms, about 3 seconds, on the UI thread, adding a dot each
			// time. "Please wait..." fails the address check, so Add stays disabled while the
			// search runs.
			for(n=0;n<10;n++)
			{
				System.Threading.Thread.Sleep(300);
				//pokazuj kropki
				EdAddressIP.Text =EdAddressIP.Text +".";
				if(IPAddressText.Length>0) 
				{
					UDPS.StopListen();
					break;
				}
			}
			UDPS.StopListen();
			if(IPAddressText.Length==0)
				EdAddressIP.Text="Not found.";
			else
			{
				EdAddressIP.Text=IPAddressText;
				// The host name fills the profile name only when the user has not typed one.
				if(EdProfile.Text.Length==0) EdProfile.Text=Hostname;
			}
			BtFind.Enabled=true;
			EdAddressIP.Enabled=true;
			EdProfile.Enabled=true;
		}
		#endregion


		private void EdAddressIP_TextChanged(object sender, System.EventArgs e)
		{
			string CheckIP="^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
			System.Text.RegularExpressions.Regex CheckIPRegEx = new System.Text.RegularExpressions.Regex(CheckIP);
			bool b=false;
			string s;
			// Only the text before the first space is checked, so "Not found." tests "Not" and
			// disables Add.
			int n=EdAddressIP.Text.IndexOf(' ');
			if(n==-1) 
				n= EdAddressIP.Text.Length;
			s=EdAddressIP.Text.Substring(0,n);
			if(s=="") b=false;
			else
				b=CheckIPRegEx.IsMatch(s, 0);
			BtAdd.Enabled=b;
		}

		private void Profiles_Load(object sender, System.EventArgs e)
		{
			Microsoft.Win32.RegistryKey key= Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\GRemote");
			sProfile tmp;
			tmp=new sProfile();

			PanelSize=panel1.Height;

			int i=0;
			// Reads consecutive indexes until IP is missing or empty; a gap ends the list there.
			while(true)
			{
				tmp.IP=key.GetValue("IP"+i.ToString(),"").ToString();
				tmp.Name=key.GetValue("Name"+i.ToString(),"").ToString();
				tmp.Pass=key.GetValue("Password"+i.ToString(),"").ToString();

				if (tmp.IP=="") break;
				TabProfiles.Add(tmp);
				try
				{
					// A Default that is missing or not numeric becomes -1; with no stored profiles
					// it keeps its initial -1.
					Default= int.Parse(key.GetValue("Default","").ToString());
				}
				catch
				{
					Default=-1;
				}
				i++;
			}
			key.Close();
			ReloadProfiles();
		}

		private void BtAdd_Click(object sender, System.EventArgs e)
		{
			// Add is enabled only when the address passes the regex; these checks cover the name
			// and an empty address.
			if(EdProfile.Text.Length==0)
			{
				MessageBox.Show("Enter profile name!!!","Error");
				return;
			}
			if(EdAddressIP.Text.Length==0)
			{
				MessageBox.Show("Enter address IP!!!","Error");
				return;
			}
			sProfile tmp;
			tmp=new sProfile();
			tmp.IP=EdAddressIP.Text;
			tmp.Name=EdProfile.Text;
			tmp.Pass=EdPassword.Text;
			EdProfile.Text="";
			EdPassword.Text="";	
			EdAddressIP.Text="";
			// The first profile added to an empty list becomes the default.
			if(TabProfiles.Count==0) Default=0;
			TabProfiles.Add(tmp);
			ReloadProfiles();
		}

		private void ReloadProfiles()
		{
			ProfileList.Items.Clear();
			for(int i=0;i<TabProfiles.Count;i++)
			{
				ProfileList.Items.Add(((sProfile)TabProfiles[i]).Name + "(" + ((sProfile)TabProfiles[i]).IP + ")");
				if(Default==i)
					ProfileList.Items[i] +="*";
			}
		}

		private void BtRemove_Click(object sender, System.EventArgs e)
		{
			Microsoft.Win32.RegistryKey key= Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\GRemote");

			if(ProfileList.SelectedIndex<0) { key.Close(); return; }

			// The stored profiles after the removed one move down, so the list keeps no gap.
			int i=ProfileList.SelectedIndex;
			// Shifts later entries down one slot: with slots 0-3 and slot 1 removed, 2 is copied
			// to 1 and 3 to 2, the loop stops at i=3 because IP4 is empty, and slot 3 is deleted.
			for(;key.GetValue("IP"+(i+1).ToString(),"").ToString()!="";i++)
				foreach(string v in new string[]{"IP","Name","Password"})
					key.SetValue(v+i.ToString(),key.GetValue(v+(i+1).ToString(),""));
			key.DeleteValue("IP"+i.ToString(),false);
			key.DeleteValue("Name"+i.ToString(),false);
			key.DeleteValue("Password"+i.ToString(),false);
			
			TabProfiles.RemoveAt(ProfileList.SelectedIndex);
			// SelectedIndex still names the removed row here. Example: Default 3, remove 1 gives
			// 2. Removing the only profile (Default 0) gives 0 > -1, so -1. A default equal to the
			// removed index, when not last, stays and points to the profile that moved into that
			// slot.
			if(Default>(TabProfiles.Count-1) || Default>ProfileList.SelectedIndex) 
				Default--;
			// Default is stored now, not waiting for Save.
			key.SetValue("Default",Default.ToString());
			key.Close();
			ReloadProfiles();
		}

		private void DefaultBt_Click(object sender, System.EventArgs e)
		{
			if(ProfileList.SelectedIndex<0) return;
			Default=ProfileList.SelectedIndex;
			ReloadProfiles();
		}

		private void SIP_EnabledChanged(object sender, EventArgs e)
		{
			// Shrinks panel1 by the input panel's height while it shows, and restores the saved
			// height when it hides.
			if(SIP.Enabled)
				panel1.Height=PanelSize-SIP.Bounds.Height;
			else
				panel1.Height=PanelSize;
		}	
	}
}
