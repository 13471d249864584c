/*
 * Runs the full-screen slideshow. Form1_Load reads the saved config, lists the picture folder and
 * starts timer1, whose ticks swap in the next loadable image and repaint. Every paint builds one
 * offscreen frame from the picture, an optional centred notice, alerts from Message2P2 and the
 * DrawStatus overlay, then gives a copy to the speed slider and draws it on screen. The slider is
 * shown only with the cfg argument; it sets timer1's interval through procent2val and records the
 * percent in cfg.speed, which is written back on close. flStop is set first when closing, and it
 * makes painting and loading return early.
 */
using System;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WidgetCommon;
using Microsoft.WindowsCE.Forms;

namespace PhotoFrame {
  public partial class Form1 : Form {
    /// <summary>
    /// Shown in the big font when neither folder exists or the folder has no files; the slideshow
    /// timer is then never started.
    /// </summary>
    private const String PIC_NOT_FOUND = "No pictures found";
    private const String NIE_MOGE_ZLADOWAC_PLIKU = "I can not load file:\n{0}";
    private System.Windows.Forms.Timer timer1;
    private Font fnlfBIG;
    private Font fnlfMEDIUM;
    /// <summary>
    /// Font used by ShowAnotherMessage; it is assigned together with msgInfo, either fnlfBIG or
    /// fnlfMEDIUM.
    /// </summary>
    private Font fnlfAct;
    private Message2P2 Message2P2;

    /// <summary>
    /// Slide interval limits in milliseconds; procent2val clamps every slider percent into this
    /// range.
    /// </summary>
    private int timerMin = 1000, timerMax = 90000;
    private SuwakCntr suwakCfg = new SuwakCntr();
    private ClassCFG cfg = new ClassCFG();
    /// <summary>
    /// Working-area size used to fill the notice background and to lay out alerts, unlike
    /// DrawStatus, which gets the full screen bounds.
    /// </summary>
    private readonly int w = Screen.PrimaryScreen.WorkingArea.Width;
    private readonly int h = Screen.PrimaryScreen.WorkingArea.Height;
    private WidgetCommon.DrawStatus DrawStatus;
    private System.Windows.Forms.Timer timerDrawStatus;
    /// <summary>
    /// Index into pliki of the next file to try; LoadPicByIndex moves it past each shown picture
    /// and sets it to pliki.Length when the list is used up.
    /// </summary>
    private int numPic = 0;
    /// <summary>
    /// Currently displayed picture, or null when none is loaded; timer1_Tick disposes it before
    /// replacing it.
    /// </summary>
    private Bitmap BmpSystemMsg = null;
    private System.IO.FileInfo[] pliki;
    private BuffMessagesSaver messagesSaver = null;
    /// <summary>
    /// Notice text drawn over the picture; null or empty means no notice, and a successful load
    /// resets it to empty.
    /// </summary>
    private String msgInfo = null;
    /// <summary>
    /// Receives each finished offscreen frame; ShowCFG attaches the slider's FormRefresh here.
    /// </summary>
    private FormRefreshDelegate FormRefresh_Proc = null;
    private Boolean flCfg = false;
    /// <summary>
    /// Set once closing begins, so OnPaint and LoadPicByIndex return without touching the screen or
    /// files.
    /// </summary>
    private Boolean flStop = false;

    private System.ComponentModel.IContainer components;

    public Form1(string[] args) {
      // Heights 100 and 20 give the big notice font and the medium one used for file-path
      // messages.
      LogFont lfBig = new LogFont();
      lfBig.FaceName = "Arial";
      lfBig.Height = 100;
      lfBig.Quality = LogFontQuality.AntiAliased;
      fnlfBIG = Common.FontTools.FromLogFont(lfBig);
      LogFont lfMedium = new LogFont();
      lfMedium.FaceName = "Arial";
      lfMedium.Height = 20;
      lfMedium.Quality = LogFontQuality.AntiAliased;
      fnlfMEDIUM = Common.FontTools.FromLogFont(lfMedium);

      InitializeComponent();
      CmdLinePrms(args);
      DrawStatus = new WidgetCommon.DrawStatus(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
      DrawStatus.BufStatus = new BufStatus();
      DrawStatus.XmlLoadEndedProc += new XmlLoadEndedDelegate(RefreshAlert);
    }

    private void CmdLinePrms(String[] args) {
      for(int i = 0; i < args.Length; i++) {
        String tx = args[i];
        // Only an exact, case-sensitive "cfg" turns on config mode; other arguments are ignored.
        if(tx == "cfg") {
          flCfg = true;
        }
      }
    }

    /// <summary>
    /// Left empty so the background is not erased before OnPaint covers the whole client area,
    /// which would flicker.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent) {
    }

    /// <summary>
    /// rysuje tło z obrazkiem
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
      if(flStop) {
        return;
      }

      // Everything is drawn into a client-sized offscreen bitmap and copied to the screen in one
      // DrawImage; the finally block shows whatever was drawn even if a step throws.
      using(Bitmap bmpOffscr = new Bitmap(ClientRectangle.Width, ClientRectangle.Height)) {
        using(Graphics gOff = Graphics.FromImage(bmpOffscr)) {
          // nowa bitmapa w Mono jest przezroczysta (w CE czarna): bez tego zostaje poprzedni obrazek
          gOff.Clear(BackColor);
          try {
            if(BmpSystemMsg != null) {
              // Centres the picture at its own size; a picture larger than the client gets
              // negative offsets and is cropped around its centre.
              int y = (ClientRectangle.Height - BmpSystemMsg.Height) / 2;
              int x = (ClientRectangle.Width - BmpSystemMsg.Width) / 2;
              // ********* rysuję bitmape
              gOff.DrawImage(BmpSystemMsg, x, y);
            }

            // *** inny message na wierz jeżeli trzeba
            ShowAnotherMessage(gOff);

            // Order matters: the notice fills the screen black over the picture, then alerts and
            // status are drawn on top of both.
            WidgetCommon.DrawAlert.Print(messagesSaver, gOff, Color.White, w, h);
            // *** message TOPOLOGIA
            DrawStatus.Print(gOff);

            // *** fancy refresh
            if(FormRefresh_Proc != null) {
              // Runs before the blit so the slider gets the same frame; FormRefresh clones it
              // because bmpOffscr is disposed when the using block ends.
              FormRefresh_Proc(bmpOffscr);
            }
          } finally {
            // *** main refresh
            e.Graphics.DrawImage(bmpOffscr, 0, 0);
          }
        }
      }
    }

    /// <summary>
    /// rysuje inny komunikat na rysunek obrazka
    /// </summary>
    private void ShowAnotherMessage(Graphics gOff) {
      if(String.IsNullOrEmpty(msgInfo)) {
        return;
      }

      // Blanks the working area so the text stands alone on black; the text itself is centred on
      // the form's Width and Height.
      using(SolidBrush brBlack = new SolidBrush(Color.Black)) {
        gOff.FillRectangle(brBlack, new Rectangle(0, 0, w, h));
      }

      SizeF sz = gOff.MeasureString(msgInfo, fnlfAct);
      using(SolidBrush brWhite = new SolidBrush(Color.White)) {
        gOff.DrawString(msgInfo, fnlfAct, brWhite, (Width - sz.Width) / 2, (Height - sz.Height) / 2);
      }
    }

    /// <summary>
    /// pobieram listę plików z określonego katalogu
    /// </summary>
    /// <returns>false nie ma plików graficznych</returns>
    private Boolean LoadPicFilesFromDirectory() {
      try {
        // The memory-card folder is tried first and the relative Resources folder second; if
        // neither exists there is nothing to show.
        String path = "Storage Card/Pictures/";
        // *** jeżeli nie ma w devicesdie to sprawdzam czy na kompie w oknach
        if(!Directory.Exists(path)) {
          path = "Resources/screenSaver/Album/";
          if(!Directory.Exists(path)) {
            return false;
          }
        }

        DirectoryInfo di = new DirectoryInfo(path);
        // All files are listed; LoadPicByIndex skips the non-image ones by extension.
        pliki = di.GetFiles("*.*");
        if(pliki.Length <= 0) {
          return false;
        }
      } catch(Exception xc) {
        MessageBox.Show("LoadPicFilesFromDirectory " + xc.Message);
        return false;
      }
      // The index rewinds only after a successful listing.
      numPic = 0;
      return true;
    }

    private void Form1_Load(object sender, EventArgs e) {
      this.Message2P2 = new Message2P2();
      this.Message2P2.RcvMessBytesAlertProc += new RcvMessBytes_Delegate(this.RvcAlert);
      this.Message2P2.RcvMessBytesStatusProc += new RcvMessBytes_Delegate(this.RvcStatus);

      timerDrawStatus.Enabled = true;
   
      // The config is read before the folder check, so cfg.speed is loaded even when no pictures
      // exist.
      new Config().ReadCFG(ref cfg);
      // Maximized bez menedżera okien (X11) nie zajmuje ekranu; Resize stąd pokazuje suwak (cfg) już z cfg.speed
      Bounds = Screen.PrimaryScreen.Bounds;
      if (!LoadPicFilesFromDirectory()) {
        msgInfo = PIC_NOT_FOUND;
        fnlfAct = fnlfBIG;
        return;
      }

      // cfg.speed is a percent turned into timer1's interval; the first picture is loaded at once
      // instead of one tick later.
      SuwakSpeedProcent(cfg.speed);

      BmpSystemMsg = LoadPicByIndex();
      timer1.Enabled = true;
    }

    private delegate void DelegacjaRefreshAlert();

    /// <summary>
    /// odświeża ekran (alerty, status) w wątku formularza
    /// </summary>
    private void RefreshAlert() {
      if(!IsHandleCreated) {
        return;
      }
      if(InvokeRequired) {
        BeginInvoke(new DelegacjaRefreshAlert(RefreshAlert));
        return;
      }
      Refresh();
    }

    private void RvcAlert(Object obj) {
      messagesSaver = (BuffMessagesSaver)obj;
    }

    private void RvcStatus(Object obj) {
      // A null status is ignored and the current status buffer stays as it is.
      if(obj == null) {
        return;
      }
      
      DrawStatus.BufStatus.SetStus((BufStatus)obj);
      // *** fancy refresh
      RefreshAlert();
    }
    
    /// <summary>
    /// wyłuskuje następny plik z listy i ładuje do bitmapy 
    /// </summary>
    /// <returns>null kiedy nie zainicjowie</returns>
    private Bitmap LoadPicByIndex() {
      // i records how far the loop got (1 extension, 2 existence, 3 path, 4 decode, 6 missing
      // path) and is shown in the error box.
      Int32 i = 0;
      try {
        Int32 n = pliki.Length;
        // Reaching the end rereads the folder and rewinds to the first file, so the show loops.
        if(numPic >= n) {
          LoadPicFilesFromDirectory();
          numPic = 0;
          n = pliki.Length;
        }

        // With files a.txt, b.jpg, c.png and numPic 0, a is skipped, b loads and numPic becomes 2;
        // the next call loads c and sets 3; the call after that rewinds to 0.
        for(Int32 inx = numPic; inx < n; inx++) {
          if(flStop) {
            return null;
          }

          i = 1;
          // *** odcinam kropkę
          String ext = pliki[inx].Extension.TrimStart('.').ToUpper();
          // *** najpierw sprawdzę typ pliku
          if(ext != "BMP" && ext != "JPG" && ext != "JPEG" && ext != "JPE" && ext != "PNG") {
            continue;
          }

          // *** zakładam że na początku jest plik i chcemy go wyłuskać
          i = 2;
          numPic = inx;
          if(!pliki[numPic].Exists) {
            // *** znaczy że ten plik jest mi niepotrzebny zmiejszam wagę index i mogę spróbować ładować od nowa
            numPic++;
            continue;
          }

          // *** moje jeżeli dobry plik w tabeli plików to zwiększam index o 1
          i = 3;
          // Advanced before decoding, so a file that fails to load is not retried on the next
          // tick.
          numPic++;
          if(!File.Exists(pliki[inx].FullName)) {
            i = 6;
            return null;
          }

          i = 4;
          try {
            // *** udało się załadować z pliku to zwracam bitmapę
            msgInfo = "";
            return new Bitmap(pliki[inx].FullName);
          } catch(Exception) {
            // *** tego pliku nie mogę załadować do bitmapy
            fnlfAct = fnlfMEDIUM;
            msgInfo = String.Format(NIE_MOGE_ZLADOWAC_PLIKU, pliki[inx].FullName);
            return null;
          }
        }
        // No image was found from numPic onward, so the next call rewinds.
        numPic = n;
      } catch(Exception xc) {
        MessageBox.Show("LoadPicByIndex " + xc.Message + " " + xc.InnerException + " p=" + i+"");
        Thread.Sleep(10000);
      }
      return null;
    }

    /// <summary>
    /// odrysowuję bitmapę
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e) {
      try {
        // The form is disabled while the picture is swapped and re-enabled in finally, even if
        // loading throws.
        this.Enabled = false;
        if(BmpSystemMsg != null) {
          BmpSystemMsg.Dispose();
        }

        BmpSystemMsg = LoadPicByIndex();

        this.Refresh();
      } finally {
        this.Enabled = true;
      }
    }

    private void Form1_MouseDown(object sender, MouseEventArgs e) {
      timerDrawStatus.Enabled = false;
      Close();
    }

    private void ZamkniecieFotoFrame() {
      try {
        // flStop comes first so paints and a running LoadPicByIndex stop before the timers are
        // turned off.
        flStop = true;
        timerDrawStatus.Enabled = false;
        timer1.Enabled = false;
        // Saved only in cfg mode, where the slider can change cfg.speed.
        if(flCfg) {
          new Config().WriteCFG(cfg);
        }
        Thread.Sleep(100);
        Visible = false;
      } catch(Exception xc) {
        MessageBox.Show("ZamkniecieFotoFrame " + xc.Message);
      }
    }

    private void ShowCFG() {
      // 65×400 is taller than wide, so Init lays the slider out vertically, 50 pixels from the
      // right edge and centred vertically.
      suwakCfg.Width = 65;
      suwakCfg.Height = 400;
      suwakCfg.Init();
      suwakCfg.Left = this.Width - suwakCfg.Width - 50;
      suwakCfg.Top = (this.Height - suwakCfg.Height) / 2;
      // Set after Init, which computes the bounds SetPoz clamps against.
      suwakCfg.Val = cfg.speed;
      suwakCfg.BringToFront();
      suwakCfg.ZmianaSuwaka_Proc = new ZmianaSuwakaDelegate(SuwakSpeedProcent);
      suwakCfg.PodmianTxtSuwaka_Proc = new PodmianTxtSuwakaDelegate(SuwakTXT);
      FormRefresh_Proc = new FormRefreshDelegate(suwakCfg.FormRefresh);
      Controls.Add(suwakCfg);
      String txSpeed = procent2txt(suwakCfg.Val);
      suwakCfg.tx = String.Format("Speed\n{0}[s]", txSpeed);
      this.Refresh();
    }

    /// <summary>
    /// przeliczenie procent - > val z sprawdzeniem granic
    /// </summary>
    private Int32 procent2val(Int32 procent) {
      // Percent of 90000 ms, clamped: 50 gives 45000; 1 gives 900, which is raised to 1000.
      Int32 val = timerMax * procent / 100;
      if(val <= timerMin) {
        val = timerMin;
      }
      if(val >= timerMax) {
        val = timerMax;
      }
      return val;
    }

    // *****************
    // *** DELEGACJE ***
    // *****************

    /// <summary>
    /// pokazuje property w [sekundach] do wyświetlenia w labelu
    /// </summary>
    private String procent2txt(Int32 procent) {
      // Every caption update stores the percent, and that value is what gets saved on close.
      cfg.speed = procent;
      // The division is on integers, so only whole seconds show: 45 percent gives 40500 ms and
      // shows 40.
      Single sek = procent2val(procent) / 1000;
      return String.Format("{0:0}", sek);
    }

    private void SuwakTXT(Int32 procent, ref String tx) {
      String txSpeed = procent2txt(procent);
      tx = String.Format("Speed\n{0}[s]", txSpeed);
    }

    private void SuwakSpeedProcent(Int32 procent) {
      timer1.Interval = procent2val(procent);
    }

    /// <summary>
    /// wywoła sie jak zmiana bitmapy lub zmiana rozmiaru okna
    /// </summary>
    private void Form1_Resize(object sender, EventArgs e) {
      if(flCfg) {
        ShowCFG();
      }
    }

    private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
      // Both a tap and a system close end up in ZamkniecieFotoFrame.
      timerDrawStatus.Enabled = false;
      ZamkniecieFotoFrame();
    }

    private void timerDrawStatus_Tick(object sender, EventArgs e) {
      if(DrawStatus != null) {
        DrawStatus.PollStatus();
      }
    }

    #region Kod generowany przez Projektanta formularzy linuks

    #region Dispose

    protected override void Dispose(Boolean disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region InitializeComponent

    /// <summary>
    /// timer1 starts at 3000 ms until Form1_Load applies cfg.speed; timerDrawStatus polls status
    /// every second.
    /// </summary>
    private void InitializeComponent()
    {
      this.timer1 = new System.Windows.Forms.Timer();
      this.timerDrawStatus = new System.Windows.Forms.Timer();
      this.SuspendLayout();
      // 
      // timer1
      // 
      this.timer1.Interval = 3000;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // timerDrawStatus
      // 
      this.timerDrawStatus.Interval = 1000;
      this.timerDrawStatus.Tick += new System.EventHandler(this.timerDrawStatus_Tick);
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.Black;
      this.ClientSize = new System.Drawing.Size(640, 480);
      this.ControlBox = false;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "Form1";
      this.Text = "Form1";
      this.TopMost = true;
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      this.Load += new System.EventHandler(this.Form1_Load);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
      this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
      this.Resize += new System.EventHandler(this.Form1_Resize);
      this.ResumeLayout(false);
    }

    #endregion

    #endregion
  }
}
