/*
 * Declares Win32 display-settings values: flags and result codes for changing the display mode,
 * rotation values, and the DevMode field and orientation bits. The file only names these numbers;
 * it has no code that uses them.
 */
using System;

namespace GRemote
{
    enum CDSFlags
    {
        CDS_TEST = 0x00000002, 
        CDS_VIDEOPARAMETERS = 0x00000020, 
        CDS_RESET = 0x40000000, 
    }

    enum CDSRet
    {
        DISP_CHANGE_SUCCESSFUL = 0, 
        DISP_CHANGE_RESTART = 1, 
        DISP_CHANGE_FAILED = -1, 
        DISP_CHANGE_BADMODE = -2, 
        DISP_CHANGE_NOTUPDATED = -3, 
        DISP_CHANGE_BADFLAGS = -4,
        DISP_CHANGE_BADPARAM = -5, 
    }

    // flags for rotation
    [Flags]
    public enum DMD
    {
        /// <summary>
        /// Each value stands for a rotation in degrees; DMDO_270 is 4 here, and with [Flags] the
        /// values read as single bits.
        /// </summary>
        DMDO_0 = 0,
        DMDO_90 = 1,
        DMDO_180 = 2,
        DMDO_270 = 4,
    }

    // values for dwFields on DevMode
    public enum DM_Fields
    {
        DM_DISPLAYORIENTATION = 0x00800000,
        DM_DISPLAYQUERYORIENTATION = 0x01000000,
    }

    // values for dmDisplayOrientation on DevMode
    public enum DM_Orient
    {
        DMORIENT_PORTRAIT = 1,
        DMORIENT_LANDSCAPE = 2,
    }
}
