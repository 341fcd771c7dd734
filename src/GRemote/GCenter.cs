/*
 * Draws a hub screen of buttons and turns a tap on it into a switch to another controller screen.
 * OnPaint builds each frame in an offscreen bitmap: the background image first, then at most one
 * highlighted button image, and copies the result to the form. MouseDown reads the color of a
 * hidden mask image under the touch point and records the chosen target in SwitchTo. MouseUp hands
 * that target to the parent form, or hides the form for the Welcome color, then resets SwitchTo to
 * GCenter. If no colored area was hit, the release passes GCenter itself to ChangeControler.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GRemote
{
  public class GCenter
  {
    private Image ImgGCenter = new Bitmap(global::GRemote.Resources.Images.GCenter);

    /// <summary>
    /// Kept as a Bitmap so MouseDown can call GetPixel on it; its colors mark the tap areas.
    /// </summary>
    private Bitmap ImgGCenterMask = new Bitmap(global::GRemote.Resources.Images.GCenter_mask);

    private Image ImgGmouse = new Bitmap(global::GRemote.Resources.Images.GCenter_gmouse);

    private Image ImgGpad = new Bitmap(global::GRemote.Resources.Images.GCenter_gpad);

    private Image ImgKbd = new Bitmap(global::GRemote.Resources.Images.GCenter_keyboard);

    private Image ImgGmedia = new Bitmap(global::GRemote.Resources.Images.GCenter_gmedia);

    private Image ImgTouchpad = new Bitmap(global::GRemote.Resources.Images.GCenter_touchpad);

    private GRemote ParentForm;

    public tUDPSender UDP;

    /// <summary>
    /// GCenter here means no button is pressed; OnPaint has no case for it, so only the background
    /// is drawn.
    /// </summary>
    public tSelectedControler SwitchTo;

    private Rectangle ImgBtnContainer;

    private Rectangle ImgGCenterContainer;

    private Bitmap bmp;

    private Graphics gOff;

    public GCenter(GRemote parentform, tUDPSender udp)
    {
      ImgGCenterContainer = new Rectangle(0, 0, ImgGCenter.Width, ImgGCenter.Height);
      // Every button image is drawn through this one source rectangle, which is sized from the
      // mouse button image.
      ImgBtnContainer = new Rectangle(0, 0, ImgGmouse.Width, ImgGmouse.Height);
      bmp = new Bitmap(ImgGCenter.Width, ImgGCenter.Height);
      ParentForm = parentform;
      SwitchTo = tSelectedControler.GCenter;
      UDP = udp;
    }

    public void OnPaint(PaintEventArgs e)
    {
      ImageAttributes imageAttributes = new ImageAttributes();
      // Pixels of exactly 255,0,255 are left transparent, but only in the background draw below;
      // the button images are drawn without these attributes.
      imageAttributes.SetColorKey(Color.FromArgb(255, 0, 255), Color.FromArgb(255, 0, 255));
      gOff = Graphics.FromImage(bmp);
      gOff.DrawImage(ImgGCenter, ImgGCenterContainer, 0, 0, ImgGCenter.Width, ImgGCenter.Height, GraphicsUnit.Pixel, imageAttributes);
      switch (SwitchTo)
      {
        case tSelectedControler.GMouse:
          // Res.GCenter holds the screen position of each button, in this order: mouse 0, touchpad
          // 1, pad 2, media 3, keyboard 4.
          gOff.DrawImage(ImgGmouse, ParentForm.Res.GCenter[0].X, ParentForm.Res.GCenter[0].Y, ImgBtnContainer, GraphicsUnit.Pixel);
          break;
        case tSelectedControler.Touchpad:
          gOff.DrawImage(ImgTouchpad, ParentForm.Res.GCenter[1].X, ParentForm.Res.GCenter[1].Y, ImgBtnContainer, GraphicsUnit.Pixel);
          break;
        case tSelectedControler.GPad:
          gOff.DrawImage(ImgGpad, ParentForm.Res.GCenter[2].X, ParentForm.Res.GCenter[2].Y, ImgBtnContainer, GraphicsUnit.Pixel);
          break;
        case tSelectedControler.GMedia:
          gOff.DrawImage(ImgGmedia, ParentForm.Res.GCenter[3].X, ParentForm.Res.GCenter[3].Y, ImgBtnContainer, GraphicsUnit.Pixel);
          break;
        case tSelectedControler.Keyboard:
          gOff.DrawImage(ImgKbd, ParentForm.Res.GCenter[4].X, ParentForm.Res.GCenter[4].Y, ImgBtnContainer, GraphicsUnit.Pixel);
          break;
      }
      // The composed frame reaches the screen in a single draw.
      e.Graphics.DrawImage(bmp, 0, 0, ImgGCenterContainer, GraphicsUnit.Pixel);
      gOff.Dispose();
      imageAttributes.Dispose();
    }

    public void MouseDown(MouseEventArgs e)
    {
      // Touch coordinates are divided by MaskDiv, so the mask can be smaller than the screen. With
      // MaskDiv 2, a tap at (100,150) samples the mask at (50,75). The divided point must lie
      // inside the mask.
      Color pixel = ImgGCenterMask.GetPixel(e.X / ParentForm.Res.MaskDiv, e.Y / ParentForm.Res.MaskDiv);
      // A color that matches none of the checks below leaves SwitchTo as it was.
      if (pixel == Color.Black)
      {
        SwitchTo = tSelectedControler.GMouse;
      }
      if (pixel == Color.Red)
      {
        SwitchTo = tSelectedControler.Keyboard;
      }
      if (pixel == Color.Lime)
      {
        SwitchTo = tSelectedControler.Welcome;
      }
      if (pixel == Color.Blue)
      {
        SwitchTo = tSelectedControler.GPad;
      }
      if (pixel == Color.Yellow)
      {
        SwitchTo = tSelectedControler.GMedia;
      }
      if (pixel == Color.FromArgb(198, 195, 198))
      {
        SwitchTo = tSelectedControler.Touchpad;
      }
      // Repaints so the pressed button shows as highlighted before the finger is lifted.
      ParentForm.Invalidate();
    }

    public void MouseUp(MouseEventArgs e)
    {
      switch (SwitchTo)
      {
        // The Welcome area hides the form instead of switching controller.
        case tSelectedControler.Welcome:
          ParentForm.Invalidate();
          ParentForm.Hide();
          break;
        default:
          ParentForm.ChangeControler(SwitchTo);
          break;
      }
      // Resetting here makes the next GCenter paint show no highlighted button.
      SwitchTo = tSelectedControler.GCenter;
      ParentForm.Invalidate();
    }

    /// <summary>
    /// Empty handlers let the form send every event to each controller in the same way.
    /// </summary>
    public void MouseMove(MouseEventArgs e)
    {
    }

    public void KeyDown(KeyEventArgs e)
    {
    }

    public void KeyUp(KeyEventArgs e)
    {
    }

    public void KeyPress(KeyPressEventArgs e)
    {
    }
  }
}
