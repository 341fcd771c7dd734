/*
 * Declares HTC sensor identifiers and the layout of a G-sensor reading: three tilt axes and two
 * angles.
 */
using System;
namespace Sensors
{
    public enum HTCSensor : uint
    {
        Something,
        GSensor,
        Light,
        Another
    }

    struct HTCGSensorData
    {
        public Int16 TiltX, TiltY, TiltZ, Unknown1;
        public Int32 AngleY, AngleX;
        public Int32 Unknown2;
    }
}
