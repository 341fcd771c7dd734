/*
 * Start screen that lists connection profiles stored in the registry under HKCU\SOFTWARE\GRemote
 * and opens the remote for the chosen one. On load it shows the taskbar and fills the combo box
 * through ProfilesLoad, which also restores the default selection and the auto-load flag. Go
 * builds the GRemote form once; after that it only swaps in the selected profile's IP and
 * password. Coming back to this form stops that form's CommTimer. The Profiles form is also built
 * once and given this form as its parent.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using GRemote.Resources;
using Microsoft.Win32;

namespace GRemote
{
    public partial class Welcome : Form
    {
        /// <summary>
        /// Profiles are kept in combo order, so ProfilesCombo.SelectedIndex indexes this list
        /// directly.
        /// </summary>
        ArrayList TabProfiles = new ArrayList();

        public Welcome()
        {
            InitializeComponent();
        }

        private void ExitBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            Application.Exit();
        } 

        public GRemote gremote = null;
        public Profiles profiles = null;

		private void Welcome_Load(object sender, EventArgs e)
		{
            // Shows the taskbar, the input panel button and the Start icon for this window.
            IntPtr hWnd = Util.GetForegroundWindow();
            Util.SHFullScreen(hWnd, Util.SHFS.SHOWTASKBAR | Util.SHFS.SHOWSIPBUTTON | Util.SHFS.SHOWSTARTICON);
            Util.UnhideTaskbar();

            ScreenMode sm = new ScreenMode();
            ProfilesLoad();
            sm.ChangeMode(0);
		}

        /// <summary>
        /// The Profiles form is built on first use and kept, so later clicks show the same instance
        /// again.
        /// </summary>
        private void Profiles_Click(object sender, EventArgs e)
        {
            if (profiles == null)
            {
                profiles = new Profiles();
                profiles.ParentForm = this;
            }

            profiles.Show();
        }

        public void ProfilesLoad()
        {
            // CreateSubKey opens the key and creates it if absent, so the reads below work on
            // first run.
            RegistryKey k = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GRemote");

            sProfile prof = new sProfile();

            ProfilesCombo.Items.Clear();
            TabProfiles.Clear();

            // Profiles are stored as IP0/Name0/Password0, IP1/... and read up to the first index
            // with an empty IP. A gap ends the list, so entries after it are not loaded.
            for (int i = 0; ; i++)
            {

                prof.IP = k.GetValue("IP" + Convert.ToString(i), "").ToString();
                prof.Name = k.GetValue("Name" + Convert.ToString(i), "").ToString();
                prof.Pass = k.GetValue("Password" + Convert.ToString(i), "").ToString();

                if (prof.IP != "")
                {
                    TabProfiles.Add(prof);
                    ProfilesCombo.Items.Add(prof.Name + "(" + prof.IP + ")");
                }
                else
                {
                    break;
                }

            }

            // With no Default value the first profile is selected, and so it is when the Default
            // can't be parsed or is out of range.
            if (k.GetValue("Default", "") == "")
            {
                if (ProfilesCombo.Items.Count > 0)
                    ProfilesCombo.SelectedIndex = 0;
            }
            else
            {
                try
                {
                    ProfilesCombo.SelectedIndex = Int32.Parse(k.GetValue("Default", "-1").ToString());
                }
                catch
                {
                    if (ProfilesCombo.Items.Count > 0)
                        ProfilesCombo.SelectedIndex = 0;
                }
            }

            if (k.GetValue("AutoLoad", "0").ToString() == "1")
            {
                LoadChb.Checked = true;
            }
            else
            {
                LoadChb.Checked = false;
            }
            k.Close();

            
            // Go stays disabled when there are no profiles, since GoBtn_Click indexes TabProfiles
            // by the selected index.
            if (ProfilesCombo.Items.Count == 0) {
                GoBtn.Enabled = false;
            } else {
                GoBtn.Enabled = true;
            }
        }

        private void GoBtn_Click(object sender, EventArgs e)
        {
            // Port is fixed at 5656. The remote form is built once; later clicks change the IP and
            // password of the same instance.
            if (gremote == null)
            {
                gremote = new GRemote(((sProfile)TabProfiles[ProfilesCombo.SelectedIndex]).IP,5656, ((sProfile)TabProfiles[ProfilesCombo.SelectedIndex]).Pass, false);
                gremote.ParentForm = this;
            }
            else
            {
                gremote.UDP.IP = ((sProfile)TabProfiles[ProfilesCombo.SelectedIndex]).IP;
                gremote.Password = ((sProfile)TabProfiles[ProfilesCombo.SelectedIndex]).Pass;
            }
            gremote.Show();
        }

        private void LoadChb_CheckStateChanged(object sender, EventArgs e)
        {
            RegistryKey k;

            // Writes the flag at once; ProfilesLoad reads it back each time it runs.
            k = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GRemote"); 

            if (LoadChb.Checked)
                k.SetValue("AutoLoad", "1");
            else
                k.SetValue("AutoLoad", "0");
            k.Close();
        }

        private void ProfilesBt_Click(object sender, EventArgs e)
        {
            if (profiles == null)
            {
                profiles = new Profiles();
                profiles.ParentForm = this;
            }

            profiles.Show();
        }

        /// <summary>
        /// Returning to this form stops the remote form's CommTimer, if that form has been created.
        /// </summary>
        private void Welcome_Activated(object sender, EventArgs e)
        {
            ScreenMode sm = new ScreenMode();

            if (gremote != null)
                if(gremote.CommTimer!=null)
                gremote.CommTimer.Stop();
            sm.ChangeMode(0);
        }      
    }
}
