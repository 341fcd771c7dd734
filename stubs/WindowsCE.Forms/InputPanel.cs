// Stand-in for the phone's Microsoft.WindowsCE.Forms assembly (Windows Mobile's managed
// InputPanel, the soft input panel). Only the members that GRemote calls; it shows nothing.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        bool enabled;

        public event EventHandler EnabledChanged;

        public InputPanel(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                Console.Error.WriteLine("InputPanel " + (enabled ? "On" : "Off"));
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        // The panel's place on a 480x640 screen: the lowest quarter.
        public Rectangle Bounds
        {
            get { return new Rectangle(0, 480, 480, 160); }
        }
    }
}
