/*
 * Draws a cribbage table onto a control and turns mouse clicks on it into game moves. PaintEvent
 * is hooked to the control's Paint event; it reads the flags in gameFlow.GameState and draws the
 * layer for each active state in turn, scaling every card size from a 592 by 384 reference.
 * MouseDown repeats the same geometry to hit-test clicks, then edits GameState or calls into
 * gameFlow and its Deck, and repaints through RenderGraphics. Both share the cardSelected flags,
 * which painting uses to raise chosen cards, and SetGameFlow must run before the first paint or
 * click.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;

namespace Cribbage2D
{
	public class TableGraphicsClass
	{
		/// <summary>
		/// The control everything is drawn on; its Width and Height drive every size computed
		/// below.
		/// </summary>
		private Control owner;
		/// <summary>
		/// Reached by walking three parents up from the control, so the constructor's cast needs
		/// exactly that chain ending in a Form1; it supplies the background, card back image,
		/// options and the left text panel.
		/// </summary>
		private Form1 form1;
		/// <summary>
		/// Reference control size at which a card is 151 by 200 pixels; actual card size is the
		/// control size divided by these and multiplied by those figures.
		/// </summary>
		private float standardWidth=592;
		private float standardHeight=384;
		/// <summary>
		/// Image of the face-down deck shown at the left edge while cards are in play or hands are
		/// counted.
		/// </summary>
		private Bitmap deckStack;
		/// <summary>
		/// Side view of the deck used as the cutting target; MouseDown's cut hit box matches where
		/// it is drawn at (100,12), 100 by 40.
		/// </summary>
		private Bitmap sideStack;
		private GameFlowClass gameFlow;
		/// <summary>
		/// One raised/lowered flag per position in the player's six-card hand, shared by painting
		/// (raise) and MouseDown (toggle); InitGame clears them.
		/// </summary>
		private bool [] cardSelected = new bool[6];
	
		public TableGraphicsClass(Control owner)
		{
			this.owner = owner;
			// Throws on the cast if the control is not nested three levels inside a Form1.
			form1 = (Form1) owner.Parent.Parent.Parent;
			// Painting is wired up here, before gameFlow exists, so SetGameFlow must be called
			// before the control first paints or PaintEvent dereferences null.
			owner.Paint += new System.Windows.Forms.PaintEventHandler(PaintEvent);
			// Both images are loaded from a cards folder resolved against the current working
			// directory.
			this.deckStack = new Bitmap("cards"+System.IO.Path.DirectorySeparatorChar+"deck.png");
			this.sideStack = new Bitmap("cards"+System.IO.Path.DirectorySeparatorChar+"side.png");
		}

		#region Render
		/// <summary>
		/// Supplies the game state and deck that both PaintEvent and MouseDown read from on every
		/// call.
		/// </summary>
		public void SetGameFlow(GameFlowClass gameFlowIn)
		{
			gameFlow = gameFlowIn;
		}

		/// <summary>
		/// Control.Refresh invalidates and repaints right away, so MouseDown can show the player's
		/// card before it pauses for the computer's reply.
		/// </summary>
		public void RenderGraphics()
		{
			this.owner.Refresh();
		}
		
		/// <summary>
		/// Draws the table in fixed order, later layers over earlier ones: background, startup and
		/// lounge banners, the in-play layout, counting layouts, prompts, buttons, cutting view,
		/// then the score text. Several state flags can be set at once, so more than one block can
		/// draw in a single pass.
		/// </summary>
		private void PaintEvent(object sender, PaintEventArgs e)
		{
			// Scales the 151 by 200 card to the control; for a 740 by 480 control, 740/592*151
			// gives 188.75 wide and 480/384*200 gives 250 tall.
			float cardWidth=owner.Width/standardWidth*151.0f;
			float cardHeight=owner.Height/standardHeight*200.0f;

			e.Graphics.DrawImage(form1.formOptions.Background,0,0,owner.Width,owner.Height);
			if (gameFlow.GameState.Contains(GameStates.Startup)) 
			{
				// The startup flag is cleared while painting, so the welcome banner shows on the
				// first paint only and is gone on the next repaint.
				gameFlow.GameState.Remove(GameStates.Startup);
				Rectangle rect= new Rectangle(20,100,330,110);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Yellow, 
					Color.DarkBlue,
					LinearGradientMode.BackwardDiagonal );
				e.Graphics.DrawString ("Welcome To Cribbage.Net",
					new Font("Ariel",36f), brush,rect,StringFormat.GenericDefault);
			}

			if (gameFlow.GameState.Contains(GameStates.WaitingToSelectLounge)) 
			{
				Rectangle rect= new Rectangle(20,100,400,160);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Yellow, 
					Color.DarkBlue,
					LinearGradientMode.BackwardDiagonal );
				e.Graphics.DrawString ("Please Select a Lounge to Enter",
					new Font("Ariel",36f), brush,rect,StringFormat.GenericDefault);
			}

			// Table layout while cards are in hand or being played: opponent fan, deck with cut
			// card, crib, the player's hand and the cards played so far.
			if (gameFlow.GameState.Contains(GameStates.ShowCards)) 
			{
				// During the play the fan shows the opponent's remaining play cards instead of the
				// full hand.
				ArrayList cardList=gameFlow.Deck.OpponentCards;

				if (gameFlow.GameState.Contains(GameStates.PlayingCards)) 
				{
					cardList=gameFlow.Deck.OpponentPlayCards;
				}
				float angle=-15.0f;
				float scale=0.4f;
				// Half of the drawn size at 40% scale; with cardWidth 151 this is 30.2, so each
				// fanned back is drawn 60.4 wide.
				float currentWidth=cardWidth/2*scale;
				float currentHeight=cardHeight/2*scale;
				int numOnTop=cardList.Count;
				// Offline the fan is capped at four backs, even if the list holds more cards.
				if ((!gameFlow.AmPlayingOnline)&&(numOnTop>4)) numOnTop = 4;
				for (int i=0;i<numOnTop;i++)
				{
					// Move it up to the upper left corner, so Rotate will rotate
					// this card around its own center
					float tempCardDisplayX=currentWidth/2+i*3;
					float tempCardDisplayY=currentHeight/2-i*1.5f;

					// Translate to the card's centre, then prepend the rotation so the card turns
					// about its own centre; the two reverse calls after drawing put the transform
					// back so later drawing is not rotated.
					e.Graphics.TranslateTransform( tempCardDisplayX+currentWidth, tempCardDisplayY+currentHeight);
					e.Graphics.RotateTransform(angle,   System.Drawing.Drawing2D.MatrixOrder.Prepend);
					
					// Draw the card
					e.Graphics.DrawImage(form1.formOptions.BackImage,
									-currentWidth,
									-currentHeight,
									currentWidth*2,
									currentHeight*2);

					// Restore the rotation
					e.Graphics.RotateTransform(-angle,   System.Drawing.Drawing2D.MatrixOrder.Prepend);
					// Restore the Translation
					e.Graphics.TranslateTransform( -tempCardDisplayX-currentWidth, 
                       -tempCardDisplayY-currentHeight ) ;

					// Each next card turns 10 degrees more, so four cards lie at -15, -5, 5 and 15
					// degrees, and sit 3 pixels right and 1.5 up from the one before.
					angle+=10;
				}
				// While cutting, the cutting view at the bottom of this method replaces the deck
				// stack.
				if (!gameFlow.GameState.Contains(GameStates.Cutting))
				{
					e.Graphics.DrawImage(deckStack,
										5,
										(owner.Height-cardHeight)/2,
										owner.Width/standardWidth*157*0.8f,
										owner.Height/standardHeight*221*0.8f);	
					if (gameFlow.GameState.Contains(GameStates.ShowCutCard))
					{
						// The cut card is drawn face up on top of the stack only once ShowCutCard
						// is set; before that a card back sits there.
						e.Graphics.DrawImage(Deck.faceImages[gameFlow.Deck.cutCard],	
							5+cardWidth*0.03f,
							(owner.Height-cardHeight+cardHeight*0.05f)/2,
							cardWidth*0.78f,
							cardHeight*0.78f);
					}
					else 
					{
						e.Graphics.DrawImage(form1.formOptions.BackImage,
							5+cardWidth*0.03f,
							(owner.Height-cardHeight+cardHeight*0.05f)/2,
							cardWidth*0.78f,
							cardHeight*0.78f);
					}
				}
				float offset=0;
				int numCribCards=gameFlow.Deck.CribCards.Count;
				int cribtop=(owner.Top);
				// The crib sits top right, or bottom right when it is the player's deal.
				if (gameFlow.GameState.Contains(GameStates.MyDeal))
				{
					cribtop=owner.Bottom-(int)cardHeight;
				}
				// Offline, an empty crib still shows two backs; online the crib's real count is
				// drawn, even zero.
				if (!gameFlow.AmPlayingOnline&& numCribCards==0)
				{
					numCribCards=2;
				}
				for (int i=0;i<numCribCards;i++)
				{
					e.Graphics.DrawImage(form1.formOptions.BackImage,
										owner.Width -cardWidth+offset,
										cribtop + offset,
										cardWidth*0.78f,
										cardHeight*0.78f);
					// Each crib card shifts right and down by a fifteenth of a card width, giving
					// a diagonal stack.
					offset+=cardWidth/15;
				}
				offset=0;
				int j=0;
				cardList=gameFlow.Deck.MyCards;
				if (gameFlow.GameState.Contains(GameStates.PlayingCards)) 
				{
					cardList=gameFlow.Deck.MyPlayCards;
				}
				// Cards overlap by half a width, so card j starts at j*0.5*cardWidth and only its
				// left half is visible except for the last; MouseDown uses the same spacing to
				// hit-test.
				foreach(int card in cardList)
				{
					float yadjust=0;
					// A selected card is raised by a tenth of the space left above a card; at 384
					// high that is (384-200)/10 = 18.4 pixels.
					if (cardSelected[j]) yadjust+=(owner.Height-cardHeight)/10;
					e.Graphics.DrawImage(Deck.faceImages[card],	
						offset*cardWidth,
						owner.Height-cardHeight/2-yadjust,
						cardWidth,
						cardHeight);
					offset+=0.5f;
					j++;
				}
				offset=0;
				cardList=gameFlow.Deck.AllPlayedCards;
				try
				{

					// Played cards form a row right of the deck, each shifted 8*0.03 = 0.24 of a
					// card width.
					foreach(int card in cardList)
					{
						e.Graphics.DrawImage(Deck.faceImages[card],	
							+cardWidth+5+offset*cardWidth*0.03f,
							(owner.Height-cardHeight+cardHeight*0.05f)/2,
							cardWidth*0.78f,
							cardHeight*0.78f);
						offset+=8;
					}
				}
				catch (System.InvalidOperationException)
				{
					RenderGraphics();
				}
			}
				
				
  	
			// Counting layout: the deck with the cut card face up, the crib backs unless a crib is
			// being shown face up, and the Ok button.
			if (gameFlow.GameState.Contains(GameStates.CountingHands)) 
			{
				e.Graphics.DrawImage(deckStack,
									5,
									(owner.Height-cardHeight)/2,
									owner.Width/standardWidth*157*0.8f,
									owner.Height/standardHeight*221*0.8f);	
				e.Graphics.DrawImage(Deck.faceImages[gameFlow.Deck.cutCard],	
					5+cardWidth*0.03f,
					(owner.Height-cardHeight+cardHeight*0.05f)/2,
					cardWidth*0.78f,
					cardHeight*0.78f);

				// Here an empty crib is shown as two backs whether or not play is online.
				if ((!gameFlow.GameState.Contains(GameStates.ShowCards))
								&&(!gameFlow.GameState.Contains(GameStates.CountingMyCrib))
									&&(!gameFlow.GameState.Contains(GameStates.CountingOpponentCrib)))
				{
					float offset=0;
					int numCribCards=gameFlow.Deck.CribCards.Count;
					int cribtop=(owner.Top);
					if (gameFlow.GameState.Contains(GameStates.MyDeal))
					{
						cribtop=owner.Bottom-(int)cardHeight;
					}
					if (numCribCards==0)
					{
						numCribCards=2;
					}
					for (int i=0;i<numCribCards;i++)
					{
						e.Graphics.DrawImage(form1.formOptions.BackImage,
							owner.Width -cardWidth+offset,
							cribtop+offset,
							cardWidth*0.78f,
							cardHeight*0.78f);
						offset+=cardWidth/15;
					}
				}

				if (gameFlow.GameState.Contains(GameStates.CountingHands)) 
				{
					// This condition and the button rectangle below are repeated in MouseDown's
					// hit test, so a change to one must be copied to the other.
					if ((gameFlow.AutoScore)||
						(gameFlow.GameState.Contains(GameStates.ShowCards))||
						(gameFlow.GameState.Contains(GameStates.CountingOpponentCrib))||
						(gameFlow.GameState.Contains(GameStates.CountingOpponentHand))||
						(gameFlow.GameState.Contains(GameStates.PegError)))
					{
						// Once MPWait is set the Ok button is hidden, which also stops MouseDown
						// from accepting it again while online.
						if (!gameFlow.GameState.Contains(GameStates.MPWait))
						{
							e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
							// Circle left edge sits 15 pixels past the deck's width, with its
							// diameter half a card width in both directions.
							Rectangle rect= new Rectangle(
								(int)(15f+cardWidth*0.78f),
							(int)(owner.Height-cardHeight+cardHeight*0.5f)/2,
							(int)(cardWidth*0.5f),
							(int)(cardWidth*0.5f));
							LinearGradientBrush brush=new LinearGradientBrush (rect,
								Color.Blue, 
								Color.LightBlue,
								LinearGradientMode.Horizontal );
							e.Graphics.FillEllipse (brush,rect);

							Pen penEllipse = new Pen(Color.DarkBlue,cardWidth/20);
							e.Graphics.DrawEllipse (penEllipse,rect);
 
							// The label rectangle drops a fifteenth of a card height so the text
							// lands lower inside the circle.
							rect.Offset(0,(int)cardHeight/15);
							brush=new LinearGradientBrush (rect,
								Color.Black, 
								Color.Gray,
								LinearGradientMode.Horizontal );
							e.Graphics.DrawString ("Ok",
								new Font("Ariel",cardWidth/4.5f), brush,rect,StringFormat.GenericDefault);
						}
					}
				}
			}

			// The opponent's hand is laid face up across the top at y 20, starting 15*0.03 = 0.45
			// of a card width past the deck area and stepping 0.315 of a width.
			if (gameFlow.GameState.Contains(GameStates.CountingOpponentHand)) 
			{
				float offset=15;
				ArrayList cardList=gameFlow.Deck.OpponentCards;
				foreach(int card in cardList)
				{
					e.Graphics.DrawImage(Deck.faceImages[card],	
						+cardWidth+5+offset*cardWidth*0.03f,
						20f,
						cardWidth*0.78f,
						cardHeight*0.78f);
					offset+=10.5f;
				}
			}
			// The crib shown face up along the top starts at offset 25, 0.3 of a card width
			// further right than the opponent's hand.
			if (gameFlow.GameState.Contains(GameStates.CountingOpponentCrib)) 
			{
				float offset=25;
				ArrayList cardList=gameFlow.Deck.CribCards;
				foreach(int card in cardList)
				{
					e.Graphics.DrawImage(Deck.faceImages[card],	
						+cardWidth+5+offset*cardWidth*0.03f,
						20f,
						cardWidth*0.78f,
						cardHeight*0.78f);
					offset+=10.5f;
				}
			}
			// The player's own hand is drawn face up in the usual overlapping row along the
			// bottom.
			if (gameFlow.GameState.Contains(GameStates.CountingMyHand)) 
			{
				float offset=0;
				ArrayList cardList=gameFlow.Deck.MyCards;
				foreach(int card in cardList)
				{
					e.Graphics.DrawImage(Deck.faceImages[card],	
						offset*cardWidth,
						owner.Height-cardHeight/2,
						cardWidth,
						cardHeight);
					offset+=0.5f;
				}
				// When the player scores by hand, the ShowLeftPanel option is switched on here so
				// that panel is visible while counting.
				if (!gameFlow.AutoScore)
				{
					if (!form1.formOptions.ShowLeftPanel.Checked)
					{
						form1.formOptions.ShowLeftPanel.Checked=true;
					}
					if (!gameFlow.GameState.Contains(GameStates.PegError))
					{
						Rectangle rect= new Rectangle((int)(cardWidth*0.78f),owner.Height/2,2000,2000);
						LinearGradientBrush brush=new LinearGradientBrush (rect,
							Color.Black, 
							Color.Red,
							LinearGradientMode.Horizontal );
						// Each prompt is drawn twice: black-to-red first, then purple two pixels
						// up and left over it, so the first copy reads as a shadow.
						e.Graphics.DrawString ("Count your Hand",
							new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
						rect.Location=new Point(rect.Left-2,rect.Top-2);
						brush=new LinearGradientBrush (rect,
							Color.MediumPurple, 
							Color.DarkSlateBlue,
							LinearGradientMode.Horizontal );
						e.Graphics.DrawString ("Count your Hand",
							new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
					}
				}
			}
			if (gameFlow.GameState.Contains(GameStates.CountingMyCrib)) 
			{
				float offset=0;
				foreach (int card in gameFlow.Deck.CribCards)
				{
					e.Graphics.DrawImage(Deck.faceImages[card],	
						offset*cardWidth,
						owner.Height-cardHeight/2,
						cardWidth,
						cardHeight);
					offset+=0.5f;
				}
				if (!gameFlow.AutoScore)
				{
					if (!form1.formOptions.ShowLeftPanel.Checked)
					{
						form1.formOptions.ShowLeftPanel.Checked=true;
					}
					Rectangle rect= new Rectangle((int)(cardWidth*0.78f),owner.Height/2,2000,2000);
					LinearGradientBrush brush=new LinearGradientBrush (rect,
						Color.Black, 
						Color.Red,
						LinearGradientMode.Horizontal );
					e.Graphics.DrawString ("Count your Crib",
						new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
					rect.Location=new Point(rect.Left-2,rect.Top-2);
					brush=new LinearGradientBrush (rect,
						Color.MediumPurple, 
						Color.DarkSlateBlue,
						LinearGradientMode.Horizontal );
					e.Graphics.DrawString ("Count your Crib",
						new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
				}
			}
			// Redraws whichever set was being counted when the error was raised, chosen by the
			// state recorded in LastCountingState.
			if (gameFlow.GameState.Contains(GameStates.PegError))
			{
				if (gameFlow.GameState.LastCountingState==GameStates.CountingMyHand)
				{
					float offset=0;
					ArrayList cardList=gameFlow.Deck.MyCards;
					foreach(int card in cardList)
					{
						e.Graphics.DrawImage(Deck.faceImages[card],	
							offset*cardWidth,
							owner.Height-cardHeight/2,
							cardWidth,
							cardHeight);
						offset+=0.5f;
					}
					if (!gameFlow.AutoScore)
					{
						if (!form1.formOptions.ShowLeftPanel.Checked)
						{
							form1.formOptions.ShowLeftPanel.Checked=true;
						}
						if (!gameFlow.GameState.Contains(GameStates.PegError))
						{
							Rectangle rect= new Rectangle((int)(cardWidth*0.78f),owner.Height/2,2000,2000);
							LinearGradientBrush brush=new LinearGradientBrush (rect,
								Color.Black, 
								Color.Red,
								LinearGradientMode.Horizontal );
							e.Graphics.DrawString ("Count your Hand",
								new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
							rect.Location=new Point(rect.Left-2,rect.Top-2);
							brush=new LinearGradientBrush (rect,
								Color.MediumPurple, 
								Color.DarkSlateBlue,
								LinearGradientMode.Horizontal );
							e.Graphics.DrawString ("Count your Hand",
								new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
						}
					}
				}
				else
				{
					float offset=0;
					foreach (int card in gameFlow.Deck.CribCards)
					{
						e.Graphics.DrawImage(Deck.faceImages[card],	
							offset*cardWidth,
							owner.Height-cardHeight/2,
							cardWidth,
							cardHeight);
						offset+=0.5f;
					}
					if (!gameFlow.AutoScore)
					{
						if (!form1.formOptions.ShowLeftPanel.Checked)
						{
							form1.formOptions.ShowLeftPanel.Checked=true;
						}
						Rectangle rect= new Rectangle((int)(cardWidth*0.78f),owner.Height/2,2000,2000);
						LinearGradientBrush brush=new LinearGradientBrush (rect,
							Color.Black, 
							Color.Red,
							LinearGradientMode.Horizontal );
						e.Graphics.DrawString ("Count your Crib",
							new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
						rect.Location=new Point(rect.Left-2,rect.Top-2);
						brush=new LinearGradientBrush (rect,
							Color.MediumPurple, 
							Color.DarkSlateBlue,
							LinearGradientMode.Horizontal );
						e.Graphics.DrawString ("Count your Crib",
							new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
					}					
				}
			}

			// The discard prompt sits at three quarters of a card height above the bottom, over
			// the raised part of the hand.
			if (gameFlow.GameState.Contains(GameStates.SelectDiscards)) 
			{
				Rectangle rect= new Rectangle((int)(cardWidth*0.78f),(int)(owner.Height-cardHeight*0.75f),2000,2000);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Black, 
					Color.Red,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("Select Discards",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
				rect.Location=new Point(rect.Left-2,rect.Top-2);
				brush=new LinearGradientBrush (rect,
					Color.MediumPurple, 
					Color.DarkSlateBlue,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("Select Discards",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
			}
			
			// Shown while waiting on the online opponent after the Ok button was pressed.
			if (gameFlow.GameState.Contains(GameStates.MPWait))
			{
				Rectangle rect= new Rectangle((int)(cardWidth*0.78f),owner.Height/2,2000,2000);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Black, 
					Color.Red,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("Waiting for opponent!!!",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
				rect.Location=new Point(rect.Left-2,rect.Top-2);
				brush=new LinearGradientBrush (rect,
					Color.MediumPurple, 
					Color.DarkSlateBlue,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("Waiting for opponent!!!",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
			}

			if (gameFlow.GameState.Contains(GameStates.MyWin)) 
			{
				Rectangle rect= new Rectangle((int)(cardWidth*0.78f),owner.Height/2,2000,2000);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Black, 
					Color.Red,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("You Win!!!",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
				rect.Location=new Point(rect.Left-2,rect.Top-2);
				brush=new LinearGradientBrush (rect,
					Color.MediumPurple, 
					Color.DarkSlateBlue,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("You Win!!!",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
			}

			if (gameFlow.GameState.Contains(GameStates.OpponentWin)) 
			{
				Rectangle rect= new Rectangle((int)(cardWidth*0.78f),owner.Height/2,2000,2000);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Black, 
					Color.Red,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("You Lose",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
				rect.Location=new Point(rect.Left-2,rect.Top-2);
				brush=new LinearGradientBrush (rect,
					Color.MediumPurple, 
					Color.DarkSlateBlue,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("You Lose",
					new Font("Ariel",cardWidth/4f), brush,rect,StringFormat.GenericDefault);
			}

			// Draws the Go button right after the last play card: that card ends at
			// (Count-1)*0.5*cardWidth + cardWidth = (Count+1)*0.5*cardWidth, which is where the
			// button's circle starts.
			if (gameFlow.GameState.Contains(GameStates.PlayACard)) 
			{
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				Rectangle rect= new Rectangle(
					(int)((gameFlow.Deck.MyPlayCards.Count+1)*cardWidth*0.5),
					(int)(owner.Height-cardHeight/2),
					(int)cardWidth/2,
					(int)cardWidth/2);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Green, 
					Color.LightGreen,
					LinearGradientMode.Horizontal );
				e.Graphics.FillEllipse (brush,rect);
				brush.Dispose();

				Pen penEllipse = new Pen(Color.DarkSeaGreen,cardWidth/20);
				e.Graphics.DrawEllipse (penEllipse,rect);
				penEllipse.Dispose();
 
				rect.Offset(0,(int)cardHeight/15);
				brush=new LinearGradientBrush (rect,
					Color.Black, 
					Color.LightGreen,
					LinearGradientMode.Horizontal );
				// The label rectangle is widened after the brush is made so the text can extend
				// past the circle.
				rect.Width*=2;
				Font font = new Font("Ariel",cardWidth/4.5f);
				e.Graphics.DrawString ("Go",
					font, brush,rect,StringFormat.GenericDefault);
				font.Dispose();
				brush.Dispose();
			}

			if (gameFlow.GameState.Contains(GameStates.Cutting)) 
			{
				// The side view is drawn at (100,12), 100 by 40, matching the cut hit box in
				// MouseDown.
				e.Graphics.DrawImage(sideStack,100,12,100,40);
				Rectangle rect= new Rectangle(100,owner.Bottom-150,owner.Width-100,100);
				LinearGradientBrush brush=new LinearGradientBrush (rect,
					Color.Black, 
					Color.Red,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("Cut the Deck",
					new Font("Ariel",36f), brush,rect,StringFormat.GenericDefault);
				rect.Location=new Point(rect.Left-2,rect.Top-2);
				brush=new LinearGradientBrush (rect,
					Color.MediumPurple, 
					Color.DarkSlateBlue,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("Cut the Deck",
					new Font("Ariel",36f), brush,rect,StringFormat.GenericDefault);
				rect.Location=new Point(5,60);
				rect.Size=new Size(332,22);
				// A white band at alpha 150 of 255 sits behind the instruction text so it stays
				// readable over the background.
				Color color= System.Drawing.Color.FromArgb(150, System.Drawing.Color.White );
				e.Graphics.FillRectangle(new SolidBrush(color), rect);

				rect.Location=new Point(10,60);
				brush=new LinearGradientBrush (rect,
					Color.DarkBlue, 
					Color.DarkRed,
					LinearGradientMode.Horizontal );
				e.Graphics.DrawString ("Click on the deck where you would like to cut",
					new Font("Ariel",12f), brush,rect,StringFormat.GenericDefault);
			}

			// The scores are drawn on the table only while the left panel is hidden.
			if (!form1.formOptions.ShowLeftPanel.Checked)
			{
				Rectangle rect= new Rectangle(0,0,owner.Width - 100,100);
				Brush brush=new SolidBrush(Color.Black);
				Font font = new Font("Ariel",12f, FontStyle.Bold);
				e.Graphics.DrawString ("Opponent="+gameFlow.OpponentScore,
					font, brush,rect,StringFormat.GenericDefault);
				rect.Location=new Point(0,20);
				e.Graphics.DrawString ("Me="+gameFlow.MyScore,
					font, brush,rect,StringFormat.GenericDefault);
				font.Dispose();
				brush.Dispose();
			}
		}
		#endregion Render
			
		#region setUp
		/// <summary>
		/// Clears all six selection flags so a new hand starts with no card raised.
		/// </summary>
		public void InitGame()
		{
			for (int i=0;i<6;i++)
			{
				cardSelected[i]=false;
			}
		}
		#endregion setUp
		
		#region Processing
		/// <summary>
		/// Hit-tests a click in control coordinates against the layout PaintEvent draws and acts on
		/// the current state: cutting, the counting Ok button, choosing discards, or playing a card
		/// or Go. Clicks do nothing once either side has won.
		/// </summary>
		public void MouseDown(int x,int y)
		{
			if (gameFlow.GameState.Contains(GameStates.MyWin)||gameFlow.GameState.Contains(GameStates.OpponentWin))
			{
				return;
			}
			float cardWidth=owner.Width/standardWidth*151.0f;
			float cardHeight=owner.Height/standardHeight*200.0f;
			float offset=0;
			if (gameFlow.GameState.Contains(GameStates.Cutting)) 
			{
				// The box matches the side view at y 12 to 52, so y-12 gives a cut depth from 0 to
				// 39 passed to MyCut; Cutting is removed first so it is not processed twice.
				if ((x>100)&&(x<200)&&(y>11)&&(y<52))
				{
					gameFlow.GameState.Remove(GameStates.Cutting);
					gameFlow.MyCut(y-12);
				}
				return;
			}
			else if (gameFlow.GameState.Contains(GameStates.CountingHands)) 
			{
				if ((gameFlow.AutoScore)||
					(gameFlow.GameState.Contains(GameStates.ShowCards))||
					(gameFlow.GameState.Contains(GameStates.CountingOpponentCrib))||
					(gameFlow.GameState.Contains(GameStates.CountingOpponentHand))||
					(gameFlow.GameState.Contains(GameStates.PegError)))
				{
					if (!gameFlow.GameState.Contains(GameStates.MPWait))
					{
						Rectangle rect= new Rectangle(
							(int)(15f+cardWidth*0.78f),
							(int)(owner.Height-cardHeight+cardHeight*0.5f)/2,
							(int)(cardWidth*0.5f),
							(int)(cardWidth*0.5f));
						// Strict comparisons make the button's edge pixels miss.
						if ((x>rect.Left)
							&&(x<rect.Left+rect.Width)
							&&(y>rect.Top)
							&&(y<rect.Top+rect.Height))
						{
							if (gameFlow.AmPlayingOnline)
							{
								// Online, the next counting step waits for the other side: the
								// message is sent and MPWait hides the button until it is cleared.
								gameFlow.SendMessage(CribbageLibrary.Messages.MP_NextCountingState);
								gameFlow.GameState.Add(GameStates.MPWait);
							}
							else
							{
								// Offline, clearing a scoring error resumes from the saved state
								// rather than moving on.
								if (gameFlow.GameState.Contains(GameStates.PegError))
								{
									gameFlow.RestoreNextCountingState();
								}
								else
								{
									gameFlow.NextCountingState();
								}
							}
						}
					}
				}
			}
			offset=0;
			if (gameFlow.GameState.Contains(GameStates.SelectDiscards)) 
			{
				int lastX=0;
				float yadjust=0;
				if (cardSelected[0]) yadjust+=(owner.Height-cardHeight)/10;
				// Card i-1 owns the visible strip from lastX to offset*cardWidth; with cardWidth
				// 151 the strips are 0-75, 75-151, 151-226, 226-302 and 302-377, and the last card
				// owns 377-528. Strips don't overlap, so a click toggles at most one card.
				for (int i=1;i<gameFlow.Deck.MyCards.Count;i++)
				{
					offset+=0.5f;
					// The lower edge of the click band follows the card's raise: yadjust holds
					// card i-1's lift here and is set for card i at the end of each pass.
					if ((y>owner.Height-cardHeight/2-yadjust)
						&&(x>lastX)
						&&(x<offset*cardWidth))
					{
						cardSelected[i-1]= ! 							cardSelected[i-1];
					}
					lastX=(int)(offset*cardWidth);
					if (cardSelected[i]) yadjust=(owner.Height-cardHeight)/10;
					else yadjust=0;
				}
				if ((y>owner.Height-cardHeight/2-yadjust)
					&&(x>lastX)
					&&(x<lastX+cardWidth))
				{
					// The last card is taken to be index 5, so this assumes a six-card hand.
					cardSelected[5]= ! 							cardSelected[5];
				}
				int cardNum1=-1;
				int cardNum2=-1;
				bool done=false;
				// As soon as a second flag is found the pair is complete; the flags are then
				// cleared before MyDiscard so the next hand starts lowered.
				for (int i=0;i<gameFlow.Deck.MyCards.Count;i++)
				{
					if (cardSelected[i]) 
					{
						if (cardNum1==-1) cardNum1=i;
						else 
						{
							cardNum2=i;
							done=true;
						}
					}
				}
				if (done)
				{
					gameFlow.GameState.Remove(GameStates.SelectDiscards);
					for (int i=0;i<gameFlow.Deck.MyCards.Count;i++)
					{
						cardSelected[i]=false;
					}
					gameFlow.MyDiscard(cardNum1,cardNum2);
				}
				return;
			}

			if (gameFlow.GameState.Contains(GameStates.PlayACard)) 
			{
				int cardToPlay=-1;
				int lastX=0;
				bool done=false;
				// Same strip hit test as for discards, but play cards are never raised so there is
				// no lift.
				for (int i=1;i<gameFlow.Deck.MyPlayCards.Count;i++)
				{
					offset+=0.5f;
					if ((y>owner.Height-cardHeight/2)
						&&(x>lastX)
						&&(x<offset*cardWidth))
					{
						cardToPlay=i-1;
					}
					lastX=(int)(offset*cardWidth);
				}
				if ((y>owner.Height-cardHeight/2)
					&&(x>lastX)
					&&(x<lastX+cardWidth))
				{
					cardToPlay=gameFlow.Deck.MyPlayCards.Count-1;
				}
				if (cardToPlay>=0)
				{
					if (gameFlow.AutoScore)
					{
						// With auto scoring the deck works out the points; a false result means
						// the card cannot be played.
						done=gameFlow.Deck.PlayCard(cardToPlay);
						if (!done)
						{
							form1.AddTextLeft("Try a 'lower card' or 'Go'");
							return;
						}
					}
					else 
					{
						DialogResult dr = DialogResult.OK;
						ScoreMenu scoreMenu = new ScoreMenu();
						// With seven cards already down this play is the eighth, and the menu
						// starts at 1.
						if (gameFlow.Deck.AllPlayedCards.Count==7)
							scoreMenu.SelectedNumber=1;
						// The scoring menu only appears once a card is on the table; for the first
						// card dr stays OK and the menu's default number is used.
						if (gameFlow.Deck.PlayedCards.Count>0)
						{
							System.Drawing.Point ptToClientPoint=new System.Drawing.Point(x,y);
							System.Drawing.Point ptClientToScreen = owner.PointToScreen(ptToClientPoint);
							// Places the menu's corner 105 left of and 50 above the click on
							// screen.
							scoreMenu.Left = ptClientToScreen.X-105;
							scoreMenu.Top = ptClientToScreen.Y-50;
						
							dr = scoreMenu.ShowDialog(form1);
							scoreMenu.Dispose();
							if ( dr == DialogResult.Cancel )
							{
								return;
							}
						}
						if (dr==DialogResult.OK)
						{
							done=gameFlow.Deck.PlayCard(cardToPlay,scoreMenu.SelectedNumber);
							if (!done)
							{
								form1.AddTextLeft("Try a 'lower card' or 'Go'");
								return;
							}
						}
					}
					// Offline the computer replies here: paint the player's card, pause half a
					// second, then either give the turn back when the opponent already called Go,
					// or play the opponent's card.
					if (!gameFlow.AmPlayingOnline)
					{
						RenderGraphics();
						System.Threading.Thread.Sleep(500);	// before the computer responds...

						// No reply is made once playing has ended and hand counting has begun.
						if (!gameFlow.GameState.Contains(GameStates.CountingHands))
						{
							if (gameFlow.GameState.Contains(GameStates.OpponentGoCalled))
							{
								form1.formOptions.PlaySound(SoundType.PlayACard);
								this.gameFlow.GameState.Add(GameStates.PlayACard);		
							}
							else
							{
								gameFlow.Deck.PlayOpponentCard();
							}


						}
						RenderGraphics();
					}
				}
				else
				{
					// Rebuilds the Go button's box as painted; with 4 play cards and a 592 by 384
					// control it spans x 377-452 and y 284-359.
					int left=(int)((gameFlow.Deck.MyPlayCards.Count+1)*cardWidth*0.5);
					int right=left+(int)cardWidth/2;
					int top=(int)(owner.Height-cardHeight/2);
					int bottom=top+(int)cardWidth/2;
					if ((x>left)&&(x<right)&&(y>top)&&(y<bottom)) 
					{
						// PlayGo returns false when the player still holds a card that can be
						// played.
						if (!gameFlow.Deck.PlayGo())
						{
							form1.AddTextLeft("You have a card that plays");
						}
					}
					RenderGraphics();
				}
			}
		}
		#endregion Processing
	}
}
