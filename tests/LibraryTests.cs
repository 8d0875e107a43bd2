/*
 * Exercises library pieces on their own: the lounge player list's order, point lookup and removal,
 * how a message code is read from and stripped off the front of a line, how Communications answers
 * an unknown versus a known code, and an ElGamal round trip. The last two build a real main window
 * through TestSupport only to reach the Communications instance in its game flow. They close it in
 * a finally, so a failing assertion leaves no window behind for the next test.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CribbageLibrary;
using Xunit;

namespace Cribbage2D.Tests
{
  public class LibraryTests
  {
    [Fact]
    public void LoungePlayersStaySortedAndRemoveByNameAndIndex()
    {
      LoungePlayersClass players = new LoungePlayersClass();
      players.Add("mike", 300);                 // the host, first in
      players.Add("zoe", 200, "mike");
      players.Add("anna", 100);                 // sorts before the host
      List<string> names = new List<string>();
      foreach (LoungePlayer player in players)
      {
        names.Add(player.playerName);
      }
      // The first player added keeps the front place and the rest follow in name order, so the
      // third one added comes before the second.
      Assert.Equal(new[] { "mike", "anna", "zoe" }, names);
      Assert.Equal(300, players.GetPoints("mike"));
      // An unknown name gives -1 rather than an exception.
      Assert.Equal(-1, players.GetPoints("nobody"));

      players.Remove(0);                        // the host stays
      // With the host held at index 0, index 1 is the second name in sort order, which the asserts
      // below show is gone.
      players.Remove(1);
      Assert.True(players.HasPlayer("mike"));
      Assert.False(players.HasPlayer("anna"));
      // Removal by name gives 1 when a player went and -1 when none matched, so a second try
      // fails.
      Assert.Equal(1, players.Remove("zoe"));
      Assert.Equal(-1, players.Remove("zoe"));
    } // LoungePlayersStaySortedAndRemoveByNameAndIndex()

    [Fact]
    public void MessageLinesReadBackAndUnknownCodeIsTurnedAway()
    {
      string line = Messages.LoungeChat + "Arial\tBold\t10";
      // The constructor reads the code off the front of the line, and == and != compare that code.
      Assert.True(new Messages(line) == Messages.LoungeChat);
      Assert.True(new Messages(line) != Messages.GameChat);
      Assert.Equal("Arial\tBold\t10", Messages.StripMessageCode(line));
      Assert.Equal("LoungeChat", new Messages(line).Debugstring());

      Form1 form1 = TestSupport.StartForm1();
      try
      {
        Communications communications = TestSupport.Field<GameFlowClass>(form1, "gameFlow").GetCommunications();
        // An unknown code is reported as not handled, while a known one is handled even with no
        // server connected.
        Assert.False(communications.HandleMessageIn("??what"));
        Assert.True(communications.HandleMessageIn(Messages.ExirationDate + "2027-01-31"));
      }
      finally
      {
        form1.Close();
      }
    } // MessageLinesReadBackAndUnknownCodeIsTurnedAway()

    /// <summary>
    /// The login's ElGamal round trip through Communications' own encrypt and decrypt, with the
    /// public key set to the client's own key pair.
    /// </summary>
    [Fact]
    public void ElGamalTextComesBackWithThePrivateKey()
    {
      Form1 form1 = TestSupport.StartForm1();
      try
      {
        Communications communications = TestSupport.Field<GameFlowClass>(form1, "gameFlow").GetCommunications();
        TestSupport.Call(communications, "generateKeyPair");
        System.Type type = typeof(Communications);
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        // Pointing the public key at the client's own pair lets the client's private key undo what
        // encrypt produces.
        type.GetField("publicAlpha", flags).SetValue(communications, TestSupport.Field<BigInteger>(communications, "myAlpha"));
        type.GetField("publicBeta", flags).SetValue(communications, TestSupport.Field<BigInteger>(communications, "myBeta"));

        string[] cipher = ((string)TestSupport.Call(communications, "encrypt", "player one\tpa55word")).Split('\t');
        string plain = (string)TestSupport.Call(communications, "decrypt", new BigInteger(cipher[0], 16), new BigInteger(cipher[1], 16));
        Assert.Equal("player one\tpa55word", plain);
      }
      finally
      {
        form1.Close();
      }
    } // ElGamalTextComesBackWithThePrivateKey()
  } // class LibraryTests
} // namespace Cribbage2D.Tests
