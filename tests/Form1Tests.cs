using System;
using System.Windows.Forms;
using CribbageLibrary;
using Xunit;

namespace Cribbage2D.Tests
{
  /// <summary>
  /// What a user does through the main window, started as Program starts it; server lines go to
  /// the real Communications.HandleMessageIn.
  /// </summary>
  public class Form1Tests
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own window.
    /// </summary>
    private Form1 form1 = TestSupport.StartForm1();

    private GameFlowClass GameFlow { get { return TestSupport.Field<GameFlowClass>(form1, "gameFlow"); } }

    private T Control<T>(string name)
    {
      return TestSupport.Field<T>(form1, name);
    } // Control()

    private void Server(Messages msg, string fields)
    {
      // A server line is the message code followed by its tab-separated fields.
      GameFlow.GetCommunications().HandleMessageIn(msg + fields);
    } // Server()

    private string Row(ListViewItem item)
    {
      // Empty sub-items still add a separator, so "Main||" means two empty columns.
      string row = item.Text;
      for (int i = 1; i < item.SubItems.Count; ++i)
      {
        row += "|" + item.SubItems[i].Text;
      }
      return row;
    } // Row()

    // Clicks the first two cards of the hand, as TableGraphicsClass lays them out.
    private void ClickTwoCards()
    {
      Panel panel = Control<Panel>("panelTable");
      TableGraphicsClass table = Control<TableGraphicsClass>("table");
      // Both clicks are 5 pixels above the panel bottom, on the hand row.
      table.MouseDown(5, panel.Height - 5);
      // The second card is half a scaled card width to the right. At 592 wide that is 75 + 5 = 80.
      table.MouseDown((int)(panel.Width / 592f * 151 * 0.5f) + 5, panel.Height - 5);
    } // ClickTwoCards()

    [Fact]
    public void StartShowsTheWindowAndPaintsTheWelcomeBanner()
    {
      Assert.NotNull(Control<BoardGraphicsClass>("board"));
      Assert.Same(form1, Control<Panel>("panelTable").Parent.Parent.Parent);
      // Refresh paints at once, and that paint is what clears Startup.
      Control<Panel>("panelTable").Refresh();
      Assert.False(GameFlow.GameState.Contains(GameStates.Startup));   // the paint showed the banner
      Assert.Single(Control<TabControl>("tabControl1").TabPages);   // lounges and players wait for the server
      Assert.Equal("Not Connected", Control<ToolStripStatusLabel>("statusLabel").Text);
      form1.Close();
    } // StartShowsTheWindowAndPaintsTheWelcomeBanner()

    [Fact]
    public void NewGameDealsAndTwoClicksDiscard()
    {
      Control<ToolStripMenuItem>("menuItemNewGame").PerformClick();
      Assert.Equal(6, GameFlow.Deck.MyCards.Count);
      Assert.True(GameFlow.GameState.Contains(GameStates.ShowCards) && GameFlow.GameState.Contains(GameStates.SelectDiscards));
      ClickTwoCards();
      Assert.Equal(4, GameFlow.Deck.MyCards.Count);
      Assert.Equal(4, GameFlow.Deck.CribCards.Count);
      // Whether a cut is asked for depends on the deal, so the side stack is clicked only when
      // Cutting is set.
      if (GameFlow.GameState.Contains(GameStates.Cutting))
      {
        Control<TableGraphicsClass>("table").MouseDown(150, 30);   // the side stack
      }
      Assert.True(GameFlow.GameState.Contains(GameStates.ShowCutCard) && GameFlow.GameState.Contains(GameStates.PlayACard));
      form1.Close();
    } // NewGameDealsAndTwoClicksDiscard()

    [Fact]
    public void LoungeLinesFillTheLoungesTabAndEnteringOneLeavesIt()
    {
      ListView lounges = Control<ListView>("listViewLounges");
      Server(Messages.LoungeNames, "2\tMain\tFalse\t1\tPrivate\tTrue\t2");
      // Only the second lounge gets a count line, so Main's two count columns stay empty.
      Server(Messages.LoungeCounts, "1\t2\tTrue\t5");
      Assert.Equal("Lounges", Control<TabControl>("tabControl1").SelectedTab.Text);
      Assert.True(GameFlow.GameState.Contains(GameStates.WaitingToSelectLounge));
      Assert.Equal("Main||", Row(lounges.Items[0]));
      Assert.Equal("Private|5|Yes", Row(lounges.Items[1]));
      lounges.Items[1].Selected = true;
      TestSupport.Call(form1, "listViewLounges_DoubleClick", lounges, EventArgs.Empty);   // sends EnterLounge 2
      // Entering a lounge adds the Players tab, which makes two pages.
      Server(Messages.InitialLounge, "0");
      Assert.Equal("Players", Control<TabControl>("tabControl1").SelectedTab.Text);
      Assert.Equal(2, Control<TabControl>("tabControl1").TabPages.Count);
      Assert.False(GameFlow.GameState.Contains(GameStates.WaitingToSelectLounge));
      form1.Close();
    } // LoungeLinesFillTheLoungesTabAndEnteringOneLeavesIt()

    [Fact]
    public void PlayerLinesKeepThePlayersList()
    {
      ListView players = Control<ListView>("listViewPlayers");
      // The count 2 is followed by Ann and Bob. Only Bob is playing, against Carl, at 10-20.
      Server(Messages.InitialLounge, "2\tAnn\t1\tFalse\tBob\t2\tTrue\tCarl\t10-20");
      Server(Messages.PlayerAdd, "Dave\t3");
      // Removing one of the three leaves Bob and Dave, in that order.
      Server(Messages.PlayerRemove, "1");
      Server(Messages.PlayerPlayingStatus, "3\tTrue\tBob\t0-0\tgood luck");
      Assert.Equal(2, players.Items.Count);
      Assert.Equal("Bob|Carl|10-20", Row(players.Items[0]));
      Assert.Equal("Dave|Bob|0-0", Row(players.Items[1]));
      // An empty opponent still takes its column, so the score lands in the third column.
      Server(Messages.PlayerPlayingStatus, "2\tTrue\t\t12-30");   // an empty opponent field
      Assert.Equal("Bob||12-30", Row(players.Items[0]));
      form1.Close();
    } // PlayerLinesKeepThePlayersList()

    [Fact]
    public void ChatLinesAndTypedChatShowInTheLogBoxes()
    {
      RichTextBox left = Control<RichTextBox>("richTextBoxLeft");
      TextBox textBox1 = Control<TextBox>("textBox1");
      // Before a game starts, lounge chat goes to the left box.
      Server(Messages.LoungeChat, "Arial\tBold\t10\t255\t0\t0\tAnn> hello");
      Assert.Contains("Ann> hello", left.Text);
      textBox1.Text = "hi there";
      // Enter sends the typed line, echoes it with a "> " prefix, and empties the box.
      TestSupport.Call(form1, "textBox1_KeyPress", textBox1, new KeyPressEventArgs('\r'));
      Assert.Contains("> hi there", left.Text);
      Assert.Equal("", textBox1.Text);
      // Once a game is set up, lounge chat moves to the right box and game chat takes the left.
      Server(Messages.MP_InitGame, "0");
      Server(Messages.LoungeChat, "Arial\tRegular\t10\t0\t0\t0\tCarl> lounge");
      Server(Messages.GameChat, "Arial\tItalic\t10\t0\t0\t255\tBob> game");
      Assert.Contains("Carl> lounge", Control<RichTextBox>("richTextBoxRight").Text);
      Assert.Contains("Bob> game", left.Text);
      form1.Close();
    } // ChatLinesAndTypedChatShowInTheLogBoxes()

    [Fact]
    public void InvitingDisablesThePlayersUntilTheAnswerStartsTheGame()
    {
      ListView players = Control<ListView>("listViewPlayers");
      // The validated points become the top wager.
      Server(Messages.UserValidated, "500");
      Server(Messages.InitialLounge, "1\tAnn\t1\tFalse");
      Assert.Equal(500, Control<NumericUpDown>("numericUpDownWager").Maximum);
      players.Items[0].Selected = true;
      TestSupport.Call(form1, "listViewPlayers_DoubleClick", players, EventArgs.Empty);   // sends the Wager
      // Players stay disabled so that a second invitation can't be sent before the answer.
      Assert.False(players.Enabled);
      Server(Messages.AcceptWager, "True\t50\tAnn");
      Assert.True(GameFlow.AmPlayingOnline);
      Assert.Equal("Pegging", Control<TabControl>("tabControl1").SelectedTab.Text);
      Assert.False(Control<ToolStripMenuItem>("menuItemNewGame").Enabled);
      Assert.Contains("accepted", Control<RichTextBox>("richTextBoxLeft").Text);
      form1.Close();
    } // InvitingDisablesThePlayersUntilTheAnswerStartsTheGame()

    [Fact]
    public void ServerLinesDealDiscardCutAndAskForACard()
    {
      Server(Messages.MP_InitGame, "0");
      Server(Messages.MP_DealerAndCards, "True\t0\t5\t10\t15\t20\t25");
      Assert.Equal(6, GameFlow.Deck.MyCards.Count);
      Assert.True(GameFlow.GameState.Contains(GameStates.SelectDiscards));
      Assert.Contains("Discard to your crib", Control<RichTextBox>("richTextBoxLeft").Text);
      ClickTwoCards();
      // The discard line is read only after both cards are picked. It moves four cards to play and
      // four to the crib.
      Server(Messages.MP_Discard, "");
      Assert.Equal(4, GameFlow.Deck.MyPlayCards.Count);
      Assert.Equal(4, GameFlow.Deck.CribCards.Count);
      Server(Messages.MP_CutCard, "40");
      Server(Messages.MP_PlayACard, "");
      Assert.Equal(40, GameFlow.Deck.cutCard);
      Assert.True(GameFlow.GameState.Contains(GameStates.ShowCutCard) && GameFlow.GameState.Contains(GameStates.PlayACard));
      form1.Close();
    } // ServerLinesDealDiscardCutAndAskForACard()

    [Fact]
    public void AFinishedGameAddsAScoreCardRow()
    {
      Server(Messages.MP_InitGame, "0");
      // This is the Forms timer. ShowDialog's own message loop keeps it ticking, and without an
      // answer MP_WinVerified would block the test.
      Timer timer = new Timer();   // answers No to "Play Again?"
      timer.Interval = 300;
      timer.Tick += delegate
      {
        foreach (Form form in Application.OpenForms)
        {
          if (form.Modal)
          {
            timer.Stop();
            form.DialogResult = DialogResult.No;
            break;
          }
        }
      };
      timer.Start();
      Server(Messages.MP_WinVerified, "0");
      // The first column is 121 for me and the second is 0 for the opponent.
      Assert.Equal("121|0", Row(Control<ListView>("listViewScoreCard").Items[0]));
      Assert.True(Control<ToolStripMenuItem>("menuItemNewGame").Enabled);
      form1.Close();
    } // AFinishedGameAddsAScoreCardRow()
  } // class Form1Tests
} // namespace Cribbage2D.Tests
