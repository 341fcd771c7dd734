/*
 * Holds hard-coded pixel positions for each control screen at four phone resolutions and picks the
 * one that fits the primary screen. Each tResolution is one resolution's record: six point tables,
 * plus the MaskDiv divisor that scales touches onto hit-test masks. tResInfo fills four such
 * records in its constructor. It then compares Screen.PrimaryScreen.Bounds against four size
 * pairs, accepting either orientation, and stores the matching index in ResIndex. GPad.cs, for
 * one, draws its screen-button overlays at the points of a GPad table.
 */
using System.Windows.Forms;

namespace GRemote
{
	/// <summary>
	/// One table per control screen; each holds ten entries, of which the tResInfo constructor
	/// fills at most seven, writing X and Y straight into the elements.
	/// </summary>
	public class tResolution
	{
		public tPoint[] Keyboard; 
		public tPoint[] GCenter; 
		public tPoint[] GPad; 
		public tPoint[] GMedia; 
		public tPoint[] GMouse; 
		public tPoint[] Touchpad; 
		/// <summary>
		/// Divisor from touch coordinates to mask pixels: 4 for the 480x640 and 480x800 records, 2
		/// for the 240x320 and 240x400 ones.
		/// </summary>
		public int MaskDiv;
	
		public tResolution()
		{
			GCenter = new tPoint[10];
			Keyboard = new tPoint[10];
			GPad = new tPoint[10];
			GMedia = new tPoint[10];
			GMouse = new tPoint[10];
			Touchpad = new tPoint[10];
		}
	}
	public class tResInfo
	{
		/// <summary>
		/// Indexes 0 to 3 hold the 480x640, 240x320, 240x400 and 480x800 layouts, the same order in
		/// which the size checks at the end assign ResIndex.
		/// </summary>
		public tResolution[] Resolution = new tResolution[4];
		/// <summary>
		/// Index into Resolution for the current screen; if no listed size matches, it keeps the
		/// int default 0 and the 480x640 layout is used.
		/// </summary>
		public int ResIndex;
		
		public tResInfo()
		{
			// All four records are created before filling, because each tResolution constructor
			// allocates the tables the lines below write into.
			Resolution[0] = new tResolution();
			Resolution[1] = new tResolution();
			Resolution[2] = new tResolution();
			Resolution[3] = new tResolution();
			
			// Entry 0: a 480x640 screen in either orientation.
			Resolution[0].MaskDiv = 4;

			// GCenter
			Resolution[0].GCenter[0].X = 72; Resolution[0].GCenter[0].Y = 98;
			Resolution[0].GCenter[1].X = 282; Resolution[0].GCenter[1].Y = 98;
			Resolution[0].GCenter[2].X = 72; Resolution[0].GCenter[2].Y = 254;
			Resolution[0].GCenter[3].X = 282; Resolution[0].GCenter[3].Y = 254;
			Resolution[0].GCenter[4].X = 72; Resolution[0].GCenter[4].Y = 414;
			Resolution[0].GCenter[5].X = 282; Resolution[0].GCenter[5].Y = 414;

			// Mouse
			Resolution[0].GMouse[0].X = 8; Resolution[0].GMouse[0].Y = 592;
			Resolution[0].GMouse[1].X = 200; Resolution[0].GMouse[1].Y = 578;
			Resolution[0].GMouse[2].X = 380; Resolution[0].GMouse[2].Y = 582;

			Resolution[0].Touchpad[0].X = 4; Resolution[0].Touchpad[0].Y = 580;
			Resolution[0].Touchpad[1].X = 380; Resolution[0].Touchpad[1].Y = 580;

			// GMedia
			Resolution[0].GMedia[0].X = 0; Resolution[0].GMedia[0].Y = 578;
			Resolution[0].GMedia[1].X = 128; Resolution[0].GMedia[1].Y = 578;
			Resolution[0].GMedia[2].X = 272; Resolution[0].GMedia[2].Y = 578;
			Resolution[0].GMedia[3].X = 398; Resolution[0].GMedia[3].Y = 578;

			// GPad
			Resolution[0].GPad[0].X = 0; Resolution[0].GPad[0].Y = 578;
			// GPad entries 0 to 3 are the back, media, keyboard and mouse overlay positions used
			// by GPad's OnPaint; in this entry they equal the GMedia points above.
			Resolution[0].GPad[1].X = 128; Resolution[0].GPad[1].Y = 578;
			Resolution[0].GPad[2].X = 272; Resolution[0].GPad[2].Y = 578;
			Resolution[0].GPad[3].X = 398; Resolution[0].GPad[3].Y = 578;

			// Keyboard
			Resolution[0].Keyboard[0].X = 18; Resolution[0].Keyboard[0].Y = 36;
			// Entries 0 and 1 stack these keyboard points in a column at one X; entries 2 and 3
			// spread them along a row instead.
			Resolution[0].Keyboard[1].X = 18; Resolution[0].Keyboard[1].Y = 340;
			Resolution[0].Keyboard[2].X = 118; Resolution[0].Keyboard[2].Y = 340;
			Resolution[0].Keyboard[3].X = 18; Resolution[0].Keyboard[3].Y = 238;
			Resolution[0].Keyboard[4].X = 18; Resolution[0].Keyboard[4].Y = 136;
			Resolution[0].Keyboard[5].X = 8; Resolution[0].Keyboard[5].Y = 430;
			Resolution[0].Keyboard[6].X = 0; Resolution[0].Keyboard[6].Y = 0;

			// Entry 1, 240x320: most of its points are entry 0's halved, e.g. GPad[3] at (398,
			// 578) becomes (199, 289), in line with MaskDiv 2 against 4.
			Resolution[1].MaskDiv = 2;
			// GCenter
			Resolution[1].GCenter[0].X = 36; Resolution[1].GCenter[0].Y = 49;
			Resolution[1].GCenter[1].X = 141; Resolution[1].GCenter[1].Y = 49;
			Resolution[1].GCenter[2].X = 36; Resolution[1].GCenter[2].Y = 127;
			Resolution[1].GCenter[3].X = 141; Resolution[1].GCenter[3].Y = 127;
			Resolution[1].GCenter[4].X = 36; Resolution[1].GCenter[4].Y = 207;
			Resolution[1].GCenter[5].X =0; Resolution[1].GCenter[5].Y = 0;

			// Mouse
			Resolution[1].GMouse[0].X = 4; Resolution[1].GMouse[0].Y = 296;
			Resolution[1].GMouse[1].X = 100; Resolution[1].GMouse[1].Y = 289;
			Resolution[1].GMouse[2].X = 190; Resolution[1].GMouse[2].Y = 291;

			Resolution[1].Touchpad[0].X = 2; Resolution[1].Touchpad[0].Y = 290;
			Resolution[1].Touchpad[1].X = 190; Resolution[1].Touchpad[1].Y = 290;

			// GMedia
			Resolution[1].GMedia[0].X = 0; Resolution[1].GMedia[0].Y = 289;
			Resolution[1].GMedia[1].X = 64; Resolution[1].GMedia[1].Y = 289;
			Resolution[1].GMedia[2].X = 136; Resolution[1].GMedia[2].Y = 289;
			Resolution[1].GMedia[3].X = 199; Resolution[1].GMedia[3].Y = 289;

			// GPad
			Resolution[1].GPad[0].X = 0; Resolution[1].GPad[0].Y = 289;
			Resolution[1].GPad[1].X = 64; Resolution[1].GPad[1].Y = 289;
			Resolution[1].GPad[2].X = 136; Resolution[1].GPad[2].Y = 289;
			Resolution[1].GPad[3].X = 199; Resolution[1].GPad[3].Y = 289;

			// Keyboard
			Resolution[1].Keyboard[0].X = 9; Resolution[1].Keyboard[0].Y = 18;
			Resolution[1].Keyboard[1].X = 9; Resolution[1].Keyboard[1].Y = 170;
			Resolution[1].Keyboard[2].X = 59; Resolution[1].Keyboard[2].Y = 170;
			Resolution[1].Keyboard[3].X = 9; Resolution[1].Keyboard[3].Y = 119;
			Resolution[1].Keyboard[4].X = 9; Resolution[1].Keyboard[4].Y = 68;
			Resolution[1].Keyboard[5].X = 4; Resolution[1].Keyboard[5].Y = 215;
			Resolution[1].Keyboard[6].X = 0; Resolution[1].Keyboard[6].Y = 0;


			// Entry 2, 240x400: MaskDiv 2 like entry 1, but its bottom row of buttons sits at Y
			// 369 instead of 289.
			Resolution[2].MaskDiv = 2;
			
			// GCenter
			Resolution[2].GCenter[0].X = 36; Resolution[2].GCenter[0].Y = 64;
			Resolution[2].GCenter[1].X = 140; Resolution[2].GCenter[1].Y = 64;
			Resolution[2].GCenter[2].X = 36; Resolution[2].GCenter[2].Y = 167;
			Resolution[2].GCenter[3].X = 140; Resolution[2].GCenter[3].Y = 167;
			Resolution[2].GCenter[4].X = 36; Resolution[2].GCenter[4].Y = 268;
			Resolution[2].GCenter[5].X = 140; Resolution[2].GCenter[5].Y = 268;

			// Mouse
			Resolution[2].GMouse[0].X = 0; Resolution[2].GMouse[0].Y = 369;
			Resolution[2].GMouse[1].X = 100; Resolution[2].GMouse[1].Y = 369;
			Resolution[2].GMouse[2].X = 191; Resolution[2].GMouse[2].Y = 369;

			Resolution[2].Touchpad[0].X = 3; Resolution[2].Touchpad[0].Y = 369;
			Resolution[2].Touchpad[1].X = 191; Resolution[2].Touchpad[1].Y = 369;

			// GMedia
			Resolution[2].GMedia[0].X = 0; Resolution[2].GMedia[0].Y = 369;
			Resolution[2].GMedia[1].X = 65; Resolution[2].GMedia[1].Y = 369;
			Resolution[2].GMedia[2].X = 137; Resolution[2].GMedia[2].Y = 369;
			Resolution[2].GMedia[3].X = 201; Resolution[2].GMedia[3].Y = 369;

			// GPad
			Resolution[2].GPad[0].X = 0; Resolution[2].GPad[0].Y = 369;
			Resolution[2].GPad[1].X = 64; Resolution[2].GPad[1].Y = 369;
			Resolution[2].GPad[2].X = 137; Resolution[2].GPad[2].Y = 369;
			Resolution[2].GPad[3].X = 199; Resolution[2].GPad[3].Y = 369;

			// Keyboard
			Resolution[2].Keyboard[0].X = 48; Resolution[2].Keyboard[0].Y = 28;
			// Five keyboard points along a single row at Y 28, followed by two more at Y 209.
			Resolution[2].Keyboard[1].X = 111; Resolution[2].Keyboard[1].Y = 28;
			Resolution[2].Keyboard[2].X = 174; Resolution[2].Keyboard[2].Y = 28;
			Resolution[2].Keyboard[3].X = 238; Resolution[2].Keyboard[3].Y = 28;
			Resolution[2].Keyboard[4].X = 300; Resolution[2].Keyboard[4].Y = 28;
			Resolution[2].Keyboard[5].X = 4; Resolution[2].Keyboard[5].Y = 209;
			Resolution[2].Keyboard[6].X = 372; Resolution[2].Keyboard[6].Y = 209;


			// Entry 3, 480x800: every point is entry 2's doubled, e.g. Keyboard[6] at (372, 209)
			// becomes (744, 418), in line with MaskDiv 4 against 2.
			Resolution[3].MaskDiv = 4;
			// GCenter
			Resolution[3].GCenter[0].X = 72; Resolution[3].GCenter[0].Y = 128;
			Resolution[3].GCenter[1].X = 280; Resolution[3].GCenter[1].Y = 128;
			Resolution[3].GCenter[2].X = 72; Resolution[3].GCenter[2].Y = 334;
			Resolution[3].GCenter[3].X = 280; Resolution[3].GCenter[3].Y = 334;
			Resolution[3].GCenter[4].X = 72; Resolution[3].GCenter[4].Y = 536;
			Resolution[3].GCenter[5].X = 280; Resolution[3].GCenter[5].Y = 536;

			// Mouse
			Resolution[3].GMouse[0].X = 0; Resolution[3].GMouse[0].Y = 738;
			Resolution[3].GMouse[1].X = 200; Resolution[3].GMouse[1].Y = 738;
			Resolution[3].GMouse[2].X = 382; Resolution[3].GMouse[2].Y = 738;

			Resolution[3].Touchpad[0].X = 6; Resolution[3].Touchpad[0].Y = 738;
			Resolution[3].Touchpad[1].X = 382; Resolution[3].Touchpad[1].Y = 738;

			// GMedia
			Resolution[3].GMedia[0].X = 0; Resolution[3].GMedia[0].Y = 738;
			Resolution[3].GMedia[1].X = 130; Resolution[3].GMedia[1].Y = 738;
			Resolution[3].GMedia[2].X = 274; Resolution[3].GMedia[2].Y = 738;
			Resolution[3].GMedia[3].X = 402; Resolution[3].GMedia[3].Y = 738;

			// GPad
			Resolution[3].GPad[0].X = 0; Resolution[3].GPad[0].Y = 738;
			Resolution[3].GPad[1].X = 128; Resolution[3].GPad[1].Y = 738;
			Resolution[3].GPad[2].X = 274; Resolution[3].GPad[2].Y = 738;
			Resolution[3].GPad[3].X = 398; Resolution[3].GPad[3].Y = 738;

			// Keyboard
			Resolution[3].Keyboard[0].X = 96; Resolution[3].Keyboard[0].Y = 56;
			Resolution[3].Keyboard[1].X = 222; Resolution[3].Keyboard[1].Y = 56;
			Resolution[3].Keyboard[2].X = 348; Resolution[3].Keyboard[2].Y = 56;
			Resolution[3].Keyboard[3].X = 476; Resolution[3].Keyboard[3].Y = 56;
			Resolution[3].Keyboard[4].X = 600; Resolution[3].Keyboard[4].Y = 56;
			Resolution[3].Keyboard[5].X = 8; Resolution[3].Keyboard[5].Y = 418;
			Resolution[3].Keyboard[6].X = 744; Resolution[3].Keyboard[6].Y = 418;

			// The four size pairs differ, so at most one test passes; a screen 480 wide and 800
			// high fails the first three and sets ResIndex to 3 in the last.
			if ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 640 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 480) || (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 480 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 640))
				ResIndex = 0;
			if ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 320 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 240) || (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 240 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 320))
				ResIndex = 1;
			if ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 400 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 240) || (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 240 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 400))
				ResIndex = 2;

			if ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 800 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 480) || (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 480 && System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width == 800))
				ResIndex = 3;
		}
	}
	
}
