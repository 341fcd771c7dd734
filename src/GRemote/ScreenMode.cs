using System;
using System.Runtime.InteropServices;

namespace GRemote
{
	/// <summary>
	/// Summary description for ScreenMode.
	/// </summary>
	public class ScreenMode
	{
		[DllImport("coredll.dll", EntryPoint="ChangeDisplaySettingsEx")] 
			internal static extern CDSRet ChangeDisplaySettingsEx(
			string lpszDeviceName,
			byte[] lpDevMode,
			IntPtr hwnd,
			CDSFlags dwflags,
			IntPtr lParam);
		/// <summary>
		/// Only 0, 90, 180 and 270 select a rotation; any other value leaves the field at zero,
		/// which is DMDO_0.
		/// </summary>
		public string ChangeMode(int degree)
		{

			devicemodeW dmode = new devicemodeW();

			dmode.dmFields = DM_Fields.DM_DISPLAYORIENTATION;

			if(degree == 0)
				dmode.dmDisplayOrientation = DMD.DMDO_0;
			else if(degree == 90)
				dmode.dmDisplayOrientation = DMD.DMDO_90;
			else if(degree == 180)
				dmode.dmDisplayOrientation = DMD.DMDO_180;
			else if(degree == 270)
				dmode.dmDisplayOrientation = DMD.DMDO_270;
			// Null device name and zero flags apply the change to the default display; the result
			// code name is returned as text.
			CDSRet r1 = ChangeDisplaySettingsEx(null,	dmode.Data ,IntPtr.Zero, 0,IntPtr.Zero); 

			return r1.ToString();
		}

	}
}
