using System;
using System.Net;

namespace GRemote
{
	/// <summary>
	/// Settings that the server sends in a tGComm frame: byte 0 names the setting, byte 1 is 0 or 1.
	/// </summary>
	public enum FConfig
	{
		KeyboardAuto,
		KeyboardMode,
		Vibra,
		IbmTP
	}

	public enum tSystemStateMsg
	{
		PowerIdle,
		PowerSuspend,
		PowerOn
	}

	public struct sProfile
	{
		public string IP;
		public string Name;
		public string Pass;
	}

	public delegate void delegateGCommOnRecive(byte[] buff, int len);

	public delegate void ReceivedHandler(object sender, ReceivedEventArgs e);

	public class ReceivedEventArgs : EventArgs
	{
		public byte[] Data;
		public int Len;
		public EndPoint RemoteHost;

		public ReceivedEventArgs(byte[] data, int len, EndPoint remoteHost)
		{
			Data = data;
			Len = len;
			RemoteHost = remoteHost;
		}
	}

	/// <summary>
	/// Answer to the server's AuthReq: SHA-256 over the 32-byte challenge and the UTF-8 password.
	/// </summary>
	public class AuthUtils
	{
		public byte[] GenerateHashedPass(byte[] packet, string password)
		{
			byte[] pass = System.Text.Encoding.UTF8.GetBytes(password == null ? "" : password);
			byte[] input = new byte[32 + pass.Length];
			Array.Copy(packet, 1, input, 0, 32);
			Array.Copy(pass, 0, input, 32, pass.Length);
			using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
				return sha.ComputeHash(input);
		}
	}
}

namespace GRemote
{
	/// <summary>
	/// A hit-test mask pixel. It equals a Color of the same ARGB value, named or not, as colours
	/// compare on the phone's Compact Framework.
	/// </summary>
	public struct MaskColor
	{
		int argb;

		public static implicit operator MaskColor(System.Drawing.Color c)
		{
			MaskColor m;
			m.argb = c.ToArgb();
			return m;
		}

		public static bool operator ==(MaskColor m, System.Drawing.Color c)
		{
			return m.argb == c.ToArgb();
		}

		public static bool operator !=(MaskColor m, System.Drawing.Color c)
		{
			return m.argb != c.ToArgb();
		}

		public override bool Equals(object o)
		{
			return o is MaskColor && ((MaskColor)o).argb == argb;
		}

		public override int GetHashCode()
		{
			return argb;
		}
	}
}
