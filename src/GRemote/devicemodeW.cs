using System;

namespace GRemote
{
	/// <summary>
	/// Summary description for devicemodeW.
	/// sometimes in c++ developers use this struct in unsage block
	/// 
	///     unsafe int x;
	///      
	///     x = sizeof(devicemode);
	///     
	/// to avoid unsage block i create this struct with same length than
	/// struct in c++. length of it can be calcuted this way:
	///		unsage int x;
	///		x = sizeof(devicemodew);
	/// </summary>
	public class devicemodeW: SelfMarshalledStruct
	{
		/// <summary>
		/// 192 bytes matches the offsets below: the last field ends at 188 + 4. dmSize must hold
		/// this length for the call to accept the buffer.
		/// </summary>
		public devicemodeW()
            :base(192)
		{
			dmSize = (UInt16)Data.Length;
		}

		/// <summary>
		/// 64 bytes, i.e. 32 wide characters, from offset 0; the next field starts at 64.
		/// </summary>
		public string dmDeviceName { get	{return GetStringUni(0 , 64);}
												set	{SetStringUni(value, 0 , 64);}}
		public UInt16 dmSpecVersion		{ get	{return GetUInt16(64);}
												set	{SetUInt16(64, value);}}
		public UInt16 dmDriverVersion	{ get	{return GetUInt16(66);}
												set	{SetUInt16(66, value);}}
		public UInt16 dmSize			{ get	{return GetUInt16(68);}
												set	{SetUInt16(68, value);}}
		public UInt16 dmDriverExtra		{ get	{return GetUInt16(70);}
												set	{SetUInt16(70, value);}}
		/// <summary>
		/// Offsets 72 onward follow the native layout with no gaps; moving one field shifts every
		/// field after it.
		/// </summary>
		public DM_Fields dmFields		{ get	{return (DM_Fields)this.GetUInt32(72);}
												set	{SetUInt32(72, (uint)value);}}
		public DM_Orient dmOrientation	{ get	{return (DM_Orient)GetInt16(76);}
												set	{SetInt16(76, (Int16)value);}}

		public Int16 dmPaperSize		{ get	{return GetInt16(78);}
													set	{SetInt16(78, value);}}
		public Int16 dmPaperLength		{ get	{return GetInt16(80);}
													set	{SetInt16(80, value);}}
		public Int16 dmPaperWidth		{ get	{return GetInt16(82);}
													set	{SetInt16(82, value);}}
		public Int16 dmScale			{ get	{return GetInt16(84);}
													set	{SetInt16(84, value);}}
		public Int16 dmCopies			{ get	{return GetInt16(86);}
													set	{SetInt16(86, value);}}
		public Int16 dmDefaultSource	{ get	{return GetInt16(88);}
													set	{SetInt16(88, value);}}
		public Int16 dmPrintQuality		{ get	{return GetInt16(90);}
													set	{SetInt16(90, value);}}
		public Int16 dmColor			{ get	{return GetInt16(92);}
													set	{SetInt16(92, value);}}
		public Int16 dmDuplex			{ get	{return GetInt16(94);}
													set	{SetInt16(94, value);}}
		public Int16 dmYResolution		{ get	{return GetInt16(96);}
													set	{SetInt16(96, value);}}
		public Int16 dmTTOption			{ get	{return GetInt16(98);}
													set	{SetInt16(98, value);}}
		public Int16 dmCollate			{ get	{return GetInt16(100);}
													set	{SetInt16(100, value);}}
		/// <summary>
		/// Second 32-character name at 102..165, which places dmLogPixels at 166 and the 32-bit
		/// fields from 168.
		/// </summary>
		public string dmFormName		{ get	{return GetStringUni(102, 64);}
													set	{SetStringUni(value, 102, 64);}}
		public UInt16 dmLogPixels		{ get	{return GetUInt16(166);}
													set	{SetUInt16(166, value);}}
		public UInt32 dmBitsPerPel		{ get	{return GetUInt32(168);}
													set	{SetUInt32(168, value);}}
		public UInt32 dmPelsWidth		{ get	{return GetUInt32(172);}
													set	{SetUInt32(172, value);}}
		public UInt32 dmPelsHeight		{ get	{return GetUInt32(176);}
													set	{SetUInt32(176, value);}}
		public UInt32 dmDisplayFlags	{ get	{return GetUInt32(180);}
													set	{SetUInt32(180, value);}}
		public UInt32 dmDisplayFrequency{ get	{return GetUInt32(184);}
													set	{SetUInt32(184, value);}}
		/// <summary>
		/// Read as the last four bytes, 188..191, of the 192-byte buffer.
		/// </summary>
		public DMD dmDisplayOrientation	{ get	{return (DMD)this.GetUInt32(188);}
												set	{SetUInt32(188, (uint)value);}}
	}
}
