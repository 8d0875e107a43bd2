/*
 * Drives the login through the real window against a server faked by two loopback listeners. One
 * answers a single HTTP request with the server's address; the other plays the server's side of
 * the key exchange and of the messages after it. The constructor starts both listeners and the
 * lookup thread before the window exists, and swaps in test login values that Dispose puts back
 * before stopping the listeners. The client runs on the UI thread, so every wait pumps the message
 * loop through PumpUntil while blocking socket reads run on background threads. Each test starts
 * with LogIn.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CribbageLibrary;
using Xunit;

namespace Cribbage2D.Tests
{
  /// <summary>
  /// Online > Connect against a listener of the test's own on 127.0.0.1: it answers the IP lookup
  /// that the ServerIpUrl setting points at, and the login key exchange on port 8888.
  /// </summary>
  public class LoginTests : IDisposable
  {
    private TcpListener ipListener = new TcpListener(IPAddress.Loopback, 8887);
    private TcpListener gameListener = new TcpListener(IPAddress.Loopback, 8888);
    /// <summary>
    /// Set by LogIn from the accepted game connection; AutoFlush on the writer sends each line to
    /// the client at once.
    /// </summary>
    private StreamReader fromClient;
    private StreamWriter toClient;
    private Form1 form1;
    private Communications communications;
    private string savedUsername, savedPassword;

    public LoginTests()
    {
      ipListener.Start();
      gameListener.Start();
      // A background thread, so a lookup that never arrives cannot keep the test run alive.
      new Thread(AnswerIpLookup) { IsBackground = true }.Start();
      form1 = TestSupport.StartForm1();
      communications = TestSupport.Field<GameFlowClass>(form1, "gameFlow").GetCommunications();
      // A new FormOptions reads the name and password back, so they are stored beyond this window
      // and Dispose must restore them.
      savedUsername = form1.formOptions.Username;
      savedPassword = form1.formOptions.Password;
      form1.formOptions.Username = "tester";
      form1.formOptions.Password = "secret";
    } // ctor

    public void Dispose()
    {
      form1.formOptions.Username = savedUsername;
      form1.formOptions.Password = savedPassword;
      form1.Close();
      ipListener.Stop();
      gameListener.Stop();
    } // Dispose()

    private void AnswerIpLookup()
    {
      using (TcpClient client = ipListener.AcceptTcpClient())
      {
        NetworkStream stream = client.GetStream();
        StreamReader reader = new StreamReader(stream);
        // Skips the request's header lines up to the blank line that ends them, then sends a
        // minimal HTTP/1.0 reply whose 9-character body matches its Content-Length.
        while (reader.ReadLine().Length > 0)
        {
        }
        byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 9\r\n\r\n127.0.0.1");
        stream.Write(answer, 0, answer.Length);
      }
    } // AnswerIpLookup()

    private static bool PumpUntil(Func<bool> done)
    {
      DateTime end = DateTime.Now.AddSeconds(20);
      // Handles the window's events every 10 ms for at most 20 seconds; the final call to done
      // gives false on timeout, so the caller's Assert.True fails.
      while (!done() && DateTime.Now < end)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      return done();
    } // PumpUntil()

    private static string AllText(Control control)
    {
      string text = control.Text;
      foreach (Control child in control.Controls)
      {
        text += "\n" + AllText(child);
      }
      // Status strip items are not child controls, so only the first item's text is added here by
      // hand.
      if (control is StatusStrip)
      {
        text += "\n" + ((StatusStrip)control).Items[0].Text;
      }
      return text;
    } // AllText()

    private string ReadLineFromClient()
    {
      string line = null;
      // ReadLine blocks, so it runs on a background thread while this thread pumps events for the
      // client. The result is null when the client has closed the connection or nothing came
      // within 20 seconds.
      Thread reader = new Thread(() => line = fromClient.ReadLine()) { IsBackground = true };
      reader.Start();
      PumpUntil(() => !reader.IsAlive);
      return line;
    } // ReadLineFromClient()

    /// <summary>
    /// Online > Connect, the login window's Connect, then the server's side of the key exchange:
    /// the client's version and a new Guid, encrypted with the client's public key.
    /// </summary>
    private void LogIn()
    {
      TestSupport.MenuItem(form1, "Connect").PerformClick();
      Application.DoEvents();
      // Calls the login window's link handler directly; the accept below then waits for the
      // client's connection on the game port.
      TestSupport.Call(communications, "linkLabel1_LinkClicked", null, null);
      TcpClient client = gameListener.AcceptTcpClient();
      fromClient = new StreamReader(client.GetStream());
      toClient = new StreamWriter(client.GetStream()) { AutoFlush = true };

      string login = ReadLineFromClient();
      Assert.True(new Messages(login) == Messages.NameAndPassword);
      // After the code, fields 2 and 3 are the client's public alpha and beta in hex and field 4
      // is its version.
      string[] fields = Messages.StripMessageCode(login).Split('\t');
      Assert.Equal(Form1.Version, fields[4]);
      BigInteger prime = TestSupport.Field<BigInteger>(communications, "prime");
      BigInteger alpha = new BigInteger(fields[2], 16);
      BigInteger beta = new BigInteger(fields[3], 16);
      string text = fields[4] + "\t" + Guid.NewGuid();
      BigInteger packed = 0;
      // Packs the text into one number with the first character as the lowest byte: for "ab" the
      // loop gives 98, then 98 * 256 + 97 = 25185.
      for (int i = text.Length - 1; i >= 0; i--)
      {
        packed = packed * 256 + (int)text[i];
      }
      BigInteger k = new BigInteger("123456789123456789", 10);
      // The reply is the ElGamal pair alpha^k and text * beta^k, both mod the client's prime, in
      // hex and tab-separated, with a fixed k.
      toClient.WriteLine(Messages.Version + alpha.modPow(k, prime).ToHexString() + "\t" +
                         ((packed * beta.modPow(k, prime)) % prime).ToHexString());
      // The client shows the version it decrypted, so seeing it proves the exchange worked.
      Assert.True(PumpUntil(() => AllText(form1).Contains("The server version is " + Form1.Version)));
    } // LogIn()

    [Fact]
    public void LogInValidateShowExpiryAndDisconnect()
    {
      LogIn();
      toClient.WriteLine(Messages.UserAuthenticated.ToString());
      toClient.WriteLine(Messages.UserValidated + "500");
      toClient.WriteLine(Messages.ExirationDate + "2027-01-31");
      Assert.True(PumpUntil(() => AllText(form1).Contains("Connected, Account Expires: 2027-01-31")));
      Assert.True(TestSupport.Field<GameFlowClass>(form1, "gameFlow").CanPlay);
      Assert.Equal(500, TestSupport.Field<GameFlowClass>(form1, "gameFlow").MyPoints);
      Assert.False(TestSupport.MenuItem(form1, "Connect").Enabled);

      TestSupport.MenuItem(form1, "Disconnect").PerformClick();
      Assert.True(PumpUntil(() => AllText(form1).Contains("Disconnected")));
      Assert.True(TestSupport.MenuItem(form1, "Connect").Enabled);
      // Disconnect closes the socket, so the server side reads end of stream.
      Assert.Null(ReadLineFromClient());
    } // LogInValidateShowExpiryAndDisconnect()

    /// <summary>
    /// Answers the next dialog of the given type once it is open.
    /// </summary>
    private static void AnswerDialog<T>(DialogResult answer) where T : Form
    {
      // A Windows Forms timer ticks on the UI thread, which a modal dialog keeps pumping, and
      // setting DialogResult closes the dialog. Starting it before the message that opens the
      // dialog means it is already polling once the dialog shows.
      System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
      timer.Tick += delegate
      {
        foreach (Form form in Application.OpenForms)
        {
          if (form is T)
          {
            timer.Stop();
            form.DialogResult = answer;
            return;
          }
        }
      };
      timer.Start();
    } // AnswerDialog()

    [Fact]
    public void ExpiredAccountActivatesTheDemoAndWrongPasswordShowsTheLoginAgain()
    {
      LogIn();
      AnswerDialog<FormAccountExpired>(DialogResult.Ignore);
      toClient.WriteLine(Messages.ExpiredAccount.ToString());
      // Ignore on the expired-account dialog makes the client ask for the demo.
      Assert.True(new Messages(ReadLineFromClient()) == Messages.ActivateDemo);

      AnswerDialog<FormAuthenticationError>(DialogResult.Retry);
      toClient.WriteLine(Messages.UserNotAuthenticated.ToString());
      // Retry on the authentication error brings the login window back.
      Assert.True(PumpUntil(() => communications.Visible));
    } // ExpiredAccountActivatesTheDemoAndWrongPasswordShowsTheLoginAgain()

    [Fact]
    public void OnlineMyCribPeggedByHandIsSentToTheServer()
    {
      LogIn();
      GameFlowClass gameFlow = TestSupport.Field<GameFlowClass>(form1, "gameFlow");
      form1.formOptions.ScoreAssist.Checked = true;
      AnswerDialog<FormAcceptWager>(DialogResult.OK);
      communications.HandleMessageIn(Messages.Wager + "dave\t10\tFalse");   // scored by hand
      Assert.True(new Messages(ReadLineFromClient()) == Messages.AcceptWager);
      communications.HandleMessageIn(Messages.MP_InitGame + "1");
      communications.HandleMessageIn(Messages.MP_DealerAndCards + "True\t16\t17\t18\t19\t20\t21");
      // Moves the hand to counting the dealer's crib with scoring by hand, so the hole clicked
      // next is the crib count.
      communications.HandleMessageIn(Messages.MP_NextCountingState + "DealerCrib\t0\t1\t16\t17");

      BoardTests.ClickHole(TestSupport.Field<BoardGraphicsClass>(form1, "board"), 6);
      // The clicked hole goes to the server as a counting-state line instead of moving the pegs
      // here.
      Assert.Equal(Messages.MP_NextCountingState + "6", ReadLineFromClient());
      Assert.Equal(0, gameFlow.MyScore);                      // the server's MP_Pegs moves the pegs
      Assert.True(gameFlow.GameState.Contains(GameStates.MyDeal));   // no local hand passed the deal on
    } // OnlineMyCribPeggedByHandIsSentToTheServer()
  } // class LoginTests
} // namespace Cribbage2D.Tests
