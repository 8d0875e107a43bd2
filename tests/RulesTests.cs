using CribbageLibrary;
using Xunit;

namespace Cribbage2D.Tests
{
  /// <summary>
  /// Rules of play and counting that the solo and online games rest on.
  /// </summary>
  public class RulesTests : System.IDisposable
  {
    private Form1 form1 = TestSupport.StartForm1();
    private GameFlowClass gameFlow;

    public RulesTests()
    {
      gameFlow = TestSupport.Field<GameFlowClass>(form1, "gameFlow");
    } // ctor

    public void Dispose()
    {
      form1.Close();
    } // Dispose()

    /// <summary>
    /// A hand being counted by hand, with the As cut: whose deal it is and which count is on.
    /// </summary>
    private void StartManualCount(bool myDeal, GameStates counting)
    {
      gameFlow.GameState.Clear();
      if (gameFlow.GameState.Contains(GameStates.MyDeal) != myDeal)
      {
        gameFlow.GameState.SwitchDeal();
      }
      gameFlow.Deck.cutCard = 2;
      gameFlow.GameState.Add(GameStates.CountingHands);
      gameFlow.GameState.Add(counting);
    } // StartManualCount()

    [Fact]
    public void LastCardPegsOne()
    {
      gameFlow.AutoScore = true;
      gameFlow.InitSolitaireGame();
      Deck deck = gameFlow.Deck;
      deck.Reset();
      deck.AllPlayedCards.AddRange(new int[] { 1, 5, 9, 13, 20, 24, 48 });
      deck.PlayedCards.Add(48);          // a king: 10 on the count
      deck.MyPlayCards.Add(6);           // a two makes 12: no fifteen, pair or run

      Assert.True(deck.PlayCard(0));
      Assert.Equal(1, gameFlow.MyScore);
      Assert.True(gameFlow.GameState.Contains(GameStates.CountingHands));
    } // LastCardPegsOne()

    [Fact]
    public void PeggingOutOnMyCribEndsTheGame()
    {
      gameFlow.AutoScore = false;
      gameFlow.InitSolitaireGame();
      gameFlow.AllowPegMax(115, "");
      gameFlow.AddToMyScore(115);
      gameFlow.Deck.CribCards.Clear();
      gameFlow.Deck.CribCards.AddRange(new int[] { 0, 4, 8, 13 });   // with the cut, worth 10
      StartManualCount(true, GameStates.CountingMyCrib);

      gameFlow.NextCountingState(6);
      Assert.Equal(121, gameFlow.MyScore);
      Assert.True(gameFlow.GameState.Contains(GameStates.MyWin));
      Assert.False(gameFlow.GameState.Contains(GameStates.SelectDiscards));
    } // PeggingOutOnMyCribEndsTheGame()

    [Fact]
    public void RejoinedOpponentHandShrinksWithEachCardPlayed()
    {
      Communications communications = gameFlow.GetCommunications();
      // My deal, 3 opponent cards, cut 20, my cards 5 and 9, card 12 on the table.
      communications.HandleMessageIn(Messages.MP_JoinCards + "True\t3\t20\t2\t5\t9\t1\t12");
      Assert.Equal(3, gameFlow.Deck.OpponentPlayCards.Count);
      communications.HandleMessageIn(Messages.MP_PlayingCard + "30");
      communications.HandleMessageIn(Messages.MP_PlayingCard + "31");
      Assert.Single(gameFlow.Deck.OpponentPlayCards);
    } // RejoinedOpponentHandShrinksWithEachCardPlayed()

    [Fact]
    public void OkAfterAPegErrorOnMyHandShowsTheNextCount()
    {
      gameFlow.AutoScore = false;
      gameFlow.InitSolitaireGame();
      gameFlow.Deck.MyCards.Clear();
      gameFlow.Deck.MyCards.AddRange(new int[] { 16, 17, 38, 51 });   // with the cut, worth 10
      StartManualCount(false, GameStates.CountingMyHand);
      gameFlow.NextCountingState(12);
      Assert.True(gameFlow.GameState.Contains(GameStates.PegError));

      int paints = 0;
      TestSupport.Field<System.Windows.Forms.Control>(TestSupport.Field<TableGraphicsClass>(form1, "table"), "owner").Paint += delegate { paints++; };
      gameFlow.RestoreNextCountingState();                            // the table's Ok
      Assert.True(gameFlow.GameState.Contains(GameStates.CountingOpponentHand));
      Assert.True(paints > 0);
    } // OkAfterAPegErrorOnMyHandShowsTheNextCount()
  } // class RulesTests
} // namespace Cribbage2D.Tests
