/*
 * Draws the media-control screen and turns taps on it into UDP key events or screen switches.
 * OnPaint builds the base image plus highlights for pressed navigation buttons in an offscreen
 * bitmap, then copies that bitmap to the form. MouseDown reads the colour under the tap from a
 * mask bitmap to pick a button and sets its pressed flag. For media buttons it also sends a
 * two-byte KeyDown packet. MouseUp clears the flag and either sends the matching KeyUp or asks the
 * parent form to switch controller, so it depends on MouseDown having run first.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Net.Sockets;
using Microsoft.Win32;
using GRemote.Resources;

namespace GRemote
{
	public class GMedia
	{
		private GRemote ParentForm;
		private Rectangle ImgGMediaContainer;
		private Rectangle ImgBtnContainer;
		private Image ImgGMedia = new Bitmap(Images.GMedia);
		/// <summary>
		/// Colour-coded copy of the layout: each button area has its own colour, and MouseDown
		/// reads it to tell which button was hit.
		/// </summary>
		private Bitmap ImgGMediaMask = new Bitmap(Images.GMedia_mask);
		private Image ImgBack = new Bitmap(Images.GMedia_back);
		private Image ImgGpad = new Bitmap(Images.GMedia_gpad);
		private Image ImgMouse = new Bitmap(Images.GMedia_mouse);
		private Image ImgKbd = new Bitmap(Images.GMedia_keyboard);
		/// <summary>
		/// Offscreen buffer the size of the main image, made once and redrawn on every paint so the
		/// form gets a single finished frame.
		/// </summary>
		private Bitmap bmp;
		private Graphics gOff;
		public tUDPSender UDP;
		/// <summary>
		/// Pressed flags: MouseDown sets them, MouseUp clears them, and OnPaint reads the four
		/// navigation flags to draw highlights.
		/// </summary>
		private bool BackKey, MouseKey, GPadKey, KbdKey, VolUpKey, VolDownKey, StopKey, PlayKey, NextKey, PrevKey;
		public GMedia(GRemote parentform, tUDPSender udp)
		{
			ImgGMediaContainer = new Rectangle(0, 0, ImgGMedia.Width, ImgGMedia.Height);
			ImgBtnContainer = new Rectangle(0, 0, ImgBack.Width, ImgBack.Height);
			bmp = new Bitmap(ImgGMedia.Width, ImgGMedia.Height);
			ParentForm = parentform;
			UDP = udp;
		}

		public void OnPaint(PaintEventArgs e)
		{
			ImageAttributes imgAttrib = new ImageAttributes();
			// Magenta pixels in the main image become transparent when it is drawn.
			imgAttrib.SetColorKey(Color.Magenta, Color.Magenta);
			//offscreen drawing
			gOff = Graphics.FromImage(bmp);
			//main image
			gOff.DrawImage(ImgGMedia, ImgGMediaContainer, 0, 0, ImgGMedia.Width, ImgGMedia.Height, GraphicsUnit.Pixel, imgAttrib);
			if (BackKey) {
				// Highlight positions come from ParentForm.Res.GMedia: index 0 Back, 1 GPad, 2
				// Keyboard, 3 Mouse.
				gOff.DrawImage(ImgBack, ParentForm.Res.GMedia[0].X, ParentForm.Res.GMedia[0].Y, ImgBtnContainer, GraphicsUnit.Pixel);
			};
			if (GPadKey) {
				gOff.DrawImage(ImgGpad, ParentForm.Res.GMedia[1].X, ParentForm.Res.GMedia[1].Y, ImgBtnContainer, GraphicsUnit.Pixel);
			};
			if (KbdKey) {
				gOff.DrawImage(ImgKbd, ParentForm.Res.GMedia[2].X, ParentForm.Res.GMedia[2].Y, ImgBtnContainer, GraphicsUnit.Pixel);
			};
			if (MouseKey) {
				gOff.DrawImage(ImgMouse, ParentForm.Res.GMedia[3].X, ParentForm.Res.GMedia[3].Y, ImgBtnContainer, GraphicsUnit.Pixel);
			};
			//draw image to main screen
			e.Graphics.DrawImage(bmp, 0, 0, ImgGMediaContainer, GraphicsUnit.Pixel);
			gOff.Dispose();
			imgAttrib.Dispose();
		}

		public void MouseDown(MouseEventArgs e)
		{
			//get color on position
			MaskColor color = ImgGMediaMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);
			// Only the first two bytes are sent: byte 0 is the frame type and byte 1 is the key
			// code.
			byte[] buffer = new byte[5];
			// Navigation colours only set a flag here; the screen switch happens on MouseUp.
			if (color == Color.Black)
			{
				MouseKey = true;
			};
			if (color == Color.Yellow)
			{
				KbdKey = true;
			};
			if (color == Color.Red) {
				GPadKey = true;
			};
			if (color == Color.FromArgb(198, 195, 198)) {
				BackKey = true;
			};
			
			// Media colours send KeyDown at once, so the remote key stays held until MouseUp sends
			// KeyUp.
			if (color == Color.Aqua) {
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.VolumeDown;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				VolDownKey = true;
			};
			if (color == Color.Lime) {
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.MediaStop;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				StopKey = true;
			};
			if (color == Color.FromArgb(255, 130, 66)) {
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.VolumeUp;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				VolUpKey = true;
			};
			if (color == Color.FromArgb(132, 130, 132)) {
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.MediaNextTrack;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				NextKey = true;
			};
			if (color == Color.FromArgb(0, 130, 0)) {
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.MediaPreviousTrack;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				PrevKey = true;
			};
			if (color == Color.FromArgb(0, 130, 255)) {
				buffer[0] = (byte)FType.KeyDown;
				buffer[1] = (byte)Keys.MediaPlayPause;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				PlayKey = true;
			};
			// Repaint so the newly pressed highlight shows.
			ParentForm.Invalidate();

		}
		public void MouseUp(MouseEventArgs e)
		{
			byte[] buffer = new byte[5];
			// Back and Mouse return at once, so Invalidate is skipped. Keyboard and GPad fall
			// through to the media-key checks below.
			if (BackKey) {
				BackKey = false;
				ParentForm.ChangeControler(tSelectedControler.GCenter);
				return;
			};
			if (MouseKey) {
				MouseKey = false;
				ParentForm.ChangeControler(tSelectedControler.Mouse);
				return;
			};
			if (KbdKey) {
				KbdKey = false;
				ParentForm.ChangeControler(tSelectedControler.Keyboard);
			};
			if (GPadKey) {
				GPadKey = false;
				ParentForm.ChangeControler(tSelectedControler.GPad);
			};

			// Each media branch releases one key and returns, so a call sends at most one KeyUp.
			if (VolDownKey) {
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.VolumeDown;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				VolDownKey = false;
				return;
			};
			if (StopKey) {
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.MediaStop;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				StopKey = false;
				return;
			};
			if (VolUpKey) {
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.VolumeUp;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				VolUpKey = false;
				return;
			};
			if (PrevKey) {
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.MediaPreviousTrack;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				PrevKey = false;
				return;
			};
			if (PlayKey) {
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.MediaPlayPause;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				PlayKey = false;
				return;
			};
			if (NextKey) {
				buffer[0] = (byte)FType.KeyUp;
				buffer[1] = (byte)Keys.MediaNextTrack;
				UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
				NextKey = false;
				return;
			};

			// Reached only when no Back, Mouse or media flag was set.
			ParentForm.Invalidate();
		}
		public void MouseMove(MouseEventArgs e)
		{
		}
	}
}
