/*
 * Draws one player's scoring peg as a short, thick, round-ended stroke on the board and checks
 * whether the mouse is over it. The position comes from BoardGraphicsClass.points, looked up by
 * player and point value. Y is scaled by the owner's height over a 500-unit base, less 76 pixels
 * when score assist is on. SetOptionForm must run before ResetColor because the colors come from
 * the options form. MouseMove turns the pen white on hover, and ResetColor restores the player
 * color.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cribbage2D
{
	/// <summary>
	/// Summary description for Peg.
	/// </summary>
	public class Peg
	{
		private Pen pegPen;
		private FormOptions formOptions;
		private int pegPointValue;
		private bool isHighlighted=false;
		private int player=1;

		public bool IsHighlighted{get{return isHighlighted;}}
		public int PegPointValue{get{return pegPointValue;}}

		public Peg(bool myPeg)
		{
			// Player 0 is the opponent and 1 is the local side; this picks the points row and the
			// peg color.
			if(myPeg==false)player=0;

			Point[] linePoints={new Point(-2,-2), new Point(0,0), new Point(2,-2)};
			GraphicsPath arrowPath=new GraphicsPath();
			arrowPath.AddLines(linePoints);
			CustomLineCap endCap=new CustomLineCap(null,arrowPath);
			endCap.SetStrokeCaps(LineCap.Round,LineCap.Round);
			LineCap sc=LineCap.Flat;
			LineCap ec=LineCap.Flat;
			// Reading the caps back gives the Round caps just set, so only round ends reach the
			// pen, not the arrow path.
			endCap.GetStrokeCaps(out sc, out ec);
			pegPen=new Pen(Color.Black,7f);
			pegPen.StartCap=sc;
			pegPen.EndCap=ec;
		}

		public void ResetColor()
		{
			if(player==0)
				pegPen.Color=formOptions.OpponentPegColor.BackColor;
			else 
				pegPen.Color=formOptions.MyPegColor.BackColor;
		}

		public void MouseMove(MouseEventArgs e, int ownerHeight, bool scoreAssistOn)
		{
			int yOffset=76;
			if(scoreAssistOn==false)yOffset=0;
			// Size depends on the hole within a 61-hole run: 0–10 and 51–60 give 3, 11–20 and
			// 41–50 give 2, 21–40 give 1. For example, 65 % 61 = 4 gives size 3.
			int holeInRun=pegPointValue%61;
			int sizeInd=1;
			if(holeInRun<61)sizeInd=3;
			if(holeInRun<51)sizeInd=2;
			if(holeInRun<41)sizeInd=1;
			if(holeInRun<31)sizeInd=1;
			if(holeInRun<21)sizeInd=2;
			if(holeInRun<11)sizeInd=3;
			PointF arrowPoint=BoardGraphicsClass.points[player,pegPointValue];
			float multi=(float)(ownerHeight-yOffset)/500f;
			arrowPoint.Y=arrowPoint.Y*multi;
			isHighlighted=false;
			// The hit box spans from 3 pixels past the tip to slightly beyond the far end of the
			// drawn stroke at (X-5-2s, Y-15-2s).
			if(e.X>arrowPoint.X-8-sizeInd*2 && e.X<arrowPoint.X+3
				&& e.Y>arrowPoint.Y-18-sizeInd*2 && e.Y<arrowPoint.Y+3)
			{
				isHighlighted=true;
				// Moving away does not undo this white; only ResetColor does.
				pegPen.Color=Color.White;
			}
		}

		public void Draw(Graphics g, int ownerHeight, bool scoreAssistOn)
		{
			int yOffset=76;
			if(scoreAssistOn==false)yOffset=0;
			int holeInRun=pegPointValue%61;
			int sizeInd=1;
			if(holeInRun<61)sizeInd=3;
			if(holeInRun<51)sizeInd=2;
			if(holeInRun<41)sizeInd=1;
			if(holeInRun<31)sizeInd=1;
			if(holeInRun<21)sizeInd=2;
			if(holeInRun<11)sizeInd=3;
			if(sizeInd==1)pegPen.Width=5;
			if(sizeInd==2)pegPen.Width=6;
			if(sizeInd==3)pegPen.Width=7;
			PointF arrowPoint=BoardGraphicsClass.points[player,pegPointValue];
			float multi=(float)(ownerHeight-yOffset)/500f;
			arrowPoint.Y=arrowPoint.Y*multi;
			g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			g.DrawLine(pegPen, arrowPoint.X, arrowPoint.Y,arrowPoint.X-5-sizeInd*2, arrowPoint.Y-15-sizeInd*2);
		}
		
		public void SetPointValue(int pv)
		{
			pegPointValue=pv;
			// Values are capped at 121, the game-ending hole, which also bounds the points lookup.
			if(pegPointValue>121)pegPointValue=121;
		}

		public void SetOptionForm(FormOptions formOptions)
		{
			this.formOptions=formOptions;
			ResetColor();
		}
	}
}
