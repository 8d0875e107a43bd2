using System;
using System.Windows.Forms;

namespace Cribbage2D
{
  // SKELETON: to be written, each in its own file
  public class ScoreMenu : Form { public int SelectedNumber; }
  public class FormAcceptWager : Form
  {
    public CheckBox restartGame = new CheckBox();
    public int Wager;
    public FormAcceptWager(int wager, string playerName, long myPoints, bool amPlayingOnline) { }
  }
  public class FormLostOpponent : Form { public FormLostOpponent(Form1 form1, string opponentName) { } }
  public class FormAccountExpired : Form { }
  public class FormAuthenticationError : Form { }
  public class FormAbout : Form
  {
    public CheckBox checkBoxTestMode = new CheckBox();
    public CheckBox checkBoxLegacyConnection = new CheckBox();
  }
}
