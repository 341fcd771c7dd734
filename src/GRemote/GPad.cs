/*
 * Turns touches on a game-pad picture into key presses for the PC and into switches to other
 * control screens. MouseDown reads the colour of a colour-coded mask bitmap under the touch and
 * vibrates on any non-white hit. It then either sends a two-byte key-down datagram through UDP or
 * sets a flag for one of the four screen buttons. MouseUp reads the flags set there, sends the
 * matching key-up or calls ChangeControler, and clears the flag. OnPaint builds the pad, plus any
 * flagged screen-button overlay, off-screen before copying it to the form, so the flags are the
 * only state the three handlers share.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Net.Sockets;

namespace GRemote
{
	/// <summary>
	/// Keeps one touch's state between MouseDown and MouseUp; it is not a control itself, so all
	/// drawing goes through the PaintEventArgs it is handed and all repaints through
	/// ParentForm.Invalidate.
	/// </summary>
	public class GPad
	{
		GRemote ParentForm;

		/// <summary>
		/// Source rectangle covering the whole pad image; OnPaint also uses it as the destination
		/// on the off-screen bitmap and as the area copied to the form.
		/// </summary>
		Rectangle ImgGPadContainer;
		/// <summary>
		/// Sized from ImgBack only, yet all four screen-button overlays are drawn through it, so
		/// each overlay is cut to ImgBack's width and height.
		/// </summary>
		Rectangle ImgBtnContainer;
		/// <summary>
		/// Off-screen buffer the size of the pad image; every OnPaint redraws the full pad into it
		/// before any overlay.
		/// </summary>
		Bitmap bmp;
		Graphics gOff;
		Image ImgGPad = new Bitmap(Resources.Images.GPad);
		/// <summary>
		/// Hit-test mask read pixel by pixel in MouseDown at touch coordinates divided by MaskDiv,
		/// so its pixels map onto blocks of screen pixels rather than one to one.
		/// </summary>
		Bitmap ImgGPadMask = new Bitmap(Resources.Images.GPad_mask);

		Image ImgBack = new Bitmap(Resources.Images.GPad_back);
		Image ImgGmedia = new Bitmap(Resources.Images.GPad_gmedia);
		Image ImgMouse = new Bitmap(Resources.Images.GPad_mouse);
		Image ImgKbd = new Bitmap(Resources.Images.GPad_keyboard);
		public tUDPSender UDP;

		/// <summary>
		/// Set in MouseDown from the mask colour and cleared in MouseUp; the first four pick an
		/// overlay in OnPaint and a screen switch on release, the rest mark a key whose key-up is
		/// still owed to the PC.
		/// </summary>
		bool BackKey = false;
		bool MouseKey = false;
		bool GMediaKey = false;
		bool KbdKey = false;
		bool UpKey = false;
		bool DownKey = false;
		bool LeftKey = false;
		bool RightKey = false;
		bool EnterKey = false;
		bool BkspcKey = false;
		bool EscKey = false;
		bool StartKey = false;
		bool CloseKey = false;

		/// <summary>
		/// The images come from the field initialisers, which run before this body, so their sizes
		/// are already known here.
		/// </summary>
		public GPad(GRemote parentform,tUDPSender udp)
		{
			ImgGPadContainer = new Rectangle(0, 0, ImgGPad.Width, ImgGPad.Height);
			ImgBtnContainer = new Rectangle(0, 0, ImgBack.Width, ImgBack.Height);
			bmp = new Bitmap(ImgGPad.Width, ImgGPad.Height);
			ParentForm = parentform;
			UDP = udp;
		}

		public void OnPaint(PaintEventArgs e)
		{

			ImageAttributes imageAttributes = new ImageAttributes();
			// Low and high keys are the same magenta, so exactly that colour in the pad image
			// stays transparent.
			imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);

			// A new Graphics on the buffer for every paint, disposed at the end of this method.
			gOff = Graphics.FromImage(bmp);
			gOff.DrawImage(ImgGPad, ImgGPadContainer, 0, 0, ImgGPad.Width, ImgGPad.Height, GraphicsUnit.Pixel, imageAttributes);
			
			// Overlay positions come from ParentForm.Res.GPad, entries 0 to 3 for back, media,
			// keyboard and mouse; config.cs's 480x640 table puts entry 1 at (128, 578).
			if (BackKey == true)
				gOff.DrawImage(ImgBack,ParentForm.Res.GPad[0].X,ParentForm.Res.GPad[0].Y, ImgBtnContainer,GraphicsUnit.Pixel);

			if (GMediaKey == true)
				gOff.DrawImage(ImgGmedia,ParentForm.Res.GPad[1].X,ParentForm.Res.GPad[1].Y, ImgBtnContainer,GraphicsUnit.Pixel);
			
			if (KbdKey == true)
				gOff.DrawImage(ImgKbd,ParentForm.Res.GPad[2].X,ParentForm.Res.GPad[2].Y, ImgBtnContainer,GraphicsUnit.Pixel);

			if (MouseKey == true)
				gOff.DrawImage(ImgMouse,ParentForm.Res.GPad[3].X,ParentForm.Res.GPad[3].Y, ImgBtnContainer,GraphicsUnit.Pixel);
			
			// The finished frame reaches the form in a single draw.
			e.Graphics.DrawImage(bmp, 0, 0, ImgGPadContainer, GraphicsUnit.Pixel);
			gOff.Dispose();
			imageAttributes.Dispose();
		}

		public void MouseDown(MouseEventArgs e)
		{
			MaskColor clr;
			// Five bytes are allocated, but each SendTo below sends only the first two: message
			// type, then key code.
			byte[] buffer = new byte[5];
			
			// Integer division maps the touch to mask coordinates; with MaskDiv 4 a touch at (200,
			// 600) reads mask pixel (50, 150).
			clr = ImgGPadMask.GetPixel(e.X/ParentForm.Res.MaskDiv, e.Y/ParentForm.Res.MaskDiv);
			
			// Any non-white pixel calls VibraBlink, including a colour that no branch below
			// handles.
			if (clr!=Color.White)
				ParentForm.VibraBlink();
			
			// Screen buttons only set a flag here; the switch itself happens on release in
			// MouseUp.
			if (clr == Color.FromArgb(132, 65, 0))
				BackKey = true;
			
			if (clr == Color.FromArgb(0, 130, 0))
				GMediaKey = true;
		
			if (clr == Color.FromArgb(132, 0, 0))
				KbdKey = true;
			
			if (clr == Color.FromArgb(255, 130, 66))
				MouseKey = true;

			// Key buttons send the key-down at once, so the key stays held on the PC until MouseUp
			// sends the key-up.
			if (clr == Color.Black)
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.Back;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				BkspcKey = true;
			}

			if (clr == Color.FromArgb(132, 130, 132))
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.Up;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				UpKey = true;
			}
			if (clr == Color.FromArgb(198, 195, 198))
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.Escape;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				EscKey = true;
			}
	
			// Keys.Left has the value 37, so this datagram carries the KeyDown type byte followed
			// by 37.
			if (clr == Color.Red)
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.Left;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				LeftKey = true;
			}

			if (clr == Color.Yellow)
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.Enter;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				EnterKey = true;

			}

			if (clr == Color.Lime)
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.Right;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				RightKey = true;
			}

			if (clr == Color.FromArgb(255, 0, 132))
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.LWin;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				StartKey = true;
			}

			if (clr == Color.FromArgb(132, 255, 255))
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.Down;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				DownKey = true;
			}

			// Alt goes down before F4 so the PC sees Alt+F4; only byte 1 of the reused buffer
			// changes between the two sends.
			if (clr == Color.Blue)
			{
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.LMenu;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				buffer[1] = (byte)Keys.F4;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				CloseKey = true;
			}
			
			// Repaints so a flagged screen-button overlay is visible while the finger is still
			// down.
			ParentForm.Invalidate();
		}

		/// <summary>
		/// Checks the flags in a fixed order and returns after the first match, except that the
		/// keyboard and media branches carry on to the later checks.
		/// </summary>
		public void MouseUp(MouseEventArgs e)
		{
			byte[] buffer = new byte[5];

			if (BackKey == true)
			{
				BackKey = false;
				// The flag is cleared before switching, so a later OnPaint no longer draws this
				// overlay.
				ParentForm.ChangeControler(tSelectedControler.GCenter);
				return;
			}
			if (MouseKey == true)
			{
				MouseKey = false;
				ParentForm.ChangeControler(tSelectedControler.Mouse);
				return;
			}
			if (KbdKey == true)
			{
				KbdKey = false;
				ParentForm.ChangeControler(tSelectedControler.Keyboard);
			}
			if (GMediaKey == true)
			{
				GMediaKey = false;
				ParentForm.ChangeControler(tSelectedControler.GMedia);
			}
			
			if (BkspcKey == true)
			{
				// Mirrors the key-down from MouseDown with the same two-byte layout, but with type
				// KeyUp.
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.Back;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				BkspcKey = false;
				return;
			}

			if (UpKey == true)
			{
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.Up;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				UpKey = false;
				return;
			}
			if (EscKey == true)
			{
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.Escape;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				EscKey = false;
				return;
			}

			if (LeftKey == true)
			{
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.Left;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				LeftKey = false;
				return;
			}

			if (EnterKey == true)
			{
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.Enter;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				EnterKey = false;
				return;
			}

			if (RightKey == true)
			{
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.Right;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				RightKey = false;
				return;
			}

			if (StartKey == true)
			{
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.LWin;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				StartKey = false;
				return;
			}

			if (DownKey == true)
			{
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.Down;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				DownKey = false;
				return;
			}
			
			if (CloseKey == true)
			{
				// F4 is released before Alt, the reverse of the press order.
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.F4;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				buffer[1] = (byte)Keys.LMenu;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				CloseKey = false;
				return;
			}

		// Reached only when no early return ran, such as after the keyboard or media switch or a
		// release over an empty area.
		ParentForm.Invalidate();
		}
		
		/// <summary>
		/// Empty, so dragging across the pad sends nothing and changes no flag.
		/// </summary>
		public void MouseMove(MouseEventArgs e)
		{
		}
	}
}
