/*
 * Picks a motion-sensor driver by constructing SamsungGSensor first and, if that constructor
 * throws, HTCGSensor. When both throw, the exception is swallowed and the caller gets null, which
 * it must handle.
 */
using System;
using Sensors;

namespace Sensors {	

    public static class GSensorFactory {

        public static IGSensor CreateGSensor() {
           
            try {
                
                return new SamsungGSensor();
							
            }
            catch (Exception ) {
                
            }
            
            try {
            
                return new HTCGSensor();
                
            }
            catch (Exception ) {
                
            }
            
            return null;
        }
        
    }

}
