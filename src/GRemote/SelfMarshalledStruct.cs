using System;
using System.Text;

namespace GRemote
{
	/// <summary>
	/// Byte buffer with typed accessors at fixed offsets, used in place of a marshalled native
	/// struct; values use the device's byte order.
	/// </summary>
	public class SelfMarshalledStruct
	{
		protected byte[] data;

		public SelfMarshalledStruct(int size)
		{
			data = new byte[size];
		}

		public char GetChar(int offset)
		{
			return BitConverter.ToChar(data, offset);
	}
		public void SetChar(int offset, char val)
		{
			// Each setter writes exactly the width of its type, so neighbouring fields are left
			// untouched.
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
	}

		public int GetInt32(int offset)
		{
			return BitConverter.ToInt32(data, offset);
	}
		public void SetInt32(int offset, int val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 4);
	}
		public uint GetUInt32(int offset)
		{
			return BitConverter.ToUInt32(data, offset);
	}
		public void SetUInt32(int offset, uint val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 4);
	}
		public Int16 GetInt16(int offset)
		{
			return BitConverter.ToInt16(data, offset);
	}
		public void SetInt16(int offset, Int16 val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
	}
		public UInt16 GetUInt16(int offset)
		{
			return BitConverter.ToUInt16(data, offset);
	}
		public void SetUInt16(int offset, UInt16 val)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(val), 0, data, offset, 2);
	}

		/// <summary>
		/// len is in bytes, so 64 bytes give 32 UTF-16 characters; trailing NUL padding is trimmed.
		/// </summary>
		public string GetStringUni(int offset, int len)
	{
		string x = Encoding.Unicode.GetString(data, offset, len);
		char[] chars = {'\0'};
		return x.TrimEnd(chars);
	}
		/// <summary>
		/// len here counts characters, not bytes, and no terminator is written; the caller must
		/// keep offset plus 2*len within the buffer.
		/// </summary>
		public void SetStringUni(string str, int offset, int len)
	{
			Encoding.Unicode.GetBytes(str, 0,
				Math.Min(str.Length, len), data, offset);
	}

		public byte this[int offset]
	{
		get 
			{
				return data[offset];
			}
			set 
			{
				data[offset] = value;
			}
		}

		/// <summary>
		/// Only Int32, Int16, UInt32, UInt16 and Byte are handled; other types give null. UInt32 is
		/// read as a signed Int32.
		/// </summary>
		public object Get(Type t, int offset)
		{
			if (t.IsPrimitive)
			{
				if (t.BaseType == typeof(Int32) || t == typeof(Int32))
					return GetInt32(offset);
				else if (t.BaseType == typeof(Int16) || t == typeof(Int16))
					return GetInt16(offset);
				else if (t.BaseType == typeof(UInt32) || t == typeof(UInt32))
					return GetInt32(offset);
				else if (t.BaseType == typeof(UInt16) || t == typeof(UInt16))
					return GetUInt16(offset);
				else if (t.BaseType == typeof(Byte) || t == typeof(Byte))
					return this[offset];
			}
			return null;
		}
		/// <summary>
		/// Strings are written at their full length with no bound, so a long string can run past
		/// the field or the buffer.
		/// </summary>
		public void Set(Type t, int offset, object Val)
		{
			if (t.IsPrimitive)
			{
				if (t.BaseType == typeof(Int32) || t == typeof(Int32))
					SetInt32(offset, (int)Val);
				else if (t.BaseType == typeof(Int16) || t == typeof(Int16))
					SetInt16(offset, (short)Val);
				else if (t.BaseType == typeof(UInt32) || t == typeof(UInt32))
					SetUInt32(offset, (uint)Val);
				else if (t.BaseType == typeof(UInt16) || t == typeof(UInt16))
					SetUInt16(offset, (UInt16)Val);
				else if (t.BaseType == typeof(Byte) || t == typeof(Byte))
					this[offset] = (byte)Val;
				
			}
			else if (t == typeof(string))
				SetStringUni((string)Val, offset, ((string)Val).Length);
		}

		public Byte[] Data { get{return data;} }
	}
}
