using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.Sockets;
  
using Microsoft.Win32;

namespace GRemote
{
	public class GMouse
	{
		/// <summary>
		/// Scales the tilt angle in radians to pointer units; 234 below is used with it to mirror
		/// angles when the phone faces down.
		/// </summary>
		private const int XYMultipler = 75; //12,8*3,14/180  x122,77x155.46 175-40 135.33x155.46 
		/// <summary>
		/// Keeps x + 128 and y + 128 within a byte: -117..117 maps to 11..245.
		/// </summary>
		private const int XYMaxVal = 117;
		private const int ClickTimeout = 500;
		GRemote ParentForm;

		Rectangle ImgGMouseContainer;
		Rectangle ImgGMouseTouchContainer;
		Rectangle ImgGMouseBackContainer;
		Rectangle ImgGMouseKeyboardContainer;

		private Image ImgGMouse	= new Bitmap(Resources.Images.GMouse);
		Bitmap bmp;
		Graphics gOff;

		private Image ImgGMouseTouch = new Bitmap(Resources.Images.GMouse_touchfree); 
		private Image ImgGMouseBack = new Bitmap(Resources.Images.GMouse_back);
		private Image ImgGMouseKeyboard = new Bitmap(Resources.Images.GMouse_keyboard);
		private Bitmap ImgGMouseMask = new Bitmap(Resources.Images.GMouse_mask);


		bool LeftBtnPressed;	//wcisniety lewy
		bool RightBtnPressed;	//wcisniety prawy
		bool CanScroll;	//czy mozna scrollowac
		int ScrollPos;	//pozycja kursora podczas scrollu
		double base_x,base_y,max_y;

		public Sensors.IGSensor mySensor;
		Sensors.GVector gvector;

		//czy free touch wlaczony
		bool TouchFree = false;
		bool BackPressed = false;
		bool KeyboardPressed = false;

		Timer SensorTimer;

		public tUDPSender UDP;

		public GMouse(GRemote parentform,tUDPSender udp)
		{

			this.mySensor = Sensors.GSensorFactory.CreateGSensor();
			// Without a sensor the object is left half built; the other members use fields set
			// below.
			if (this.mySensor == null)
				return ;

			ImgGMouseContainer = new Rectangle(0, 0, ImgGMouse.Width, ImgGMouse.Height);
			ImgGMouseTouchContainer = new Rectangle(0, 0, ImgGMouseTouch.Width, ImgGMouseTouch.Height);
			ImgGMouseBackContainer = new Rectangle(0, 0, ImgGMouseBack.Width, ImgGMouseBack.Height);
			ImgGMouseKeyboardContainer = new Rectangle(0, 0, ImgGMouseKeyboard.Width, ImgGMouseKeyboard.Height);

			bmp = new Bitmap(this.ImgGMouse.Width, this.ImgGMouse.Height);

			this.max_y = 0;
			this.ParentForm = parentform;
			
			
			this.SensorTimer = new Timer();
			this.SensorTimer.Interval = 50;
			this.SensorTimer.Tick += new EventHandler(SensorTimer_Tick);
			this.SensorTimer.Enabled = false;

			this.UDP = udp;
		}
	

		///PROCEDURY KONTROLOWANE PRZEZ GUI
        
		public void OnPaint(PaintEventArgs e)
		{
			System.Drawing.Imaging.ImageAttributes imgAttrib = new ImageAttributes();
			// Magenta pixels are treated as transparent when drawing the base image.
			imgAttrib.SetColorKey( Color.FromArgb(255,00,255) , Color.FromArgb(255,00,255) );

			gOff = Graphics.FromImage(this.bmp);
			gOff.DrawImage(this.ImgGMouse, ImgGMouseContainer, 0, 0, this.ImgGMouse.Width, this.ImgGMouse.Height,GraphicsUnit.Pixel, imgAttrib);
			if(BackPressed)
				gOff.DrawImage(ImgGMouseBack, ParentForm.Res.GMouse[0].X, ParentForm.Res.GMouse[0].Y, ImgGMouseBackContainer, GraphicsUnit.Pixel);
			if(TouchFree)
				gOff.DrawImage(ImgGMouseTouch, ParentForm.Res.GMouse[1].X, ParentForm.Res.GMouse[1].Y, ImgGMouseTouchContainer, GraphicsUnit.Pixel);
			if(KeyboardPressed)
				gOff.DrawImage(ImgGMouseKeyboard, ParentForm.Res.GMouse[2].X, ParentForm.Res.GMouse[2].Y, ImgGMouseKeyboardContainer, GraphicsUnit.Pixel);

			e.Graphics.DrawImage(this.bmp, 0, 0, ImgGMouseContainer, GraphicsUnit.Pixel);
			
			gOff.Dispose();
			imgAttrib.Dispose();
		}

		public void MouseDown(MouseEventArgs e)
		{
			// The mask image picks the area touched by its colour; it is smaller than the screen
			// by MaskDiv.
			Color c = ImgGMouseMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);
			byte[] B = new byte[5];
			B[0] = 5;
			// Code 5 is sent on every touch and code 6 on every release, framing each gesture.
			UDP.Socket.SendTo(B, 1, SocketFlags.None, UDP.EP);
			if(!TouchFree) GetBasePos();
			if(c == Color.White)
			{
				SensorTimer.Enabled = true;
				CanScroll = true;
				ScrollPos = e.Y;
			}
			if(c == Color.Black)
			{
				B[0] = 1;
				UDP.Socket.SendTo(B, 1, SocketFlags.None, UDP.EP);
				LeftBtnPressed = true;
				SensorTimer.Enabled = false;
				// After a click the timer first waits 500 ms; the tick then resets the interval to
				// 50 ms.
				SensorTimer.Interval = ClickTimeout;
				SensorTimer.Enabled = true;
			
			}
			if(c == Color.Lime)
			{
				B[0] = 3;
				UDP.Socket.SendTo(B, 1, SocketFlags.None, UDP.EP);
				RightBtnPressed = true;
				SensorTimer.Enabled = false;
				SensorTimer.Interval = ClickTimeout;
				SensorTimer.Enabled = true;
			}
            if(c == Color.Red)
			{
				BackPressed = true;
				ParentForm.Invalidate();
			}
			if(c == Color.Blue)
			{
				KeyboardPressed = true;
				ParentForm.Invalidate();
			}
			if(c == Color.Yellow)
			{
				if(TouchFree)
				{
					TouchFree = false;
					SensorTimer.Enabled = false;
				}
				else 
				{
					TouchFree = true;
					SensorTimer.Enabled = true;
					GetBasePos();
				}
				ParentForm.Invalidate();
			}
		}


		
		public void MouseUp(MouseEventArgs e)
		{
			byte[] B = new byte[5];
			// In touch-free mode tilt keeps moving the pointer after the finger lifts.
			if(!TouchFree) SensorTimer.Enabled = false;
			//jesli puszczony lewy przycisk
			CanScroll = false;
			if(LeftBtnPressed)
			{
				B[0] = 2;
				UDP.Socket.SendTo(B, 1, SocketFlags.None, UDP.EP);
				LeftBtnPressed = false;
			}
			if(RightBtnPressed)
			{
				B[0] = 4;
				UDP.Socket.SendTo(B, 1, SocketFlags.None, UDP.EP);
				RightBtnPressed = false;
			}
			if(BackPressed)
			{
				BackPressed = false;
				ParentForm.ChangeControler(tSelectedControler.GCenter);
			}
			if(KeyboardPressed)
			{
				ParentForm.ChangeControler(tSelectedControler.Keyboard);
				KeyboardPressed = false;
			}
			B[0] = 6;
			UDP.Socket.SendTo(B, 1, SocketFlags.None, UDP.EP);
		}

		//uzyskaj polozenie srodka ekranu
		private void GetBasePos()
		{
				this.gvector = mySensor.GetGVector();
				// Tilt at the moment of touch becomes the zero point; later readings are sent
				// relative to it.
				base_x = Math.Atan(this.gvector.X / this.gvector.Z) * XYMultipler;
				base_y = Math.Atan(this.gvector.Y / this.gvector.Z) * XYMultipler;
				if(this.gvector.Z > 0)
				{
		    		base_x = 234 - base_x;
		    		base_y = 234 - base_y;
				}
				else
				{
		    		base_x *= -1;
		    		base_y *= -1;
				}
		}

		/** obsluga sensora IGZ */
		void SensorTimer_Tick(object sender, EventArgs e)
		{
			double full_x, full_y; 
			byte[] B = new byte[5];
			
			SensorTimer.Interval = 50;
			
			try{
				gvector = mySensor.GetGVector();
			}
			catch{return;}
			// Z of zero would make the ratios infinite.
			if (gvector.Z == 0)
				return;
			try{
				full_x = Math.Atan(this.gvector.X / this.gvector.Z) * -1 * XYMultipler;
				full_y = Math.Atan(this.gvector.Y / this.gvector.Z) * XYMultipler;
			} 
			catch{return;}
			if((full_x == double.NaN) || (full_y == double.NaN)) return;
			
			if(double.IsNaN(full_x) || double.IsNaN(full_y)) return;
			if(max_y < full_y) max_y = full_y;
			if(this.gvector.Z > 0)
			{
		    	full_x = 234 - full_x;
			}
			else
		    	full_x *= -1;
			if(this.gvector.Z > 0)
			{
		    	full_y = 234 - full_y;
			}
			else
		    	full_y *= -1;

			// Same mirroring as in GetBasePos, so both values are on one scale before subtracting.
			full_x = base_x - full_x;
			full_y = base_y - full_y;

			if(full_x > XYMaxVal) full_x = XYMaxVal;
			if(full_x < -XYMaxVal) full_x = -XYMaxVal;
			if(full_y > XYMaxVal) full_y = XYMaxVal;
			if(full_y < -XYMaxVal) full_y = -XYMaxVal;
			B[0] = 7;
			try{
			B[1] = Convert.ToByte(full_x + 128);
			B[2] = Convert.ToByte(full_y + 128);
			} 
			catch{return;}
			UDP.Socket.SendTo(B, 3, SocketFlags.None, UDP.EP);
		}

		public void MouseMove(MouseEventArgs e)
		{
			int A;
			byte[] B = new byte[5];

			if(!CanScroll) return;
			// Scrolling needs at least 50 px of travel; 60 px sends 2 steps and the remainder is
			// dropped.
			if (Math.Abs(e.Y - ScrollPos) < 50) return; 

		        A = ScrollPos - e.Y;
		        ScrollPos = e.Y; 
		        A /= 25;
				
		        B[0] = 9;
				B[1] = Convert.ToByte(A + 128);
				UDP.Socket.SendTo(B, 2, SocketFlags.None, UDP.EP);
		}


}
}
