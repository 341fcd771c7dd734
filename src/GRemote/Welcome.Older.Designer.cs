namespace GRemote
{
	public partial class Welcome
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem ExitBtn;
		private System.Windows.Forms.MenuItem Connect;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button FindBtn;
		private System.Windows.Forms.ComboBox ServerIPText;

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
			this.Connect = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.FindBtn = new System.Windows.Forms.Button();
			this.ServerIPText = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.ExitBtn);
			this.mainMenu1.MenuItems.Add(this.Connect);
			// 
			// ExitBtn
			// 
			this.ExitBtn.Text = "Exit";
			this.ExitBtn.Click += new System.EventHandler(this.ExitBtn_Click);
			// 
			// Connect
			// 
			this.Connect.Enabled = false;
			this.Connect.Text = "Go";
			this.Connect.Click += new System.EventHandler(this.Connect_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			this.label1.Location = new System.Drawing.Point(12, 13);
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
			this.label2.Text = "version 0.3.0";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(17, 52);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(138, 14);
			this.label3.Text = "Enter server IP address:";
			// 
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.label4.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point(3, 231);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(237, 18);
			this.label4.Text = "© Sample Author 2008";
			this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// FindBtn
			// 
			this.FindBtn.Location = new System.Drawing.Point(128, 96);
			this.FindBtn.Name = "FindBtn";
			this.FindBtn.Size = new System.Drawing.Size(92, 32);
			this.FindBtn.TabIndex = 7;
			this.FindBtn.Text = "Find...";
			this.FindBtn.Click += new System.EventHandler(this.FindBtn_Click);
			// 
			// ServerIPText
			// 
			this.ServerIPText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.ServerIPText.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.ServerIPText.Location = new System.Drawing.Point(17, 69);
			this.ServerIPText.Name = "ServerIPText";
			this.ServerIPText.Size = new System.Drawing.Size(203, 23);
			this.ServerIPText.TabIndex = 12;
			this.ServerIPText.TextChanged += new System.EventHandler(this.ServerIPText_TextChanged);
			// 
			// Welcome
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.ServerIPText);
			this.Controls.Add(this.FindBtn);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "Welcome";
			this.Text = "GRemote";
			this.Load += new System.EventHandler(this.Welcome_Load);
			this.ResumeLayout(false);
		}
	}
}
