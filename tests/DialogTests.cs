using System;
using System.Windows.Forms;
using Xunit;

namespace Cribbage2D.Tests
{
  public class DialogTests
  {
    [Fact]
    public void WagerAboveMyPointsCannotBeAccepted()
    {
      FormAcceptWager tooHigh = new FormAcceptWager(50, "Bob", 20, false);
      FormAcceptWager affordable = new FormAcceptWager(50, "Bob", 50, false);
      try
      {
        tooHigh.Show();
        affordable.Show();
        TestSupport.Field<Button>(tooHigh, "buttonOK").PerformClick();
        TestSupport.Field<Button>(affordable, "buttonOK").PerformClick();
        Assert.NotEqual(DialogResult.OK, tooHigh.DialogResult);
        Assert.Equal(DialogResult.OK, affordable.DialogResult);
      }
      finally
      {
        tooHigh.Dispose();
        affordable.Dispose();
      }
    } // WagerAboveMyPointsCannotBeAccepted()

    /// <summary>
    /// Manual scoring: a ten played on a five makes fifteen for 2. The 2 clicked in the score
    /// menu is the claim Deck.PlayCard pegs (the menu's default, 0, would peg nothing).
    /// </summary>
    [Fact]
    public void ScoreMenuNumberIsTheClaimForTheCardPlayed()
    {
      Form1 form1 = TestSupport.StartForm1();
      Timer timer = new Timer();
      try
      {
        GameFlowClass gameFlow = TestSupport.Field<GameFlowClass>(form1, "gameFlow");
        TableGraphicsClass table = TestSupport.Field<TableGraphicsClass>(form1, "table");
        Control tablePanel = TestSupport.Field<Control>(table, "owner");

        gameFlow.AutoScore = false;
        gameFlow.InitSolitaireGame();
        Deck deck = gameFlow.Deck;
        deck.Reset();
        deck.PlayedCards.Add(16);          // five of clubs on the table
        deck.AllPlayedCards.Add(16);
        deck.MyCards.Add(36);              // ten of clubs in my hand
        deck.MyPlayCards.Add(36);
        deck.OpponentPlayCards.Add(0);     // the computer can answer with an ace or a two
        deck.OpponentPlayCards.Add(4);
        deck.cutCard = 48;                 // king of clubs
        gameFlow.GameState.Clear();
        gameFlow.GameState.Add(GameStates.ShowCutCard);
        gameFlow.GameState.Add(GameStates.PlayingCards);
        gameFlow.GameState.Add(GameStates.PlayACard);
        int scoreBefore = gameFlow.MyScore;

        bool menuShown = false;
        timer.Interval = 100;
        timer.Tick += delegate
        {
          foreach (Form form in Application.OpenForms)
          {
            if (form is ScoreMenu && form.Visible)
            {
              timer.Stop();
              menuShown = true;
              ((Button)form.Controls["number2"]).PerformClick();
              return;
            }
          }
        };
        timer.Start();
        table.MouseDown(10, tablePanel.Height - 5);   // on my only card

        Assert.True(menuShown);
        Assert.True(deck.PlayedCards.Contains(36));
        Assert.Equal(scoreBefore + 2, gameFlow.MyScore);
      }
      finally
      {
        timer.Dispose();
        form1.Dispose();
      }
    } // ScoreMenuNumberIsTheClaimForTheCardPlayed()
    /// <summary>
    /// Help > About shows the version; the test-mode and legacy server choices start unticked, so
    /// a login goes to the address in the ServerIpUrl setting.
    /// </summary>
    [Fact]
    public void AboutBoxShowsTheVersionWithTheServerChoicesUnticked()
    {
      Form1 form1 = TestSupport.StartForm1();
      Timer timer = new Timer();
      try
      {
        string shown = "";
        timer.Interval = 100;
        timer.Tick += delegate
        {
          if (form1.AboutForm.Visible)
          {
            timer.Stop();
            foreach (Control control in form1.AboutForm.Controls)
            {
              shown += control.Text + "\n";
            }
            form1.AboutForm.DialogResult = DialogResult.OK;
          }
        };
        timer.Start();
        TestSupport.MenuItem(form1, "About").PerformClick();

        Assert.Contains(Form1.Version, shown);
        Assert.False(form1.AboutForm.checkBoxTestMode.Checked);
        Assert.False(form1.AboutForm.checkBoxLegacyConnection.Checked);
      }
      finally
      {
        timer.Dispose();
        form1.Dispose();
      }
    } // AboutBoxShowsTheVersionWithTheServerChoicesUnticked()
  } // class DialogTests
} // namespace Cribbage2D.Tests
