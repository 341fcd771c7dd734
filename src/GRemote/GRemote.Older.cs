/*
 * A full-screen form that hosts six controller screens and sends painting, touch and key events to
 * the one SelectedCtrl names. Each controller receives the form's tUDPSender when it is built.
 * OnActivated fills in the address from Settings with port 5656, and while idle a timer sends a
 * one-byte packet every second. A resize puts the timer into a short Repaint state; touch input
 * and key-down are dropped until the next tick repaints the form and returns to Idle.
 * ChangeControler is where screens are switched on request: it changes the screen mode for the
 * keyboard and remembers which pointer screen was used last.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace GRemote
{
  public class GRemote : Form
  {
    private IContainer components;

    private System.Windows.Forms.Timer Timer;

    /// <summary>
    /// Passed to the Keyboard controller in the constructor.
    /// </summary>
    private InputPanel SIP;

    public tUDPSender UDP;

    public string ServerIP;

    private GMouse Mouse;

    private Keyboard Kbd;

    private GCenter GC;

    private GMedia Gmedia;

    private GPad Gpad;

    private Touchpad Tpad;

    /// <summary>
    /// Set in MainForm_Closing so OnDeactivate leaves taskbar restoring to MainForm_Closed.
    /// </summary>
    private bool closing;

    private tSelectedControler SelectedCtrl;

    private tTimerState TimerState;

    /// <summary>
    /// The screen that a Mouse request resolves to; it is Touchpad when no sensor is present.
    /// </summary>
    private tSelectedControler LastUsedMouse;

    private tResInfo ResInfo;

    /// <summary>
    /// One entry taken from ResInfo's table by ResIndex, read at construction only; the controllers
    /// read positions and MaskDiv from it.
    /// </summary>
    public tResolution Res;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      Timer = new System.Windows.Forms.Timer();
      SIP = new Microsoft.WindowsCE.Forms.InputPanel(components);
      base.SuspendLayout();
      Timer.Enabled = true;
      Timer.Interval = 1000;
      Timer.Tick += new System.EventHandler(Timer_Tick);
      base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
      base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      AutoScroll = true;
      base.ClientSize = new System.Drawing.Size(240, 320);
      KeyPreview = true;
      base.Location = new System.Drawing.Point(0, 0);
      base.MinimizeBox = false;
      base.Name = "GRemote";
      Text = "GRemote";
      TopMost = true;
      WindowState = System.Windows.Forms.FormWindowState.Maximized;
      MouseUp += new System.Windows.Forms.MouseEventHandler(MainForm_MouseUp);
      Closed += new System.EventHandler(MainForm_Closed);
      MouseDown += new System.Windows.Forms.MouseEventHandler(MainForm_MouseDown);
      Closing += new System.ComponentModel.CancelEventHandler(MainForm_Closing);
      KeyPress += new System.Windows.Forms.KeyPressEventHandler(GRemote_KeyPress);
      KeyUp += new System.Windows.Forms.KeyEventHandler(GRemote_KeyUp);
      Resize += new System.EventHandler(GRemote_Resize);
      MouseMove += new System.Windows.Forms.MouseEventHandler(MainForm_MouseMove);
      KeyDown += new System.Windows.Forms.KeyEventHandler(GRemote_KeyDown);
      base.ResumeLayout(false);
    }

    public GRemote()
    {
      InitializeComponent();
      ResInfo = new tResInfo();
      Res = ResInfo.Resolution[ResInfo.ResIndex];
      LastUsedMouse = tSelectedControler.GMouse;
      // The socket is created before the controllers, which are each given UDP.
      UDP.Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
      Mouse = new GMouse(this, UDP);
      Kbd = new Keyboard(this, UDP);
      GC = new GCenter(this, UDP);
      Gmedia = new GMedia(this, UDP);
      Gpad = new GPad(this, UDP);
      Tpad = new Touchpad(this, UDP);
      // Without a sensor, the default pointer screen becomes Touchpad.
      if (Mouse.mySensor == null)
        LastUsedMouse = tSelectedControler.Touchpad;
      Kbd.SIP = SIP;
      SelectedCtrl = tSelectedControler.GCenter;
      TimerState = tTimerState.Idle;
      Timer.Enabled = true;
      Text = string.Empty;
      base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      base.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      ControlBox = false;
      MinimizeBox = false;
      Menu = null;
    }

    public void ChangeControler(tSelectedControler controler)
    {
      ScreenMode screenMode = new ScreenMode();
      // Asking for GMouse without a sensor keeps the current screen and redirects later Mouse
      // requests to Touchpad.
      if (controler == tSelectedControler.GMouse && Mouse.mySensor == null)
      {
        LastUsedMouse = tSelectedControler.Touchpad;
        MessageBox.Show("GSensor not found!!!");
        return;
      }
      // Screen mode 270 is set when entering Keyboard and 0 when leaving it; moving from Keyboard
      // to Keyboard changes nothing.
      if (SelectedCtrl == tSelectedControler.Keyboard)
      {
        if (controler != tSelectedControler.Keyboard)
        {
          SelectedCtrl = controler;
          screenMode.ChangeMode(0);
        }
      }
      else if (controler == tSelectedControler.Keyboard)
      {
        SelectedCtrl = controler;
        screenMode.ChangeMode(270);
      }
      // Mouse is not a screen of its own. For example, after Touchpad was last chosen, a Mouse
      // request opens Touchpad.
      if (controler == tSelectedControler.Mouse)
      {
        controler = LastUsedMouse;
      }
      SelectedCtrl = controler;
      // Hands the form's current UDP to the newly selected controller, so it has the endpoint set
      // in OnActivated.
      switch (SelectedCtrl)
      {
        case tSelectedControler.GMouse:
          Mouse.UDP = UDP;
          LastUsedMouse = tSelectedControler.GMouse;
          break;
        case tSelectedControler.Keyboard:
          Kbd.UDP = UDP;
          break;
        case tSelectedControler.GCenter:
          GC.UDP = UDP;
          break;
        case tSelectedControler.GMedia:
          Gmedia.UDP = UDP;
          break;
        case tSelectedControler.GPad:
          Gpad.UDP = UDP;
          break;
        case tSelectedControler.Touchpad:
          Tpad.UDP = UDP;
          LastUsedMouse = tSelectedControler.Touchpad;
          break;
      }
      Invalidate();
    }

    /// <summary>
    /// Left empty so the background is not erased; the selected controller paints the frame.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
    }

    /// <summary>
    /// Unless the form is closing, the SIP button, Start icon and taskbar are shown again when
    /// another window takes focus. The timer stops, so no packets are sent while inactive.
    /// </summary>
    protected override void OnDeactivate(EventArgs e)
    {
      if (!closing)
      {
        Menu = null;
        IntPtr foregroundWindow = Util.GetForegroundWindow();
        Util.SHFullScreen(foregroundWindow, Util.SHFS.SHOWSIPBUTTON | Util.SHFS.SHOWSTARTICON);
        Util.UnhideTaskbar();
      }
      base.OnDeactivate(e);
      Timer.Enabled = false;
    }

    protected override void OnActivated(EventArgs e)
    {
      Settings settings = new Settings();
      Menu = null;
      Util.SetForegroundWindow(base.Handle);
      Util.SHFullScreen(base.Handle, Util.SHFS.HIDESIPBUTTON | Util.SHFS.HIDESTARTICON);
      Util.HideTaskbar();
      UDP.IP = settings.ServerIP;
      // IPAddress.Parse throws if the stored ServerIP is not a valid address.
      UDP.EP = new IPEndPoint(IPAddress.Parse(UDP.IP), 5656);
      Timer.Enabled = true;
      base.OnActivated(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      switch (SelectedCtrl)
      {
        case tSelectedControler.GMouse:
          Mouse.OnPaint(e);
          break;
        case tSelectedControler.Keyboard:
          Kbd.OnPaint(e);
          break;
        case tSelectedControler.GCenter:
          GC.OnPaint(e);
          break;
        case tSelectedControler.GMedia:
          Gmedia.OnPaint(e);
          break;
        case tSelectedControler.GPad:
          Gpad.OnPaint(e);
          break;
        case tSelectedControler.Touchpad:
          Tpad.OnPaint(e);
          break;
      }
    }

    private void MainForm_MouseDown(object sender, MouseEventArgs e)
    {
      // Touches are dropped while a resize repaint is pending.
      if (TimerState != tTimerState.Idle)
      {
        return;
      }
      switch (SelectedCtrl)
      {
        case tSelectedControler.GMouse:
          Mouse.MouseDown(e);
          break;
        case tSelectedControler.Keyboard:
          Kbd.MouseDown(e);
          break;
        case tSelectedControler.GCenter:
          GC.MouseDown(e);
          break;
        case tSelectedControler.GMedia:
          Gmedia.MouseDown(e);
          break;
        case tSelectedControler.GPad:
          Gpad.MouseDown(e);
          break;
        case tSelectedControler.Touchpad:
          Tpad.MouseDown(e);
          break;
      }
    }

    private void MainForm_MouseUp(object sender, MouseEventArgs e)
    {
      if (TimerState != tTimerState.Idle)
      {
        return;
      }
      switch (SelectedCtrl)
      {
        case tSelectedControler.GMouse:
          Mouse.MouseUp(e);
          break;
        case tSelectedControler.Keyboard:
          Kbd.MouseUp(e);
          break;
        case tSelectedControler.GCenter:
          GC.MouseUp(e);
          break;
        case tSelectedControler.GMedia:
          Gmedia.MouseUp(e);
          break;
        case tSelectedControler.GPad:
          Gpad.MouseUp(e);
          break;
        case tSelectedControler.Touchpad:
          Tpad.MouseUp(e);
          break;
      }
    }

    private void MainForm_MouseMove(object sender, MouseEventArgs e)
    {
      if (TimerState != tTimerState.Idle)
      {
        return;
      }
      switch (SelectedCtrl)
      {
        case tSelectedControler.GMouse:
          Mouse.MouseMove(e);
          break;
        case tSelectedControler.Keyboard:
          Kbd.MouseMove(e);
          break;
        case tSelectedControler.GCenter:
          GC.MouseMove(e);
          break;
        case tSelectedControler.GMedia:
          Gmedia.MouseMove(e);
          break;
        case tSelectedControler.GPad:
          Gpad.MouseMove(e);
          break;
        case tSelectedControler.Touchpad:
          Tpad.MouseMove(e);
          break;
      }
    }

    private void MainForm_Closing(object sender, CancelEventArgs e)
    {
      closing = true;
      Timer.Enabled = false;
    }

    private void MainForm_Closed(object sender, EventArgs e)
    {
      IntPtr foregroundWindow = Util.GetForegroundWindow();
      Util.SHFullScreen(foregroundWindow, Util.SHFS.SHOWTASKBAR | Util.SHFS.SHOWSIPBUTTON | Util.SHFS.SHOWSTARTICON);
      Util.UnhideTaskbar();
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      switch (TimerState)
      {
        case tTimerState.Idle:
          {
            // Only the first byte (8) is sent, because the count passed to SendTo is 1.
            byte[] obj = new byte[5] { 8, 0, 0, 0, 0 };
            UDP.Socket.SendTo(obj, 1, SocketFlags.None, UDP.EP);
            break;
          }
        // Reached 100 ms after a resize: one repaint, then the timer goes back to idle packets
        // every 1000 ms.
        case tTimerState.Repaint:
          Invalidate();
          TimerState = tTimerState.Idle;
          Timer.Interval = 1000;
          break;
      }
    }

    private void GRemote_Resize(object sender, EventArgs e)
    {
      // Further resizes are ignored while a repaint is pending. A landscape size forces Keyboard;
      // returning to portrait from Keyboard shows GCenter. Both set SelectedCtrl directly, without
      // ChangeControler's screen-mode and UDP steps.
      if (TimerState != tTimerState.Repaint)
      {
        Timer.Enabled = false;
        Timer.Interval = 100;
        TimerState = tTimerState.Repaint;
        Timer.Enabled = true;
        if (base.Width > base.Height)
        {
          SelectedCtrl = tSelectedControler.Keyboard;
        }
        else if (SelectedCtrl == tSelectedControler.Keyboard)
        {
          SelectedCtrl = tSelectedControler.GCenter;
        }
      }
    }

    private void GRemote_KeyDown(object sender, KeyEventArgs e)
    {
      if (TimerState != tTimerState.Idle)
      {
        return;
      }
      // Keys go to Touchpad when it is shown and to Keyboard on every other screen.
      if (SelectedCtrl == tSelectedControler.Touchpad)
      {
        Tpad.KeyDown(e);
      }
      else
      {
        Kbd.KeyDown(e);
      }
    }

    private void GRemote_KeyUp(object sender, KeyEventArgs e)
    {
      // Unlike KeyDown, key releases are delivered even during a repaint.
      if (SelectedCtrl == tSelectedControler.Touchpad)
      {
        Tpad.KeyUp(e);
      }
      else
      {
        Kbd.KeyUp(e);
      }
    }

    private void GRemote_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Character input always goes to Keyboard, whatever screen is shown.
      Kbd.KeyPress(e);
    }
  }
}
