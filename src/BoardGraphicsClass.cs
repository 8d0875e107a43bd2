using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cribbage2D
{
  // SKELETON: to be written
  public class BoardGraphicsClass
  {
    public static Point[,] points = new Point[2, 122];
    public BoardGraphicsClass(Control owner, Form1 form1) { }
    public void SetGameFlow(GameFlowClass gameFlowIn) { }
    public int MyScore { get { return 0; } }
    public int OpponentScore { get { return 0; } }
    public void RenderGraphics() { }
    public void InitGame() { }
    public void SetMaxPegPoints(int maxPoints, string maxWords) { }
    public bool AddToScore(int add) { return true; }
    public void AddToOpponentScore(int add) { }
    public void SetMyPegs(int front, int back) { }
    public void SetOpponentPegs(int front, int back, char pegType) { }
  }
}
