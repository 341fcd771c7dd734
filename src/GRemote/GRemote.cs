/*
 * Runs a full-screen remote-control form that shows one of several on-screen controllers at a time
 * and sends their input to a server over UDP. GRemote owns the socket, the UDP receiver and a
 * one-second timer, and it forwards paint, touch and key events to whichever controller
 * SelectedCtrl names. GCenter is the selection screen from which the other controllers are chosen.
 * Each activation starts an authorization exchange: the server's request is answered with a hashed
 * password, an acknowledgement stops CommTimer, and a rejection or timeout hides the form and
 * shows the Welcome form again. Deactivation sends a one-byte packet, stops the sensor timers,
 * listening and pinging, and resets the view to GCenter, while configuration packets routed
 * through GComm set keyboard, vibration and touchpad options.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using Microsoft.WindowsCE.Forms;

namespace GRemote
{
	// Klasa obsluguje ekran wyboru kontrolera
	public class GCenter
	{
		private GRemote ParentForm;

		private System.Drawing.Image ImgGCenter = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter );
		/// <summary>
		/// Hit-test map: MouseDown reads the color of this bitmap under the touch point to decide
		/// which button was pressed.
		/// </summary>
		private System.Drawing.Bitmap ImgGCenterMask = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter_mask );
		/// <summary>
		/// Source rectangle for every button highlight; it is sized from the GMouse image, so all
		/// highlight images are drawn with that width and height.
		/// </summary>
		private System.Drawing.Rectangle ImgBtnContainer;

		private System.Drawing.Image ImgGmouse = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter_gmouse );
		private System.Drawing.Image ImgGpad = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter_gpad );
		private System.Drawing.Image ImgKbd = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter_keyboard );
		private System.Drawing.Image ImgGmedia = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter_gmedia );
		private System.Drawing.Image ImgTouchpad = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter_touchpad );
		private System.Drawing.Image ImgGRace = new System.Drawing.Bitmap( global::GRemote.Resources.Images.GCenter_grace );
		private System.Drawing.Rectangle ImgGCenterContainer;
		/// <summary>
		/// Off-screen buffer the size of the background; OnPaint composes each frame into it and
		/// then copies it to the screen in one call.
		/// </summary>
		private Bitmap bmp;
		private Graphics gOff;
		public tUDPSender UDP;
		/// <summary>
		/// Button currently held down. GCenter means no button is pressed, and OnPaint draws the
		/// highlight for this value.
		/// </summary>
		public tSelectedControler SwitchTo;

		public GCenter( GRemote parentform, tUDPSender udp )
		{
			ImgGCenterContainer = new Rectangle( 0, 0, ImgGCenter.Width, ImgGCenter.Height );
			ImgBtnContainer     = new Rectangle( 0, 0, ImgGmouse.Width, ImgGmouse.Height );
			bmp                 = new Bitmap( ImgGCenter.Width, ImgGCenter.Height );

			this.ParentForm = parentform;
			SwitchTo        = tSelectedControler.GCenter;
			UDP             = udp;
		}

		// Procedura obslugi wyswietlania obrazu
		public void OnPaint( PaintEventArgs e )
		{
			ImageAttributes attr = new ImageAttributes();
			// Magenta pixels of the background are treated as transparent and are not drawn.
			attr.SetColorKey( Color.Magenta, Color.Magenta );

			// gOff is created for each paint and disposed at the end, while bmp is kept for the
			// lifetime of the object.
			gOff = Graphics.FromImage( bmp );
			gOff.DrawImage( ImgGCenter, ImgGCenterContainer, 0, 0, ImgGCenter.Width, ImgGCenter.Height, GraphicsUnit.Pixel, attr );

			// Res.GCenter holds one position per button: 0 GMouse, 1 Touchpad, 2 GPad, 3 GMedia, 4
			// Keyboard, 5 GRace. GCenter and Welcome draw no highlight.
			switch ( SwitchTo )
			{
				case tSelectedControler.GMouse :
					gOff.DrawImage( ImgGmouse, ParentForm.Res.GCenter[0].X, ParentForm.Res.GCenter[0].Y, ImgBtnContainer, GraphicsUnit.Pixel );
					break;

				case tSelectedControler.Touchpad :
					gOff.DrawImage( ImgTouchpad, ParentForm.Res.GCenter[1].X, ParentForm.Res.GCenter[1].Y, ImgBtnContainer, GraphicsUnit.Pixel );
					break;

				case tSelectedControler.GPad :
					gOff.DrawImage( ImgGpad, ParentForm.Res.GCenter[2].X, ParentForm.Res.GCenter[2].Y, ImgBtnContainer, GraphicsUnit.Pixel );
					break;

				case tSelectedControler.GMedia :
					gOff.DrawImage( ImgGmedia, ParentForm.Res.GCenter[3].X, ParentForm.Res.GCenter[3].Y, ImgBtnContainer, GraphicsUnit.Pixel );
					break;

				case tSelectedControler.Keyboard :
					gOff.DrawImage( ImgKbd, ParentForm.Res.GCenter[4].X, ParentForm.Res.GCenter[4].Y, ImgBtnContainer, GraphicsUnit.Pixel );
					break;
					
				case tSelectedControler.GRace :
					gOff.DrawImage( ImgGRace, ParentForm.Res.GCenter[5].X, ParentForm.Res.GCenter[5].Y, ImgBtnContainer, GraphicsUnit.Pixel );
					break;
			}

			// Copying the finished buffer in one call keeps partly drawn frames off the screen.
			e.Graphics.DrawImage( bmp, 0, 0, ImgGCenterContainer, GraphicsUnit.Pixel );
			gOff.Dispose();
			attr.Dispose();
		}

		public void MouseDown( MouseEventArgs e )
		{
			// Touch coordinates are divided by Res.MaskDiv before indexing the mask; for example,
			// with MaskDiv 2 a tap at (100, 60) reads mask pixel (50, 30).
			MaskColor pix = ImgGCenterMask.GetPixel( e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv );

			// Any colored area vibrates; white is empty space.
			if ( pix != Color.White )
				ParentForm.VibraBlink();

			// Each color selects one controller, and a color outside this list leaves SwitchTo as
			// it was. The choice is applied only in MouseUp.
			if ( pix == Color.Black )
				SwitchTo = tSelectedControler.GMouse;

			if ( pix == Color.Red )
				SwitchTo = tSelectedControler.Keyboard;

			if ( pix == Color.Lime )
				SwitchTo = tSelectedControler.Welcome;

			if ( pix == Color.Blue )
				SwitchTo = tSelectedControler.GPad;

			if ( pix == Color.Yellow )
				SwitchTo = tSelectedControler.GMedia;

			if ( pix == Color.FromArgb( 198, 195, 198 ) )
				SwitchTo = tSelectedControler.Touchpad;

			if ( pix == Color.FromArgb( 255, 130, 66 ) )
				SwitchTo = tSelectedControler.GRace;

			// Repaints so that the pressed button shows highlighted.
			ParentForm.Invalidate();
		}

		public void MouseUp( MouseEventArgs e )
		{
			// The lime area returns to the Welcome form instead of changing the controller.
			if ( SwitchTo == tSelectedControler.Welcome )
			{
				ParentForm.Invalidate();
				ParentForm.Hide();
				ParentForm.ParentForm.BringToFront();
				ParentForm.ParentForm.Show();

				// Sends a one-byte packet with first byte 23, the same packet that OnDeactivate
				// sends.
				byte[] buf = new byte[5];
				buf[0] = 23;
				UDP.Socket.SendTo( buf, 1, SocketFlags.None, UDP.EP );
			}
			else
			{
				// A tap on white leaves SwitchTo at GCenter, so the selection screen stays shown.
				ParentForm.ChangeControler( SwitchTo );
			}

			// Clears the highlight for the next visit to this screen.
			SwitchTo = tSelectedControler.GCenter;
			ParentForm.Invalidate();
		}
		
		/// <summary>
		/// GCenter reacts only to press and release; movement and keys are ignored.
		/// </summary>
		public void MouseMove( MouseEventArgs e )
		{
		}

		public void KeyDown( KeyEventArgs e )
		{
		}

		public void KeyUp( KeyEventArgs e )
		{
		}

		public void KeyPress( KeyPressEventArgs e )
		{
		}
	}


	// Klasa zajmuje sie obsluga protokolu sieciowego 
	// umozliwia pompowanie danych do i z serwera
	public class GRemote : System.Windows.Forms.Form
	{
		public tUDPSender UDP;
		private GMouse  Mouse;
		private Keyboard Kbd;
		private GCenter GC;
		private GMedia Gmedia;
		private GPad Gpad;
		private Touchpad Tpad;
		private GRace Grace;
		
		/// <summary>
		/// Set once the form starts closing; OnDeactivate checks it before bringing back the
		/// Welcome form.
		/// </summary>
		private bool closing  = false;
		/// <summary>
		/// Controller whose paint and input handlers receive the form's events.
		/// </summary>
		private tSelectedControler SelectedCtrl;
		/// <summary>
		/// In Idle the timer sends pings and input is accepted. In Repaint there is a short delay
		/// after a resize, during which mouse and key-down input is dropped.
		/// </summary>
		private tTimerState TimerState;
		/// <summary>
		/// Controller used when ChangeControler receives a Mouse request; the GMouse, Touchpad and
		/// GRace branches keep it up to date.
		/// </summary>
		private tSelectedControler LastUsedMouse;

		private tResInfo ResInfo;
		public tResolution Res;
		public Welcome ParentForm;
		private System.Windows.Forms.Timer Timer;
		private Microsoft.WindowsCE.Forms.InputPanel SIP;
		public string Password;

		private bool AutoSip;
		public UDPReciver UDPRec = new UDPReciver();
		private System.ComponentModel.IContainer components;

		private int log_test = 0;

		/// <summary>
		/// Screen rotation used when switching to the keyboard; a KeyboardMode packet sets it to 90
		/// or 270.
		/// </summary>
		private int Orientation = 90;
		private bool VibraOn = true;
		public bool NormalTouchpad = true; // true - normal, false - inversion;

		public cStoper CommTimer = new cStoper();
		private tGComm GComm;
		private Led Vibra = new Led();
		/// <summary>
		/// AuthTimer_OnTimeout acts only on the AuthReq state.
		/// </summary>
		private FType CommState;

		// init
		public GRemote( string IP, int port, string passwd, bool LoadWelcome )
		{
			// Must run first, because it creates Timer and SIP, which are used below.
			InitializeComponent();
		
			ResInfo    = new tResInfo();
			UDP        = new tUDPSender();
			// Res holds the layout data, such as button positions and mask scale, for the
			// resolution picked by ResInfo.ResIndex.
			Res        = ResInfo.Resolution[ResInfo.ResIndex];

			UDP.IP     = IP;
			UDP.Port   = port;
			UDP.Socket = new System.Net.Sockets.Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
			// IPAddress.Parse throws FormatException when IP is not a valid address, so the form
			// is not constructed.
			UDP.EP     = new System.Net.IPEndPoint( System.Net.IPAddress.Parse( UDP.IP ), port );
				
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.WindowState     = System.Windows.Forms.FormWindowState.Maximized;
			this.ControlBox      = false;
			this.MinimizeBox     = false;
			this.Menu            = null;

			// Every controller receives the same UDP object; OnActivated assigns it again later.
			GC          = new GCenter( this, UDP );
			SelectedCtrl = tSelectedControler.GCenter;
			Mouse       = new GMouse( this, UDP );
			Kbd         = new Keyboard( this, UDP );
			Gmedia      = new GMedia( this, UDP );
			Gpad        = new GPad( this, UDP );
			Tpad        = new Touchpad( this, UDP );
			Grace       = new GRace( this, UDP );
			Kbd.SIP     = SIP;

			TimerState = tTimerState.Idle;
			Timer.Enabled = true;

			Password = passwd;

			UDPRec.AddressIP    = System.Net.IPAddress.Any;
			// Received packets are raised on the receiver's thread and passed on through
			// OnUDPReciveThread.
			UDPRec.OnDataReceived += new ReceivedHandler( this.OnUDPReciveThread );
			UDPRec.StartListen( );

			if ( LoadWelcome == true )
			{
				ParentForm = new Welcome();
				ParentForm.gremote = this;
			}

			// Without a sensor, the Touchpad is the default mouse.
			if ( this.Mouse.mySensor == null )
				LastUsedMouse = tSelectedControler.Touchpad;
			else
				LastUsedMouse = tSelectedControler.GMouse;

			// Handles the timeout of the authorization wait, which OnActivated starts.
			CommTimer.OnTimeout += new delegateOnTimerCallback( this.AuthTimer_OnTimeout );
			GComm        = new tGComm( IP, port );
			GComm.OnRecive += new delegateGCommOnRecive( OnGCommRecive );
		}

		// Procedura umozliwiajaca uruchomienie silnka wibracyjnego.
		public void VibraBlink()
		{
			if ( VibraOn == false )
				return;

			// Switches output 1 on for 20 ms. The Sleep blocks the calling thread, which for touch
			// handlers is the form's thread.
			Vibra.SetLedStatus( 1, Led.LedState.On );
			System.Threading.Thread.Sleep( 20 );
			Vibra.SetLedStatus( 1, Led.LedState.Off );
		}

		// Procedura odpowiada za obsluge pakietow konfiguracyjnych
		// zwracanych przez serwer.
		private void OnGCommRecive( byte[] buff, int len )
		{
			// Only the first two bytes are read: buff[0] selects the setting and buff[1] equal to
			// 1 switches it on. Unknown setting types are ignored.
			switch ( ( FConfig )buff[0] )
			{
				case FConfig.KeyboardAuto :
				{
					if ( buff[1] == 1 )
						AutoSip = true;
					else
						AutoSip = false;
				}
				break;
				
				case FConfig.KeyboardMode :
				{
					// The new Orientation takes effect at the next switch to the keyboard.
					if ( buff[1] == 1 )
						Orientation = 90;
					else
						Orientation = 270;
				}
				break;
				
				case FConfig.Vibra :
				{
					if ( buff[1] == 1 )
						VibraOn = true;
					else
						VibraOn = false;
				}
				break;
								
				case FConfig.IbmTP :
				{
					// Here 1 means inverted, so NormalTouchpad becomes false.
					if ( buff[1] == 1 )
						NormalTouchpad = false;
					else
						NormalTouchpad = true;					
				}
				break;
			}
		}

		// Packets come on the receive thread; they are handled on the form's thread, which shows
		// the message boxes and hides the form, while the receive thread waits.
		private void OnUDPReciveThread( object sender, ReceivedEventArgs e )
		{
			this.Invoke( new ReceivedHandler( this.OnUDPRecive ), new object[] { sender, e } );
		}

		// Procedura obsluguje wszystkie nadchodzace pakiety, uwaga
		// pierwszy z bajtow w pakiecie musi posiadac okreslony typ
		// pakietu.
		private void OnUDPRecive( object sender, ReceivedEventArgs e )
		{
			// buff[0] selects the packet type; types other than the four handled below are
			// ignored.
			byte[] buff = e.Data;
			byte[] SentBuf = new byte[50];

			if ( buff[0] == Convert.ToByte( FType.AuthReq ) )
			{
				// The request must be exactly 33 bytes; other lengths are dropped without a reply.
				if ( e.Len != 33 ) 
					return;

				// Odbiór pakietu proby polaczenia
				AuthUtils auth               = new AuthUtils();
				// The whole request packet is passed in with the password. The reply puts the
				// first 32 bytes of the result after the type byte 20, giving a 33-byte packet.
				byte[] Hashed         = auth.GenerateHashedPass( buff, Password );

				// Utworzenie pakietu z odpowiedzia dla serwera wskazujaca 
				// chec utworzenia polaczenia ze strony generowanej przez klienta.
				SentBuf[0]            = 20;
				for ( int i = 0; i < 32; i++ )
					SentBuf[i + 1]     = Hashed[i];
				UDP.Socket.SendTo( SentBuf, 33, SocketFlags.None, UDP.EP );
				return;
			}

			else if ( buff[0] == Convert.ToByte( FType.AuthAck ) )
			{
				// Stopping CommTimer here keeps AuthTimer_OnTimeout from reporting a timeout.
				CommTimer.Stop();
			}

			else if ( buff[0] == 102 )
			{
				// Packets with first byte 102 are handed to GComm, whose OnRecive event is wired
				// to OnGCommRecive.
				if ( GComm != null )
					GComm.Import( e.Data, e.Len );
			}

			// Odpowiedz serwera: polaczenie odrzucone
			else if ( buff[0] == Convert.ToByte( FType.AuthRej ) )
			{
				// Pings and listening stop before the box, as leaving the form stops them.
				Timer.Enabled = false;
				UDPRec.StopListen( );
				MessageBox.Show( "Authorization fail!!!", "Error" );
				CommTimer.Stop();

				this.Invalidate();
				this.Hide();
				ParentForm.BringToFront();
				ParentForm.Show();
			}
		}

		// Zmiana aktywnego kontrolera.
		public void ChangeControler( tSelectedControler controler )
		{
			ScreenMode mode = new ScreenMode();
			// GMouse needs the sensor. Without it the request is refused, the current controller
			// stays, and later Mouse requests resolve to Touchpad.
			if ( controler == tSelectedControler.GMouse )
				if ( this.Mouse.mySensor == null )
				{
					this.LastUsedMouse = tSelectedControler.Touchpad;
					MessageBox.Show( "GSensor not found!!!" );
					return;
				}

			// Zmiana obrotu ekranu pod katem wybranego trybu.
			// w tym przypadku dowolne zmiany pomiedzy klawiatura
			// a innym kontrolerem przynosza zmiany ekranu.
			if ( SelectedCtrl == tSelectedControler.Keyboard )
			{
				// Leaving the keyboard restores rotation 0, and entering it uses Orientation, for
				// example 270 after a KeyboardMode packet whose buff[1] is not 1. Moves between
				// two non-keyboard controllers do not rotate the screen.
				if ( controler != tSelectedControler.Keyboard )
				{
					SelectedCtrl = controler;
					mode.ChangeMode( 0 );
				}
			}
			else
			{
				if ( controler == tSelectedControler.Keyboard )
				{
					SelectedCtrl = controler;
					mode.ChangeMode( Orientation );
				}
			}

			// Mouse is not a screen of its own; it maps to the last used mouse-like controller
			// after the rotation check. For example, from the keyboard a Mouse request with
			// LastUsedMouse Touchpad rotates to 0 and shows the Touchpad.
			if ( controler == tSelectedControler.Mouse )
				controler = LastUsedMouse;

			SelectedCtrl = controler;
			
			switch ( SelectedCtrl )
			{
				case tSelectedControler.GMouse :
					Mouse.UDP = this.UDP;
					LastUsedMouse = tSelectedControler.GMouse;
					// GMouse receives OnActivate each time it is chosen.
					Mouse.OnActivate();
					break;

				case tSelectedControler.Keyboard :
					Kbd.UDP = this.UDP;
					break;

				case tSelectedControler.GCenter :
					GC.UDP = this.UDP;
					break;

				case tSelectedControler.GMedia :
					Gmedia.UDP = this.UDP;
					break;

				case tSelectedControler.GPad :
					Gpad.UDP = this.UDP;
					break;

				case tSelectedControler.Touchpad :
					Tpad.UDP = this.UDP;
					LastUsedMouse = tSelectedControler.Touchpad;
					break;
					
				case tSelectedControler.GRace :
					Grace.UDP = this.UDP;
					LastUsedMouse = tSelectedControler.GRace;
					// The GRace sensor timer is started here and stopped in OnDeactivate.
					Grace.SensorTimer.Enabled = true;
					break;
			}

			this.Invalidate();
		}

		// Tlo nie jest rysowane, cale okno wypelnia interfejs kontrolera.
		protected override void OnPaintBackground( PaintEventArgs pevent )
		{
		}

		// Procedura obslugujaca dezaktywacje okna, powrot do okna
		// powitalnego i wylogowanie z serwera.
		protected override void OnDeactivate( EventArgs e )
		{
			// While closing, the shell UI is restored in MainForm_Closed instead, and the Welcome
			// form is not shown.
			if ( this.closing == false )
			{
				IntPtr h = Util.GetForegroundWindow();
				Util.SHFullScreen( h, Util.SHFS.SHOWSIPBUTTON | Util.SHFS.SHOWSTARTICON );

				Util.UnhideTaskbar();
				this.Hide();
				if ( ParentForm != null )
					ParentForm.Show();
			}

			// Sent on every deactivation, including during closing.
			byte[] buf = new byte[5];
			buf[0] = 23;
			UDP.Socket.SendTo( buf, 1, SocketFlags.None, UDP.EP );

			if ( Grace.SensorTimer != null )
				Grace.SensorTimer.Enabled = false;

			if ( Mouse.SensorTimer != null )
				Mouse.SensorTimer.Enabled = false;

			Mouse.TouchFree = false;
			// The next activation starts on the selection screen.
			SelectedCtrl    = tSelectedControler.GCenter;
			
			UDPRec.StopListen( );
			Timer.Enabled = false;
			base.OnDeactivate ( e );
		}

		// Ustawienie okna w trybie pelnoekranowym oraz rozpoczecie
		// uwierzytelniania po aktywacji okna.
		protected override void OnActivated( EventArgs e )
		{
			this.Menu = null;
			Util.SetForegroundWindow( this.Handle );
			Util.SHFullScreen( this.Handle, Util.SHFS.HIDESIPBUTTON | Util.SHFS.HIDESTARTICON );
			// Hides the SIP button, Start icon and taskbar for full screen; OnDeactivate and
			// MainForm_Closed undo this.
			Util.HideTaskbar();

			// Each controller and GComm hold their own copy of UDP, so all follow a new address.
			if ( UDP.IP != null )
			{
				// The endpoint is rebuilt from IP and Port, so changes to UDP.IP or UDP.Port made
				// while the form was hidden take effect.
				UDP.EP = new System.Net.IPEndPoint( System.Net.IPAddress.Parse( UDP.IP ), UDP.Port );
				Mouse.UDP = Kbd.UDP = GC.UDP = Gmedia.UDP = Gpad.UDP = Tpad.UDP = Grace.UDP = UDP;
				GComm.UDP.EP = UDP.EP;
			}

			// Restarts the pings that OnDeactivate stopped.
			Timer.Enabled = true;

			// Starts the authorization wait; if no AuthAck stops it, AuthTimer_OnTimeout runs with
			// CommState set to AuthReq.
			CommTimer.Start( 400, 25 );
			CommState     = FType.AuthReq;

			// Listening is restarted only if it was stopped, for example by a deactivation or a
			// rejection.
			if (( UDPRec.Listening == false ) && (UDPRec.AddressIP != null))
				UDPRec.StartListen();

			base.OnActivated ( e );
		}

		// Procedura wyswietlajaca odpowiedni interface
		protected override void OnPaint( PaintEventArgs e )
		{
			// A SelectedCtrl value without a case paints nothing.
			switch ( SelectedCtrl )
			{
				case tSelectedControler.GMouse :
					Mouse.OnPaint( e );
					break;

				case tSelectedControler.Keyboard :
					Kbd.OnPaint( e );
					break;

				case tSelectedControler.GCenter :
					GC.OnPaint( e );
					break;

				case tSelectedControler.GMedia :
					Gmedia.OnPaint( e );
					break;

				case tSelectedControler.GPad :
					Gpad.OnPaint( e );
					break;

				case tSelectedControler.Touchpad :
					Tpad.OnPaint( e );
					break;
					
				case tSelectedControler.GRace :
					Grace.OnPaint( e );
					break;
			}
		}

		// Procedura obslugi klikniec w elementy okna, obsluga
		// zostala podzielona w przestrzeni aby ulatwic pozniejsza
		// obsluge wszystkich kontrolerow.		
		private void MainForm_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			// Touches are dropped during the Repaint delay after a resize.
			if ( TimerState != tTimerState.Idle )
				return;

			switch ( SelectedCtrl )
			{
				case tSelectedControler.GMouse :
					Mouse.MouseDown( e );
					break;

				case tSelectedControler.Keyboard :
					Kbd.MouseDown( e );
					break;

				case tSelectedControler.GCenter :
					GC.MouseDown( e );
					break;

				case tSelectedControler.GMedia :
					Gmedia.MouseDown( e );
					break;

				case tSelectedControler.GPad :
					Gpad.MouseDown( e );
					break;

				case tSelectedControler.Touchpad :
					Tpad.MouseDown( e );
					break;
					
				case tSelectedControler.GRace :
					Grace.MouseDown( e );
					break;
			}
		}

		// analogiczna do powyzszej proceduty, obsluguje
		// puszczenia przyciskow.
		private void MainForm_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			if ( TimerState != tTimerState.Idle )
				return;

			// Uses the same dispatch as MainForm_MouseDown, so a press and its release reach the
			// same controller unless a handler changes it in between, as GC.MouseUp does.
			switch ( SelectedCtrl )
			{
				case tSelectedControler.GMouse :
					Mouse.MouseUp( e );
					break;

				case tSelectedControler.Keyboard :
					Kbd.MouseUp( e );
					break;

				case tSelectedControler.GCenter :
					GC.MouseUp( e );
					break;

				case tSelectedControler.GMedia :
					Gmedia.MouseUp( e );
					break;

				case tSelectedControler.GPad :
					Gpad.MouseUp( e );
					break;

				case tSelectedControler.Touchpad :
					Tpad.MouseUp( e );
					break;
					
				case tSelectedControler.GRace :
					Grace.MouseUp( e );
					break;
			}
		}

		// Obsluga okien gdy mysz jest w ruchu.
		private void MainForm_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			if ( TimerState != tTimerState.Idle )
				return;

			switch ( SelectedCtrl )
			{
				case tSelectedControler.GMouse :
					Mouse.MouseMove( e );
					break;

				case tSelectedControler.Keyboard :
					Kbd.MouseMove( e );
					break;

				case tSelectedControler.GCenter :
					GC.MouseMove( e );
					break;

				case tSelectedControler.GMedia :
					Gmedia.MouseMove( e );
					break;

				case tSelectedControler.GPad :
					Gpad.MouseMove( e );
					break;

				case tSelectedControler.Touchpad :
					Tpad.MouseMove( e );
					break;
					
				case tSelectedControler.GRace :
					Grace.MouseMove( e );
					break;
			}
		}

		// Procedura obslugujaca zamykanie okna
		private void MainForm_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// OnDeactivate reads this flag to skip returning to the Welcome form.
			this.closing = true;
			Timer.Enabled     = false;
		}

		// Procedura obslugujaca wyjscie z programu, uruchamia odpowidnie
		// parametry dla api systemu operacyjnego.
		private void MainForm_Closed( object sender, System.EventArgs e )
		{
			IntPtr h = Util.GetForegroundWindow();
			// Restores the SIP button, Start icon and taskbar that OnActivated hid.
			Util.SHFullScreen( h, Util.SHFS.SHOWSIPBUTTON | Util.SHFS.SHOWSTARTICON | Util.SHFS.SHOWTASKBAR );

			Util.UnhideTaskbar();
			UDPRec.StopListen();
		}

		// Procedura obslugi timera, w stanie Idle cyklicznie wysyla pakiet
		// do serwera, w stanie Repaint odswieza okno.
		private void Timer_Tick( object sender, System.EventArgs e )
		{
			log_test++;

			switch ( TimerState )
			{
				case tTimerState.Idle :
					byte[] buf = new byte[5];
					// In Idle, a one-byte EchoPing goes out on each tick, every 1000 ms with the
					// designer interval.
					buf[0] = (byte)FType.EchoPing;
					UDP.Socket.SendTo( buf, 1, SocketFlags.None, UDP.EP );
					break;

				case tTimerState.Repaint :
					// The timer is stopped while its state and interval change, then restarted.
					this.Timer.Enabled = false;
					this.Invalidate();
					TimerState = tTimerState.Idle;
					// Returns to the ping interval after the 100 ms repaint delay.
					this.Timer.Interval = 1000;

					// In landscape with the keyboard shown, the SIP visibility follows the
					// KeyboardAuto setting.
					if (( this.Width > this.Height ) && ( SelectedCtrl == tSelectedControler.Keyboard ))
						Kbd.SIP.Enabled = AutoSip;

					this.Timer.Enabled = true;
					break;
			}
		}

		// Procedura obsugi zmiany rozmiaru okna, wymusza odswiezenie
		// i w trybie poziomym przelacza na klawiature.
		private void GRemote_Resize( object sender, System.EventArgs e )
		{
			// A resize during the delay does not restart it.
			if ( TimerState == tTimerState.Repaint )
				return;
			
			Timer.Enabled = false;
			// Timer_Tick repaints 100 ms later and then returns to Idle.
			Timer.Interval = 100;
			TimerState = tTimerState.Repaint;
			Timer.Enabled = true;

			// Landscape forces the keyboard; for example, 320x240 gives Width > Height.
			// SelectedCtrl is set directly without ChangeControler, so no rotation change or UDP
			// assignment happens.
			if ( this.Width > this.Height )
			{
				SelectedCtrl = tSelectedControler.Keyboard;
				log_test++;
			}
			else
			{
				// Back in portrait, only the keyboard is replaced, and it is replaced by the
				// selection screen.
				if ( SelectedCtrl == tSelectedControler.Keyboard )
					SelectedCtrl = tSelectedControler.GCenter;
			}
		}


		// Proceduty do obslugi klawiatury.
		private void GRemote_KeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
		{
			// Key-down input is dropped during Repaint; key-up input is not.
			if ( TimerState != tTimerState.Idle )
				return ;

			// Touchpad and GRace take their own keys; every other controller, GCenter included,
			// sends keys to Kbd.
			if ( SelectedCtrl == tSelectedControler.Touchpad )
			{
				Tpad.KeyDown( e );
				return ;
			}

			if ( SelectedCtrl == tSelectedControler.GRace )
			{
				Grace.KeyDown( e );
				return ;
			}

			Kbd.KeyDown( e );
		}


		private void GRemote_KeyUp( object sender, System.Windows.Forms.KeyEventArgs e )
		{
			if ( SelectedCtrl == tSelectedControler.Touchpad )
			{
				Tpad.KeyUp( e );
				return ;
			}

			if ( SelectedCtrl == tSelectedControler.GRace )
			{
				Grace.KeyUp( e );
				return ;
			}

			Kbd.KeyUp( e );
		}


		private void GRemote_KeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e )
		{
			// Characters always go to Kbd, whatever controller is shown.
			Kbd.KeyPress( e );
		}

		// Procedura obslugujaca timeout dialogu zapytania autoryzacyjnego
		private void AuthTimer_OnTimeout()
		{
			// Only a timeout during AuthReq is handled; it ends the wait and returns to the
			// Welcome form.
			switch( CommState )
			{
				case FType.AuthReq :
					CommTimer.Stop();
					MessageBox.Show( "Connection timeout!!!", "Error" );
					this.Invalidate();
					this.Hide();
					ParentForm.BringToFront();
					ParentForm.Show();
					break;
			}
		}


		#region Windows Form Designer generated code

		// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				// The container owns the InputPanel, which was created with it in
				// InitializeComponent.
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		// <summary>
		// This method is required for Windows Forms designer support. Do not change the contents of this method with the
		// code editor.
		// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Timer = new System.Windows.Forms.Timer();
			this.SIP = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.SuspendLayout();

			this.Timer.Enabled = true;
			this.Timer.Interval = 1000;
			this.Timer.Tick += new System.EventHandler(this.Timer_Tick);

			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "GRemote";
			this.Text = "GRemote";
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;

			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.GRemote_KeyPress);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.GRemote_KeyUp);
			this.Resize += new System.EventHandler(this.GRemote_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GRemote_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
