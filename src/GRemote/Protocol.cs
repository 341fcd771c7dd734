/*
 * Defines the UDP target used to send packets (port, address, endpoint and socket) and the
 * frame-type codes written into the first byte of each packet.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Drawing.Imaging;
using System.Net.Sockets;
using Microsoft.Win32;

namespace GRemote
{
    public struct tUDPSender
    {
        public int Port;
        public string IP;
        public EndPoint EP;
        public Socket Socket;
    }

    public enum tKeyState
    {
        Rel,
        Pressed,
        Holded
    }

    /// <summary>
    /// Values count up from 1, so KeyDown is 12 and KeyUp is 13; the numbering then jumps to
    /// AuthReq at 21 and AuthRej at 24.
    /// </summary>
    public enum FType
    {
        LeftBtnPress = 1,
        LeftBtnRel,
        RightBtnPress,
        RightBtnRel,
        MouseDown,
        MouseUp,
        MouseMove,
        EchoPing,
        ScrollWheel,
        EchoSearchQuery,
        EchoSearchRes,
        KeyDown,
        KeyUp,
        KeyPress,
        TouchPadMove,
        TouchPadUp,
        TouchPadDown,
        AuthReq = 21,
        AuthAck,
        AuthRej = 24
    }


}
