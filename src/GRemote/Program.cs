using System;
using System.Windows.Forms;

namespace GRemote
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Welcome is the main form. Closing it ends the message loop, and with it any GRemote
            // form opened from it.
            Application.Run(new Welcome());
        }
    }
}
