using System;
using System.Runtime.InteropServices;

namespace GRemote
{
	/// <summary>
	/// Phone system calls: foreground window, full screen, task bar and power state.
	/// </summary>
	public static class Util
	{
		[Flags]
		public enum SHFS
		{
			SHOWTASKBAR = 0x0001,
			HIDETASKBAR = 0x0002,
			SHOWSIPBUTTON = 0x0004,
			HIDESIPBUTTON = 0x0008,
			SHOWSTARTICON = 0x0010,
			HIDESTARTICON = 0x0020
		}

		const int SW_HIDE = 0;
		const int SW_SHOW = 5;

		[DllImport("coredll.dll")]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("coredll.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("aygshell.dll")]
		public static extern bool SHFullScreen(IntPtr hwndRequester, SHFS dwState);

		[DllImport("coredll.dll")]
		public static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

		[DllImport("coredll.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("coredll.dll")]
		static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		public static void HideTaskbar()
		{
			ShowWindow(FindWindow("HHTaskBar", null), SW_HIDE);
		}

		public static void UnhideTaskbar()
		{
			ShowWindow(FindWindow("HHTaskBar", null), SW_SHOW);
		}
	}

	/// <summary>
	/// Notification LEDs through coredll's NLed calls; LED 1 is the vibration motor.
	/// </summary>
	public class Led
	{
		public enum LedState
		{
			Off,
			On
		}

		const int NLED_SETTINGS_INFO_ID = 2;

		struct NLED_SETTINGS_INFO
		{
			public int LedNum;
			public int OffOnBlink;
			public int TotalCycleTime;
			public int OnTime;
			public int OffTime;
			public int MetaCycleOn;
			public int MetaCycleOff;
		}

		[DllImport("coredll.dll")]
		static extern bool NLedSetDevice(int nDeviceId, ref NLED_SETTINGS_INFO pInput);

		public void SetLedStatus(int led, LedState state)
		{
			NLED_SETTINGS_INFO info = new NLED_SETTINGS_INFO();
			info.LedNum = led;
			info.OffOnBlink = (int)state;
			NLedSetDevice(NLED_SETTINGS_INFO_ID, ref info);
		}
	}
}
