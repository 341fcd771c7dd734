/*
 * Turns taps on a masked mouse image, and the phone's tilt, into UDP mouse commands. MouseDown
 * reads the colour of the tapped pixel in a hidden mask bitmap to tell which control was hit: the
 * move/scroll pad, the left or right button, back, keyboard or the touch-free toggle. MouseUp
 * releases whatever was pressed and then sends a final mouse-up byte. SensorTimer drives
 * SendGVector, which reads the accelerometer and sends a 4-byte tilt frame. The timer's interval
 * also serves as a one-off delay, because the tick handler sets any other interval back to 50 ms.
 * OnPaint composes the base image and overlays for the pressed back, keyboard and touch-free
 * controls on an offscreen bitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.Sockets;
using Sensors;


namespace GRemote
{
    public class GMouse
    {
        /// <summary>
        /// Pause in ms before tilt frames resume after a left or right press; SensorTimer_Tick sets
        /// the interval back to 50 ms once this delay has passed.
        /// </summary>
        const int ClickTimeout = 500;

        GRemote ParentForm;

        Image ImgGMouse = new Bitmap(global::GRemote.Resources.Images.GMouse);
        Image ImgGMouseTouch = new Bitmap(global::GRemote.Resources.Images.GMouse_touchfree);
        Image ImgGMouseBack = new Bitmap(global::GRemote.Resources.Images.GMouse_back);
        Image ImgGMouseKeyboard = new Bitmap(global::GRemote.Resources.Images.GMouse_keyboard);
        /// <summary>
        /// Hit-test map laid out like ImgGMouse; MouseDown uses only its pixel colours to decide
        /// which control was tapped.
        /// </summary>
        Bitmap ImgGMouseMask = new Bitmap(global::GRemote.Resources.Images.GMouse_mask);

        Rectangle ImgGMouseContainer;
        Rectangle ImgGMouseTouchContainer;
        Rectangle ImgGMouseBackContainer;
        Rectangle ImgGMouseKeyboardContainer;

        /// <summary>
        /// Offscreen buffer the size of ImgGMouse; OnPaint draws every layer here and then copies
        /// it to the screen in one draw.
        /// </summary>
        Bitmap bmp;
        Graphics gOff;

        bool LeftBtnPressed = false;
        bool RightBtnPressed = false;

        /// <summary>
        /// Tracks a drag on the white pad. MouseDown sets it, MouseUp clears it, and MouseMove
        /// moves ScrollPos each time it sends a scroll step.
        /// </summary>
        bool CanScroll;
        int ScrollPos;

        public IGSensor mySensor;
        GVector gvector;

        /// <summary>
        /// While true, tilt frames keep being sent with no finger down; the yellow mask area
        /// toggles it, and it is drawn as an overlay.
        /// </summary>
        public Boolean TouchFree = false;

        bool BackPressed = false;
        bool KeyboardPressed = false;

        
        public Timer SensorTimer;
        
        public tUDPSender UDP;

        public GMouse(GRemote parentform, tUDPSender udp)
        {
            // With no sensor the constructor returns at once, so the rectangles, bmp, ParentForm,
            // SensorTimer and UDP stay unset.
            mySensor = GSensorFactory.CreateGSensor();

            if (mySensor == null)
            {
                return;
            }

            ImgGMouseContainer = new Rectangle(
                                            0, 0,  // start at 0,0 on the image
                                            ImgGMouse.Width, ImgGMouse.Height); // dimensions of the image
            ImgGMouseTouchContainer = new Rectangle(
                                            0, 0,  // start at 0,0 on the image
                                            ImgGMouseTouch.Width, ImgGMouseTouch.Height); // dimensions of the image
            ImgGMouseBackContainer = new Rectangle(
                                            0, 0,  // start at 0,0 on the image
                                            ImgGMouseBack.Width, ImgGMouseBack.Height); // dimensions of the image
            ImgGMouseKeyboardContainer = new Rectangle(
                                            0, 0,  // start at 0,0 on the image
                                            ImgGMouseKeyboard.Width, ImgGMouseKeyboard.Height); // dimensions of the image

            bmp = new Bitmap(ImgGMouse.Width, ImgGMouse.Height);

            ParentForm = parentform;

            // Starts disabled. MouseDown or the touch-free toggle enables it, and every tick sends
            // one tilt frame.
            SensorTimer = new Timer();
            
            SensorTimer.Interval = 50;
            SensorTimer.Tick += new EventHandler(SensorTimer_Tick);
            SensorTimer.Enabled = false;

            UDP = udp;
        }

        /// <summary>
        /// Stops tilt frames while the device idles or suspends. On power-on in touch-free mode,
        /// they resume after 3000 ms, and the first tick shortens the interval back to 50 ms.
        /// </summary>
        void pn_OnPowerEvent(tSystemStateMsg msg)
        {
            if (msg == tSystemStateMsg.PowerIdle ||
                msg == tSystemStateMsg.PowerSuspend)
            {
                SensorTimer.Enabled = false;
            }
            else if (msg == tSystemStateMsg.PowerOn)
            {
                if (TouchFree) {
                    SensorTimer.Interval = 3000;
                    SensorTimer.Enabled = true;
                }
            }
        }

        public void OnPaint(PaintEventArgs e)
        {
            ImageAttributes imageAttributes = new ImageAttributes();
            // Magenta pixels of the base image become transparent; the overlays below are drawn
            // without this key.
            imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);

            gOff = Graphics.FromImage(bmp);
            gOff.DrawImage(ImgGMouse, ImgGMouseContainer, 0, 0, ImgGMouse.Width, ImgGMouse.Height, GraphicsUnit.Pixel, imageAttributes);

            // Overlay positions come from ParentForm.Res.GMouse: index 0 for back, 1 for
            // touch-free and 2 for keyboard.
            if(BackPressed)
                gOff.DrawImage(ImgGMouseBack, ParentForm.Res.GMouse[0].X, ParentForm.Res.GMouse[0].Y, ImgGMouseBackContainer, GraphicsUnit.Pixel);

            if (TouchFree)
                gOff.DrawImage(ImgGMouseTouch, ParentForm.Res.GMouse[1].X, ParentForm.Res.GMouse[1].Y, ImgGMouseTouchContainer, GraphicsUnit.Pixel);
            
            if(KeyboardPressed)
                gOff.DrawImage(ImgGMouseKeyboard, ParentForm.Res.GMouse[2].X, ParentForm.Res.GMouse[2].Y, ImgGMouseKeyboardContainer, GraphicsUnit.Pixel);

            e.Graphics.DrawImage(bmp, 0, 0, ImgGMouseContainer, GraphicsUnit.Pixel);
            gOff.Dispose();
            imageAttributes.Dispose();
        }

        public void MouseDown(MouseEventArgs e)
        {
            // Screen coordinates are divided by MaskDiv to address the mask; e.g. with MaskDiv 2,
            // a tap at (100, 60) reads mask pixel (50, 30).
            MaskColor pixel = ImgGMouseMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);

            Byte[] buff = new Byte[5];
            if (pixel != Color.White) {
                ParentForm.VibraBlink();
            }

            // Every tap, on any area, first sends one tilt frame marked MouseDown.
            SendGVector(FType.MouseDown);

            if (pixel == Color.White)
            {
                // White is the pad: tilt frames flow while the finger is down, and the start Y is
                // kept for scrolling.
                SensorTimer.Enabled = true;
                CanScroll = true;
                ScrollPos = e.Y;
            }

            if (pixel == Color.Black)
            {
                // Only the first byte is sent; the rest of buff is padding.
                buff[0] = (byte)FType.LeftBtnPress;
                UDP.Socket.SendTo(buff, 1, SocketFlags.None, UDP.EP);

                LeftBtnPressed = true;
                // Disabling and then re-enabling restarts the countdown. Tilt frames pause for
                // ClickTimeout ms after the click, then the tick handler restores 50 ms.
                SensorTimer.Enabled = false;
                SensorTimer.Interval = ClickTimeout;
                SensorTimer.Enabled = true;
            }

            if (pixel == Color.Lime)
            {
                buff[0] = (byte)FType.RightBtnPress;
                UDP.Socket.SendTo(buff, 1, SocketFlags.None, UDP.EP);

                RightBtnPressed = true;
                SensorTimer.Enabled = false;
                SensorTimer.Interval = ClickTimeout;
                SensorTimer.Enabled = true;
            }

            // Back and keyboard only light their overlay here; the switch of controller waits for
            // MouseUp.
            if (pixel == Color.Red)
            {
                BackPressed = true;
                ParentForm.Invalidate();
            }

            if (pixel == Color.Blue)
            {
                KeyboardPressed = true;
                ParentForm.Invalidate();
            }

            if (pixel == Color.Yellow)
            {
                // Yellow toggles touch-free mode, which starts or stops continuous tilt frames
                // whether or not a finger is down.
                if (TouchFree)
                {
                    TouchFree = false;
                    SensorTimer.Enabled = false;
                }
                else
                {
                    TouchFree = true;
                    SensorTimer.Enabled = true;
                }

                ParentForm.Invalidate();
            }
        }

        public void MouseUp(MouseEventArgs e)
        {
            Byte[] buff = new Byte[5];
            

            // In touch-free mode the timer keeps running after the finger lifts.
            if (TouchFree == false)
            {
                SensorTimer.Enabled = false;
            }
            CanScroll = false;

            if (LeftBtnPressed)
            {
                buff[0] = (byte)FType.LeftBtnRel;
                UDP.Socket.SendTo(buff, 1, SocketFlags.None, UDP.EP);
                LeftBtnPressed = false;
            }
           
            if (RightBtnPressed)
            {
                buff[0] = (byte)FType.RightBtnRel;
                UDP.Socket.SendTo(buff, 1, SocketFlags.None, UDP.EP);
                RightBtnPressed = false;
            }

            // On release, back switches to the GCenter controller and keyboard to the Keyboard
            // controller, wherever the finger lifts.
            if (BackPressed)
            {
                BackPressed = false;
                ParentForm.ChangeControler(tSelectedControler.GCenter);
            }

            if (KeyboardPressed)
            {
                ParentForm.ChangeControler(tSelectedControler.Keyboard);
                KeyboardPressed = false;
            }

            // Sent on every release, after any button-up bytes.
            buff[0] = (byte)FType.MouseUp;
            UDP.Socket.SendTo(buff, 1, SocketFlags.None, UDP.EP);

        }

        private void SensorTimer_Tick(object sender, EventArgs e)
        {
            // Any interval other than 50 means a delay set by a click or by power-on has just run
            // out. The timer restarts at 50 ms so later ticks are regular.
            if (SensorTimer.Interval != 50)
            {
                SensorTimer.Interval = 50;
                SensorTimer.Enabled = false;
                SensorTimer.Enabled = true;
            }

            SendGVector(FType.MouseMove);
        }

        private void SendGVector(FType frametype)
        {
            // Frame layout: byte 0 is the FType value and bytes 1-3 are X, Y and Z, each scaled by
            // 10 and offset by 128. E.g. X = 1.0 gives 138 and X = -0.5 gives 123. Only the first
            // 4 bytes are sent.
            Byte[] buff = new Byte[10];

            try
            {
                // If the sensor read throws, or any axis is NaN, nothing is sent.
                gvector = mySensor.GetGVector();
            }
            catch
            {
                return;
            }

            if (Double.IsNaN(gvector.X) || Double.IsNaN(gvector.Y) || Double.IsNaN(gvector.Z)) return;

            buff[0] = (byte)frametype;
            buff[1] = (byte)((gvector.X * 10) + 128);
            buff[2] = (byte)((gvector.Y * 10) + 128);
            buff[3] = (byte)((gvector.Z * 10) + 128);

            UDP.Socket.SendTo(buff, 4, SocketFlags.None, UDP.EP);
        }

        public void MouseMove(MouseEventArgs e)
        {
            int diff;
            Byte[] buff = new Byte[5];

            // Scrolling only follows drags that began on the white pad.
            if (CanScroll == false)
                return;

            // Moves under 50 px are ignored, so each step sent is at least 2 units. ScrollPos only
            // moves when a step is sent, so small moves add up.
            if (Math.Abs(e.Y - ScrollPos) < 50)
                return;

            // Upward drags give positive steps. E.g. ScrollPos 200 and e.Y 140 give diff 60; 60 /
            // 25 = 2, which is sent as 130 after ScrollWheel.
            diff = ScrollPos - e.Y;
            ScrollPos = e.Y;
            diff /= 25;

            buff[0] = (byte)FType.ScrollWheel;
            buff[1] = Convert.ToByte(diff + 128);
            UDP.Socket.SendTo(buff, 2, SocketFlags.None, UDP.EP);

            return;
            
        }

        public void OnActivate()
        {
            return;
        }
    }
}
