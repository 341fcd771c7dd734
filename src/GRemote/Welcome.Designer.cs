namespace GRemote
{
    partial class Welcome
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem ExitBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button GoBtn;
        private System.Windows.Forms.ComboBox ProfilesCombo;
        private System.Windows.Forms.CheckBox LoadChb;
        private System.Windows.Forms.MenuItem ProfilesBt;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.ExitBtn = new System.Windows.Forms.MenuItem();
            this.ProfilesBt = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.GoBtn = new System.Windows.Forms.Button();
            this.ProfilesCombo = new System.Windows.Forms.ComboBox();
            this.LoadChb = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.ExitBtn);
            this.mainMenu1.MenuItems.Add(this.ProfilesBt);
            // 
            // ExitBtn
            // 
            this.ExitBtn.Text = "Exit";
            this.ExitBtn.Click += new System.EventHandler(this.ExitBtn_Click);
            // 
            // ProfilesBt
            // 
            this.ProfilesBt.Text = "Profiles";
            this.ProfilesBt.Click += new System.EventHandler(this.ProfilesBt_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.label1.Location = new System.Drawing.Point(12, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 30);
            this.label1.Text = "Welcome in GRemote";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(136, 249);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 17);
            this.label2.Text = "version 0.5.1";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(17, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(138, 14);
            this.label3.Text = "Select profile:";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.label4.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(3, 231);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(237, 18);
            this.label4.Text = "© Example Author 2008";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // GoBtn
            // 
            this.GoBtn.Location = new System.Drawing.Point(128, 120);
            this.GoBtn.Name = "GoBtn";
            this.GoBtn.Size = new System.Drawing.Size(92, 32);
            this.GoBtn.TabIndex = 7;
            this.GoBtn.Text = "Go !!!";
            this.GoBtn.Click += new System.EventHandler(this.GoBtn_Click);
            // 
            // ProfilesCombo
            // 
            this.ProfilesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProfilesCombo.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.ProfilesCombo.Location = new System.Drawing.Point(17, 90);
            this.ProfilesCombo.Name = "ProfilesCombo";
            this.ProfilesCombo.Size = new System.Drawing.Size(203, 24);
            this.ProfilesCombo.TabIndex = 12;
            // 
            // LoadChb
            // 
            this.LoadChb.Location = new System.Drawing.Point(29, 178);
            this.LoadChb.Name = "LoadChb";
            this.LoadChb.Size = new System.Drawing.Size(203, 20);
            this.LoadChb.TabIndex = 17;
            this.LoadChb.Text = "Load default profile at startup";
            this.LoadChb.CheckStateChanged += new System.EventHandler(this.LoadChb_CheckStateChanged);
            // 
            // Welcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.LoadChb);
            this.Controls.Add(this.ProfilesCombo);
            this.Controls.Add(this.GoBtn);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "Welcome";
            this.Text = "GRemote";
            this.Load += new System.EventHandler(this.Welcome_Load);
            this.Activated += new System.EventHandler(this.Welcome_Activated);
            this.ResumeLayout(false);
        }
    }
}
