/*
 * Draws the keyboard controller screen and turns taps and hardware key events into short UDP
 * datagrams whose first byte is a command code. MouseDown reads a color-coded mask bitmap at the
 * touch point to find which area was hit. It then sends a press, or arms the drag or scroll state
 * that MouseMove reads. MouseUp sends the matching releases, clears that state and may switch to
 * another controller. Ctrl and Alt cycle through Rel, Pressed and Holded: Pressed is one-shot and
 * ReleaseKeys lets it go after the next key, while Holded stays down until tapped again. OnPaint
 * composes the base image plus overlays for every pressed state into an off-screen bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Timers;
using Microsoft.WindowsCE.Forms;
using System.Net.Sockets;




namespace GRemote
{
    public class Keyboard
    {
        //Images
        System.Drawing.Image ImgKbd = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard);
        /// <summary>
        /// Overlays drawn over the base keyboard image while the matching key is pressed or held.
        /// </summary>
        System.Drawing.Image ImgEsc = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_esc_press);
        System.Drawing.Image ImgCtrl = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_ctrl_press);
        System.Drawing.Image ImgCtrlHold = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_ctrl_hold);
        System.Drawing.Image ImgAlt = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_alt_press);
        System.Drawing.Image ImgAltHold = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_alt_hold);
        System.Drawing.Image ImgTab = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_tab_press);
        System.Drawing.Image ImgDel = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_del_press);
        System.Drawing.Image ImgBack = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_back);
        System.Drawing.Image ImgMouse = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_mouse);
        /// <summary>
        /// Hit-test map: each clickable area is painted in its own solid color, and MouseDown
        /// compares the sampled pixel against those colors.
        /// </summary>
        System.Drawing.Bitmap ImgKbdMask = new System.Drawing.Bitmap(global::GRemote.Resources.Images.Keyboard_mask);
        //Images containers
        System.Drawing.Rectangle ImgBtnContainer; //image container - rectangle where image will be pulled from original image
        /// <summary>
        /// Source rectangles: the five modifier and key overlays all use the Alt image's size and
        /// the Back and Mouse overlays use the Back image's size, so overlay images of a group must
        /// share dimensions.
        /// </summary>
        System.Drawing.Rectangle ImgBMContainer; //image container - rectangle where image will be pulled from original image
        System.Drawing.Rectangle ImgKbdContainer; //image container - rectangle where image will be pulled from original image
        /// <summary>
        /// Off-screen buffer the size of the keyboard image; each paint builds the frame here first
        /// and then copies it to the screen in a single draw.
        /// </summary>
        System.Drawing.Bitmap bmp; //image which we will draw on screen
        System.Drawing.Graphics gOff;

        /// <summary>
        /// Not assigned by the constructor; the owner must set it before a tap on the red area,
        /// which dereferences it.
        /// </summary>
        public Microsoft.WindowsCE.Forms.InputPanel SIP; //keyboard
        public tUDPSender UDP; //UDP sender class - manages socket and sending of datagrams

        /// <summary>
        /// One-shot or latched state of each modifier or key; Tab, Del and Esc only ever go Rel →
        /// Pressed → Rel, while Ctrl and Alt can also be Holded.
        /// </summary>
        tKeyState AltKey;
        tKeyState CtrlKey;
        tKeyState DelKey;
        tKeyState TabKey;
        tKeyState EscKey;
        /// <summary>
        /// Set on touch-down over the Back or Mouse area; MouseUp acts on them so the controller
        /// switch happens on release.
        /// </summary>
        bool BackKey;
        bool MouseKey;
        bool LeftBtnPressed;
        bool RightBtnPressed;

        /// <summary>
        /// True while a touch that began on the wheel area is down; ScrollPos is the Y of the last
        /// sent scroll step, not of the last move event.
        /// </summary>
        bool CanScroll;
        int ScrollPos;

        /// <summary>
        /// True while a touch that began on the touchpad area is down; MoveXPos/MoveYPos are the
        /// reference point for computing movement deltas.
        /// </summary>
        bool CanMove;
        int MoveXPos, MoveYPos;

        /// <summary>
        /// Its count is attached to move datagrams and sent on every MouseUp.
        /// </summary>
        cStoper ClickStoper;

        GRemote ParentForm;

        public Keyboard(GRemote parentform, tUDPSender udp)
        {
            // All three source rectangles start at the origin, so whole images are drawn.
            ImgKbdContainer = new Rectangle(0, 0, ImgKbd.Width, ImgKbd.Height);
            ImgBtnContainer = new Rectangle(0, 0, ImgAlt.Width, ImgAlt.Height);
            ImgBMContainer = new Rectangle(0, 0, ImgBack.Width, ImgBack.Height);
            bmp = new Bitmap(ImgKbd.Width, ImgKbd.Height);
            ParentForm = parentform;
            UDP = udp;
            AltKey = tKeyState.Rel;
            CtrlKey = tKeyState.Rel;
            DelKey = tKeyState.Rel;
            TabKey = tKeyState.Rel;
            EscKey = tKeyState.Rel;

            // Every modifier starts released, matching a PC with no keys held.
            ClickStoper = new cStoper();
        }


        public void OnPaint(PaintEventArgs e) //called when we need to paint new window
        {
            // Magenta is the transparent color key, so magenta pixels in the base image are not
            // drawn.
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);

            // Graphics are created per paint and disposed at the end; the buffer itself is reused.
            gOff = Graphics.FromImage(bmp);// Set our graphics to draw on bitmap instead of our backbuffer
            gOff.DrawImage(ImgKbd, ImgKbdContainer, 0, 0, ImgKbd.Width, ImgKbd.Height, GraphicsUnit.Pixel, imageAttributes);
            // Res.Keyboard holds overlay positions by index: 0 Esc, 1 Ctrl, 2 Alt, 3 Tab, 4 Del, 5
            // Back, 6 Mouse.
            if (EscKey == tKeyState.Pressed) gOff.DrawImage(ImgEsc, ParentForm.Res.Keyboard[0].X, ParentForm.Res.Keyboard[0].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            if (CtrlKey == tKeyState.Pressed) gOff.DrawImage(ImgCtrl, ParentForm.Res.Keyboard[1].X, ParentForm.Res.Keyboard[1].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            if (CtrlKey == tKeyState.Holded) gOff.DrawImage(ImgCtrlHold, ParentForm.Res.Keyboard[1].X, ParentForm.Res.Keyboard[1].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            if (AltKey == tKeyState.Pressed) gOff.DrawImage(ImgAlt, ParentForm.Res.Keyboard[2].X, ParentForm.Res.Keyboard[2].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            if (AltKey == tKeyState.Holded) gOff.DrawImage(ImgAltHold, ParentForm.Res.Keyboard[2].X, ParentForm.Res.Keyboard[2].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            if (TabKey == tKeyState.Pressed) gOff.DrawImage(ImgTab, ParentForm.Res.Keyboard[3].X, ParentForm.Res.Keyboard[3].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            if (DelKey == tKeyState.Pressed) gOff.DrawImage(ImgDel, ParentForm.Res.Keyboard[4].X, ParentForm.Res.Keyboard[4].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            if (BackKey) gOff.DrawImage(ImgBack, ParentForm.Res.Keyboard[5].X, ParentForm.Res.Keyboard[5].Y, ImgBMContainer, GraphicsUnit.Pixel);
            if (MouseKey) gOff.DrawImage(ImgMouse, ParentForm.Res.Keyboard[6].X, ParentForm.Res.Keyboard[6].Y, ImgBMContainer, GraphicsUnit.Pixel);
            // One copy of the finished buffer to the screen.
            e.Graphics.DrawImage(bmp, 0, 0, ImgKbdContainer, GraphicsUnit.Pixel);
            gOff.Dispose();//dispose our graphics off-line
            imageAttributes.Dispose();
        }

        public void MouseDown(MouseEventArgs e)
        {
            // The mask is sampled at the touch point divided by MaskDiv, so it can be stored
            // MaskDiv times smaller than the screen; a tap at (200, 300) with MaskDiv 2 reads mask
            // pixel (100, 150). The following check gives vibration feedback for any colored area
            // except the touchpad, the wheel and plain white.
            MaskColor tmpMouseColor = ImgKbdMask.GetPixel(e.X/ParentForm.Res.MaskDiv, e.Y/ParentForm.Res.MaskDiv); //simple - we set bitmap with same size as keyboard - but with colored areas - 
                                                     //where color is i.e. Red is close SIP button. And then is only neccessary get colorpixel at specified position and do rest accordingly.

            Byte[] b = new Byte[5];


            //special colors - Cl_DIS_TP - part where user can drag to change orientation of sensor controler - it disables vibratio blink action
            if ((tmpMouseColor != Color.White) && (tmpMouseColor != Color.FromArgb(0, 255, 132)) && (tmpMouseColor != Color.FromArgb(132, 130, 0)))
                ParentForm.VibraBlink();

            // Back and Mouse only set flags here; the switch happens in MouseUp.
            if (tmpMouseColor == Color.Black)
                BackKey = true;

            if (tmpMouseColor == Color.FromArgb(132, 130, 132) )
                MouseKey = true;

            if (tmpMouseColor == Color.Red)
            { //if red - active SIP and hide taseks buttons at left side - then user can push he's menu button
                // Toggles the input panel; when it is turned off the SIP button is also hidden
                // through SHFullScreen.
                SIP.Enabled = !SIP.Enabled;
                if (!SIP.Enabled)
                    Util.SHFullScreen(ParentForm.Handle, Util.SHFS.HIDESIPBUTTON);
            }

            if (tmpMouseColor == Color.Aqua)
            { //aqua means ctrl key
                // Tapping Ctrl cycles: first tap sends KeyDown and marks Pressed, second tap
                // only latches it as Holded, third tap releases it and sends KeyUp.
                if (CtrlKey == tKeyState.Rel)
                {
                    b[0] = (byte)FType.KeyDown;
                    b[1] = (byte)Keys.LControlKey;
                    UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                    // While Pressed, ReleaseKeys will send the key-up after the next key or char.
                    CtrlKey = tKeyState.Pressed;
                }
                else if (CtrlKey == tKeyState.Pressed)
                    CtrlKey = tKeyState.Holded;
                else if (CtrlKey == tKeyState.Holded)
                {
                    // Leaving Holded is the only path that sends the up for a latched Ctrl.
                    CtrlKey = tKeyState.Rel;
                    b[0] = (byte)FType.KeyUp;
                    b[1] = (byte)Keys.LControlKey;
                    UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                }

            }
            // Same three-tap cycle as Ctrl, using the Alt key code.
            if (tmpMouseColor == Color.Yellow)
            { //yellow means alt key
                if (AltKey == tKeyState.Rel)
                {
                    b[0] = (byte)FType.KeyDown;
                    b[1] = (byte)Keys.LMenu;
                    UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                    AltKey = tKeyState.Pressed;
                }
                else if (AltKey == tKeyState.Pressed)
                    AltKey = tKeyState.Holded;
                else if (AltKey == tKeyState.Holded)
                {
                    AltKey = tKeyState.Rel;
                    b[0] = (byte)FType.KeyUp;
                    b[1] = (byte)Keys.LMenu;
                    UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                }
            }
            // Tab, Del and Esc send key-down now and key-up in MouseUp, so the PC sees the key
            // held for as long as the finger is down.
            if (tmpMouseColor == Color.Blue)
            {//blue - tab
                b[0] = (byte)FType.KeyDown;
                b[1] = (byte)Keys.Tab;
                UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                TabKey = tKeyState.Pressed;
                // A one-shot Ctrl or Alt applies to this key and is then released.
                ReleaseKeys();
            }
            if (tmpMouseColor == Color.Lime)
            { //lime - del
                b[0] = (byte)FType.KeyDown;
                b[1] = (byte)Keys.Delete;
                UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                DelKey = tKeyState.Pressed;
                ReleaseKeys();
            }
            if (tmpMouseColor == Color.FromArgb(198, 195, 198))
            { //gray-esc
                b[0] = (byte)FType.KeyDown;
                b[1] = (byte)Keys.Escape;
                UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                EscKey = tKeyState.Pressed;
                ReleaseKeys();
            }
            // Touchpad area: arms MouseMove and records the touch-down point as the reference for
            // deltas.
            if (tmpMouseColor == Color.FromArgb(0, 255, 132))
            { //map that we are currently in drag part
                if (ParentForm.NormalTouchpad)
                {
                    // Only relative touchpad mode starts the stopwatch; its count goes out with
                    // each move and with the release message.
                    ClickStoper.Start(10, 20);
                }
                
                CanMove = true;
                MoveXPos = e.X;
                MoveYPos = e.Y;
                // TouchPadDown is sent once per touch-down, before any movement datagram.
                b[0] = (byte)FType.TouchPadDown; //always send first position
                UDP.Socket.SendTo(b, 1, SocketFlags.None, UDP.EP);
            }
            // Left and right button-down; the matching button-up is sent in MouseUp.
            if (tmpMouseColor == Color.FromArgb(132, 65, 0))
            { //left click
                b[0] = (byte)FType.LeftBtnPress;
                UDP.Socket.SendTo(b, 1, SocketFlags.None, UDP.EP);
                LeftBtnPressed = true;
            }
            if (tmpMouseColor == Color.FromArgb(255, 130, 66))
            { //right click
                b[0] = (byte)FType.RightBtnPress;
                UDP.Socket.SendTo(b, 1, SocketFlags.None, UDP.EP);
                RightBtnPressed = true;
            }
            // Wheel area: arms scrolling and records the starting Y.
            if (tmpMouseColor == Color.FromArgb(132, 130, 0))
            { //mouse wheel
                CanScroll = true;
                ScrollPos = e.Y;
            }
            //invalidate form - so we can immediately see results of our actions
            ParentForm.Invalidate();
        }

        /// <summary>
        /// Ends the touch: sends the release message, disarms drag and scroll, sends key-up for any
        /// pressed Tab, Del or Esc, and handles controller switches.
        /// </summary>
        public void MouseUp(MouseEventArgs e)
        {
            Byte[] b = new Byte[5];
            // Stopped first so the count sent below covers the whole touch.
            ClickStoper.Stop();
            b[0] = (byte)FType.TouchPadUp;
            // TouchPadUp goes out on every touch release, even one that never touched the touchpad;
            // the cast keeps only the low byte of the count.
            b[1] = (byte)ClickStoper.CoutFromStart;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);

            // Later MouseMove events are ignored until the next touch-down arms them again.
            CanScroll = false;
            CanMove = false;

            //here we must release all pressed clickable controlers - send up events to pc

            if (TabKey == tKeyState.Pressed)
            {
                b[0] = (byte)FType.KeyUp;
                b[1] = (byte)Keys.Tab;
                UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                TabKey = tKeyState.Rel;
            }
            if (DelKey == tKeyState.Pressed)
            {
                b[0] = (byte)FType.KeyUp;
                b[1] = (byte)Keys.Delete;
                UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                DelKey = tKeyState.Rel;
            }
            if (EscKey == tKeyState.Pressed)
            {
                b[0] = (byte)FType.KeyUp;
                b[1] = (byte)Keys.Escape;
                UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                EscKey = tKeyState.Rel;
            }
            // Back and Mouse release every key on the PC side, reset local states and switch
            // controllers, returning before the invalidate because this screen is being replaced.
            if (BackKey)
            { //or show back button on current controler..
                BackKey = false;
                KeyboardClosed();
                ParentForm.ChangeControler(tSelectedControler.GCenter);
                return;
            }
            if (MouseKey)
            { //or show back button on current controler..
                MouseKey = false;
                KeyboardClosed();
                ParentForm.ChangeControler(tSelectedControler.Mouse);
                return;
            }
            // Button-up for a left or right press started in MouseDown.
            if (LeftBtnPressed)
            {
                b[0] = (byte)FType.LeftBtnRel;
                UDP.Socket.SendTo(b, 1, SocketFlags.None, UDP.EP);
                LeftBtnPressed = false;
            }
            if (RightBtnPressed)
            {
                b[0] = (byte)FType.RightBtnRel;
                UDP.Socket.SendTo(b, 1, SocketFlags.None, UDP.EP);
                RightBtnPressed = false;
            }

            //invalidate form - so we can immediately see results of our actions
            ParentForm.Invalidate();
        }


        /// <summary>
        /// Turns finger movement into wheel steps, relative moves or velocity, depending on which
        /// area the touch started in and the touchpad mode.
        /// </summary>
        public void MouseMove(MouseEventArgs e)
        {
            int yMoveDistance;
            Byte[] b = new Byte[5];

            if (CanScroll)
            {
                // Movements under 50 px are dropped and ScrollPos is not advanced, so small
                // jitters never scroll but slow drags add up until they cross the threshold.
                if (Math.Abs(e.Y - ScrollPos) < 50)
                    return; //sensor i way too high - scroll ball is little bit shifted - we don't paass it
                // Upward drag gives a positive distance.
                yMoveDistance = ScrollPos - e.Y;
                ScrollPos = e.Y; //we use distance also as new position - it can work as user shey - under some threshold - don't shift scrollball
                // Each 25 px is one step, e.g. ScrollPos 200 and e.Y 140: 60 / 25 = 2, sent as
                // 130; 128 is the zero point of the byte.
                yMoveDistance = yMoveDistance / 25;
                b[0] = (byte)FType.ScrollWheel; //rolling mouse
                b[1] = Convert.ToByte(yMoveDistance + 128);
                UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            }
        
            if (CanMove)
            {
                int xPos, yPos;
                // Relative mode sends the change since the last sent position; the other mode
                // sends the offset from the touch-down point as a velocity.
                if (ParentForm.NormalTouchpad)
                {
                    xPos = (e.X - MoveXPos);
                    yPos = (e.Y - MoveYPos);
                    // Deltas are scaled to units of 1/240 of the form width, e.g. a 10 px move on
                    // a 480 px wide form gives 10 * 240 / 480 = 5, sent as 133.
                    xPos = xPos*240 / ParentForm.Width;
                    yPos = yPos*240 / ParentForm.Width;
                    // Integer division truncates small moves to 0; since the reference point is
                    // not updated then, they accumulate until they reach a whole unit.
                    if ((xPos == 0) && (yPos == 0))
                        return; //we don't send nothing
                    MoveXPos = e.X; //we use distance also as new position
                    MoveYPos = e.Y;
                    b[0] = (byte)FType.TouchPadMove;
                    try
                    {
                        // Convert.ToByte throws outside 0..255, so a delta beyond about ±128 units
                        // is dropped by the catch.
                        b[1] = Convert.ToByte(xPos + 128);
                        b[2] = Convert.ToByte(yPos + 128);
                        b[3] = (byte)ClickStoper.CoutFromStart;
                    }
                    catch
                    {
                        return;
                    }
                }
                else
                {
                    // MoveXPos/MoveYPos are never updated in this mode, so holding the finger away
                    // from the touch-down point keeps sending the same velocity.
                    xPos = (e.X - MoveXPos);
                    yPos = (e.Y - MoveYPos);
                    // Half the relative scale, e.g. 10 px on a 480 px form gives 10 * 240 / 480 /
                    // 2 = 2, sent as 130.
                    xPos = xPos * 240 / ParentForm.Width / 2;
                    yPos = yPos * 240 / ParentForm.Width / 2;
                    if ((xPos == 0) && (yPos == 0))
                        return; //we don't send nothing
                    // Clamping to ±120 keeps the encoded byte within 8..248, so the conversion
                    // below cannot overflow.
                    if (xPos > 120) xPos = 120;
                    if (xPos < -120) xPos = -120;
                    if (yPos > 120) yPos = 120;
                    if (yPos < -120) yPos = -120;
                    //we don't set - "XXX - 128", instead we create absolute velocity from that base kind of "pixel count" - 
                    //which is X/240 of whole window - it is "quite" device indepenedt, on larger displays it will be probbably
                    //too slow thought..
                    b[0] = 18; //velocity
                    try
                    {
                        b[1] = Convert.ToByte(xPos + 128);
                        b[2] = Convert.ToByte(yPos + 128);
                        b[3] = (byte)ClickStoper.CoutFromStart;
                    }
                    catch
                    {
                        return;
                    }
                }
                // Move and velocity datagrams are four bytes: code, X, Y and the stopwatch count.
                UDP.Socket.SendTo(b, 4, SocketFlags.None, UDP.EP);
            }
        }

        /// <summary>
        /// Sorts key codes: the listed navigation, editing and modifier keys are sent as raw
        /// down/up events, while every other key code counts as a char and is sent only through
        /// KeyPress.
        /// </summary>
        bool IsChar(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                //ctrl, alt, shift, ... 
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

                //Left/Right alt/ctrl/shift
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

                    // Returning false routes these keys through KeyDown/KeyUp.
                    return false;//this is not char;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Sends KeyDown with the key code's low byte for non-char keys and records that a
        /// down was sent.
        /// </summary>
        public void KeyDown(KeyEventArgs e)
        {
            Byte[] b = new Byte[5];
            //If char is pressed - we don't send it now
            if (IsChar(e)) return;
            b[0] = (byte)FType.KeyDown;
            b[1] = (Byte)e.KeyCode;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            KeyWasDown = true;
        }

       /// <summary>
       /// Makes KeyUp send an up only after KeyDown sent a down for a non-char key.
       /// </summary>
       bool KeyWasDown;

        public void KeyUp(KeyEventArgs e)
        {
            Byte[] b = new Byte[5];
            if (IsChar(e)) return;
            // An up without a sent down is dropped, so the PC never receives a stray release.
            if (KeyWasDown==false) return;
            b[0] = (byte)FType.KeyUp;
            b[1] = (Byte)e.KeyCode;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            // After the key is released, one-shot Ctrl or Alt from the on-screen keys are released
            // too.
            ReleaseKeys();
            KeyWasDown = false;
        }

        /// <summary>
        /// Sends the typed character as KeyPress with its low byte, for any key press the form
        /// reports, then releases one-shot modifiers.
        /// </summary>
        public void KeyPress(KeyPressEventArgs e)
        {
            Byte[] b = new Byte[5];
            //If char is pressed - we send also char - and release all pressed keys - not released by soft
            b[0] = (byte)FType.KeyPress;
            // Characters above 255 keep only their low byte.
            b[1] = (Byte)e.KeyChar;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            ReleaseKeys();
        }


        /// <summary>
        /// Releases only Pressed (one-shot) Ctrl and Alt; Holded ones stay down, and nothing is
        /// sent or repainted when neither is Pressed.
        /// </summary>
        void ReleaseKeys()
        {
            Byte[] b = new Byte[5];
            //here we release all - alt,ctrl etc keybard keys
            if ((AltKey == tKeyState.Pressed) || (CtrlKey == tKeyState.Pressed))
            {
                if (AltKey == tKeyState.Pressed)
                {
                    AltKey = tKeyState.Rel;
                    b[0] = (byte)FType.KeyUp;
                    b[1] = (byte)Keys.Menu;
                    UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                }
                if (CtrlKey == tKeyState.Pressed)
                {
                    CtrlKey = tKeyState.Rel;
                    b[0] = (byte)FType.KeyUp;
                    b[1] = (byte)Keys.LControlKey;
                    UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
                }
                // Repaints so the modifier overlay disappears.
                ParentForm.Invalidate(); //to refresh image, that key is in released stage..
            }
        }

        /// <summary>
        /// Sends key-up codes for Alt, Ctrl, Tab and Del whatever their state, then resets all five
        /// local states to Rel, so nothing stays latched when leaving this controller.
        /// </summary>
        void KeyboardClosed()
        {
            //here we release all - alt,ctrl etc keybard keys
            Byte[] b = new Byte[5];
            // One buffer is reused: KeyUp stays in byte 0 and only the key code in byte 1
            // changes between sends.
            b[0] = (byte)FType.KeyUp;
            b[1] = (byte)Keys.Menu;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            b[1] = (byte)Keys.LControlKey;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            b[1] = (byte)Keys.Tab;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            b[1] = (byte)Keys.Delete;
            UDP.Socket.SendTo(b, 2, SocketFlags.None, UDP.EP);
            AltKey = tKeyState.Rel;
            DelKey = tKeyState.Rel;
            CtrlKey = tKeyState.Rel;
            TabKey = tKeyState.Rel;
            EscKey = tKeyState.Rel;
        }

    }
}
