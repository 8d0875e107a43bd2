/*
 * Drives a cribbage game by linking the window, the board and table drawing, the deck, a set of
 * game-state flags and the network link. In solitaire play, InitSolitaireGame or NextHand deals,
 * MyDiscard and MyCut move through discarding, cutting and play, and repeated NextCountingState
 * calls walk through the hands and crib before the next deal. Online, the MP_ methods rebuild
 * local state from values they are given, and the player's own actions are sent as messages.
 * Progress is kept as flags in the shared GameState, which most methods test or change.
 */
using System;
using System.Collections.Generic;

namespace Cribbage2D
{
  public class GameFlowClass
  {
    private BoardGraphicsClass    boardGraphics;   // to update the score pegs
    private TableGraphicsClass    tableGraphics;   // to add text to the table
    /// <summary>
    /// Flag set that holds the game's progress, such as who deals, which hand is being counted and
    /// whether cards are shown; the deck, the network link and this class all read or change it.
    /// </summary>
    public  GameStateClass        GameState;
    public  Form1                 form1;           // to add text to the form
    private Deck                  deck;
    public  Deck                  Deck { get { return deck; } }

    private Communications        communications;
    /// <summary>
    /// When true, hands and cribs are scored and added to the board automatically; when false, the
    /// player pegs by hand, up to the limit passed to AllowPegMax.
    /// </summary>
    public  bool                  AutoScore;
    public  bool                  CanPlay           { get { return communications.CanPlay; } }
    public  bool                  AmPlayingOnline   { get { return communications.AmPlayingOnline; } }
    public  string                MyUsername        { get { return communications.MyUsername; } }
    public  long                  MyPoints          { get { return communications.MyPoints; } }
    public  int                   MyScore           { get { return boardGraphics.MyScore; } }
    public  int                   OpponentScore     { get { return boardGraphics.OpponentScore; } }
    public  bool                  AmConnected       { get { return communications.AmConnected; } }
    /// <summary>
    /// Stays -1 until a player number is assigned; SetPegs compares against it to decide whose pegs
    /// to move.
    /// </summary>
    public  int                   MyPlayerNumber    = -1;

    public GameFlowClass(Form1 frm1, BoardGraphicsClass bGraphics, TableGraphicsClass tGraphics)
    {
      form1              = frm1;
      boardGraphics      = bGraphics;
      tableGraphics      = tGraphics;
      
      // The deck, the network link and the state each get this instance, so they can call back
      // into the flow.
      deck               = new Deck(this);
      communications     = new Communications(this, form1);
      GameState          = new GameStateClass(this);
    } // ctor

    public Communications GetCommunications()
    {
      return communications;
    } // GetCommunications()

    public void RenderGraphics()
    {
      tableGraphics.RenderGraphics();
      boardGraphics.RenderGraphics();
    } // RenderGraphics()
    
    public void ServerConnect(string registryUsername, string registryPassword)
    {
      communications.SetUserinfoFromRegistry(registryUsername, registryPassword);
      communications.Show();
    } // ServerConnect()

    public void SendMessage(CribbageLibrary.Messages msg, string msgstr)
    {
      communications.SendMessage(msg, msgstr);
    } // SendMessage()

    public void SendMessage(CribbageLibrary.Messages msg)
    {
      communications.SendMessage(msg);
    } // SendMessage()

    public void CloseConnection()
    {
      communications.CloseConnection();
    } // CloseConnection()

    public void CloseGame()
    {
      GameState.Clear();
      communications.CloseGame();
    } // CloseGame()

    // go to the next counting state
    public void RestoreNextCountingState()
    {
      if ((GameState.Contains(GameStates.CountingMyCrib)  ) ||
          (GameState.Contains(GameStates.CountingOpponentCrib)))
      {
        NextHand();
      }
      else
      {
        GameState.RestoreNextCountingState();
        RenderGraphics();
      }
    } // RestoreNextCountingState()

    // go to the next counting state
    public void NextCountingState()
    {
      // -1 is the pegged amount passed on when no manual peg value is given.
      NextCountingState(-1);
    } // NextCountingState()

    // go to the next counting state
    public void NextCountingState(int pegging)
    {
      GameState.Remove(GameStates.ShowCards);
      string  scoreLine     = "";
      int     scoreValue    = 0;
      if (GameState.Contains(GameStates.CountingMyHand)) // done with my hand
      {
        GameState.Remove(GameStates.CountingMyHand);
        if ((AutoScore == false) && (AmPlayingOnline == false))
        {
          int maxScore = deck.Score5(deck.MyCards, false, ref scoreLine);
          AllowPegMax(maxScore, scoreLine);
          AddToMyScore(pegging);
        }
        if (AmPlayingOnline)
        {
          SendMessage(CribbageLibrary.Messages.MP_NextCountingState, pegging.ToString());
        }
        else if (GameState.Contains(GameStates.MyDeal))   // it is my crib
        {
          GameState.Remove(GameStates.MPWait);
          GameState.Add(GameStates.CountingMyCrib);
          if (AutoScore)
          {
            scoreValue  = deck.Score5(deck.CribCards, true, ref scoreLine);
            scoreLine   = "me> " + scoreLine;
            AddToMyScore(scoreValue);
          }
          else if (GameState.Contains(GameStates.PegError) == false)
          {
            form1.formOptions.PlaySound(SoundType.Peg);
          }
        }
        else                                              // it is opponent's crib
        {
          GameState.Add(GameStates.CountingOpponentHand);
          scoreValue  = deck.Score5(deck.OpponentCards, false, ref scoreLine);
          scoreLine   = "computer> " + scoreLine;
          AddToOpponentScore(scoreValue);
        }
      } // done with my hand
      else if (GameState.Contains(GameStates.CountingOpponentHand))  // done with opponent's hand
      {
        GameState.Remove(GameStates.CountingOpponentHand);
        if (GameState.Contains(GameStates.MyDeal))        // it is my crib
        {
          GameState.Add(GameStates.CountingMyHand);
          if (AutoScore)
          {
            scoreValue    = deck.Score5(deck.MyCards, false, ref scoreLine);
            scoreLine     = "me> " + scoreLine;
            AddToMyScore(scoreValue);
          }
          else
          {
            form1.formOptions.PlaySound(SoundType.Peg);
          }
        }
        else                                              // it is opponent's crib
        {
          GameState.Add(GameStates.CountingOpponentCrib);
          scoreValue    = deck.Score5(deck.CribCards, true, ref scoreLine);
          scoreLine     = "computer> " + scoreLine;
          AddToOpponentScore(scoreValue);
        }
      } // done with opponent's hand
      else if (GameState.Contains(GameStates.CountingMyCrib))  // done with my crib
      {
        if ((AutoScore == false) && (AmPlayingOnline == false))
        {
          int maxScore = deck.Score5(deck.CribCards, true, ref scoreLine);
          AllowPegMax(maxScore, scoreLine);
          AddToMyScore(pegging);
        }
 
        // Online, as with my hand, the other side is told what was pegged and deals the next hand.
        if (AmPlayingOnline)
        {
          GameState.Remove(GameStates.CountingMyCrib);
          SendMessage(CribbageLibrary.Messages.MP_NextCountingState, pegging.ToString());
        }
        // A pending peg error holds the game in crib counting so the player can re-peg. The next
        // hand is dealt only once the crib is pegged correctly, and not after pegging out.
        else if ((GameState.Contains(GameStates.PegError) == false) && (GameState.Contains(GameStates.MyWin) == false))
        {
          NextHand();
        }
      } // done with my crib
      else if (GameState.Contains(GameStates.CountingOpponentCrib))  // done with opponent's crib
      {
        if (GameState.Contains(GameStates.PegError) == false)
        {
          NextHand();
        }
      } // done with opponent's crib
      else if (GameState.Contains(GameStates.MyDeal) == true)
      {
        GameState.Add(GameStates.CountingOpponentHand);
        scoreValue    = deck.Score5(deck.OpponentCards, false, ref scoreLine);
        scoreLine     = "computer> " + scoreLine;
        AddToOpponentScore(scoreValue);
      }
      else 
      {
        GameState.Add(GameStates.CountingMyHand);
        if (AutoScore)
        {
          scoreValue    = deck.Score5(deck.MyCards, false, ref scoreLine);
          scoreLine     = "me> " + scoreLine;
          AddToMyScore(scoreValue);
        }
        else
        {
          form1.formOptions.PlaySound(SoundType.Peg);
        }
      } // else

      // Only offline lines are shown, and in manual mode only the computer's lines, so the
      // player's own score text is not shown. Online, nothing is written here.
      if (!AmPlayingOnline)
      {
        if ((AutoScore == true) || (scoreLine.StartsWith("computer>")))
        {
          form1.AddTextLeft(scoreLine);
        }
      }
    } // NextCountingState()

    public void NextHand()
    {
      // The new hand is dealt before the flags are cleared. SwitchDeal then passes the deal to the
      // other side for the new hand.
      deck.Reset();
      deck.Shuffle();
      deck.Deal();

      GameState.Clear();
      GameState.SwitchDeal();
      if (AutoScore == false)
      {
        form1.AddTextLeft("");
      }
      GameState.Add(GameStates.ShowCards);
      form1.formOptions.PlaySound(SoundType.Discard);
      GameState.Add(GameStates.SelectDiscards);
    } // NextHand()

    public void InitSolitaireGame()
    {
      boardGraphics.InitGame();
      tableGraphics.InitGame();

      deck.Reset();
      deck.Shuffle();
      deck.Deal();

      GameState.Clear();
      // Rnd.Next(2) gives 0 or 1 switch, so either side deals first with even odds.
      int dealSwitches = CribbageLibrary.Utility.Rnd.Next(2);
      for (int i = 0; i < dealSwitches; ++i)
      {
        GameState.SwitchDeal();
      }
      GameState.Add(GameStates.ShowCards);
      form1.formOptions.PlaySound(SoundType.Discard);
      GameState.Add(GameStates.SelectDiscards);
    } // InitSolitaireGame()

    /// <summary>
    /// Unlike solitaire, the deck is only reset here with no shuffle or deal; MP_NextHand later
    /// fills the hands from the card values it receives.
    /// </summary>
    public void MP_InitGame()
    {
      boardGraphics.InitGame();
      tableGraphics.InitGame();

      deck.Reset();

      GameState.Clear();       

      form1.DoStartGameActions(false);
    } // MP_InitGame()

    public void MP_InitHand()
    {
      // Clears the table drawing and the flags, but keeps the board pegs and the deck as they are.
      tableGraphics.InitGame();

      GameState.Clear();
    } // MP_InitHand()

    public void MP_JoinCounting(bool myDeal, int cutCard)
    {
      deck.Reset();
      GameState.Clear();

      // The two checks toggle the deal at most once, so the deal flag ends up matching myDeal.
      if ((myDeal == false) && (GameState.Contains(GameStates.MyDeal)))
      {
        GameState.SwitchDeal();
      }
      if ((myDeal == true) && (GameState.Contains(GameStates.MyDeal) == false))
      {
        GameState.SwitchDeal();
      }

      // The cut card is set directly from the value given, with no shuffle or deal.
      deck.cutCard = cutCard;

      // Rejoins straight into the counting stage with the cut card and cards shown.
      GameState.Add(GameStates.CountingHands);
      GameState.Add(GameStates.ShowCutCard);                  // both of these set graphics state
      GameState.Add(GameStates.PlayingCards);
      GameState.Add(GameStates.ShowCards);
    } // MP_JoinCounting()

    public void MP_JoinCards(bool myDeal, int[] myCards, int[] tableCards, int numOpponentCards, int cutCard)
    {
      deck.Reset();
      GameState.Clear();       

      if ((myDeal == false) && (GameState.Contains(GameStates.MyDeal)))
      {
        GameState.SwitchDeal();
      }
      if ((myDeal == true) && (GameState.Contains(GameStates.MyDeal) == false))
      {
        GameState.SwitchDeal();
      }

      deck.cutCard = cutCard;

      // My cards and the cards already on the table are restored from the arrays; each table card
      // goes both to the current count's pile and to the full record of played cards.
      for (int i = 0; i < myCards.Length; ++i)
      {
        deck.MyPlayCards.Add(myCards[i]);
      }
      for (int i = 0; i < tableCards.Length; ++i)
      {
        deck.PlayedCards.Add(tableCards[i]);
        deck.AllPlayedCards.Add(tableCards[i]);
      }

      // Two discards are applied by the deck's opponent-discard routine, one for each crib, and
      // the table is redrawn after each.
      MP_Discard();          // discard to my crib
      MP_Discard();          // discard to opponent's crib
      deck.OpponentPlayCards.Clear();
      // The opponent's hidden hand holds the values 0..numOpponentCards-1, so only its length
      // carries meaning; for example, 3 gives 0, 1, 2.
      for (int i = 0; i < numOpponentCards; ++i)
      {
        deck.OpponentPlayCards.Add(i);
      }
      GameState.Add(GameStates.ShowCutCard);                  // both of these set graphics state
      GameState.Add(GameStates.PlayingCards);
      GameState.Add(GameStates.ShowCards);
    } // MP_JoinCards()

    public void MP_NextHand(bool myDeal, int[] myCards)
    {
      deck.Reset();

      GameState.Clear();
      // The deal is set to match myDeal, and the discard prompt names whose crib is being built.
      if ((myDeal == false) && (GameState.Contains(GameStates.MyDeal)))
      {
        GameState.SwitchDeal();
      }
      if ((myDeal == true) && (GameState.Contains(GameStates.MyDeal) == false))
      {
        GameState.SwitchDeal();
      }
      if (GameState.Contains(GameStates.MyDeal))
      {
        form1.AddTextLeft("Discard to your crib");
      }
      else
      {
        form1.AddTextLeft("Discard to " + communications.MyOpponent + "'s crib");
      }
      // Reads exactly the first six entries of myCards, so a shorter array throws
      // IndexOutOfRangeException.
      for (int i = 0; i < 6; ++i)
      {
        deck.MyCards.Add(myCards[i]);
        deck.OpponentCards.Add(myCards[i]);
      }
      GameState.Add(GameStates.ShowCards);                  // both of these set graphics state
      form1.formOptions.PlaySound(SoundType.Discard);
      GameState.Add(GameStates.SelectDiscards);
    } // MP_NextHand()

    public void MP_Discard()
    {
      deck.MpOpponentDiscard();
      tableGraphics.RenderGraphics();
    } // MP_Discard()

    public void MP_OpponentPlaysCard(int cardToPlay)
    {
      // Removes one card from the front of the opponent's hidden hand, because only the played
      // card's value is known; at least one card must remain in that hand.
      deck.OpponentPlayCards.RemoveAt(0);
      deck.PlayedCards.Add(cardToPlay);
      deck.AllPlayedCards.Add(cardToPlay);
    } // MP_OpponentPlaysCard()

    public void MyDiscard(int index1, int index2)
    {
      if (AmPlayingOnline)
      {
        // The two discard indices are sent tab-separated, for example "1\t4", and are then applied
        // to the local deck.
        communications.SendMessage(CribbageLibrary.Messages.MP_Discard, (index1.ToString() + "\t" + index2.ToString()));
        deck.MyDiscard(index1, index2);
      }
      else
      {
        deck.MyDiscard(index1, index2);

        // uses myDeal to see who is discarding
        deck.OpponentDiscard(GameState.Contains(GameStates.MyDeal));

        if (GameState.Contains(GameStates.MyDeal))      // if it is my crib
        {
          GameState.Add(GameStates.PlayingCards);   // both of these set graphics state
          deck.OpponentCut();
          if (deck.IsCutCardNobs())
          {
            AllowPegMax(2, "me> 2 for Nobs");
            AddToMyScore(2);
          }
          GameState.Add(GameStates.ShowCutCard);
          deck.PlayOpponentCard();
        }

        if (GameState.Contains(GameStates.MyDeal) == false) // if it is opponent's crib
        {
          GameState.Add(GameStates.Cutting);            // get a cut card
        }
      }
    } // MyDiscard()

    public void MyCut(int index)
    {
      // Online, only the chosen index is sent; no local deck or state change happens here.
      if (AmPlayingOnline)
      {
        communications.SendMessage(CribbageLibrary.Messages.MP_CutCard, index.ToString());
      } //AmPlayingOnline
      else
      {
        deck.MyCut(index);
        // The computer is the dealer here, so a Nobs cut adds 2 points to its board score directly
        // and logs it.
        if (deck.IsCutCardNobs())
        {
          boardGraphics.AddToOpponentScore(2);
          form1.AddTextLeft("computer> 2 for Nobs");
        }
        GameState.Add(GameStates.ShowCutCard);
        GameState.Add(GameStates.PlayingCards);   // now can play cards out and move them back to hand
        form1.formOptions.PlaySound(SoundType.PlayACard);
        GameState.Add(GameStates.PlayACard);      // need to move a card
      }
    } // MyCut()

    public void AllowPegMax(int maxAllowed, string maxWords)
    {
      boardGraphics.SetMaxPegPoints(maxAllowed, maxWords);
    } // AllowPegMax()

    public bool AddToMyScore(int add)
    {
      return boardGraphics.AddToScore(add);
    } // AddToMyScore()

    public void SetPegs(int playerNum, int front, int back, char pegType)
    {
      if (playerNum == MyPlayerNumber)
      {
        boardGraphics.SetMyPegs(front, back);
      }
      else
      {
        boardGraphics.SetOpponentPegs(front, back, pegType);
      }
    } // SetPegs()

    public void AddToOpponentScore(int add)
    {
      // Zero or negative amounts are ignored, so a hand that counts 0 moves no peg.
      if (add > 0)
      {
        boardGraphics.AddToOpponentScore(add);
      }
    } // AddToOpponentScore()

  } // class GameFlowClass
} // namespace Cribbage2D
