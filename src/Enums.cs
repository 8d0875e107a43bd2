namespace Cribbage2D
{
  /// <summary>
  /// The states the game can be in; several are active at once (GameStateClass).
  /// </summary>
  public enum GameStates
  {
    Startup,
    WaitingToSelectLounge,
    MyDeal,
    ShowCards,
    SelectDiscards,
    Cutting,
    ShowCutCard,
    PlayingCards,
    PlayACard,
    MyGoCalled,
    OpponentGoCalled,
    CountingHands,
    CountingMyHand,
    CountingOpponentHand,
    CountingMyCrib,
    CountingOpponentCrib,
    PegError,
    MPWait,
    MyWin,
    OpponentWin
  }

  /// <summary>
  /// The events that play a sound (FormOptions.PlaySound).
  /// </summary>
  public enum SoundType
  {
    Connect,
    Disconnect,
    AlertMessage,
    IncomingChat,
    Discard,
    PlayACard,
    Peg,
    OpponentCallsGo,
    OpponentLeavesGame,
    WinGame,
    LoseGame
  }
} // namespace Cribbage2D
