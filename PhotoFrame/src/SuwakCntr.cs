/*
 * A slider control drawn over the slideshow. Init lays out the track (ButLine) and thumb
 * (ButGuzik) horizontally or vertically from the control's size. Mouse moves clamp the thumb with
 * ValidPrm and convert its position to a 0–100 percent, which is reported through
 * ZmianaSuwaka_Proc while PodmianTxtSuwaka_Proc rewrites the caption. The background comes from
 * FormRefresh, which keeps a copy of the owner's frame and draws the part behind the control, so
 * the slider looks see-through. Init must run before Val is set or the mouse is used.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace PhotoFrame {

  /// <summary>
  /// Lets the owner replace the caption text for a given percent through the ref argument.
  /// </summary>
  public delegate void PodmianTxtSuwakaDelegate(Int32 procent, ref String tx);

  public class SuwakCntr : Control {
    
    /// <summary>
    /// NON holds until Init picks one of the other two from the control's aspect ratio.
    /// </summary>
    private enum ORIENTACJA { NON, PION, POZIOM };
    
    private ORIENTACJA orient;
    private Button ButGuzik;
    /// <summary>
    /// minPoz and maxPoz bound the track; minG and maxG are the nearest and furthest thumb
    /// positions, the range mapped to 0–100; val is the last percent.
    /// </summary>
    private Int32 minPoz, maxPoz, minG, maxG, val;
    private Button ButLine;
    private Panel PanelGrid;
    /// <summary>
    /// Copy of the owner's latest frame; this control owns it and disposes it when replaced.
    /// </summary>
    private Bitmap bmpt = null;
    /// <summary>
    /// Caption text; an empty string skips drawing the caption.
    /// </summary>
    public String tx;

    public FormRefreshDelegate FormRefreshProc = null;
    public ZmianaSuwakaDelegate ZmianaSuwaka_Proc = null;
    public PodmianTxtSuwakaDelegate PodmianTxtSuwaka_Proc = null; 

    private IContainer components;

    public Int32 Val {
      get {
        return val;
      }
      set {
        val = value;
        // The setter moves the thumb but raises no callbacks.
        SetPoz(val);
      }
    }

    public SuwakCntr() {
      InitializeComponent();
    }

    protected override void OnPaintBackground(PaintEventArgs pevent) {
    }

    /// <summary>
    /// rysuje tło z obrazkiem
    /// </summary>
    protected override void OnPaint(PaintEventArgs pe) {
      base.OnPaint(pe);
      if(bmpt != null) {
        // Drawing at -Left,-Top aligns the form-sized frame so the control shows exactly the
        // pixels behind it; nothing is drawn until FormRefresh has run.
        pe.Graphics.DrawImage(bmpt, -this.Left, -this.Top);
        if(tx == "") {
          return;
        }
        LogFont myLogFont = new LogFont();

        Int32 dpi = 96;
        myLogFont.FaceName = "Arial";
        // 12 points at 96 dpi is 16 pixels.
        myLogFont.Height = -(12 * dpi / 72);
        myLogFont.Quality = LogFontQuality.ClearType;
        myLogFont.Orientation = myLogFont.Escapement;
        myLogFont.PitchAndFamily = LogFontPitchAndFamily.Fixed;

        //LogFont : https://msdn.microsoft.com/en-us/library/windows/desktop/dd145037(v=vs.85).aspx
        // FaceName - the typeface name of the font. 
        //            If Windows NT/2000/XP, this must be less than LF_FACESIZE characters, including the terminating null character. 
        //            Windows 95/98 does not support typeface names longer than 14 characters, including the terminating null character. 
        //            The data type of this member is TCHAR because it can consist ofeither Unicode characters or ANSI characters,
        //            depending on whether UNICODE is defined during compilation. 
        // Height - Specifies the height, in logical units, of the font's character cell or the character. 
        //          The character height value (also known as the em height) is the character cell height value minus 
        //          the internal-leading value. 
        //          A positive height value specifies the size of the character cell, 
        //          whereas a negative value specifies the size of the font. 
        // Quality - Specifies the output quality the font should attempt to have when GDI attempts to find a font that matches 
        //           the attributes specified. Values are shown in the following table. 
        // Values for lfQuality https://msdn.microsoft.com/en-us/library/windows/desktop/dd145037(v=vs.85).aspx
        // 
        // ANTIALIASED_QUALITY - Font is antialiased, or smoothed, if the font supports it and the size of the font 
        //                       is not too small or too large.
        // CLEARTYPE_QUALITY - If set, text is rendered (when possible) using ClearType antialiasing method. See note below.
        // DEFAULT_QUALITY - Appearance of the font does not matter.
        // DRAFT_QUALITY - Appearance of the font is less important than when the PROOF_QUALITY value is used.
        // NONANTIALIASED_QUALITY - Font is never antialiased.
        // PROOF_QUALITY - Character quality of the font is more important than exact matching of the logical-font attributes.

        Font f = Common.FontTools.FromLogFont(myLogFont);
        SizeF sz = pe.Graphics.MeasureString(tx, f);
        Int32 x = 0, y = 0;
        // Horizontal: the caption sits one text height plus 2 below the top; vertical: 3 pixels
        // down, inside the 35-pixel margin above the track; both are centred horizontally.
        switch(orient) {
          case ORIENTACJA.POZIOM:
            x = (Int32)((Width - sz.Width) / 2);
            y = (Int32)(sz.Height + 2);
            break;
          case ORIENTACJA.PION:
            x = (Int32)((Width - sz.Width) / 2);
            y = 3;
            break;
        }
        using(SolidBrush br = new SolidBrush(Color.White)) {
          pe.Graphics.DrawString(tx, f, br, x, y);
        }
        f.Dispose();
      }
    }

    public void Init() {
      // For a horizontal slider of width 300 the track spans 5 to 295 and the 20-wide thumb has
      // minG 7 and maxG 273.
      if(Width > Height) {
        // *** poziom
        minPoz = 5;
        maxPoz = Width - 5;
        ButLine.Width = maxPoz;
        ButLine.Height = 5;
        ButLine.Left = (Width - ButLine.Width) / 2;
        ButLine.Top = (Height - ButLine.Height) / 2;
        ButGuzik.Height = 60;
        ButGuzik.Width = 20;
        minG = minPoz + 2;
        maxG = maxPoz - ButGuzik.Width - 2;
        ButGuzik.Left = minG;
        ButGuzik.Top = (Height - ButGuzik.Height) / 2;
        PanelGrid.Width = Width;
        PanelGrid.Height = 20;
        PanelGrid.Top = 0;
        PanelGrid.SendToBack();
        orient = ORIENTACJA.POZIOM;
      } else {
        // *** pion
        const  Int32 MARGINES = 35;
        maxPoz = Height - 5;
        ButLine.Height = Height - MARGINES;
        ButLine.Width = 5;
        ButLine.Left = (Width - ButLine.Width) / 2;
        ButLine.Top = Height - ButLine.Height;
        minPoz = ButLine.Top + 2;
        ButGuzik.Width = 60;
        ButGuzik.Height = 20;
        minG = minPoz + 2;
        maxG = maxPoz - ButGuzik.Height - 2;
        ButGuzik.Top = minG;
        ButGuzik.Left = (Width - ButGuzik.Width) / 2;
        PanelGrid.Width = Width;
        PanelGrid.Height = 20;
        PanelGrid.Top = 0;
        PanelGrid.SendToBack();
        orient = ORIENTACJA.PION;
      }
    }

    private void SuwakCntr_Resize(object sender, EventArgs e) {

    }

    private void SuwakCntr_MouseMove(object sender, MouseEventArgs e) {
      Int32 p = 0;
      switch(orient) {
        case ORIENTACJA.POZIOM:
          p = ValidPrm(e.X);
          ButGuzik.Left = p;
          break;
        case ORIENTACJA.PION:
          p = ValidPrm(e.Y);
          ButGuzik.Top = p;
          break;
      }
      // With minG 39 and maxG 373, p = 206 gives 167*100/334 = 50; the nearest end is 0 and the
      // far end is 100.
      val = (p - minG) * 100 / (maxG - minG);
      if(ZmianaSuwaka_Proc != null) {
        // The owner first receives the percent, then rewrites tx, and Refresh repaints the new
        // caption.
        ZmianaSuwaka_Proc(Val);
      }
      if(PodmianTxtSuwaka_Proc != null) {
        PodmianTxtSuwaka_Proc(Val, ref tx);
      }
      this.Refresh();
    }

    /// <summary>
    /// przy zmianie sprawdzam granice
    /// </summary>
    private Int32 ValidPrm(Int32 p) {
      // Both orientations clamp to the same minG..maxG range.
      switch(orient) {
        case ORIENTACJA.POZIOM:
          if(p <= minG) {
            p = minG;
          }
          if(p >= maxG) {
            p = maxG;
          }
          break;
        case ORIENTACJA.PION:
          if(p <= minG) {
            p = minG;
          }
          if(p >= maxG) {
            p = maxG;
          }
          break;
      }
      return p;
    }

    private void SetPoz(Int32 prc) {
      // Maps the percent onto minG..maxG, as the mouse handler does the other way, and then clamps.
      Int32 p = minG + (maxG - minG) * prc / 100;
      p = ValidPrm(p);

      switch(orient) {
        case ORIENTACJA.POZIOM:
          ButGuzik.Left = p;
          break;
        case ORIENTACJA.PION:
          ButGuzik.Top = p;
          break;
      }
    }

    public void FormRefresh(Bitmap _bmpt) {
      if(bmpt != null) {
        bmpt.Dispose();
      }
      // Cloned because the caller disposes its bitmap after painting; the previous copy is
      // disposed first.
      bmpt = (Bitmap)_bmpt.Clone();
      this.Refresh();
    }

    #region Kod wygenerowany przez Projektanta składników 

    /// <summary> 
    /// Wyczyść wszystkie używane zasoby.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      if(disposing && (bmpt != null)) {
        bmpt.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The track and thumb are disabled buttons that serve only as shapes; the thumb moves through
    /// the control's MouseMove handler, and PanelGrid stays hidden.
    /// </summary>
    private void InitializeComponent() {
      this.ButGuzik = new System.Windows.Forms.Button();
      this.ButLine = new System.Windows.Forms.Button();
      this.PanelGrid = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // ButGuzik
      // 
      this.ButGuzik.BackColor = System.Drawing.Color.AliceBlue;
      this.ButGuzik.Enabled = false;
      this.ButGuzik.Location = new System.Drawing.Point(0, 0);
      this.ButGuzik.Name = "ButGuzik";
      this.ButGuzik.Size = new System.Drawing.Size(72, 20);
      this.ButGuzik.TabIndex = 0;
      // 
      // ButLine
      // 
      this.ButLine.Enabled = false;
      this.ButLine.Location = new System.Drawing.Point(0, 0);
      this.ButLine.Name = "ButLine";
      this.ButLine.Size = new System.Drawing.Size(72, 20);
      this.ButLine.TabIndex = 0;
      // 
      // PanelGrid
      // 
      this.PanelGrid.Location = new System.Drawing.Point(0, 0);
      this.PanelGrid.Name = "PanelGrid";
      this.PanelGrid.Size = new System.Drawing.Size(100, 100);
      this.PanelGrid.Visible = false;
      // 
      // SuwakCntr
      // 
      this.BackColor = System.Drawing.Color.Black;
      this.Controls.Add(this.ButGuzik);
      this.Controls.Add(this.ButLine);
      this.Controls.Add(this.PanelGrid);
      this.Resize += new System.EventHandler(this.SuwakCntr_Resize);
      this.MouseMove += new MouseEventHandler(SuwakCntr_MouseMove);
      this.ResumeLayout(false);
    }
    #endregion
  } /* of Class */
} /* of NameSpace */
