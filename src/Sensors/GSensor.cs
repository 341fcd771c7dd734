using System;
using System.Runtime.InteropServices;

namespace Sensors
{
	/// <summary>
	/// Acceleration in m/s^2 along the phone's axes.
	/// </summary>
	public struct GVector
	{
		public double X;
		public double Y;
		public double Z;
	}

	public interface IGSensor
	{
		GVector GetGVector();
	}

	/// <summary>
	/// HTC G-sensor; the driver gives about 1000 per g.
	/// </summary>
	public class HTCGSensor : HTCSensorBase, IGSensor
	{
		[DllImport("HTCSensorSDK")]
		static extern IntPtr HTCSensorGetDataOutput(IntPtr handle, out HTCGSensorData data);

		IntPtr handle;

		public HTCGSensor()
		{
			handle = HTCSensorOpen(HTCSensor.GSensor);
			if (handle == IntPtr.Zero)
				throw new InvalidOperationException("HTC G-sensor not found");
		}

		public GVector GetGVector()
		{
			HTCGSensorData data;
			HTCSensorGetDataOutput(handle, out data);
			GVector v = new GVector();
			v.X = data.TiltX * 9.8 / 1000;
			v.Y = data.TiltY * 9.8 / 1000;
			v.Z = data.TiltZ * 9.8 / 1000;
			return v;
		}
	}

	/// <summary>
	/// Samsung accelerometer from the vendor's SDK library; the constructor throws where that
	/// library is missing.
	/// </summary>
	public class SamsungGSensor : IGSensor
	{
		struct SmiVector
		{
			public float X, Y, Z;
		}

		[DllImport("SamsungMobileSDK_1.dll")]
		static extern int SmiAccelerometerGetVector(out SmiVector vector);

		public SamsungGSensor()
		{
			GetGVector();
		}

		public GVector GetGVector()
		{
			SmiVector s;
			if (SmiAccelerometerGetVector(out s) != 0)
				throw new InvalidOperationException("Samsung accelerometer not available");
			GVector v = new GVector();
			v.X = s.X * 9.8;
			v.Y = s.Y * 9.8;
			v.Z = s.Z * 9.8;
			return v;
		}
	}
}
