/*
 * Draws an on-screen keyboard panel and turns taps on it, and hardware key events, into small UDP
 * packets sent through the shared tUDPSender. A tap is resolved by reading a colour-coded mask
 * bitmap, which sets per-key state that OnPaint then overlays on the keyboard image. Ctrl and Alt
 * cycle through released, pressed and held states. A pressed modifier is released by ReleaseKeys
 * after the next key, while a held one stays down. Leaving the panel through the back or mouse
 * button sends release packets and resets every key state before ParentForm switches controller.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Net.Sockets;
using GRemote.Resources;
using Microsoft.WindowsCE.Forms;
namespace GRemote
{
//---------------------------------------------------------------------------
// ---------------------
// -->> KEYBOARD <<-- 
// ---------------------
public class Keyboard
{
	private GRemote ParentForm;
	private Image ImgKbd = new Bitmap(Images.Keyboard);
	private Image ImgEsc = new Bitmap(Images.Keyboard_esc_press);
	private Image ImgCtrl = new Bitmap(Images.Keyboard_ctrl_press);
	private Image ImgCtrlHold = new Bitmap(Images.Keyboard_ctrl_hold);
	private Image ImgAlt = new Bitmap(Images.Keyboard_alt_press);
	private Image ImgAltHold = new Bitmap(Images.Keyboard_alt_hold);
	private Image ImgTab = new Bitmap(Images.Keyboard_tab_press);
	private Image ImgDel = new Bitmap(Images.Keyboard_del_press);
	private Image ImgBack = new Bitmap(Images.Keyboard_back);
	private Image ImgMouse = new Bitmap(Images.Keyboard_mouse);
	/// <summary>
	/// Colour-coded hit map: MouseDown samples it at the tap position divided by Res.MaskDiv and
	/// compares the colour with each key's colour.
	/// </summary>
	private Bitmap ImgKbdMask = new Bitmap(Images.Keyboard_mask);
	private Rectangle ImgBtnContainer;
	private Rectangle ImgBMContainer;
	private Rectangle ImgKbdContainer;
	public InputPanel SIP; 
	private Bitmap bmp;
	private Graphics gOff;
	public tUDPSender UDP;
	/// <summary>
	/// Ctrl and Alt use all three tKeyState values, while Tab, Del and Esc only move between Rel
	/// and Pressed, from MouseDown to MouseUp.
	/// </summary>
	private tKeyState AltKey;
	private tKeyState CtrlKey;
	private tKeyState DelKey;
	private tKeyState TabKey;
	private tKeyState EscKey;
	private bool BackKey;
	private bool MouseKey;
	/// <summary>
	/// Set by KeyDown so that KeyUp only sends a release for a key whose press was forwarded.
	/// </summary>
	private bool KeyWasDown;
//---------------------------------------------------------------------------
public Keyboard(GRemote parentform, tUDPSender udp)
{
	this.ImgKbdContainer = new Rectangle(0, 0, ImgKbd.Width, ImgKbd.Height);
	// ImgBtnContainer is shared by the five modifier and action overlays, so each of them is drawn
	// with the size of the Alt image.
	this.ImgBtnContainer = new Rectangle(0, 0, ImgAlt.Width, ImgAlt.Height);
	this.ImgBMContainer = new Rectangle(0, 0, ImgBack.Width, ImgBack.Height);
	// Offscreen buffer the size of the keyboard image; OnPaint composes into it and copies it to
	// the screen in one draw.
	this.bmp = new Bitmap(ImgKbd.Width, ImgKbd.Height);
	this.ParentForm = parentform;
	this.UDP = udp;
	AltKey = tKeyState.Rel;
	CtrlKey = tKeyState.Rel;
	DelKey = tKeyState.Rel;
	TabKey = tKeyState.Rel;
	EscKey = tKeyState.Rel;
}
//---------------------------------------------------------------------------
public void OnPaint(PaintEventArgs e)
{
    // Pixels of the exact colour (255, 0, 255) are skipped when the base image is drawn, so that
    // colour acts as transparency.
    ImageAttributes imageAttr = new ImageAttributes();
    imageAttr.SetColorKey(
        Color.FromArgb(255, 0, 255),
        Color.FromArgb(255, 0, 255));

	gOff = Graphics.FromImage(bmp);
    gOff.DrawImage(ImgKbd, ImgKbdContainer, 0, 0, ImgKbd.Width, ImgKbd.Height, GraphicsUnit.Pixel, imageAttr);
	// Each overlay is drawn at the position stored for its key in Res.Keyboard, indices 0 to 6 in
	// the order Esc, Ctrl, Alt, Tab, Del, back, mouse; Ctrl and Alt pick the pressed or held image
	// by state.
	if (EscKey == tKeyState.Pressed) gOff.DrawImage(ImgEsc, ParentForm.Res.Keyboard[ 0 ].X, ParentForm.Res.Keyboard[ 0 ].Y, this.ImgBtnContainer, GraphicsUnit.Pixel);	
	if (CtrlKey == tKeyState.Pressed) gOff.DrawImage(ImgCtrl, ParentForm.Res.Keyboard[ 1 ].X, ParentForm.Res.Keyboard[ 1 ].Y, this.ImgBtnContainer, GraphicsUnit.Pixel);	
	if (CtrlKey == tKeyState.Holded) gOff.DrawImage(ImgCtrlHold, ParentForm.Res.Keyboard[ 1 ].X, ParentForm.Res.Keyboard[ 1 ].Y, this.ImgBtnContainer, GraphicsUnit.Pixel);	
	if (AltKey == tKeyState.Pressed) gOff.DrawImage(ImgAlt, ParentForm.Res.Keyboard[ 2 ].X, ParentForm.Res.Keyboard[ 2 ].Y, this.ImgBtnContainer, GraphicsUnit.Pixel);	
	if (AltKey == tKeyState.Holded) gOff.DrawImage(ImgAltHold, ParentForm.Res.Keyboard[ 2 ].X, ParentForm.Res.Keyboard[ 2 ].Y, this.ImgBtnContainer, GraphicsUnit.Pixel);	
	if (TabKey == tKeyState.Pressed) gOff.DrawImage(ImgTab, ParentForm.Res.Keyboard[ 3 ].X, ParentForm.Res.Keyboard[ 3 ].Y, this.ImgBtnContainer, GraphicsUnit.Pixel);	
	if (DelKey == tKeyState.Pressed) gOff.DrawImage(ImgDel, ParentForm.Res.Keyboard[ 4 ].X, ParentForm.Res.Keyboard[ 4 ].Y, this.ImgBtnContainer, GraphicsUnit.Pixel);	
	if (BackKey) gOff.DrawImage(ImgBack, ParentForm.Res.Keyboard[ 5 ].X, ParentForm.Res.Keyboard[ 5 ].Y, this.ImgBMContainer, GraphicsUnit.Pixel);	
	if (MouseKey == true) gOff.DrawImage(ImgMouse, ParentForm.Res.Keyboard[ 6 ].X, ParentForm.Res.Keyboard[ 6 ].Y, this.ImgBMContainer, GraphicsUnit.Pixel);
	e.Graphics.DrawImage(bmp, 0, 0, ImgKbdContainer, GraphicsUnit.Pixel);
	gOff.Dispose();	
	imageAttr.Dispose();
}
//---------------------------------------------------------------------------
public void MouseDown(MouseEventArgs e)
{
	Color c;
	Byte[] buffer = new Byte[5];
    // Example: with MaskDiv 2, a tap at (100, 60) reads mask pixel (50, 30). Colours must match
    // exactly, so a pixel with none of the listed colours changes nothing but triggers the
    // repaint.
    c = ImgKbdMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);
    if (c == Color.Black) BackKey = true;
    if (c == Color.FromArgb(132, 130, 132)) MouseKey = true;
    if (c == Color.Red)
	{
		// The red area toggles the input panel; when the panel is turned off, the SIP button is
		// also hidden through SHFullScreen.
		SIP.Enabled = !SIP.Enabled;
		if (!SIP.Enabled) Util.SHFullScreen(this.ParentForm.Handle, Util.SHFS.HIDESIPBUTTON);
	}       
	if (c == Color.Aqua)
	{
		// Taps cycle Rel to Pressed to Holded to Rel. Only the first and last steps send packets:
		// opcode 12 when the key goes down and 13 when it comes up, both with the same key byte.
		// The middle step only changes the drawing and keeps ReleaseKeys from freeing the key.
		if (CtrlKey == tKeyState.Rel)
		{
			buffer[0] = 12;
			buffer[1] = 162;
			this.UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
			CtrlKey = tKeyState.Pressed;
		}
		else if (CtrlKey == tKeyState.Pressed)
		{
			CtrlKey = tKeyState.Holded;
		}
		else if (CtrlKey == tKeyState.Holded)
		{
			CtrlKey = tKeyState.Rel;
			buffer[0] = 13;
			buffer[1] = 162;
			UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		}
	}
    if (c == Color.Yellow)
	{
		// Alt follows the same three-step cycle as Ctrl, with its own key byte.
		if (AltKey == tKeyState.Rel)
		{
			buffer[0] = 12;
			buffer[1] = 164;
			UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
			AltKey = tKeyState.Pressed;
		}
		else if (AltKey == tKeyState.Pressed)
		{
			AltKey = tKeyState.Holded;
		}
		else if (AltKey == tKeyState.Holded)
		{
			AltKey = tKeyState.Rel;
			buffer[0] = 13;
			buffer[1] = 164;
			UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		}
	}
    if (c == Color.Blue)
	{
		// Tab, Del and Esc send their press here and their release in MouseUp. ReleaseKeys then
		// frees a Pressed Ctrl or Alt, so a one-shot modifier applies to just this key.
		buffer[0] = 12;
		buffer[1] = 9;
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		TabKey = tKeyState.Pressed;
		ReleaseKeys();
	}
    if (c == Color.Lime)
	{
		buffer[0] = 12;
		buffer[1] = 46;
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		DelKey = tKeyState.Pressed;
		ReleaseKeys();
	}
    if (c == Color.FromArgb(198, 195, 198))
	{
		buffer[0] = 12;
		buffer[1] = 27;
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		EscKey = tKeyState.Pressed;
		ReleaseKeys();
	}
    
    // Repaint so that the overlays follow the new key states.
    ParentForm.Invalidate();	
}
//---------------------------------------------------------------------------
public void MouseUp(MouseEventArgs e)
{
	Byte[] buffer = new Byte[5];
    		
	// Only the momentary keys are released here; Ctrl and Alt keep their state across the lift.
	if (TabKey == tKeyState.Pressed)
	{
		buffer[0] = 13;
		buffer[1] = 9;
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		TabKey = tKeyState.Rel;
	}
	if (DelKey == tKeyState.Pressed)
	{
		buffer[0] = 13;
		buffer[1] = 46;
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		DelKey = tKeyState.Rel;
	}
	if (EscKey == tKeyState.Pressed)
	{
		buffer[0] = 13;
		buffer[1] = 27;
		UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		EscKey = tKeyState.Rel;		
	}
	// The back and mouse buttons act on lift. KeyboardClosed sends releases and resets states
	// before the controller changes, and the early return skips the repaint of this panel.
	if (BackKey)
	{
		BackKey = false;
		KeyboardClosed();
		ParentForm.ChangeControler(tSelectedControler.GCenter);
		return;
	}
	if (MouseKey == true)
	{
		MouseKey = false;
		KeyboardClosed();
		ParentForm.ChangeControler(tSelectedControler.Mouse);
		return;
	}
    
	ParentForm.Invalidate();
}
//---------------------------------------------------------------------------
public void MouseMove(MouseEventArgs e)
{
	
}
//---------------------------------------------------------------------------
private bool IsChar(KeyEventArgs e)
{
	// Returns false for mouse buttons, modifiers, navigation and editing keys, and true for
	// everything else. KeyDown and KeyUp therefore forward only the listed keys, while character
	// input arrives through KeyPress.
	switch (e.KeyCode)
	{
		case Keys.LButton:
		case Keys.RButton:
		case Keys.MButton:
		case Keys.Back:
		case Keys.Tab:
		case Keys.Enter:
		case Keys.ShiftKey:
		case Keys.ControlKey:
		case Keys.Menu:
		case Keys.CapsLock:
		case Keys.Escape:
		case Keys.PageUp:
		case Keys.PageDown:
		case Keys.End:
		case Keys.Home:
		case Keys.Left:
		case Keys.Up:
		case Keys.Right:
		case Keys.Down:
		case Keys.Insert:
		case Keys.Delete:
		case Keys.LWin:
		case Keys.RWin:
		case Keys.LShiftKey:
		case Keys.RShiftKey:
		case Keys.LControlKey:
		case Keys.RControlKey:
		case Keys.LMenu:
		case Keys.RMenu:
		case Keys.Zoom:
		case Keys.Shift:
		case Keys.Control:
		case Keys.Alt:
			return false;
	}
    
	return true;
}
//---------------------------------------------------------------------------
public void KeyDown(KeyEventArgs e)
{
    // Character keys are skipped here because KeyPress sends them. Other keys go out as opcode 12
    // with the low byte of the Keys value.
    if (IsChar(e) == true) return;
    
	Byte[] buffer = new Byte[5];
	buffer[0] = 12;
	buffer[1] = (Byte)e.KeyCode;
	UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	KeyWasDown = true;
}
//---------------------------------------------------------------------------
public void KeyUp(KeyEventArgs e)
{
    if (IsChar(e) == true) return;
	// A release is sent only after a forwarded press; any one-shot modifier is then freed.
	if (KeyWasDown == false) return;

	Byte[] buffer = new Byte[5];
	buffer[0] = 13;
	buffer[1] = (Byte)e.KeyCode;
    
	UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	ReleaseKeys();
	
	KeyWasDown = false;
}

public void KeyPress(KeyPressEventArgs e)
{
    Byte[] buffer = new Byte[5];
    buffer[0] = 14;
    // Opcode 14 carries the typed character. The cast keeps only its low byte, so characters above
    // 255 arrive truncated.
    buffer[1] = (Byte)e.KeyChar;
    
    UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
    ReleaseKeys();
}
//---------------------------------------------------------------------------
private void ReleaseKeys()
{
	Byte[] buffer = new Byte[5];
	// Only modifiers in the Pressed state are released, and Holded ones stay down until tapped
	// again. The repaint happens only when a release was sent.
	if ((AltKey == tKeyState.Pressed) || (CtrlKey == tKeyState.Pressed))
	{
		if (AltKey == tKeyState.Pressed)
		{
			AltKey = tKeyState.Rel;
			buffer[0] = 13;
			buffer[1] = 18;
			UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		}
		if (CtrlKey == tKeyState.Pressed)
		{
			CtrlKey = tKeyState.Rel;
			buffer[0] = 13;
			buffer[1] = 162;
			UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
		}    
		ParentForm.Invalidate();
	}
}
//---------------------------------------------------------------------------
private void KeyboardClosed()
{
	Byte[] buffer = new Byte[5];
	// Sends release packets for several key bytes whatever their current state, then sets every
	// tracked key back to Rel so that a later return to this panel starts with nothing pressed.
	buffer[0] = 13;
	buffer[1] = 18;
	UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	buffer[1] = 162;
	UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	buffer[1] = 9;
	UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	buffer[1] = 46;
	UDP.Socket.SendTo(buffer, 2, SocketFlags.None, UDP.EP);
	AltKey = tKeyState.Rel;
	DelKey = tKeyState.Rel;
	CtrlKey = tKeyState.Rel;
	TabKey = tKeyState.Rel;
	EscKey = tKeyState.Rel;
}
//---------------------------------------------------------------------------
}
}
