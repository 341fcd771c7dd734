/*
 * Holds shared types: a parameterless delegate, the controller screens the app can switch between,
 * a two-state timer mode and a plain integer point.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net.Sockets;
using GRemote.Resources;

namespace GRemote
{
	internal delegate void DelegateThreadRecive();

	public enum tSelectedControler {
		GMouse,
		Keyboard,
		GCenter,
		Welcome,
		GPad,
		GMedia,
		Touchpad,
		Mouse,
		GRace
	}

	public enum tTimerState
	{
		Idle,
		Repaint
	}

	public struct tPoint
	{
		public int X;
		public int Y;
	}
}
