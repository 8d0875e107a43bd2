using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cribbage2D
{
  // SKELETON: to be written
  public class Form1 : Form
  {
    public static string Version = "2.0";
    public FormOptions formOptions;
    public FormAbout AboutForm;
    public bool AmDisposing = false;
    public GameFlowClass GameFlow;

    public Form1() { throw new NotImplementedException(); }
    public void SetStatusText(string text) { }
    public void EnableMenuItemConnect(bool enable) { }
    public void AddTextLeft(string text) { }
    public void AddFormattedTextLeft(string text, string fontName, float fontSize, FontStyle fontStyle, Color color) { }
    public void AddFormattedTextRight(string text, string fontName, float fontSize, FontStyle fontStyle, Color color) { }
    public void AddScoreCardRow(int myScore, int opponentScore) { }
    public void DoStartGameActions(bool newOpponent) { }
    public void DoCloseGameActions() { }
    public void ShowPlayersTab() { }
    public void RemovePlayersTab() { }
    public void ShowLoungesTab() { }
    public void RemoveLoungesTab() { }
    public void SelectPeggingTab() { }
    public void DisableListViewPlayers() { }
    public void EnableTextBox1() { }
    public void ClearPlayers() { }
    public void AddPlayer(string name, string id, bool isLoggedIn, string opponentName, string status) { }
    public void RemovePlayer(string id) { }
    public void ChangePlayerStatus(string id, bool isLoggedIn, string opponentName, string status, string message) { }
    public void ClearLounges() { }
    public void AddLounge(string name, string id, bool hasPassword) { }
    public void ChangeLoungeCount(string id, string count, bool hasPassword) { }
  }
}
