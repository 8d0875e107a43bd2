using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cribbage2D
{
  /// <summary>
  /// The cribbage board in the left panel: the holes, the four pegs, pegging by mouse and the end
  /// of a solo game at 121.
  /// </summary>
  public class BoardGraphicsClass
  {
    // Holes for a board 500 pixels high; player 0 is the opponent, 1 is me. Hole 0 is the start,
    // 1 to 60 go up the outer column and down the inner one, 61 to 120 repeat them, 121 finishes.
    public static Point[,] points = MakePoints();

    private Control       owner;
    private Form1         form1;
    private GameFlowClass gameFlow;
    private Peg           myFront         = new Peg(true);
    private Peg           myBack          = new Peg(true);
    private Peg           opponentFront   = new Peg(false);
    private Peg           opponentBack    = new Peg(false);
    private int           maxPegPoints;
    private string        maxPegWords     = "";
    private int           assistPoints    = -1;   // what a click under the pointer would peg

    public int MyScore       { get { return myFront.PegPointValue; } }
    public int OpponentScore { get { return opponentFront.PegPointValue; } }

    public BoardGraphicsClass(Control owner, Form1 form1)
    {
      this.owner = owner;
      this.form1 = form1;
      owner.Paint     += new PaintEventHandler(PaintEvent);
      owner.MouseMove += new MouseEventHandler(MouseMoveEvent);
      owner.MouseDown += new MouseEventHandler(MouseDownEvent);
      foreach (Peg peg in new Peg[] { myFront, myBack, opponentFront, opponentBack })
      {
        peg.SetOptionForm(form1.formOptions);
      }
    } // ctor

    private static Point[,] MakePoints()
    {
      Point[,] holes = new Point[2, 122];
      int[] upX   = { 35, 135 };
      int[] downX = { 60, 110 };
      for (int player = 0; player < 2; ++player)
      {
        int middleX = (upX[player] + downX[player]) / 2;
        holes[player, 0]   = new Point(middleX, 485);
        holes[player, 121] = new Point(middleX, 62);
        // 30 holes a column, in groups of five.
        for (int i = 0; i < 30; ++i)
        {
          int y = 460 - i * 12 - i / 5 * 5;
          for (int lap = 0; lap <= 60; lap += 60)
          {
            holes[player, lap + 1 + i]  = new Point(upX[player], y);
            holes[player, lap + 60 - i] = new Point(downX[player], y);
          }
        }
      }
      return holes;
    } // MakePoints()

    public void SetGameFlow(GameFlowClass gameFlowIn)
    {
      gameFlow = gameFlowIn;
    } // SetGameFlow()

    public void RenderGraphics()
    {
      owner.Refresh();
    } // RenderGraphics()

    // Y scale of the board, as Peg works it out.
    private float Multi()
    {
      int yOffset = form1.formOptions.ScoreAssist.Checked ? 76 : 0;
      return (float)(owner.Height - yOffset) / 500f;
    } // Multi()

    private void PaintEvent(object sender, PaintEventArgs e)
    {
      Graphics g     = e.Graphics;
      float    multi = Multi();
      g.FillRectangle(Brushes.BurlyWood, 3, 3 * multi, owner.Width - 6, 494 * multi);
      g.DrawRectangle(Pens.SaddleBrown, 3, 3 * multi, owner.Width - 6, 494 * multi);
      Font font = new Font("Arial", 8f, FontStyle.Bold);
      g.DrawString("Opponent " + OpponentScore, font, Brushes.Black, 6, 12 * multi);
      g.DrawString("Me " + MyScore, font, Brushes.Black, 108, 12 * multi);
      for (int player = 0; player < 2; ++player)
      {
        for (int hole = 0; hole < 122; ++hole)
        {
          g.FillEllipse(Brushes.Black, points[player, hole].X - 2, points[player, hole].Y * multi - 2, 5, 5);
        }
      }
      opponentFront.ResetColor();   // takes up a colour changed in the options
      opponentBack.ResetColor();
      foreach (Peg peg in new Peg[] { opponentBack, opponentFront, myBack, myFront })
      {
        peg.Draw(g, owner.Height, form1.formOptions.ScoreAssist.Checked);
      }
      if (form1.formOptions.ScoreAssist.Checked)
      {
        g.FillRectangle(Brushes.DarkGray, 0, owner.Height - 76, owner.Width, 76);
        if (assistPoints >= 0)
        {
          g.DrawString("Click pegs " + assistPoints, new Font("Arial", 14f, FontStyle.Bold), Brushes.Black, 6, owner.Height - 56);
        }
      }
    } // PaintEvent()

    /// <summary>
    /// What a click at (x, y) pegs while my hand or crib is counted by hand: the nearest hole of my
    /// track ahead of my front peg less my score, 0 on my lit front peg, otherwise -1.
    /// </summary>
    private int PegsAt(int x, int y)
    {
      if ((gameFlow.AutoScore) ||
          (!gameFlow.GameState.Contains(GameStates.CountingMyHand) && !gameFlow.GameState.Contains(GameStates.CountingMyCrib)))
      {
        return -1;
      }
      float multi = Multi();
      for (int hole = MyScore + 1; hole < 122; ++hole)
      {
        if ((Math.Abs(x - points[1, hole].X) < 7) && (Math.Abs(y - points[1, hole].Y * multi) < 7))
        {
          return hole - MyScore;
        }
      }
      return myFront.IsHighlighted ? 0 : -1;
    } // PegsAt()

    private void MouseMoveEvent(object sender, MouseEventArgs e)
    {
      myFront.ResetColor();
      myFront.MouseMove(e, owner.Height, form1.formOptions.ScoreAssist.Checked);
      myBack.ResetColor();
      myBack.MouseMove(e, owner.Height, form1.formOptions.ScoreAssist.Checked);
      assistPoints = PegsAt(e.X, e.Y);
      RenderGraphics();
    } // MouseMoveEvent()

    private void MouseDownEvent(object sender, MouseEventArgs e)
    {
      // Clicks are ignored once either player has won, as on the table.
      if (GameOver())
      {
        return;
      }
      int pegging = PegsAt(e.X, e.Y);
      if (pegging >= 0)
      {
        gameFlow.NextCountingState(pegging);
      }
    } // MouseDownEvent()

    public void InitGame()
    {
      foreach (Peg peg in new Peg[] { myFront, myBack, opponentFront, opponentBack })
      {
        peg.SetPointValue(0);
      }
      RenderGraphics();
    } // InitGame()

    public void SetMaxPegPoints(int maxPoints, string maxWords)
    {
      maxPegPoints = maxPoints;
      maxPegWords  = maxWords;
    } // SetMaxPegPoints()

    private bool GameOver()
    {
      return gameFlow.GameState.Contains(GameStates.MyWin) || gameFlow.GameState.Contains(GameStates.OpponentWin);
    } // GameOver()

    /// <summary>
    /// Moves the back peg to the front peg's hole and the front peg on by add. Nothing moves for
    /// 0 or less (-1 is no claim), so the back peg keeps its place. A solo game ends at 121.
    /// </summary>
    private void MovePegs(Peg front, Peg back, int add)
    {
      if (add <= 0)
      {
        return;
      }
      back.SetPointValue(front.PegPointValue);
      front.SetPointValue(front.PegPointValue + add);
      RenderGraphics();
      if ((front.PegPointValue == 121) && (!gameFlow.AmPlayingOnline))
      {
        bool iWon = (front == myFront);
        // A peg error would hold the win back in GameStateClass.Add.
        gameFlow.GameState.Remove(GameStates.PegError);
        gameFlow.GameState.Add(iWon ? GameStates.MyWin : GameStates.OpponentWin);
        form1.formOptions.PlaySound(iWon ? SoundType.WinGame : SoundType.LoseGame);
        form1.AddScoreCardRow(MyScore, OpponentScore);
      }
    } // MovePegs()

    /// <summary>
    /// With manual scoring a claim above the allowed most is refused: the pegs stay, the right
    /// count goes to the log, and while hands are counted a peg error waits for Ok.
    /// </summary>
    public bool AddToScore(int add)
    {
      if (GameOver())
      {
        return true;
      }
      if ((!gameFlow.AutoScore) && (add > maxPegPoints))
      {
        form1.AddTextLeft("Peg error, the count is " + maxPegPoints + ": " + maxPegWords.Trim());
        if (gameFlow.GameState.Contains(GameStates.CountingHands))
        {
          gameFlow.GameState.Add(GameStates.PegError);
        }
        return false;
      }
      MovePegs(myFront, myBack, add);
      return true;
    } // AddToScore()

    public void AddToOpponentScore(int add)
    {
      if (!GameOver())
      {
        MovePegs(opponentFront, opponentBack, add);
      }
    } // AddToOpponentScore()

    public void SetMyPegs(int front, int back)
    {
      myFront.SetPointValue(front);
      myBack.SetPointValue(back);
      RenderGraphics();
    } // SetMyPegs()

    public void SetOpponentPegs(int front, int back, char pegType)
    {
      opponentFront.SetPointValue(front);
      opponentBack.SetPointValue(back);
      RenderGraphics();
    } // SetOpponentPegs()
  } // class BoardGraphicsClass
} // namespace Cribbage2D
