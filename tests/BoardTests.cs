using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Cribbage2D.Tests
{
  public class BoardTests
  {
    // A click on my hole, with score assist on so that the board is 500 pixels high.
    internal static void ClickHole(BoardGraphicsClass board, int hole)
    {
      Control owner = TestSupport.Field<Control>(board, "owner");
      Point p = BoardGraphicsClass.points[1, hole];
      // Scales from a 500-pixel-high board to the owner's height less 76. Multiplying before
      // dividing keeps integer precision: at a height of 326, p.Y 400 gives 400 * 250 / 500 = 200.
      int y = p.Y * (owner.Height - 76) / 500;
      // Only the scaled Y is passed. X is used as laid out.
      TestSupport.Call(board, "MouseDownEvent", owner, new MouseEventArgs(MouseButtons.Left, 1, p.X, y, 0));
    } // ClickHole()

    /// <summary>
    /// Searches the whole control tree, because the score card list can sit inside any container.
    /// Items with fewer than two sub-items never match.
    /// </summary>
    private static bool HasScoreCardRow(Control control, string me, string opponent)
    {
      ListView listView = control as ListView;
      if (listView != null)
      {
        foreach (ListViewItem item in listView.Items)
        {
          if ((item.SubItems.Count > 1) && (item.SubItems[0].Text == me) && (item.SubItems[1].Text == opponent))
          {
            return true;
          }
        }
      }
      foreach (Control child in control.Controls)
      {
        if (HasScoreCardRow(child, me, opponent))
        {
          return true;
        }
      }
      return false;
    } // HasScoreCardRow()

    /// <summary>
    /// The score assist must be on before ClickHole, since ClickHole's scaling assumes a 500-pixel
    /// board.
    /// </summary>
    [Fact]
    public void ManualCountIsPeggedAndAnOverclaimWaitsForOk()
    {
      Form1 form1 = TestSupport.StartForm1();
      BoardGraphicsClass board = TestSupport.Field<BoardGraphicsClass>(form1, "board");
      GameFlowClass gameFlow = TestSupport.Field<GameFlowClass>(form1, "gameFlow");
      TableGraphicsClass table = TestSupport.Field<TableGraphicsClass>(form1, "table");
      form1.formOptions.ScoreAssist.Checked = true;
      gameFlow.AutoScore = false;
      gameFlow.InitSolitaireGame();

      // My deal, my hand counted: 5c 5d 10s Kh with the As cut is 10; the crib Ac 2c 3c 4d is 10.
      gameFlow.GameState.Clear();
      // Clear may leave the deal with either side, so the deal is switched only when it is not
      // already mine.
      if (!gameFlow.GameState.Contains(GameStates.MyDeal))
      {
        gameFlow.GameState.SwitchDeal();
      }
      gameFlow.Deck.MyCards.Clear();
      gameFlow.Deck.MyCards.AddRange(new int[] { 16, 17, 38, 51 });
      gameFlow.Deck.CribCards.Clear();
      gameFlow.Deck.CribCards.AddRange(new int[] { 0, 4, 8, 13 });
      gameFlow.Deck.cutCard = 2;
      gameFlow.GameState.Add(GameStates.CountingHands);
      gameFlow.GameState.Add(GameStates.CountingMyHand);

      // From 0, hole 10 claims exactly the hand's 10 points, so the pegs move and counting goes on
      // to the crib.
      ClickHole(board, 10);
      Assert.Equal(10, board.MyScore);
      Assert.True(gameFlow.GameState.Contains(GameStates.CountingMyCrib));

      // 11 for the crib is refused: the pegs stay and a peg error waits for Ok.
      ClickHole(board, 21);
      Assert.Equal(10, board.MyScore);
      Assert.True(gameFlow.GameState.Contains(GameStates.PegError));

      Control tableControl = TestSupport.Field<Control>(table, "owner");
      // Scales the 151 x 200 card from a 592 x 384 table. At 592 wide the click lands at x = 15 +
      // 151 * 1.03, about 170.
      float cardWidth = tableControl.Width / 592f * 151f;
      float cardHeight = tableControl.Height / 384f * 200f;
      table.MouseDown((int)(15f + cardWidth * 1.03f), (int)((tableControl.Height - cardHeight * 0.5f) / 2 + cardWidth * 0.25f));
      Assert.False(gameFlow.GameState.Contains(GameStates.PegError));
      Assert.True(gameFlow.GameState.Contains(GameStates.SelectDiscards));
      Assert.Equal(10, board.MyScore);
      form1.Dispose();
    } // ManualCountIsPeggedAndAnOverclaimWaitsForOk()

    [Fact]
    public void SoloGameEndsAt121WithAScoreCardRow()
    {
      Form1 form1 = TestSupport.StartForm1();
      GameFlowClass gameFlow = TestSupport.Field<GameFlowClass>(form1, "gameFlow");
      gameFlow.AutoScore = true;
      gameFlow.InitSolitaireGame();
      gameFlow.AddToOpponentScore(97);
      gameFlow.AddToMyScore(115);
      Assert.False(gameFlow.GameState.Contains(GameStates.MyWin));

      // 115 + 8 would be 123, but the score stops at 121 and the win is set in the same call.
      gameFlow.AddToMyScore(8);
      Assert.Equal(121, gameFlow.MyScore);
      Assert.True(gameFlow.GameState.Contains(GameStates.MyWin));
      Assert.True(HasScoreCardRow(form1, "121", "97"));

      // The computer's reply in the same click no longer pegs.
      gameFlow.AddToOpponentScore(30);
      Assert.Equal(97, gameFlow.OpponentScore);
      Assert.False(gameFlow.GameState.Contains(GameStates.OpponentWin));
      form1.Dispose();
    } // SoloGameEndsAt121WithAScoreCardRow()
  } // class BoardTests
} // namespace Cribbage2D.Tests
