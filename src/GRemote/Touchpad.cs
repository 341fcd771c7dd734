/*
 * Draws a touchpad image and turns stylus and Enter key events into short UDP packets sent through
 * UDP.Socket to UDP.EP. Hits are tested by reading the colour of a mask bitmap under the scaled
 * touch point. Aqua and Lime are the back and keyboard overlays, Red and Yellow are the left and
 * right buttons, Black is the scroll strip and White is the movement area. MouseDown records which
 * region was touched, MouseMove sends scroll or movement deltas while those flags hold, and
 * MouseUp sends releases and switches the parent's controller. ClickStoper times a touch on the
 * movement area, and its count rides in the up and move packets.
 */
using System;
using System.Drawing;

namespace GRemote
{
	/// <summary>
	/// Summary description for Touchpad.
	/// </summary>
    public class Touchpad
    {
        /// <summary>
        /// Source rectangles covering the whole touchpad image and the whole overlay image.
        /// </summary>
        Rectangle ImgTpadContainer, ImgBtnContainer;
        System.Drawing.Image ImgTpad = new Bitmap(Resources.Images.Touchpad);
        System.Drawing.Bitmap ImgTpadMask = new Bitmap(Resources.Images.Touchpad_mask);
        System.Drawing.Image ImgBack = new Bitmap(Resources.Images.Touchpad_back);
        System.Drawing.Image ImgKbd = new Bitmap(Resources.Images.Touchpad_keyboard);
        /// <summary>
        /// Off-screen buffer the size of the touchpad image; each paint composes into it and copies
        /// it to the screen.
        /// </summary>
        System.Drawing.Bitmap bmp;
        System.Drawing.Graphics gOff;
        GRemote ParentForm;

        cStoper ClickStoper;

        public tUDPSender UDP;
        bool BackKey;
        bool KbdKey;
        bool LeftBtnPressed;
        bool RightBtnPressed;
        bool CanScroll;
        int ScrollPos;
        bool CanMove;
        int MoveXPos, MoveYPos;
        /// <summary>
        /// Set while Enter is held; MouseUp then skips the TouchPadUp packet.
        /// </summary>
        bool LeftBtnDown;
        public Touchpad(GRemote parentform, tUDPSender udp)
        {
            ImgTpadContainer = new Rectangle(0, 0, ImgTpad.Width, ImgTpad.Height);
            ImgBtnContainer = new Rectangle(0, 0, ImgBack.Width, ImgBack.Height);
            bmp = new System.Drawing.Bitmap(ImgTpad.Width, ImgTpad.Height);
            ParentForm = parentform;
            UDP = udp;
            ClickStoper = new cStoper();
        }

        public void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
            // Magenta in the touchpad image is drawn transparent; the overlays are drawn without
            // this key.
            imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);
            gOff = Graphics.FromImage(bmp);
            gOff.DrawImage(ImgTpad, ImgTpadContainer, 0, 0, ImgTpad.Width, ImgTpad.Height, GraphicsUnit.Pixel, imageAttributes);
            if (BackKey)
            {
                // ParentForm.Res.Touchpad[0] positions the back overlay and [1] the keyboard
                // overlay.
                gOff.DrawImage(ImgBack, ParentForm.Res.Touchpad[0].X, ParentForm.Res.Touchpad[0].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            }
            if (KbdKey)
            {
                gOff.DrawImage(ImgKbd, ParentForm.Res.Touchpad[1].X, ParentForm.Res.Touchpad[1].Y, ImgBtnContainer, GraphicsUnit.Pixel);
            }

            e.Graphics.DrawImage(bmp, 0, 0, ImgTpadContainer, GraphicsUnit.Pixel);
            gOff.Dispose();
            imageAttributes.Dispose();
        }
        public void MouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            MaskColor b;
            // Touch coordinates are divided by MaskDiv to index the smaller mask, e.g. with
            // MaskDiv 2 a tap at (100,60) reads mask pixel (50,30).
            b = ImgTpadMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);
            byte[] buffer = new byte[5];
            // Vibrates for every coloured region, but not for the movement area or the scroll
            // strip.
            if ((b != Color.White) && (b != Color.Black)) ParentForm.VibraBlink();
            // Back and keyboard only set a flag here; the controller switch happens in MouseUp.
            if (b == Color.Aqua) BackKey = true;
            if (b == Color.Lime) KbdKey = true;

            if (b == Color.Red)
            {
                buffer[0] = (byte)FType.LeftBtnPress;
                UDP.Socket.SendTo(buffer, 1, System.Net.Sockets.SocketFlags.None, UDP.EP);
                LeftBtnPressed = true;
            }
            if (b == Color.Yellow)
            {
                buffer[0] = (byte)FType.RightBtnPress;
                UDP.Socket.SendTo(buffer, 1, System.Net.Sockets.SocketFlags.None, UDP.EP);
                RightBtnPressed = true;
            }
            if (b == Color.Black)
            {
                CanScroll = true;
                ScrollPos = e.Y;
            }
            if (b == Color.White)
            {
                if (ParentForm.NormalTouchpad)
                    ClickStoper.Start(10, 20);
                CanMove = true;
                MoveXPos = e.X;
                MoveYPos = e.Y;
            }
            // TouchPadDown is sent on every press, whatever region was hit.
            buffer[0] = (byte)FType.TouchPadDown;
            UDP.Socket.SendTo(buffer, 1, System.Net.Sockets.SocketFlags.None, UDP.EP);
            // Repaints so a pressed overlay appears.
            ParentForm.Invalidate();
        }
        public void MouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            byte[] buffer = new byte[5];
            ClickStoper.Stop();
            CanScroll = false;
            if (!LeftBtnDown)
            {
                buffer[0] = (byte)FType.TouchPadUp;
                // The timer count is sent as one byte; the unchecked cast keeps only the low 8
                // bits.
                buffer[1] = (byte)ClickStoper.CoutFromStart;
                UDP.Socket.SendTo(buffer, 2, System.Net.Sockets.SocketFlags.None, UDP.EP);
            }
            CanMove = false;
            if (BackKey)
            {
                BackKey = false;
                // Switches the parent to another controller only after the stylus lifts.
                ParentForm.ChangeControler(tSelectedControler.GCenter);
            }
            if (KbdKey)
            {
                ParentForm.ChangeControler(tSelectedControler.Keyboard);
                KbdKey = false;
            }
            // Each button press sent in MouseDown gets its matching release here.
            if (LeftBtnPressed)
            {
                buffer[0] = (byte)FType.LeftBtnRel;
                UDP.Socket.SendTo(buffer, 1, System.Net.Sockets.SocketFlags.None, UDP.EP);
                LeftBtnPressed = false;
            }
            if (RightBtnPressed)
            {
                buffer[0] = (byte)FType.RightBtnRel;
                UDP.Socket.SendTo(buffer, 1, System.Net.Sockets.SocketFlags.None, UDP.EP);
                RightBtnPressed = false;
            }
        }
        public void MouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (CanScroll)
            {
                // Waits for 50 px of drag from the last sent position, then sends (ScrollPos -
                // e.Y)/25 offset by 128. Dragging up from 300 to 240 gives 60/25 = 2, sent as byte
                // 130.
                if (Math.Abs(e.Y - ScrollPos) < 50) return;
                int ile = ScrollPos - e.Y;
                ScrollPos = e.Y;
                ile = ile / 25;
                byte[] buffer = new byte[5];
                buffer[0] = (byte)FType.ScrollWheel;
                buffer[1] = Convert.ToByte(ile + 128);
                UDP.Socket.SendTo(buffer, 2, System.Net.Sockets.SocketFlags.None, UDP.EP);
            }

            if (CanMove)
            {
                int x, y;
                byte[] buffer = new byte[5];
                if (ParentForm.NormalTouchpad)
                {
                    x = e.X - MoveXPos;
                    y = e.Y - MoveYPos;
                    // Scales the delta to a 240-pixel-wide basis: on a 480-wide form a 7 px move
                    // gives 3. If both results are 0, MoveXPos is not updated, so small moves add
                    // up until one registers.
                    x = (x * 240) / ParentForm.Width;
                    y = (y * 240) / ParentForm.Width;
                    if ((x == 0) && (y == 0)) return;
                    MoveXPos = e.X;
                    MoveYPos = e.Y;
                    buffer[0] = (byte)FType.TouchPadMove;//normal move
                    try
                    {
                        // Convert.ToByte throws for x+128 outside 0-255; the catch drops that
                        // packet, though the reference point has already moved.
                        buffer[1] = Convert.ToByte(x + 128);
                        buffer[2] = Convert.ToByte(y + 128);
                        buffer[3] = (byte)ClickStoper.CoutFromStart;
                    }
                    catch
                    {
                        return;
                    }
                }
                else //joystik move
                {
                    // Joystick mode measures from the touch-down point, since MoveXPos is never
                    // updated here. It halves the scaled delta and clamps it to ±120, so x+128
                    // stays within 8-248.
                    x = e.X - MoveXPos;
                    y = e.Y - MoveYPos;
                    x = (x * 240) / ParentForm.Width / 2;
                    y = (y * 240) / ParentForm.Width / 2;
                    if ((x == 0) && (y == 0))
                    {
                        return;
                    }
                    if (x > 120) x = 120;
                    if (x < -120) x = -120;
                    if (y > 120) y = 120;
                    if (y < -120) y = -120;
                    buffer[0] = 18;
                    try
                    {
                        buffer[1] = Convert.ToByte(x + 128);
                        buffer[2] = Convert.ToByte(y + 128);
                        buffer[3] = (byte)ClickStoper.CoutFromStart;
                    }
                    catch
                    {
                        return;
                    }
                }
                // Packet layout: type, x+128, y+128, timer count.
                UDP.Socket.SendTo(buffer, 4, System.Net.Sockets.SocketFlags.None, UDP.EP);//wysylam pozycje ruchu
            }
        }
        /// <summary>
        /// Enter acts as the left mouse button; LeftBtnDown stops MouseUp from also sending
        /// TouchPadUp.
        /// </summary>
        public void KeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                LeftBtnDown = true;
                byte[] buffer = new byte[5];
                buffer[0] = (byte)FType.LeftBtnPress;
                UDP.Socket.SendTo(buffer, 1, System.Net.Sockets.SocketFlags.None, UDP.EP);
            }
        }
        public void KeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                LeftBtnDown = false;
                byte[] buffer = new byte[5];
                buffer[0] = (byte)FType.LeftBtnRel;
                UDP.Socket.SendTo(buffer, 1, System.Net.Sockets.SocketFlags.None, UDP.EP);
            }
        }
    }
}
