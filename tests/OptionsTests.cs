/*
 * Checks two things the options dialog feeds. The chat font and colour are put into a lounge chat
 * line as it would go out and fed back through Communications, and the chat log's formatting of
 * that text is compared part by part. A newly built FormOptions reads back the user name and
 * password. An inner finally puts those values back so stored settings are left as found, and an
 * outer finally disposes the window.
 */
using System.Drawing;
using System.Windows.Forms;
using CribbageLibrary;
using Xunit;

namespace Cribbage2D.Tests
{
  /// <summary>
  /// Options: the chat font and colour go out in a chat line that Communications reads
  /// back, and the saved user name and password come back in a new options dialog.
  /// </summary>
  public class OptionsTests
  {
    [Fact]
    public void ChatFontAndColourReadBackAndLoginSaved()
    {
      Form1 form1 = TestSupport.StartForm1();
      try
      {
        FormOptions options = form1.formOptions;
        options.MyFontName  = "DejaVu Serif";
        options.MyFontSize  = 9.75f;
        options.MyFontStyle = FontStyle.Bold | FontStyle.Italic;
        options.MyFontColor = Color.FromArgb(200, 30, 60);
        Communications communications = TestSupport.Field<GameFlowClass>(form1, "gameFlow").GetCommunications();
        // The line is the code, followed by the font, the colour and the chat text, separated by
        // tabs.
        communications.HandleMessageIn(Messages.LoungeChat.ToString() + options.MyFont + "\t" + options.MyColor + "\t" + "bob> hi");

        RichTextBox log = FindLog(form1, "bob> hi");
        Assert.NotNull(log);
        // Selecting the 7 characters of the chat text makes SelectionFont and SelectionColor
        // report how it was drawn, and colours compare by ARGB value.
        log.Select(log.Text.IndexOf("bob> hi"), 7);
        Assert.Equal("DejaVu Serif", log.SelectionFont.Name);
        Assert.Equal(9.75f, log.SelectionFont.Size);
        Assert.Equal(FontStyle.Bold | FontStyle.Italic, log.SelectionFont.Style);
        Assert.Equal(Color.FromArgb(200, 30, 60).ToArgb(), log.SelectionColor.ToArgb());

        string oldUsername = options.Username;
        string oldPassword = options.Password;
        try
        {
          options.Username = "alice";
          options.Password = "s3cret";
          // Built fresh, so the values can only come from where the options store them.
          FormOptions saved = new FormOptions();
          Assert.Equal("alice", saved.Username);
          Assert.Equal("s3cret", saved.Password);
        }
        finally
        {
          options.Username = oldUsername;
          options.Password = oldPassword;
        }
      }
      finally
      {
        form1.Dispose();
      }
    } // ChatFontAndColourReadBackAndLoginSaved()

    /// <summary>
    /// Depth-first search for the first rich text box holding the line, giving null when none does.
    /// </summary>
    private static RichTextBox FindLog(Control parent, string line)
    {
      foreach (Control control in parent.Controls)
      {
        RichTextBox found = control is RichTextBox && control.Text.Contains(line) ? (RichTextBox)control : FindLog(control, line);
        if (found != null)
          return found;
      }
      return null;
    } // FindLog()
  } // class OptionsTests
} // namespace Cribbage2D.Tests
