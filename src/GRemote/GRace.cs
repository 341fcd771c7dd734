/*
 * Racing-game controller: taps on buttons drawn in an image, and the phone's tilt, go out over UDP
 * as small framed messages. MouseDown maps the tapped mask pixel to one of seven on-screen
 * buttons, flags it in buttons and sends a key-down. MouseUp sends a key-up for every flagged
 * button. SensorTimer streams tilt frames every 50 ms and calls Util.SetSystemPowerState at
 * regular intervals. Holding the green area starts BackStoper, whose timeout switches to the
 * GCenter controller. The hardware Enter and arrow keys send key numbers of their own.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.Sockets;
using Sensors;


namespace GRemote
{
    public class GRace
    {
        const int XYMultipler = 75;
        const int XYMaxVal = 117;

        GRemote ParentForm;

        Image ImgGRace = new Bitmap(global::GRemote.Resources.Images.GRace);
        Bitmap ImgGRaceMask = new Bitmap(global::GRemote.Resources.Images.GRace_mask);

        Rectangle ImgGRaceContainer;

        Bitmap bmp;
        Graphics gOff;

        public IGSensor mySensor;
        GVector gvector;

        public Timer SensorTimer;

        public tUDPSender UDP;

        /// <summary>
        /// Counts ticks for the periodic SetSystemPowerState call in SensorTimer_Tick.
        /// </summary>
        int WakeUpTimer;

        /// <summary>
        /// One flag per on-screen button 0-6, set on key-down so that MouseUp knows which key-ups
        /// to send.
        /// </summary>
        byte[] buttons = new byte[7];

        /// <summary>
        /// Runs while the back area is held. MouseUp stops it, so only a hold that lasts until its
        /// timeout leaves the controller.
        /// </summary>
        cStoper BackStoper = new cStoper();
      
        public GRace(GRemote parentform, tUDPSender udp)
        {
            mySensor = GSensorFactory.CreateGSensor();

            // With no sensor the constructor returns early, so SensorTimer, UDP and ParentForm
            // stay unset and the back timeout is not hooked up.
            if (mySensor == null)
            {
                return;
            }

            ImgGRaceContainer = new Rectangle(
                                            0, 0,  // start at 0,0 on the image
                                            ImgGRace.Width, ImgGRace.Height); // dimensions of the image

            bmp = new Bitmap(ImgGRace.Width, ImgGRace.Height);

            ParentForm = parentform;

            SensorTimer = new Timer();
            
            SensorTimer.Interval = 50;
            SensorTimer.Tick += new EventHandler(SensorTimer_Tick);
            SensorTimer.Enabled = false;

            UDP = udp;

            for (int i = 0; i < buttons.Length; i++)
                buttons[i] = 0;
             
            BackStoper.OnTimeout += new delegateOnTimerCallback(BackTimer_OnTimeout);
        }

        public void OnPaint(PaintEventArgs e)
        {
            ImageAttributes imageAttributes = new ImageAttributes();
            // Magenta pixels of the race image are drawn transparent.
            imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);

            gOff = Graphics.FromImage(bmp);
            gOff.DrawImage(ImgGRace, ImgGRaceContainer, 0, 0, ImgGRace.Width, ImgGRace.Height, GraphicsUnit.Pixel, imageAttributes);

            e.Graphics.DrawImage(bmp, 0, 0, ImgGRaceContainer, GraphicsUnit.Pixel);
            gOff.Dispose();
            imageAttributes.Dispose();
        }

        public void MouseDown(MouseEventArgs e)
        {
            // Same lookup as the mouse: coordinates divided by MaskDiv pick the mask colour that
            // identifies the button.
            MaskColor pixel = ImgGRaceMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);
            // 11 means no button; it lies outside the 0-6 range that the buttons array covers.
            byte key_num = 11;

            if (pixel != Color.White)
                ParentForm.VibraBlink();

            if (pixel == Color.Lime)
            {
                // Back is handled only by the hold timer and sends no key.
                BackStoper.Start(800,3);
                return;
            }

            if (pixel == Color.FromArgb(0, 130, 0))
                key_num = 0;

            if (pixel == Color.Blue)
                key_num = 1;

            if (pixel == Color.Black)
                key_num = 2;

            if (pixel == Color.Aqua)
                key_num = 3;

            if (pixel == Color.Yellow)
                key_num = 4;

            if (pixel == Color.FromArgb(255, 0, 132))
                key_num = 5;

            if (pixel == Color.Red)
                key_num = 6;

            // Each matching colour overwrites key_num, so the last match wins; with distinct
            // colours only one can match.
            if (key_num != 11)
            {
                buttons[key_num] = 1;
                SendKey(key_num, 1);
            }
        }

        public void MouseUp(MouseEventArgs e)
        {
            BackStoper.Stop();

            // Releases every button still flagged, at most seven key-ups, no matter where the
            // finger lifted.
            for (byte i = 0; i < 7; i++)
            {
                if (buttons[i] == 1)
                {
                    SendKey(i, 0);
                    buttons[i]=0;
                }
            }
        }

        private void SensorTimer_Tick(object sender, EventArgs e)
        {
            Byte[] buff = new Byte[10];
            // Sets any longer delay from power-on back to 50 ms.
            SensorTimer.Interval = 50;

            // Fires on the 42nd tick after each reset, about every 2.1 s at 50 ms.
            if (WakeUpTimer++ > 40)
            {
                Util.SetSystemPowerState(null, 65536, 0);
                WakeUpTimer = 0;
            }

            try
            {
                gvector = mySensor.GetGVector();
            }
            catch
            {
                return;
            }

            if (Double.IsNaN(gvector.X) || Double.IsNaN(gvector.Y) || Double.IsNaN(gvector.Z)) return;

            // Tilt frame: three fixed bytes, then X, Y and Z, each scaled by 10 and offset by 128;
            // e.g. Y = -2.0 gives 108.
            buff[0] = 0x19;
            buff[1] = 0x04;
            buff[2] = 0x01;
            buff[3] = (byte)((gvector.X * 10) + 128);
            buff[4] = (byte)((gvector.Y * 10) + 128);
            buff[5] = (byte)((gvector.Z * 10) + 128);

            UDP.Socket.SendTo(buff, 6, SocketFlags.None, UDP.EP);
        }

        public void MouseMove(MouseEventArgs e)
        {}

        /// <summary>
        /// Hardware keys use numbers 7-11 and are not flagged in buttons, so their release relies
        /// on KeyUp.
        /// </summary>
        public void KeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                SendKey(7, 1);

            if (e.KeyCode == Keys.Left)
                SendKey(8, 1);
            if (e.KeyCode == Keys.Up)
                SendKey(9, 1);
            if (e.KeyCode == Keys.Right)
                SendKey(10, 1);
            if (e.KeyCode == Keys.Down)
                SendKey(11, 1);
        }

        public void KeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                SendKey(7, 0);

            if (e.KeyCode == Keys.Left)
                SendKey(8, 0);
            if (e.KeyCode == Keys.Up)
                SendKey(9, 0);
            if (e.KeyCode == Keys.Right)
                SendKey(10, 0);
            if (e.KeyCode == Keys.Down)
                SendKey(11, 0);
        }

        /// <summary>
        /// Key frame: three fixed bytes, then the key number, then 1 for press or 0 for release.
        /// </summary>
        private void SendKey(byte key_num, byte pressed)
        {
            Byte[] buff = new Byte[5];

            buff[0] = 0x19;
            buff[1] = 0x03;
            buff[2] = 0x02;
            buff[3] = key_num;
            buff[4] = pressed;

            UDP.Socket.SendTo(buff, 5, SocketFlags.None, UDP.EP);
        }

        /// <summary>
        /// Leaves the race controller and stops the tilt stream.
        /// </summary>
        private void BackTimer_OnTimeout()
        {
            BackStoper.Stop();
            ParentForm.ChangeControler(tSelectedControler.GCenter);
            SensorTimer.Enabled = false;
        }

        /// <summary>
        /// Stops the tilt stream on idle or suspend. On power-on it resumes after 25000 ms, and the
        /// first tick sets the interval back to 50 ms.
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
                SensorTimer.Interval = 25000;
                SensorTimer.Enabled = true;
            }
        }

        public void OnActivate()
        {}
    }
}
