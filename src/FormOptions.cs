/*
 * Holds the player's settings in public fields and controls that the rest of the program reads
 * directly, while the dialog's handlers change them in place. Sounds are looked up by casting a
 * SoundType to a row of the checked list, so the list rows must stay in the enum's order. Username
 * and password live in the registry: they are loaded into the text boxes each time the form
 * becomes visible and written back only when OK is clicked.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Cribbage2D
{
  /// <summary>
  /// The options dialog: sounds, peg colours, table background, card back, left panel, score
  /// assist, chat font and colour, and the user name and password kept in the registry.
  /// </summary>
  public class FormOptions : Form
  {
    /// <summary>
    /// Registry.GetValue and SetValue take the full path including the hive; SetValue creates the
    /// key if it does not exist yet.
    /// </summary>
    private const string RegistryKey = @"HKEY_CURRENT_USER\Software\Cribbage2D";

    /// <summary>
    /// Both images load from paths relative to the working directory when the form is built, and
    /// the Bitmap constructor throws if a file is missing.
    /// </summary>
    public  Image           Background  = new Bitmap("images/background.png");
    public  Image           BackImage   = new Bitmap("images/cardback.png");
    public  string          MyFontName  = "Arial";
    public  float           MyFontSize  = 10f;
    public  FontStyle       MyFontStyle = FontStyle.Regular;
    public  Color           MyFontColor = Color.Black;
    private SoundPlayer     soundPlayer;

    public  Button          MyPegColor;
    public  Button          OpponentPegColor;
    public  CheckBox        ShowLeftPanel;
    public  CheckBox        ScoreAssist;
    private Label           soundsLabel;
    private CheckedListBox  soundList;
    private Label           myPegLabel;
    private Label           opponentPegLabel;
    private Button          backgroundButton;
    private Button          backImageButton;
    private Button          fontButton;
    private Button          fontColorButton;
    private Label           fontSample;
    private Label           usernameLabel;
    private TextBox         usernameBox;
    private Label           passwordLabel;
    private TextBox         passwordBox;
    private Button          okButton;
    private ColorDialog     colorDialog;
    private FontDialog      fontDialog;
    private OpenFileDialog  openFileDialog;

    // The fields that Communications reads at the start of a GameChat or LoungeChat line.
    public  string          MyFont      { get { return MyFontName + "\t" + MyFontStyle + "\t" + MyFontSize; } }
    /// <summary>
    /// Tab-separated red, green and blue, so the default black gives "0\t0\t0".
    /// </summary>
    public  string          MyColor     { get { return MyFontColor.R + "\t" + MyFontColor.G + "\t" + MyFontColor.B; } }

    public string Username
    {
      // GetValue returns the "" default when the value is missing but null when the key itself is
      // missing, so the ?? covers a first run.
      get { return (string)Registry.GetValue(RegistryKey, "Username", "") ?? ""; }
      set { Registry.SetValue(RegistryKey, "Username", value); }
    } // Username

    public string Password
    {
      get { return (string)Registry.GetValue(RegistryKey, "Password", "") ?? ""; }
      set { Registry.SetValue(RegistryKey, "Password", value); }
    } // Password

    public FormOptions()
    {
      InitializeComponent();
      // Every sound starts enabled on each construction; the choices are not stored anywhere.
      for (int i = 0; i < soundList.Items.Count; i++)
        soundList.SetItemChecked(i, true);
      ShowChatFont();
    } // ctor

    public void PlaySound(SoundType soundType)
    {
      // A SoundType past the last row throws ArgumentOutOfRangeException, since the cast is used
      // as the row index.
      if (soundList.GetItemChecked((int)soundType))
      {
        // A new sound cuts the last one off, as on Windows; under Mono with no sound device a
        // sound spins until it is stopped, so this also keeps that to one.
        if (soundPlayer != null)
          soundPlayer.Stop();
        soundPlayer = new SoundPlayer(((SoundListItem)soundList.Items[(int)soundType]).LongName);
        soundPlayer.Play();
      }
    } // PlaySound()

    private void ShowChatFont()
    {
      fontSample.Font      = new Font(MyFontName, MyFontSize, MyFontStyle);
      fontSample.ForeColor = MyFontColor;
    } // ShowChatFont()

    private void InitializeComponent()
    {
      this.soundsLabel = new Label();
      this.soundList = new CheckedListBox();
      this.myPegLabel = new Label();
      this.MyPegColor = new Button();
      this.opponentPegLabel = new Label();
      this.OpponentPegColor = new Button();
      this.backgroundButton = new Button();
      this.backImageButton = new Button();
      this.ShowLeftPanel = new CheckBox();
      this.ScoreAssist = new CheckBox();
      this.fontButton = new Button();
      this.fontColorButton = new Button();
      this.fontSample = new Label();
      this.usernameLabel = new Label();
      this.usernameBox = new TextBox();
      this.passwordLabel = new Label();
      this.passwordBox = new TextBox();
      this.okButton = new Button();
      this.colorDialog = new ColorDialog();
      this.fontDialog = new FontDialog();
      this.openFileDialog = new OpenFileDialog();
      this.SuspendLayout();
      // 
      // soundsLabel
      // 
      this.soundsLabel.Location = new Point(12, 9);
      this.soundsLabel.Name = "soundsLabel";
      this.soundsLabel.Size = new Size(150, 16);
      this.soundsLabel.TabIndex = 0;
      this.soundsLabel.Text = "Sounds";
      // 
      // soundList (one row for each SoundType, in its order)
      // 
      this.soundList.CheckOnClick = true;
      this.soundList.Items.AddRange(new object[] {
        new SoundListItem("Connect", "sounds/connect.wav"),
        new SoundListItem("Disconnect", "sounds/disconnect.wav"),
        new SoundListItem("Alert message", "sounds/alert.wav"),
        new SoundListItem("Incoming chat", "sounds/chat.wav"),
        new SoundListItem("Discard", "sounds/discard.wav"),
        new SoundListItem("Play a card", "sounds/playcard.wav"),
        new SoundListItem("Peg", "sounds/peg.wav"),
        new SoundListItem("Opponent calls go", "sounds/go.wav"),
        new SoundListItem("Opponent leaves game", "sounds/leave.wav"),
        new SoundListItem("Win game", "sounds/win.wav"),
        new SoundListItem("Lose game", "sounds/lose.wav")});
      this.soundList.Location = new Point(12, 28);
      this.soundList.Name = "soundList";
      this.soundList.Size = new Size(150, 184);
      this.soundList.TabIndex = 1;
      // 
      // myPegLabel
      // 
      this.myPegLabel.Location = new Point(180, 32);
      this.myPegLabel.Name = "myPegLabel";
      this.myPegLabel.Size = new Size(105, 16);
      this.myPegLabel.TabIndex = 2;
      this.myPegLabel.Text = "My peg";
      // 
      // MyPegColor
      // 
      this.MyPegColor.BackColor = Color.Red;
      this.MyPegColor.Location = new Point(290, 28);
      this.MyPegColor.Name = "MyPegColor";
      this.MyPegColor.Size = new Size(75, 23);
      this.MyPegColor.TabIndex = 3;
      this.MyPegColor.UseVisualStyleBackColor = false;
      this.MyPegColor.Click += new EventHandler(this.PegColor_Click);
      // 
      // opponentPegLabel
      // 
      this.opponentPegLabel.Location = new Point(180, 61);
      this.opponentPegLabel.Name = "opponentPegLabel";
      this.opponentPegLabel.Size = new Size(105, 16);
      this.opponentPegLabel.TabIndex = 4;
      this.opponentPegLabel.Text = "Opponent's peg";
      // 
      // OpponentPegColor
      // 
      this.OpponentPegColor.BackColor = Color.Blue;
      this.OpponentPegColor.Location = new Point(290, 57);
      this.OpponentPegColor.Name = "OpponentPegColor";
      this.OpponentPegColor.Size = new Size(75, 23);
      this.OpponentPegColor.TabIndex = 5;
      this.OpponentPegColor.UseVisualStyleBackColor = false;
      this.OpponentPegColor.Click += new EventHandler(this.PegColor_Click);
      // 
      // backgroundButton
      // 
      this.backgroundButton.Location = new Point(180, 88);
      this.backgroundButton.Name = "backgroundButton";
      this.backgroundButton.Size = new Size(185, 23);
      this.backgroundButton.TabIndex = 6;
      this.backgroundButton.Text = "Table background...";
      this.backgroundButton.Click += new EventHandler(this.backgroundButton_Click);
      // 
      // backImageButton
      // 
      this.backImageButton.Location = new Point(180, 117);
      this.backImageButton.Name = "backImageButton";
      this.backImageButton.Size = new Size(185, 23);
      this.backImageButton.TabIndex = 7;
      this.backImageButton.Text = "Card back...";
      this.backImageButton.Click += new EventHandler(this.backImageButton_Click);
      // 
      // ShowLeftPanel
      // 
      this.ShowLeftPanel.Checked = true;
      this.ShowLeftPanel.Location = new Point(180, 146);
      this.ShowLeftPanel.Name = "ShowLeftPanel";
      this.ShowLeftPanel.Size = new Size(185, 20);
      this.ShowLeftPanel.TabIndex = 8;
      this.ShowLeftPanel.Text = "Show the board panel";
      // 
      // ScoreAssist
      // 
      this.ScoreAssist.Location = new Point(180, 168);
      this.ScoreAssist.Name = "ScoreAssist";
      this.ScoreAssist.Size = new Size(185, 20);
      this.ScoreAssist.TabIndex = 9;
      this.ScoreAssist.Text = "Score assist";
      // 
      // fontButton
      // 
      this.fontButton.Location = new Point(180, 192);
      this.fontButton.Name = "fontButton";
      this.fontButton.Size = new Size(90, 23);
      this.fontButton.TabIndex = 10;
      this.fontButton.Text = "Chat font...";
      this.fontButton.Click += new EventHandler(this.fontButton_Click);
      // 
      // fontColorButton
      // 
      this.fontColorButton.Location = new Point(275, 192);
      this.fontColorButton.Name = "fontColorButton";
      this.fontColorButton.Size = new Size(90, 23);
      this.fontColorButton.TabIndex = 11;
      this.fontColorButton.Text = "Chat colour...";
      this.fontColorButton.Click += new EventHandler(this.fontColorButton_Click);
      // 
      // fontSample
      // 
      this.fontSample.Location = new Point(12, 222);
      this.fontSample.Name = "fontSample";
      this.fontSample.Size = new Size(353, 28);
      this.fontSample.TabIndex = 12;
      this.fontSample.Text = "me> chat text";
      // 
      // usernameLabel
      // 
      this.usernameLabel.Location = new Point(12, 259);
      this.usernameLabel.Name = "usernameLabel";
      this.usernameLabel.Size = new Size(70, 16);
      this.usernameLabel.TabIndex = 13;
      this.usernameLabel.Text = "Username";
      // 
      // usernameBox
      // 
      this.usernameBox.Location = new Point(90, 256);
      this.usernameBox.MaxLength = 20;
      this.usernameBox.Name = "usernameBox";
      this.usernameBox.Size = new Size(120, 20);
      this.usernameBox.TabIndex = 14;
      // 
      // passwordLabel
      // 
      this.passwordLabel.Location = new Point(12, 285);
      this.passwordLabel.Name = "passwordLabel";
      this.passwordLabel.Size = new Size(70, 16);
      this.passwordLabel.TabIndex = 15;
      this.passwordLabel.Text = "Password";
      // 
      // passwordBox
      // 
      this.passwordBox.Location = new Point(90, 282);
      this.passwordBox.MaxLength = 20;
      this.passwordBox.Name = "passwordBox";
      this.passwordBox.PasswordChar = '*';
      this.passwordBox.Size = new Size(120, 20);
      this.passwordBox.TabIndex = 16;
      // 
      // okButton
      // 
      this.okButton.DialogResult = DialogResult.OK;
      this.okButton.Location = new Point(290, 280);
      this.okButton.Name = "okButton";
      this.okButton.Size = new Size(75, 23);
      this.okButton.TabIndex = 17;
      this.okButton.Text = "OK";
      this.okButton.Click += new EventHandler(this.okButton_Click);
      // 
      // fontDialog (only the styles that a chat line carries)
      // 
      this.fontDialog.ShowEffects = false;
      // 
      // openFileDialog
      // 
      this.openFileDialog.Filter = "Images|*.png;*.jpg;*.gif;*.bmp";
      // 
      // FormOptions
      // 
      this.AcceptButton = this.okButton;
      this.ClientSize = new Size(377, 316);
      this.Controls.Add(this.soundsLabel);
      this.Controls.Add(this.soundList);
      this.Controls.Add(this.myPegLabel);
      this.Controls.Add(this.MyPegColor);
      this.Controls.Add(this.opponentPegLabel);
      this.Controls.Add(this.OpponentPegColor);
      this.Controls.Add(this.backgroundButton);
      this.Controls.Add(this.backImageButton);
      this.Controls.Add(this.ShowLeftPanel);
      this.Controls.Add(this.ScoreAssist);
      this.Controls.Add(this.fontButton);
      this.Controls.Add(this.fontColorButton);
      this.Controls.Add(this.fontSample);
      this.Controls.Add(this.usernameLabel);
      this.Controls.Add(this.usernameBox);
      this.Controls.Add(this.passwordLabel);
      this.Controls.Add(this.passwordBox);
      this.Controls.Add(this.okButton);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormOptions";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Options";
      this.VisibleChanged += new EventHandler(this.FormOptions_VisibleChanged);
      this.ResumeLayout(false);
      this.PerformLayout();
    } // InitializeComponent()

    /// <summary>
    /// Reloading on each show discards any edits made in the boxes when the dialog was last closed
    /// without clicking OK.
    /// </summary>
    private void FormOptions_VisibleChanged(object sender, EventArgs e)
    {
      if (Visible)
      {
        usernameBox.Text = Username;
        passwordBox.Text = Password;
      }
    } // FormOptions_VisibleChanged()

    /// <summary>
    /// Both peg buttons share this handler, and each colour is kept as that button's BackColor;
    /// cancelling the colour picker leaves it unchanged.
    /// </summary>
    private void PegColor_Click(object sender, EventArgs e)
    {
      Button pegColor = (Button)sender;
      colorDialog.Color = pegColor.BackColor;
      if (colorDialog.ShowDialog(this) == DialogResult.OK)
        pegColor.BackColor = colorDialog.Color;
    } // PegColor_Click()

    private void backgroundButton_Click(object sender, EventArgs e)
    {
      // One file dialog serves both image buttons, so it opens where the last chosen file was;
      // cancelling keeps the current image.
      if (openFileDialog.ShowDialog(this) == DialogResult.OK)
        Background = new Bitmap(openFileDialog.FileName);
    } // backgroundButton_Click()

    private void backImageButton_Click(object sender, EventArgs e)
    {
      if (openFileDialog.ShowDialog(this) == DialogResult.OK)
        BackImage = new Bitmap(openFileDialog.FileName);
    } // backImageButton_Click()

    private void fontButton_Click(object sender, EventArgs e)
    {
      // The font dialog opens on the current chat font; only name, size and style are kept, and
      // colour is chosen separately through fontColorButton.
      fontDialog.Font = new Font(MyFontName, MyFontSize, MyFontStyle);
      if (fontDialog.ShowDialog(this) == DialogResult.OK)
      {
        MyFontName  = fontDialog.Font.Name;
        MyFontSize  = fontDialog.Font.Size;
        MyFontStyle = fontDialog.Font.Style;
        ShowChatFont();
      }
    } // fontButton_Click()

    private void fontColorButton_Click(object sender, EventArgs e)
    {
      colorDialog.Color = MyFontColor;
      if (colorDialog.ShowDialog(this) == DialogResult.OK)
      {
        MyFontColor = colorDialog.Color;
        ShowChatFont();
      }
    } // fontColorButton_Click()

    /// <summary>
    /// The button's DialogResult closes the form after this handler runs, so the credentials are
    /// saved only on OK, not when the window is closed another way.
    /// </summary>
    private void okButton_Click(object sender, EventArgs e)
    {
      Username = usernameBox.Text;
      Password = passwordBox.Text;
    } // okButton_Click()
  } // class FormOptions
} // namespace Cribbage2D
