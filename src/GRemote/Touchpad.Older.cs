/*
 * Runs the touchpad panel: taps are classified by colour in a mask bitmap and become button,
 * scroll, move or click packets sent over the shared tUDPSender. A tap in the white area anchors
 * the finger position and starts ClickStoper, whose count rides along in move packets and in the
 * packet sent on lift. The black strip scrolls by vertical drag. The back and keyboard buttons
 * light up on press and switch ParentForm's controller on lift, and Enter acts as a held left
 * button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Net.Sockets;
using GRemote.Resources;

namespace GRemote
{
//---------------------------------------------------------------------------
// ---------------------
// -->> TOUCHPAD <<--
// ---------------------
public class Touchpad
{
	private GRemote ParentForm;
    private Image ImgTpad = new Bitmap(Images.Touchpad);
    private Bitmap ImgTpadMask = new Bitmap(Images.Touchpad_mask);
	private Image ImgBack = new Bitmap(Images.Touchpad_back);
	private Image ImgKbd = new Bitmap(Images.Touchpad_keyboard);
	private Rectangle ImgTpadContainer;
	private Rectangle ImgBtnContainer;
	private Bitmap bmp;
	private Graphics gOff;
	public tUDPSender UDP;
	private bool BackKey;
	private bool KbdKey;
	private bool LeftBtnPressed;
	private bool RightBtnPressed;
	private bool CanScroll;
	private int ScrollPos;
	private bool CanMove;
	private int MoveXPos;
	private int MoveYPos;
	private cStoper ClickStoper;
	/// <summary>
	/// True while Enter holds the left button; it suppresses the opcode 16 packet in MouseUp.
	/// </summary>
	private Boolean LeftBtnDown;
//---------------------------------------------------------------------------
public Touchpad(GRemote parentform, tUDPSender udp)
{
	this.ImgTpadContainer = new Rectangle(0, 0, ImgTpad.Width, ImgTpad.Height);
	this.ImgBtnContainer = new Rectangle(0, 0, ImgBack.Width, ImgBack.Height);
	this.bmp = new Bitmap(ImgTpad.Width, ImgTpad.Height);

	ParentForm = parentform;
	UDP = udp;
	this.ClickStoper = new cStoper();
	ClickStoper.OnTimeout +=new delegateOnTimerCallback( ClickStoper_OnTimeout); 
}
//---------------------------------------------------------------------------
public void OnPaint(PaintEventArgs e)
{
    ImageAttributes imageAttr = new ImageAttributes();
    imageAttr.SetColorKey(
        Color.FromArgb(255, 0, 255),
        Color.FromArgb(255, 0, 255));
    
	gOff = Graphics.FromImage(bmp);
	gOff.DrawImage(ImgTpad, ImgTpadContainer, 0, 0, ImgTpad.Width, ImgTpad.Height, GraphicsUnit.Pixel, imageAttr);
	if (BackKey) gOff.DrawImage(ImgBack, ParentForm.Res.Touchpad[ 0 ].X, ParentForm.Res.Touchpad[ 0 ].Y, ImgBtnContainer, GraphicsUnit.Pixel);
	if (KbdKey) gOff.DrawImage(ImgKbd, ParentForm.Res.Touchpad[ 1 ].X, ParentForm.Res.Touchpad[ 1 ].Y, ImgBtnContainer, GraphicsUnit.Pixel);

	e.Graphics.DrawImage(bmp, 0, 0, ImgTpadContainer, GraphicsUnit.Pixel);
	gOff.Dispose();	
	imageAttr.Dispose();
}
//---------------------------------------------------------------------------
public void MouseDown(MouseEventArgs e)
{
	Color c;
	Byte[] buffer = new Byte[5];
    // The mask is sampled at the tap position divided by Res.MaskDiv. Cyan is back, green is
    // keyboard, red and yellow are the left and right buttons, black is the scroll strip and white
    // is the move area.
    c = ImgTpadMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);
	if (c == Color.FromArgb(0, 255, 255))
	{
		BackKey = true;
	}
    if (c == Color.FromArgb(0, 255, 0))
	{
		KbdKey = true;
	}
    if (c == Color.Red)
    {
		buffer[0] = 1;
		UDP.Socket.SendTo(buffer, 1, SocketFlags.None, UDP.EP);
		LeftBtnPressed = true;
	}       
    if (c == Color.Yellow)
    {
		buffer[0] = 3;
		UDP.Socket.SendTo(buffer, 1, SocketFlags.None, UDP.EP);
		RightBtnPressed = true;
	}       
    if (c == Color.Black)
    {
		CanScroll = true;
		ScrollPos = e.Y;
	}       
    if (c == Color.White)
    {
		ClickStoper.Start(10,20);
		this.CanMove = true;
		MoveXPos = e.X;
		MoveYPos = e.Y;
	}       

	// Opcode 17 is sent on every touch, whatever area was hit.
	buffer[ 0 ] = 17;
	UDP.Socket.SendTo(buffer, 1, SocketFlags.None, UDP.EP);
	this.ParentForm.Invalidate();
}
//---------------------------------------------------------------------------
public void MouseUp(MouseEventArgs e)
{
	Byte[] buffer = new Byte[5];
        
    ClickStoper.Stop();
    this.CanScroll = false;
    // Opcode 16 with the ClickStoper count is sent on each lift, unless Enter is holding the left
    // button.
    if (!LeftBtnDown)
    {
		buffer[ 0 ] = 16;
		buffer[ 1 ] = ((Byte)this.ClickStoper.CoutFromStart);
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	}
	this.CanMove = false;
	
	if (BackKey)
	{
		BackKey = false;
		ParentForm.ChangeControler(tSelectedControler.GCenter);
	}
	if (KbdKey)
	{
		ParentForm.ChangeControler(tSelectedControler.Keyboard);
		KbdKey = false;
	}
	// Button releases (opcodes 2 and 4) are sent only for buttons whose press was sent in
	// MouseDown.
	if (LeftBtnPressed)
	{
		buffer[0] = 2;
		UDP.Socket.SendTo(buffer, 1, SocketFlags.None, UDP.EP);
		LeftBtnPressed = false;
	}
	if (RightBtnPressed)
	{
		buffer[0] = 4;
		UDP.Socket.SendTo(buffer, 1, SocketFlags.None, UDP.EP);
		RightBtnPressed = false;
	}
}
//---------------------------------------------------------------------------
public void MouseMove(MouseEventArgs e)
{
	int diferencie;
	Byte[] buffer = new Byte[5];
	if (CanScroll)
	{
		// Scrolling waits for 50 pixels of drag, then sends the distance in steps of 25, offset by
		// 128. Example: a 60-pixel drag upward gives 60 / 25 = 2, sent as 130; a 60-pixel drag
		// downward gives 126.
		if (Math.Abs(e.Y - ScrollPos) < 50) return;
		diferencie = ScrollPos - e.Y;
		ScrollPos = e.Y;
		diferencie = diferencie / 25;
		buffer[ 0 ] = 9;
		buffer[ 1 ] = Convert.ToByte(diferencie +  128);
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	}
	if (CanMove)
	{
		int x = e.X - MoveXPos;
		int y = e.Y - MoveYPos;
		// Both axes scale by the form width. On a form 480 pixels wide, a 10-pixel move becomes 10
		// * 240 / 480 = 5, sent as 133.
		x = (x * 240) / ParentForm.Width;
		y = (y * 240) / ParentForm.Width;

		// The anchor is kept when both scaled steps are zero, so slow moves add up until they
		// reach a whole unit.
		if ((x == 0)&&(y == 0)) return;
		MoveXPos = e.X;
		MoveYPos = e.Y;
								  
		buffer[0] = 15;
		try
		{
			buffer[1] = Convert.ToByte(x +  128);
			buffer[2] = Convert.ToByte(y +  128);
			buffer[3] = ((Byte)this.ClickStoper.CoutFromStart);

		}
		catch
		{
			// Convert.ToByte throws when a scaled step falls outside -128 to 127. The move is then
			// dropped, even though the anchor has already moved.
			return;
		}
		UDP.Socket.SendTo(buffer, 4, SocketFlags.None, UDP.EP);
	}
}
//---------------------------------------------------------------------------
public void KeyDown(KeyEventArgs e)
{
	if (e.KeyCode == Keys.Enter)
	{
		// Enter presses the left button with opcode 1, and KeyUp releases it with opcode 2.
		LeftBtnDown = true;
		Byte[] buffer = new Byte[5];
		buffer[0] = 1;
		UDP.Socket.SendTo(buffer, 1, SocketFlags.None, UDP.EP);
	}
}
//---------------------------------------------------------------------------
public void KeyUp(KeyEventArgs e)
{
	if (e.KeyCode == Keys.Enter)
	{
		LeftBtnDown = false;
		Byte[] buffer = new Byte[5];
		buffer[0] = 2;
		UDP.Socket.SendTo(buffer, 1, SocketFlags.None, UDP.EP);
	}
}

//---------------------------------------------------------------------------
private void ClickStoper_OnTimeout()
{
	
}
}
}
