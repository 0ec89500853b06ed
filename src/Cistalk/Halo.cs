/*
 * Shows a borderless, slightly transparent popup around a given control. It draws a blue outline
 * around the control, a ring of small icon handles, and a text box below that edits the control's
 * Text as you type. AttachTo creates the form and calls show, which computes all geometry once,
 * hooks the events and places the window without activating it. Painting depends on the magenta
 * background matching TransparencyKey, so only the outline, the handles and the editor stay
 * visible. The halo closes on a click on the close handle, on Return, or when it loses activation.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Peltaro.Cistalk;
using Peltaro.Windows;
using Peltaro.Properties;

namespace Peltaro.Cistalk {
  public class Halo : Form {
    #region F: (member field)
      private System.ComponentModel.IContainer components;

    #endregion F: (member field)

    #region A: (member field)
      public TextBox editor;
    #endregion A: (member field)

    //========================================= MEMBERS

    #region F: (member field)
    private Control myControl;
    /// <summary>
    /// Window bounds in screen coordinates: the halo area plus the editor strip beneath it.
    /// </summary>
    private Rectangle myRect;
    /// <summary>
    /// Halo area; X and Y are screen coordinates, while ctlRect and the handle rectangles are
    /// relative to its top-left corner.
    /// </summary>
    private Rectangle haloRect;
    /// <summary>
    /// Where the inner control lies inside the halo, in the form's client coordinates.
    /// </summary>
    private Rectangle ctlRect;
    /// <summary>
    /// Width and height of one cell of the 5 by 5 grid on which the handles sit.
    /// </summary>
    private double dx;
    private double dy;
    private Control focusedControl; // for returning focus from halo editor to edited control
    #endregion F: (member field)

    #region P: Disposal

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion P: Disposal

    #region S: InitializeComponent

    private void InitializeComponent() {
      this.editor = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // editor
      // 
      this.editor.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.editor.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.editor.Location = new System.Drawing.Point(0, 0);
      this.editor.Name = "editor";
      this.editor.Size = new System.Drawing.Size(100, 16);
      this.editor.TabIndex = 0;
      this.editor.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // Halo
      // 
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.Add(this.editor);
      this.ForeColor = System.Drawing.SystemColors.WindowText;
      this.Name = "Halo";
      this.Opacity = 0.9;
      this.TransparencyKey = System.Drawing.Color.Magenta;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion S: InitializeComponent

    #region S: AttachTo (Factory)

    /// <summary>
    /// show is private, so this is the path that positions and displays a halo; each call builds a
    /// new form, so show's event hooks are attached once per instance.
    /// </summary>
    public static Halo AttachTo(Control ctl) {
      Halo halo = new Halo();
      halo.show(ctl);
      return halo;
    }

    #endregion S: AttachTo (Factory)


    #region ctor: Halo

    public Halo() {
      this.InitializeComponent();

      this.Name = "Halo";

      // new Halo unless this:
      this.FormBorderStyle = FormBorderStyle.None;
      // "windows style"
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.ControlBox = false;
      // "popup style"
      this.ShowInTaskbar = false;
      this.TopMost = false;

      this.BackColor = System.Drawing.Color.GhostWhite;
      // necessary to use "SizeGrip.Size" value and get no size grip!:
      this.SizeGripStyle = SizeGripStyle.Hide;
      // Manual placement stops Windows from choosing a position, since show sets the bounds itself
      // with SetWindowPos.
      this.StartPosition = FormStartPosition.Manual;
    }

    #endregion ctor: Halo

    #region P: InnerControl

    /// <summary>
    /// Setting this only swaps the field; the geometry, editor text and edit target computed in
    /// show stay as they were.
    /// </summary>
    public Control InnerControl {
      get { return myControl; }
      set { myControl = value; }
    }

    #endregion P: InnerControl

    #region S: Constants

    /// <summary>
    /// Each handle is dhandle pixels square and the halo is at least five handles wide and high;
    /// dborder is the gap between the control and its blue outline.
    /// </summary>
    int dhandle = 20; // handle width and height
    int dborder = 1; // distance of selected objcet from frame

    #region T: Handles

    /// <summary>
    /// Order matters: each member's position is also the index of its dhandle-wide icon in the
    /// strip bitmap that OnPaint slices.
    /// </summary>
    public enum Handles {
      debug,
      close,
      menu,
      fontSize,
      fontFamily,
      fontStroke,
    }

    /// <summary>
    /// Fixed-size table with one rectangle per Handles member, addressable by member or by its
    /// integer value.
    /// </summary>
    public class HaloRectangles {

      private Rectangle[] rects;

      public HaloRectangles() {
        rects = new Rectangle[Count];
      }

      /// <summary>
      /// Recomputed from the enum on each call, so a new Handles member gets a slot and is painted,
      /// provided show assigns its rectangle and the bitmap has its slice.
      /// </summary>
      public int Count {
        get { return Enum.GetValues(typeof(Handles)).Length; }
      }

      public Rectangle this[Handles haloHandle] {
        get { return this[(int)haloHandle]; }
        set { this[(int)haloHandle] = value; }
      }

      public Rectangle this[int i] {
        get { return rects[i]; }
        set { rects[i] = value; }
      }
    }

    #endregion T: Handles

    #endregion S: Constants

    #region F: _haloRects

    private HaloRectangles _haloRects = new HaloRectangles();

    #endregion F: _haloRects

    #region M: show

    /// <summary>
    /// Lays out the halo around aControl. Example for a 200 x 30 control: the halo is max(100, 242)
    /// = 242 wide and max(100, 72) = 100 high, the control sits at (21, 35) inside it, and each
    /// grid cell is 48.4 x 20.
    /// </summary>
    private void show(Control aControl) {
      myControl = aControl;

      System.Drawing.Point p =   // in screen coordinates:
                               myControl.PointToScreen( 
                                            new Point(0,0));
      ctlRect.Width  = myControl.Width;
      ctlRect.Height = myControl.Height;
      // The halo is the control plus a handle and a border on each side, but never smaller than
      // five handles, so every handle row and column fits even around a tiny control.
      haloRect.Width  = Math.Max(5 * dhandle, 
                                 ctlRect.Width + (dhandle + dborder) * 2);
      haloRect.Height = Math.Max(5 * dhandle, 
                                 ctlRect.Height + (dhandle + dborder) * 2);
      ctlRect.X      = (haloRect.Width - ctlRect.Width) / 2;
      ctlRect.Y      = (haloRect.Height- ctlRect.Height) / 2;
      // Shifting the halo up and left by the control's offset puts ctlRect exactly over the
      // control on screen.
      haloRect.X     = p.X - ctlRect.X;
      haloRect.Y     = p.Y - ctlRect.Y;
      dx             = haloRect.Width / 5.0;
      dy             = haloRect.Height / 5.0;

      // Arguments are grid column and row: close and menu on the top row, debug on the right side,
      // the font handles on the bottom row. With the example grid, close lands at (14, 0) and
      // debug at (207, 20).
      _haloRects[Handles.debug] = HandleRect(4, 1);
      _haloRects[Handles.close] = HandleRect(0, 0);
      _haloRects[Handles.menu] = HandleRect(1, 0);
      _haloRects[Handles.fontSize] = HandleRect(1, 4);
      _haloRects[Handles.fontFamily] = HandleRect(2, 4);
      _haloRects[Handles.fontStroke] = HandleRect(3, 4);
      myRect.X       = haloRect.X;
      myRect.Y       = haloRect.Y;
      myRect.Width   = haloRect.Width;
      myRect.Height  = haloRect.Height + editor.Height;

      // The editor sits directly below the halo area, as wide as the halo, inside the extra height
      // added to myRect.
      this.editor.SetBounds(0, this.haloRect.Height + 1, this.haloRect.Width, editor.Height);
      editor.Text = myControl.Text;

      // hook events
      MouseDown += new MouseEventHandler(Halo_MouseDown);
      MouseMove += new MouseEventHandler(Halo_MouseMove);
      MouseUp   += new MouseEventHandler(Halo_MouseUp);
      Activated += new EventHandler(Halo_Activated);
      Deactivate += new EventHandler(Halo_Deactivate);
      editor.TextChanged += new EventHandler(editor_TextChanged);

      // Noted before the halo appears, so a click on the halo can hand focus back to the control
      // that had it.
      this.focusedControl = NativeFunctions.GetFocusedControl();

      // CreateControl makes the window handle exist; SWP_NOACTIVATE then shows the form at myRect
      // without taking activation from the current window.
      CreateControl();
      NativeFunctions.SetWindowPos(Handle.ToInt32(), 0, 
                                         myRect.Left, myRect.Top,
                                         myRect.Width, myRect.Height,
                                         NativeFunctions.SWP_SHOWWINDOW | NativeFunctions.SWP_NOACTIVATE);
      this.Invalidate();
    }


    #endregion M: show

    #region M: editor_TextChanged

    /// <summary>
    /// Copies every edit straight into the inner control and repaints it at once; DoEvents pumps
    /// pending messages, so other handlers can run re-entrantly here.
    /// </summary>
    private void editor_TextChanged(object sender, EventArgs e) {
      this.myControl.Text = editor.Text;
      this.myControl.Update();
      Application.DoEvents();
    }

    #endregion M: editor_TextChanged

    #region M: HandleRect

    /// <summary>
    /// Returns a dhandle-square rectangle centred in grid cell (col, row), with fractional
    /// positions truncated. For dx = 48.4 and col 0, x = (int)((48.4 - 20) / 2) = 14.
    /// </summary>
    private Rectangle HandleRect(int col, int row) {
      Point p = new Point((int)(col * dx + (dx - dhandle)/2.0), 
                          (int)(row * dy + (dy - dhandle)/2.0));
      Size sz = new Size(dhandle, dhandle);
      return new Rectangle(p, sz);
    }

    #endregion M: HandleRect

    #region E: Mouse

    /// <summary>
    /// Hit-tests in client coordinates; the close handle is checked first and ends the halo at
    /// once.
    /// </summary>
    void Halo_MouseDown(object sender, MouseEventArgs e) {
      Log.Trace();
      Rectangle close = _haloRects[Handles.close];
      if (close.Contains(e.Location)) {
        Close();
        return;
      }

      System.Drawing.Point p = this.myControl.PointToClient(  // work out mouse position in client coordinates
                                                     this.PointToScreen(e.Location));
      p.X -= 32;
      p.Y -= 24;

      // return focus to the previously focused control
      if (this.focusedControl != null) {
        this.focusedControl.Focus();
      }

      // Inspector failures are logged and swallowed so the mouse handler never throws.
      try{
         if (_haloRects[Handles.debug].Contains(e.Location)) {
            CistalkSystem.InspectIt(this.myControl);
            return;
         }
      }catch (Exception ex) {
         Log.Exception(ex);
         return;
      }
   }
    void Halo_MouseMove(object sender, MouseEventArgs e) {
      Log.Trace();
   }
    void Halo_MouseUp(object sender, MouseEventArgs e) {
      Log.Trace();
   }

    #endregion E: Mouse

    #region E: Activate/Deactivate

    void Halo_Activated(object sender, EventArgs e) {
      Log.Trace();
   }

    /// <summary>
    /// Any loss of activation, such as a click in another window, closes the halo.
    /// </summary>
    void Halo_Deactivate(object sender, EventArgs e) {
      Log.Trace();
      Close();

   }
    #endregion E: Activate/Deactivate

    #region M: ProcessCmdKey

    /// <summary>
    /// Return closes the halo and is reported as handled; other keys follow normal processing, so
    /// the editor still receives them.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
      Log.Trace();

      if (keyData == Keys.Return) {
        Close();
        return true;
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    #endregion M: ProcessCmdKey

    #region M: OnPaint

    /// <summary>
    /// Draws the outline one dborder outside the control area, then each handle icon. With dhandle
    /// 20, handle i copies source pixels i*20 to i*20+19 of the bitmap's top row.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
      // AR outline:
      e.Graphics.DrawRectangle(System.Drawing.Pens.Blue, 
                               this.ctlRect.X     - this.dborder, 
                               this.ctlRect.Y     - this.dborder,
                               this.ctlRect.Width + this.dborder + this.dborder, 
                               this.ctlRect.Height+ this.dborder + this.dborder);

      // handles:
      Bitmap bmp = Peltaro.Properties.Resources.halos;
      // The top-left pixel's colour is made transparent through the color key, so the icons must
      // use that colour as background.
      System.Drawing.Color bgc = bmp.GetPixel(0, 0); // assume left-top background
      ImageAttributes imAtt = new ImageAttributes();
      imAtt.SetColorKey(bgc, bgc);

      for (int i = 0; i < _haloRects.Count; i++) {
        e.Graphics.DrawImage(bmp,                   // source image
                             _haloRects[i],         // destination rectangle
                             (i) * this.dhandle, 0, // source rectangle
                             this.dhandle, this.dhandle, 
                             GraphicsUnit.Pixel,    // units used
                             imAtt);                // imageAttributes
      }
      bmp.Dispose();
      imAtt.Dispose();
   }

    #endregion M: OnPaint

    #region M: OnPaintBackground

    /// <summary>
    /// Magenta equals the form's TransparencyKey, so filling the whole window with it leaves
    /// everything not painted by OnPaint or the editor see-through.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent) {
      base.OnPaintBackground(pevent);
      pevent.Graphics.FillRectangle(System.Drawing.Brushes.Magenta, 
                                    0, 0, 
                                    Bounds.Width, Bounds.Height);
   }

    #endregion M: OnPaintBackground

  }
}
