/*
 * Builds the main window's controls, then creates the options and about dialogs, the board on the
 * left panel, the table on the pegging tab, and the game flow that uses both. Each of board and
 * table needs the game flow, so it is handed back to them once it exists. The public methods let
 * the other parts write to the logs, the score card, the lounge and player lists and the status
 * line, and show or hide tabs. Menu items, list double-clicks, table clicks and chat input are
 * passed on to the game flow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CribbageLibrary;

namespace Cribbage2D
{
  /// <summary>
  /// The main window: creates the program's parts and shows what they report.
  /// </summary>
  public class Form1 : Form
  {
    public static string Version = "2.0";
    public FormOptions formOptions;
    public FormAbout AboutForm;
    public bool AmDisposing = false;

    private GameFlowClass       gameFlow;
    private BoardGraphicsClass  board;
    private TableGraphicsClass  table;

    private MenuStrip menuStrip1;
    private ToolStripMenuItem menuItemGame;
    private ToolStripMenuItem menuItemNewGame;
    private ToolStripMenuItem menuItemAutoScore;
    private ToolStripMenuItem menuItemOptions;
    private ToolStripMenuItem menuItemExit;
    private ToolStripMenuItem menuItemOnline;
    private ToolStripMenuItem menuItemConnect;
    private ToolStripMenuItem menuItemDisconnect;
    private ToolStripMenuItem menuItemHelp;
    private ToolStripMenuItem menuItemAbout;
    private StatusStrip statusStrip1;
    private ToolStripStatusLabel statusLabel;
    private Panel panelLeft;
    private Panel panelBoard;
    private ListView listViewScoreCard;
    private Panel panelBottom;
    private RichTextBox richTextBoxLeft;
    private RichTextBox richTextBoxRight;
    private TextBox textBox1;
    private TabControl tabControl1;
    private TabPage tabPagePegging;
    private Panel panelTable;
    private TabPage tabPageLounges;
    private ListView listViewLounges;
    private TabPage tabPagePlayers;
    private ListView listViewPlayers;
    private Panel panelWager;
    private Label labelWager;
    private NumericUpDown numericUpDownWager;

    public Form1()
    {
      // Must come first: the board and the table are given panels this creates, and the board
      // hooks their events in its constructor.
      InitializeComponent();

      // Created before the board, whose constructor reads form1.formOptions for its pegs.
      formOptions = new FormOptions();
      AboutForm   = new FormAbout();
      board       = new BoardGraphicsClass(panelBoard, this);
      table       = new TableGraphicsClass(panelTable);
      gameFlow    = new GameFlowClass(this, board, table);
      table.SetGameFlow(gameFlow);
      // The board's mouse handlers read its game flow on every move and click, so it is set as
      // soon as the game flow exists.
      board.SetGameFlow(gameFlow);
      // Matches the Auto Score item, which starts checked. Its CheckedChanged handler was attached
      // after Checked was set, so it never ran for that.
      gameFlow.AutoScore = true;
      // Takes the option's current value now and follows later changes through the handler
      // attached below.
      panelLeft.Visible = formOptions.ShowLeftPanel.Checked;
      formOptions.ShowLeftPanel.CheckedChanged += new EventHandler(this.ShowLeftPanel_CheckedChanged);
      gameFlow.GameState.Add(GameStates.Startup);
    } // ctor

    /// <summary>
    /// Only the Pegging page goes into the tab control here; the Lounges and Players pages are
    /// added later by ShowLoungesTab and ShowPlayersTab. Docking is applied in reverse order of
    /// adding. So the strips and the side and bottom panels take their edges first, and the
    /// Fill-docked tab control, added first, gets what is left.
    /// </summary>
    private void InitializeComponent()
    {
      this.menuStrip1 = new MenuStrip();
      this.menuItemGame = new ToolStripMenuItem();
      this.menuItemNewGame = new ToolStripMenuItem();
      this.menuItemAutoScore = new ToolStripMenuItem();
      this.menuItemOptions = new ToolStripMenuItem();
      this.menuItemExit = new ToolStripMenuItem();
      this.menuItemOnline = new ToolStripMenuItem();
      this.menuItemConnect = new ToolStripMenuItem();
      this.menuItemDisconnect = new ToolStripMenuItem();
      this.menuItemHelp = new ToolStripMenuItem();
      this.menuItemAbout = new ToolStripMenuItem();
      this.statusStrip1 = new StatusStrip();
      this.statusLabel = new ToolStripStatusLabel();
      this.panelLeft = new Panel();
      this.panelBoard = new Panel();
      this.listViewScoreCard = new ListView();
      this.panelBottom = new Panel();
      this.richTextBoxLeft = new RichTextBox();
      this.richTextBoxRight = new RichTextBox();
      this.textBox1 = new TextBox();
      this.tabControl1 = new TabControl();
      this.tabPagePegging = new TabPage();
      this.panelTable = new Panel();
      this.tabPageLounges = new TabPage();
      this.listViewLounges = new ListView();
      this.tabPagePlayers = new TabPage();
      this.listViewPlayers = new ListView();
      this.panelWager = new Panel();
      this.labelWager = new Label();
      this.numericUpDownWager = new NumericUpDown();
      this.SuspendLayout();
      //
      // menuStrip1
      //
      this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.menuItemGame, this.menuItemOnline, this.menuItemHelp });
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.TabIndex = 0;
      //
      // menuItemGame
      //
      this.menuItemGame.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemNewGame, this.menuItemAutoScore, this.menuItemOptions, this.menuItemExit });
      this.menuItemGame.Name = "menuItemGame";
      this.menuItemGame.Text = "&Game";
      //
      // menuItemNewGame
      //
      this.menuItemNewGame.Name = "menuItemNewGame";
      this.menuItemNewGame.Text = "&New Game";
      this.menuItemNewGame.Click += new EventHandler(this.menuItemNewGame_Click);
      //
      // menuItemAutoScore
      //
      this.menuItemAutoScore.Checked = true;
      this.menuItemAutoScore.CheckOnClick = true;
      this.menuItemAutoScore.Name = "menuItemAutoScore";
      this.menuItemAutoScore.Text = "&Auto Score";
      this.menuItemAutoScore.CheckedChanged += new EventHandler(this.menuItemAutoScore_CheckedChanged);
      //
      // menuItemOptions
      //
      this.menuItemOptions.Name = "menuItemOptions";
      this.menuItemOptions.Text = "&Options";
      this.menuItemOptions.Click += new EventHandler(this.menuItemOptions_Click);
      //
      // menuItemExit
      //
      this.menuItemExit.Name = "menuItemExit";
      this.menuItemExit.Text = "E&xit";
      this.menuItemExit.Click += new EventHandler(this.menuItemExit_Click);
      //
      // menuItemOnline
      //
      this.menuItemOnline.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemConnect, this.menuItemDisconnect });
      this.menuItemOnline.Name = "menuItemOnline";
      this.menuItemOnline.Text = "&Online";
      //
      // menuItemConnect
      //
      this.menuItemConnect.Name = "menuItemConnect";
      this.menuItemConnect.Text = "&Connect";
      this.menuItemConnect.Click += new EventHandler(this.menuItemConnect_Click);
      //
      // menuItemDisconnect
      //
      this.menuItemDisconnect.Enabled = false;
      this.menuItemDisconnect.Name = "menuItemDisconnect";
      this.menuItemDisconnect.Text = "&Disconnect";
      this.menuItemDisconnect.Click += new EventHandler(this.menuItemDisconnect_Click);
      //
      // menuItemHelp
      //
      this.menuItemHelp.DropDownItems.AddRange(new ToolStripItem[] { this.menuItemAbout });
      this.menuItemHelp.Name = "menuItemHelp";
      this.menuItemHelp.Text = "&Help";
      //
      // menuItemAbout
      //
      this.menuItemAbout.Name = "menuItemAbout";
      this.menuItemAbout.Text = "&About";
      this.menuItemAbout.Click += new EventHandler(this.menuItemAbout_Click);
      //
      // statusStrip1
      //
      this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.statusLabel });
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.TabIndex = 1;
      //
      // statusLabel
      //
      this.statusLabel.Name = "statusLabel";
      this.statusLabel.Text = "Not Connected";
      //
      // panelLeft
      //
      this.panelLeft.Controls.Add(this.listViewScoreCard);
      this.panelLeft.Controls.Add(this.panelBoard);
      this.panelLeft.Dock = DockStyle.Left;
      this.panelLeft.Name = "panelLeft";
      this.panelLeft.Size = new Size(170, 654);
      this.panelLeft.TabIndex = 2;
      //
      // panelBoard
      //
      this.panelBoard.Dock = DockStyle.Top;
      this.panelBoard.Name = "panelBoard";
      this.panelBoard.Size = new Size(170, 576);
      this.panelBoard.TabIndex = 0;
      //
      // listViewScoreCard
      //
      this.listViewScoreCard.Columns.Add("Me", 75);
      this.listViewScoreCard.Columns.Add("Opponent", 75);
      this.listViewScoreCard.Dock = DockStyle.Fill;
      this.listViewScoreCard.Name = "listViewScoreCard";
      this.listViewScoreCard.TabIndex = 1;
      this.listViewScoreCard.View = View.Details;
      //
      // panelBottom
      //
      this.panelBottom.Controls.Add(this.richTextBoxLeft);
      this.panelBottom.Controls.Add(this.richTextBoxRight);
      this.panelBottom.Controls.Add(this.textBox1);
      this.panelBottom.Dock = DockStyle.Bottom;
      this.panelBottom.Name = "panelBottom";
      this.panelBottom.Size = new Size(650, 150);
      this.panelBottom.TabIndex = 3;
      //
      // richTextBoxLeft
      //
      this.richTextBoxLeft.Dock = DockStyle.Fill;
      this.richTextBoxLeft.Name = "richTextBoxLeft";
      this.richTextBoxLeft.ReadOnly = true;
      this.richTextBoxLeft.TabIndex = 0;
      this.richTextBoxLeft.Text = "";
      //
      // richTextBoxRight
      //
      this.richTextBoxRight.Dock = DockStyle.Right;
      this.richTextBoxRight.Name = "richTextBoxRight";
      this.richTextBoxRight.ReadOnly = true;
      this.richTextBoxRight.Size = new Size(260, 130);
      this.richTextBoxRight.TabIndex = 1;
      this.richTextBoxRight.Text = "";
      //
      // textBox1
      //
      this.textBox1.Dock = DockStyle.Bottom;
      this.textBox1.Enabled = false;
      this.textBox1.Name = "textBox1";
      this.textBox1.TabIndex = 2;
      this.textBox1.KeyPress += new KeyPressEventHandler(this.textBox1_KeyPress);
      //
      // tabControl1
      //
      this.tabControl1.Controls.Add(this.tabPagePegging);
      this.tabControl1.Dock = DockStyle.Fill;
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.TabIndex = 4;
      //
      // tabPagePegging
      //
      this.tabPagePegging.Controls.Add(this.panelTable);
      this.tabPagePegging.Name = "tabPagePegging";
      this.tabPagePegging.TabIndex = 0;
      this.tabPagePegging.Text = "Pegging";
      //
      // panelTable
      //
      this.panelTable.Dock = DockStyle.Fill;
      this.panelTable.Name = "panelTable";
      this.panelTable.TabIndex = 0;
      this.panelTable.MouseDown += new MouseEventHandler(this.panelTable_MouseDown);
      this.panelTable.Resize += new EventHandler(this.panelTable_Resize);
      //
      // tabPageLounges
      //
      this.tabPageLounges.Controls.Add(this.listViewLounges);
      this.tabPageLounges.Name = "tabPageLounges";
      this.tabPageLounges.TabIndex = 1;
      this.tabPageLounges.Text = "Lounges";
      //
      // listViewLounges
      //
      this.listViewLounges.Columns.Add("Name", 200);
      this.listViewLounges.Columns.Add("Players", 80);
      this.listViewLounges.Columns.Add("Password", 80);
      this.listViewLounges.Dock = DockStyle.Fill;
      this.listViewLounges.FullRowSelect = true;
      this.listViewLounges.MultiSelect = false;
      this.listViewLounges.Name = "listViewLounges";
      this.listViewLounges.TabIndex = 0;
      this.listViewLounges.View = View.Details;
      this.listViewLounges.DoubleClick += new EventHandler(this.listViewLounges_DoubleClick);
      //
      // tabPagePlayers
      //
      this.tabPagePlayers.Controls.Add(this.listViewPlayers);
      this.tabPagePlayers.Controls.Add(this.panelWager);
      this.tabPagePlayers.Name = "tabPagePlayers";
      this.tabPagePlayers.TabIndex = 2;
      this.tabPagePlayers.Text = "Players";
      //
      // listViewPlayers
      //
      this.listViewPlayers.Columns.Add("Name", 160);
      this.listViewPlayers.Columns.Add("Opponent", 160);
      this.listViewPlayers.Columns.Add("Status", 160);
      this.listViewPlayers.Dock = DockStyle.Fill;
      this.listViewPlayers.FullRowSelect = true;
      this.listViewPlayers.MultiSelect = false;
      this.listViewPlayers.Name = "listViewPlayers";
      this.listViewPlayers.TabIndex = 0;
      this.listViewPlayers.View = View.Details;
      this.listViewPlayers.DoubleClick += new EventHandler(this.listViewPlayers_DoubleClick);
      //
      // panelWager
      //
      this.panelWager.Controls.Add(this.labelWager);
      this.panelWager.Controls.Add(this.numericUpDownWager);
      this.panelWager.Dock = DockStyle.Bottom;
      this.panelWager.Name = "panelWager";
      this.panelWager.Size = new Size(640, 28);
      this.panelWager.TabIndex = 1;
      //
      // labelWager
      //
      this.labelWager.Location = new Point(4, 4);
      this.labelWager.Name = "labelWager";
      this.labelWager.Size = new Size(50, 20);
      this.labelWager.TabIndex = 0;
      this.labelWager.Text = "Wager";
      this.labelWager.TextAlign = ContentAlignment.MiddleRight;
      //
      // numericUpDownWager
      //
      this.numericUpDownWager.Location = new Point(58, 4);
      this.numericUpDownWager.Name = "numericUpDownWager";
      this.numericUpDownWager.Size = new Size(80, 20);
      this.numericUpDownWager.TabIndex = 1;
      //
      // Form1
      //
      this.ClientSize = new Size(820, 700);
      this.Controls.Add(this.tabControl1);
      this.Controls.Add(this.panelBottom);
      this.Controls.Add(this.panelLeft);
      this.Controls.Add(this.statusStrip1);
      this.Controls.Add(this.menuStrip1);
      this.MainMenuStrip = this.menuStrip1;
      this.Name = "Form1";
      this.Text = "Cribbage";
      this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();
    } // InitializeComponent()

    public void SetStatusText(string text)
    {
      statusLabel.Text = text;
    } // SetStatusText()

    public void EnableMenuItemConnect(bool enable)
    {
      // Connect and Disconnect are always enabled opposite each other. The chat box follows
      // Disconnect, so it is usable only while Connect is disabled.
      menuItemConnect.Enabled    = enable;
      menuItemDisconnect.Enabled = !enable;
      textBox1.Enabled           = !enable;
    } // EnableMenuItemConnect()

    public void AddTextLeft(string text)
    {
      AddText(richTextBoxLeft, text, richTextBoxLeft.Font, richTextBoxLeft.ForeColor);
    } // AddTextLeft()

    public void AddFormattedTextLeft(string text, string fontName, float fontSize, FontStyle fontStyle, Color color)
    {
      AddText(richTextBoxLeft, text, new Font(fontName, fontSize, fontStyle), color);
    } // AddFormattedTextLeft()

    public void AddFormattedTextRight(string text, string fontName, float fontSize, FontStyle fontStyle, Color color)
    {
      AddText(richTextBoxRight, text, new Font(fontName, fontSize, fontStyle), color);
    } // AddFormattedTextRight()

    private void AddText(RichTextBox box, string text, Font font, Color color)
    {
      // An empty selection at the end takes the font and colour, so only the appended text gets
      // them. Setting SelectedText then inserts that text there.
      box.SelectionStart  = box.TextLength;
      box.SelectionLength = 0;
      box.SelectionFont   = font;
      box.SelectionColor  = color;
      box.SelectedText    = text + "\n";
      box.ScrollToCaret();
    } // AddText()

    public void AddScoreCardRow(int myScore, int opponentScore)
    {
      // Adds one row per call; the board calls this when a solo game ends at 121.
      listViewScoreCard.Items.Add(new ListViewItem(new string[] { myScore.ToString(), opponentScore.ToString() }));
    } // AddScoreCardRow()

    public void DoStartGameActions(bool newOpponent)
    {
      SelectPeggingTab();
      menuItemNewGame.Enabled   = false;
      menuItemAutoScore.Enabled = false;
      // Against the same opponent the rows are kept, so earlier games stay on the card.
      if (newOpponent)
      {
        listViewScoreCard.Items.Clear();
      }
    } // DoStartGameActions()

    public void DoCloseGameActions()
    {
      menuItemNewGame.Enabled   = true;
      menuItemAutoScore.Enabled = true;
      menuItemAutoScore.Checked = gameFlow.AutoScore;   // an invitation may have set the scoring
      listViewPlayers.Enabled   = true;
      if (gameFlow.AmConnected)
      {
        ShowPlayersTab();
      }
    } // DoCloseGameActions()

    public void ShowPlayersTab()
    {
      // The wager can't exceed my points; lowering Maximum below the current Value also lowers the
      // Value to it.
      numericUpDownWager.Maximum = gameFlow.MyPoints;
      // The Contains check keeps the page from being added twice when the tab is shown again.
      if (!tabControl1.TabPages.Contains(tabPagePlayers))
      {
        tabControl1.TabPages.Add(tabPagePlayers);
      }
      tabControl1.SelectedTab = tabPagePlayers;
    } // ShowPlayersTab()

    public void RemovePlayersTab()
    {
      tabControl1.TabPages.Remove(tabPagePlayers);
    } // RemovePlayersTab()

    public void ShowLoungesTab()
    {
      if (!tabControl1.TabPages.Contains(tabPageLounges))
      {
        tabControl1.TabPages.Add(tabPageLounges);
      }
      tabControl1.SelectedTab = tabPageLounges;
      // The lounge state is paired with the tab: RemoveLoungesTab takes both away together.
      gameFlow.GameState.Add(GameStates.WaitingToSelectLounge);
    } // ShowLoungesTab()

    public void RemoveLoungesTab()
    {
      tabControl1.TabPages.Remove(tabPageLounges);
      gameFlow.GameState.Remove(GameStates.WaitingToSelectLounge);
    } // RemoveLoungesTab()

    public void SelectPeggingTab()
    {
      tabControl1.SelectedTab = tabPagePegging;
    } // SelectPeggingTab()

    public void DisableListViewPlayers()
    {
      listViewPlayers.Enabled = false;
    } // DisableListViewPlayers()

    public void EnableTextBox1()
    {
      textBox1.Enabled = true;
    } // EnableTextBox1()

    public void ClearPlayers()
    {
      listViewPlayers.Items.Clear();
    } // ClearPlayers()

    public void AddPlayer(string name, string id, bool isLoggedIn, string opponentName, string status)
    {
      ListViewItem item = new ListViewItem(new string[] { name, opponentName, status });
      // The id is the item's key, which RemovePlayer and ChangePlayerStatus find it by; the shown
      // name is the first column.
      item.Name = id;
      listViewPlayers.Items.Add(item);
    } // AddPlayer()

    public void RemovePlayer(string id)
    {
      listViewPlayers.Items.RemoveByKey(id);
    } // RemovePlayer()

    public void ChangePlayerStatus(string id, bool isLoggedIn, string opponentName, string status, string message)
    {
      // The id must have been added by AddPlayer; for an unknown key the indexer gives null.
      ListViewItem item = listViewPlayers.Items[id];
      item.SubItems[1].Text = opponentName;
      item.SubItems[2].Text = status;
    } // ChangePlayerStatus()

    public void ClearLounges()
    {
      listViewLounges.Items.Clear();
    } // ClearLounges()

    public void AddLounge(string name, string id, bool hasPassword)
    {
      // The player count starts empty and is filled by ChangeLoungeCount, which finds the row by
      // the same id key.
      ListViewItem item = new ListViewItem(new string[] { name, "", hasPassword ? "Yes" : "" });
      item.Name = id;
      listViewLounges.Items.Add(item);
    } // AddLounge()

    public void ChangeLoungeCount(string id, string count, bool hasPassword)
    {
      ListViewItem item = listViewLounges.Items[id];
      item.SubItems[1].Text = count;
      item.SubItems[2].Text = hasPassword ? "Yes" : "";
    } // ChangeLoungeCount()

    private void menuItemNewGame_Click(object sender, EventArgs e)
    {
      gameFlow.InitSolitaireGame();
    } // menuItemNewGame_Click()

    private void menuItemAutoScore_CheckedChanged(object sender, EventArgs e)
    {
      gameFlow.AutoScore = menuItemAutoScore.Checked;
    } // menuItemAutoScore_CheckedChanged()

    private void menuItemOptions_Click(object sender, EventArgs e)
    {
      formOptions.ShowDialog(this);
      // The dialog is modal, so the redraw is asked for only after it closes.
      gameFlow.RenderGraphics();
    } // menuItemOptions_Click()

    private void menuItemExit_Click(object sender, EventArgs e)
    {
      Close();
    } // menuItemExit_Click()

    private void menuItemConnect_Click(object sender, EventArgs e)
    {
      gameFlow.ServerConnect(formOptions.Username, formOptions.Password);
    } // menuItemConnect_Click()

    private void menuItemDisconnect_Click(object sender, EventArgs e)
    {
      gameFlow.CloseConnection();
    } // menuItemDisconnect_Click()

    private void menuItemAbout_Click(object sender, EventArgs e)
    {
      AboutForm.ShowDialog(this);
    } // menuItemAbout_Click()

    private void ShowLeftPanel_CheckedChanged(object sender, EventArgs e)
    {
      panelLeft.Visible = formOptions.ShowLeftPanel.Checked;
    } // ShowLeftPanel_CheckedChanged()

    private void panelTable_MouseDown(object sender, MouseEventArgs e)
    {
      table.MouseDown(e.X, e.Y);
    } // panelTable_MouseDown()

    private void panelTable_Resize(object sender, EventArgs e)
    {
      panelTable.Invalidate();
    } // panelTable_Resize()

    private void listViewLounges_DoubleClick(object sender, EventArgs e)
    {
      // Sends the selected lounge's id key, not its shown name.
      gameFlow.SendMessage(Messages.EnterLounge, listViewLounges.SelectedItems[0].Name);
    } // listViewLounges_DoubleClick()

    private void listViewPlayers_DoubleClick(object sender, EventArgs e)
    {
      if (gameFlow.CanPlay)
      {
        // The list stays disabled while the wager is out, so no second one can be sent;
        // DoCloseGameActions enables it again.
        DisableListViewPlayers();
        // The fields are the shown name, the whole-number wager and the scoring mode, for example
        // "bob\t10\tTrue".
        gameFlow.SendMessage(Messages.Wager, listViewPlayers.SelectedItems[0].Text + "\t" + (int)numericUpDownWager.Value + "\t" + gameFlow.AutoScore);
      }
    } // listViewPlayers_DoubleClick()

    private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == '\r')
      {
        // Only Enter sends. The line carries my font and colour ahead of "name> text". It goes as
        // game chat while playing online and as lounge chat otherwise, and it is written to my own
        // log in my font. Handled keeps the Enter from reaching the text box.
        string chat = formOptions.MyFont + "\t" + formOptions.MyColor + "\t" + gameFlow.MyUsername + "> " + textBox1.Text;
        gameFlow.SendMessage(gameFlow.AmPlayingOnline ? Messages.GameChat : Messages.LoungeChat, chat);
        AddFormattedTextLeft(gameFlow.MyUsername + "> " + textBox1.Text, formOptions.MyFontName, formOptions.MyFontSize, formOptions.MyFontStyle, formOptions.MyFontColor);
        textBox1.Clear();
        e.Handled = true;
      }
    } // textBox1_KeyPress()

    private void Form1_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Set before the connection is closed, so it is already true while that runs.
      AmDisposing = true;
      gameFlow.CloseConnection();
    } // Form1_FormClosing()
  } // class Form1
} // namespace Cribbage2D
