/*
 * Builds a colour-picking screen around the picture box. The constructor stores the starting
 * colour and crosshair position, then lays out the swatch, the four arrow panels and the OK panel
 * and wires their handlers. Mouse moves and arrow presses both go through KontrolaZakresu, which
 * clamps the crosshair, repaints the picture box so MPaint draws the crosshair at celX/celY, and
 * copies the pixel under it into the swatch. OK closes the form and hands the swatch colour and
 * crosshair position to whichever delegates the caller set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ColorPalette 
{
	public partial class Rainbow: Form 
	{
		/// <summary>
		/// The caller sets these before OK is pressed; either may stay null, which just skips that
		/// callback.
		/// </summary>
		public Wybrano_Color_Delegate Wybrano_Color_Proc;
		public ReturnXYpos_Delegate ReturnXYpos_Proc;
		
		Color backGroundColor;
		MPanel buttonUp = new MPanel();
		MPanel buttonRight = new MPanel();
		MPanel buttonDown = new MPanel();
		MPanel buttonLeft = new MPanel();
		MPanel buttonCenter = new MPanel();
		MPanel buttonOk = new MPanel();
		
		/// <summary>
		/// Crosshair centre in picture-box coordinates, not bitmap coordinates; px and py convert
		/// between the two.
		/// </summary>
		int celX=0;
		int celY=0;

		/// <summary>
		/// Crosshair geometry in pixels: s is the side of the square outline, c the gap from the
		/// centre to each tick, and w the tick length.
		/// </summary>
		int s=55;
		int w=25;
		int c=12;
		
		/// <summary>
		/// Offset of the centred image inside the picture box, set in BudujPrzyciski.
		/// </summary>
		int px=0;
		int py=0;
		public Rainbow(Color frColor, int posX, int posY)
		{
			celX=posX;
			celY=posY;
			
			this.backGroundColor=frColor;
			
			InitializeComponent();
			
			BudujPrzyciski();
		}
		
		
		void BudujPrzyciski()
		{
		    buttonCenter.Init(ColorPalette.Properties.Resources.ok.Width, ColorPalette.Properties.Resources.ok.Height);
		    buttonCenter.BackgroundColor =backGroundColor;
		    Controls.Add(buttonCenter);
                     buttonCenter.Left=Width-buttonCenter.Width-120;
                     buttonCenter.Top = pictureBox1.Top + buttonUp.Height;
		
		    buttonUp.Init(ColorPalette.Properties.Resources.kursor_gora);
		    Controls.Add(buttonUp);
                     buttonUp.Left=buttonCenter.Left;
                     buttonUp.Top=buttonCenter.Top-buttonUp.Height;

                     buttonRight.Init(ColorPalette.Properties.Resources.kursor_prawy);
		    Controls.Add(buttonRight);
                     buttonRight.Left=buttonCenter.Right;
                     buttonRight.Top=buttonCenter.Top;
		
		    buttonDown.Init(ColorPalette.Properties.Resources.kursor_dol);
		    Controls.Add(buttonDown);
                    buttonDown.Left=buttonCenter.Left;
                    buttonDown.Top=buttonCenter.Bottom;		  
		
		    buttonLeft.Init(ColorPalette.Properties.Resources.kursor_lewy);
		    Controls.Add(buttonLeft);
                    buttonLeft.Left=buttonCenter.Left-buttonLeft.Width;
                    buttonLeft.Top=buttonCenter.Top;		  
		
		    buttonOk.Init(ColorPalette.Properties.Resources.ok);
		    Controls.Add(buttonOk);
                    buttonOk.Left=buttonCenter.Left;
                    buttonOk.Top=pictureBox1.Bottom-buttonOk.Height;

                    buttonUp.NacisnietoKlawisz_Proc=new NacisnietoKlawisz_Delegate(ButUP_Proc);
                    buttonRight.NacisnietoKlawisz_Proc=new NacisnietoKlawisz_Delegate(ButRight_Proc);
                    buttonDown.NacisnietoKlawisz_Proc=new NacisnietoKlawisz_Delegate(ButDown_Proc);
                    buttonLeft.NacisnietoKlawisz_Proc=new NacisnietoKlawisz_Delegate(ButLeft_Proc);
		    
		    buttonOk.MouseDown+=new MouseEventHandler(ButtonOkMouseDown);
		
		
		    pictureBox1.Paint+=new PaintEventHandler(MPaint);
                    pictureBox1.MouseMove+=new MouseEventHandler(MMouseMove);
		
		    // CenterImage leaves equal margins on both sides, so an image 400 wide in the 509-wide
		    // box gives px=(509-400)/2=54.
		    px=(pictureBox1.Width-pictureBox1.Image.Width)/2;
		    py=(pictureBox1.Height-pictureBox1.Image.Height)/2;
		
		    // A zero or negative coordinate means no earlier position, so the crosshair starts at
		    // the box centre, 254,240 for 509x480.
		    if (celX<=0||celY<=0)
		    {
			celX=pictureBox1.Width/2;
			celY=pictureBox1.Height/2;
		    }
		}
		
		void MPaint(object sender, PaintEventArgs e)
		{
			base.OnPaint(e);			
			DrawCelownik(e);
		}

		
		void DrawCelownik(PaintEventArgs e)
		{
			// Turns the centre into the outline's top-left corner, so celX=100 gives x=73 and a
			// square spanning 73..128.
			int x=celX-(s/2);
			int y=celY-(s/2);
			using (Pen black = new Pen(Color.Black), white = new Pen(Color.White))
			{
				e.Graphics.DrawRectangle(black,  x,    y,    s,   s );  
				e.Graphics.DrawRectangle(white, x-1,  y-1,  s+2, s+2); 
			
				e.Graphics.DrawLine(white, celX, celY-c, celX, celY-c-w);
				e.Graphics.DrawLine(black, celX+1, celY-c, celX+1, celY-c-w);
			
				e.Graphics.DrawLine(white, celX, celY+c, celX, celY+c+w);
				e.Graphics.DrawLine(black, celX+1, celY+c, celX+1, celY+c+w);

				e.Graphics.DrawLine(white, celX+c, celY, celX+c+w, celY);
				e.Graphics.DrawLine(black, celX+c, celY+1, celX+c+w, celY+1);

				e.Graphics.DrawLine(white, celX-c, celY, celX-c-w, celY);
				e.Graphics.DrawLine(black, celX-c, celY+1, celX-c-w, celY+1);
			}
			
		}
		
                Color GetClickedPixel(int x, int y)
                {
                    Bitmap bmpImage = (Bitmap)pictureBox1.Image;

                    return bmpImage.GetPixel(x, y);
                }
		
                void MMouseMove(object sender, MouseEventArgs e)
                {
                    // The pointer position is shifted up and left by 20 before clamping, so the
                    // crosshair does not sit exactly under the pointer.
                    KontrolaZakresu(e.X-20, e.Y-20);//20 bo obrazek 40x40
	        }

		/// <summary>
		/// Clamps the crosshair to the image interior: with px=54 and an image 400 wide, x stays
		/// within 55..452, and y is limited the same way.
		/// </summary>
		void KontrolaZakresu(int x, int y)
		{
		    if (x<=px+1)
			x=px+1;
                    if (y<py+1)
                            y=py+1;
                    if (x>=pictureBox1.Image.Width+px-2)
                            x=pictureBox1.Image.Width+px-2;
                    if (y>=pictureBox1.Image.Height+py-2)
                            y=pictureBox1.Image.Height+py-2;

		    celX=x;
		    celY=y;
		
                    // Refresh repaints at once, so MPaint draws the crosshair at the new celX/celY
                    // before the swatch is updated.
                    pictureBox1.Refresh();
                    // Subtracting px and py gives bitmap coordinates, which the clamp keeps within
                    // 1..Width-2, so GetPixel stays inside the bitmap.
                    buttonCenter.BackgroundColor=GetClickedPixel(celX-px, celY-py);
                    buttonCenter.Refresh();		
		}
		
		
                /// <summary>
                /// Each arrow moves the crosshair one pixel and reuses the clamp, so the swatch
                /// updates exactly as it does for the mouse.
                /// </summary>
                void ButUP_Proc()//gora
                {
                    int y=celY-1;			
                    KontrolaZakresu(celX,  y );
                }
                void ButDown_Proc()//dol
                {
                    int y=celY+1;
            	    KontrolaZakresu(celX, y );
                }
                void ButRight_Proc()//prawy
                {
                    int x=celX+1;
                    KontrolaZakresu( x, celY);			    
                }
                void ButLeft_Proc()//lewy
                {
                    int x=celX-1;
		    KontrolaZakresu(x, celY );			    
                }
                
                void ButtonOkMouseDown(object sender, MouseEventArgs e)
		{
			// The form is hidden and closed first; the callbacks then receive the swatch colour
			// and crosshair position still held in the fields.
			Visible = false; 
			Close();
                   
			if (Wybrano_Color_Proc!=null)
                            Wybrano_Color_Proc(buttonCenter.BackgroundColor);
			if (ReturnXYpos_Proc!=null)
                            ReturnXYpos_Proc(celX, celY);
			Wybrano_Color_Proc=null;			
		}

		void Rainbow_Load(object sender, EventArgs e)
		{
			Location = Point.Empty; // na urządzeniu okno stoi od początku ekranu; pod Mono domyślne miejsce to (22,22)
		}	
		
	}
}
