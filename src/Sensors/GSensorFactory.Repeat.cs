/*
 * Returns the first G-sensor whose constructor succeeds, trying SamsungGSensor and then
 * HTCGSensor, or null when both throw.
 */
using System;

namespace Sensors
{
    public static class GSensorFactory
    {
        public static IGSensor CreateGSensor()
        {
            try
            {
                return new SamsungGSensor();
            }
            catch (System.Exception)
            {
            }

            try
            {
                return new HTCGSensor();
            }
            catch (System.Exception)
            {
            }

            return null;
        }
    }
}
