/*
 * Declares native entry points in the HTCSensorSDK library that open and close a sensor handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Sensors
{
	public class HTCSensorBase
	{
		[DllImport("HTCSensorSDK")]
		protected static extern System.IntPtr HTCSensorOpen(HTCSensor sensor);

		[DllImport("HTCSensorSDK")]
		protected static extern void HTCSensorClose(System.IntPtr handle);

	}
}
