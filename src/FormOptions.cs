using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cribbage2D
{
  // SKELETON: to be written
  public class FormOptions : Form
  {
    public Button MyPegColor = new Button();
    public Button OpponentPegColor = new Button();
    public CheckBox ShowLeftPanel = new CheckBox();
    public CheckBox ScoreAssist = new CheckBox();
    public Image Background = new Bitmap("images/background.png");
    public Image BackImage = new Bitmap("images/cardback.png");
    public FormOptions() { MyPegColor.BackColor = Color.Red; OpponentPegColor.BackColor = Color.Blue; ShowLeftPanel.Checked = true; MyFontName = "Arial"; MyFontSize = 10f; MyFontColor = Color.Black; }
    public string MyFontName;
    public float MyFontSize;
    public FontStyle MyFontStyle;
    public Color MyFontColor;
    public string MyFont { get { return MyFontName + "\t" + MyFontStyle + "\t" + MyFontSize; } }
    public string MyColor { get { return MyFontColor.R + "\t" + MyFontColor.G + "\t" + MyFontColor.B; } }
    public string Username { get { return ""; } set { } }
    public string Password { get { return ""; } set { } }
    public void PlaySound(SoundType soundType) { }
  }
}
