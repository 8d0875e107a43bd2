/*
 * Runs the client side of the multiplayer cribbage connection, hosted in a small top-most login
 * window. Its Connect link checks the typed credentials, looks up the server address, opens a TCP
 * stream on port 8888 and starts a background listener thread. The listener reads one text line at
 * a time and passes it to HandleMessageIn, which moves onto the UI thread, queues the line and
 * dispatches on its message code to the game owner and the main form. Replies go out through
 * SendMessage as a code followed by tab-separated fields, and CloseConnection tears down the
 * streams, the game state and the listener. Credentials are sent ElGamal-encrypted under a fixed
 * server key, and the server's version reply is decrypted with a key pair made for each connection
 * just before login.
 */
namespace Cribbage2D 
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;
    using System.Windows.Forms;

    using System.Net;
    using System.Security.Cryptography;
    using System.Text;

    using Microsoft.Win32;

    using Cribbage2D;
    using CribbageLibrary;

    /// <summary>
    /// Login form and connection manager in one class; the form's text boxes hold the credentials
    /// that both the login message and the ExpiredAccount and UserAuthenticated handlers read back.
    /// </summary>
    public class Communications : System.Windows.Forms.Form
    {
		/// <summary>
		/// When true, every inbound and outbound line and each failure is traced to the console;
		/// nothing else depends on it.
		/// </summary>
		private bool DEBUGMODE = false;

        /// <summary>
        /// Game flow object that receives the parsed game messages (dealing, cutting, pegging,
        /// counting) and owns GameState, Deck, scores and MyPlayerNumber.
        /// </summary>
        private GameFlowClass owner;
        /// <summary>
        /// Main window, used for all visible output: chat panes, status bar, player and lounge
        /// lists, sounds through formOptions, and the stored username and password.
        /// </summary>
        private Form1 form1;

        /// <summary>
        /// Socket and streams exist only while connected; CloseConnection closes them and sets them
        /// back to null, and that null is what AmConnected and SendMessage test.
        /// </summary>
        TcpClient mySocket;
        NetworkStream inOut; 
        StreamWriter streamOut;
        StreamReader streamIn;
        /// <summary>
        /// Background thread running Start; CloseConnection aborts it when it is still alive.
        /// </summary>
        Thread listenerThread;

        /// <summary>
        /// Loop condition of the listener in Start; it is set from each HandleMessageIn result, and
        /// a false value ends the loop and triggers the lost-connection box.
        /// </summary>
        private bool lastMessageWasGood = true;          
        /// <summary>
        /// Starts true so a first connect need not wait; tryConnect spins on it after calling
        /// CloseConnection, and only CloseConnection sets it back to true after the streams are
        /// closed.
        /// </summary>
        private bool isConnectionClosed = true;          
  
        /// <summary>
        /// canPlay turns true on UserValidated; myPoints holds the balance the server sends then
        /// and is shown to FormAcceptWager when a wager arrives.
        /// </summary>
        private bool canPlay          = false;   
        private bool amPlayingOnline  = false;   
        private long myPoints         = 0;
        /// <summary>
        /// Null when there is no human opponent; MyOpponent substitutes the word "opponent" so
        /// dialogs and messages always have a name.
        /// </summary>
        private string myOpponent     = null;

        /// <summary>
        /// Key pair for this connection, from generateKeyPair: myAlpha and myBeta are sent as hex
        /// in the login message, and myPrivateKey decrypts the Version reply.
        /// </summary>
        private BigInteger myAlpha;
        private BigInteger myBeta;
        private BigInteger myPrivateKey;
        /// <summary>
        /// Session identifier decrypted from the Version reply.
        /// </summary>
        private Guid guid;

		/// <summary>
		/// Holds inbound lines so that they are handled one after another in arrival order; see the
		/// end of HandleMessageIn for how it drains.
		/// </summary>
		private Queue messageQueue = new Queue();


        /// <summary>
        /// Modulus and public key used by encrypt for everything sent to the server; prime is also
        /// the modulus for this client's own key pair and for decrypt.
        /// </summary>
        private BigInteger prime = new BigInteger("3464412864689104720394912660187499943869306706796441021641837182223018957034648785074542567448685965486619181430385964217035721033139335134186948226459", 10);
        private BigInteger publicAlpha = new BigInteger("1889273177244296786096146003980848457929626767243768290773272254333555780809900793902534945782393519148186776802540058402927371088766817365335458675604", 10);
        private BigInteger publicBeta = new BigInteger("425614663959446229471532549588316741646559506651148974300542970264532490935453617066495843693534596264889734211716739543983112524609149228567439002072", 10);

        public bool CanPlay { get{ return canPlay; } }
        public bool AmPlayingOnline { get{ return amPlayingOnline; } }
        public long  MyPoints { get{ return myPoints; } }
        public string MyOpponent { get 
                                    { 
                                        if (myOpponent == null) 
                                            return "opponent"; 
                                        return myOpponent; 
                                    } 
                                }

        public string MyUsername { get { return this.username.Text; } }

   
        /// <summary>
        /// Reports only whether the network stream object exists, not whether the peer is still
        /// reachable.
        /// </summary>
        public bool AmConnected
        {
            get
            {
                if (inOut == null)
                    return false;
                return true;
            }
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox username;
        private System.Windows.Forms.TextBox password;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.LinkLabel linkLabel3;
        private System.Windows.Forms.Label label3;
        private System.ComponentModel.Container components = null;



        /// <summary>
        /// Keeps both collaborators before InitializeComponent, because the event handlers wired
        /// there use form1 as soon as the form is activated.
        /// </summary>
        public Communications(GameFlowClass owner, Form1 form1)
        {
            this.owner  = owner; 
            this.form1 = form1;

            InitializeComponent();
        }
        private delegate bool delegateHandleMessageIn(string compoundMessage);


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) 
                components.Dispose();
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Designer layout: credential boxes capped at 20 characters, both boxes routed to the same
        /// Enter-key handler, Connect and Cancel links, and a membership link whose text is also
        /// the address it opens.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Communications));
            this.username = new System.Windows.Forms.TextBox();
            this.password = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // username
            // 
            this.username.Location = new System.Drawing.Point(72, 24);
            this.username.MaxLength = 20;
            this.username.Name = "username";
            this.username.Size = new System.Drawing.Size(112, 20);
            this.username.TabIndex = 0;
            this.username.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.username_KeyPress);
            // 
            // password
            // 
            this.password.Location = new System.Drawing.Point(72, 48);
            this.password.MaxLength = 20;
            this.password.Name = "password";
            this.password.PasswordChar = '*';
            this.password.Size = new System.Drawing.Size(112, 20);
            this.password.TabIndex = 1;
            this.password.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.username_KeyPress);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 23);
            this.label1.TabIndex = 2;
            this.label1.Text = "Username";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 23);
            this.label2.TabIndex = 3;
            this.label2.Text = "Password";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(48, 88);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 1);
            this.panel1.TabIndex = 5;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(208, 40);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(64, 24);
            this.linkLabel1.TabIndex = 7;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Connect";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(32, 89);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(240, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "If you would like to become a member please visit\r\n";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // linkLabel2
            // 
            this.linkLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel2.Location = new System.Drawing.Point(232, 0);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(64, 24);
            this.linkLabel2.TabIndex = 9;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Cancel";
            this.linkLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel3
            // 
            this.linkLabel3.AutoSize = true;
            this.linkLabel3.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel3.Location = new System.Drawing.Point(48, 102);
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.Size = new System.Drawing.Size(200, 13);
            this.linkLabel3.TabIndex = 10;
            this.linkLabel3.TabStop = true;
            this.linkLabel3.Text = "http://www.cardclub.example/Members";
            this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(85, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(138, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "to create your free account.";
            // 
            // Communications
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 142);
            this.ControlBox = false;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.linkLabel3);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.password);
            this.Controls.Add(this.username);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Communications";
            this.Opacity = 0.9;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Multi-Player Login";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.Communications_Activated);
            this.ResumeLayout(false);
            this.PerformLayout();

        }




        /// <summary>
        /// Fills the boxes only when the username box is empty, so text the user has typed survives
        /// each Activated event; the password is replaced together with the username or not at all.
        /// </summary>
        public void SetUserinfoFromRegistry(string username, string password) 
        {
            if (this.username.Text.Length == 0)
            {
                this.username.Text = username;
                this.password.Text = password;
            }
        }


        /// <summary>
        /// Returns the field before the first tab, or the whole string when there is no tab; for
        /// "bob\tBold\t10" it returns "bob".
        /// </summary>
        private string head(string str)
        {
            int pos;
            string result;

            pos = str.IndexOf('\t');
            if (pos >= 0)
            {
                result = str.Substring(0, pos);
            }
            else
            {
                result = str;
            }
            return result;
        }

        /// <summary>
        /// Returns everything after the first tab; for "bob\tBold\t10" it gives "Bold\t10". With no
        /// tab, IndexOf gives -1, so Substring(0) returns the whole string unchanged, which is how
        /// the last field of a message is read.
        /// </summary>
        private string tail(string str)
        {
            int pos;
            string result;

            pos = str.IndexOf('\t');
            result = str.Substring(pos+1);
            return result;
        }








        /// <summary>
        /// Full connect sequence: reset the queue and listener flag, close any old connection and
        /// pump UI events until it reports closed, then make a fresh key pair, connect, start the
        /// listener and send the login line.
        /// </summary>
        private void tryConnect()
        {
            messageQueue.Clear();
            lastMessageWasGood = true;
            // Any earlier connection must be fully closed first, because the new streams, socket
            // and listener thread reuse the same fields.
            CloseConnection();
            while (isConnectionClosed == false)
                Application.DoEvents();
            this.Hide();
            form1.SetStatusText("Connecting...");
            // The key pair is made before connecting because the login line carries its public
            // half and the Version reply can only be decrypted with this connection's private key.
            generateKeyPair();
            try 
            {
                mySocket = new TcpClient();
                // The address normally comes from a web lookup; the two About-form check boxes
                // override it, with test mode taking priority over the legacy option.
                string ipString = this.dranodexEIP();

                // for running test server on local machine - ask for dns
                if (form1.AboutForm.checkBoxTestMode.Checked == true)
                {
                    // Test mode uses the first DNS address of the test host and falls back to a
                    // fixed LAN address when the lookup fails.
                    try{ipString = Dns.GetHostEntry("testserver.example").AddressList[0].ToString();}
                    catch(System.Exception) {ipString = "192.168.0.210";}
                }
                else if (form1.AboutForm.checkBoxLegacyConnection.Checked == true)
                {
                    ipString = "legacy.gamehost.example";
                }

                mySocket.Connect(ipString, 8888);
                inOut   = mySocket.GetStream(); 
                streamOut = new StreamWriter(inOut);
                // Inbound text is read as ASCII, one line per message; the writer uses
                // StreamWriter's default encoding.
                streamIn = new StreamReader(inOut, System.Text.Encoding.ASCII);
                // Marked open before the listener starts, so a later CloseConnection is what a
                // reconnect waits for.
                isConnectionClosed = false;
                form1.EnableMenuItemConnect(false);
                ThreadStart listenerJob = new ThreadStart(Start);
                listenerThread = new Thread(listenerJob);
                // A background thread does not keep the process alive on exit; Start runs on it
                // and blocks in ReadLine.
                listenerThread.IsBackground = true;
                listenerThread.Name = "Listener Thread";
                listenerThread.Start();
                form1.formOptions.PlaySound(SoundType.Connect);

                // Login line has five tab-separated fields: the two hex halves of the encrypted
                // "username\tpassword", this client's myAlpha and myBeta in hex, and the client
                // version.
                string loginMsg = encrypt(username.Text + "\t" + password.Text)+"\t" + 
                                    this.myAlpha.ToHexString() + "\t" + 
                                    this.myBeta.ToHexString() + "\t" +
                                    Form1.Version;

                this.SendMessage(Messages.NameAndPassword,loginMsg);
             }
            catch
            {
                // If the failure came before the streams were set up, the flag is still true and
                // only the bare socket needs closing; after that point the connection is left in
                // place.
                if (isConnectionClosed)
                    mySocket.Close();
                form1.formOptions.PlaySound(SoundType.AlertMessage);
                form1.AddTextLeft("Error connecting to Cribbage Server.  Please try again later.");
                form1.SetStatusText("Not Connected");
            }
        }

        /// <summary>
        /// Fetches the URL from the "ServerIpUrl" app setting and returns the trimmed response body
        /// as the host to connect to; any request failure yields an empty string, which makes the
        /// following Connect throw into tryConnect's catch.
        /// </summary>
        private string dranodexEIP()
        {
            string allHtml= "";
            StringBuilder url = new StringBuilder(System.Configuration.ConfigurationManager.AppSettings["ServerIpUrl"]);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url.ToString());
            HttpWebResponse httpWebResponse = null;
            try
            {
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch
            {
                return ("");
            }
            Stream stream = httpWebResponse.GetResponseStream();

            StreamReader streamReader = new StreamReader(stream);

            allHtml = streamReader.ReadToEnd();

            streamReader.Close();
            httpWebResponse.Close();

            return allHtml.Trim();
        }


        //*****************************************************************
        // The following methods are the lifeblood of the class.
        // They handle all communications for both parties of a connection

        /**
         * The main task is to loop in a thread and listen for incoming messages
         */
        public void Start()
        {
            // Each line read is handed to HandleMessageIn, and its bool decides whether to keep
            // reading; ReadLine returns null at end of stream, which HandleMessageIn turns into
            // false.
            try
            {
                while(lastMessageWasGood)
                {
                    lastMessageWasGood = HandleMessageIn( streamIn.ReadLine() );
                }
                // Normal end of the loop, reached when a handler returned false (server closed,
                // unknown code, failed login and so on).
                CloseConnection();
            }
            catch (System.IO.IOException e)
            {
                if (DEBUGMODE)
                    System.Console.WriteLine("Player Dropped: " + e);
                CloseConnection();
            }
            // throws this error when calling ReadLine when TCP session is ended.
            catch (System.NullReferenceException e) 
            {
                if (DEBUGMODE)
                    System.Console.WriteLine("NullReferenceException" + e);
                CloseConnection();
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Console.WriteLine("good close");
            }

            
            // The box appears only when the loop stopped on a false result or an exception, not
            // after an abort.
            if (lastMessageWasGood == false)
            {
                MessageBox.Show(form1, "You have lost your connection to the server.  Please reconnect");
            }
            return;
        }

        /// <summary>
        /// Leaves online play: clears owner state, lets the main form reset its game controls, and
        /// forgets the opponent so MyOpponent falls back to the default name.
        /// </summary>
        public void CloseGame()
        {
            this.amPlayingOnline = false;
            owner.GameState.Clear();
            form1.DoCloseGameActions(); 
            this.myOpponent = null;
        }


        /***
         * handle messages we receive from the server
         */
        public bool HandleMessageIn(string compoundMessage)
        {
            // since we are in a different thread, if we want to update any Form Objects we need
            // to invoke the delegate. This is an example below.
            // Since we call this method from the delegate we can't do it again otherwise there will be an infinite loop so we need
            // to check to see if were required to invoke.
            if (this.InvokeRequired)
            {
                delegateHandleMessageIn d = new delegateHandleMessageIn( this.HandleMessageIn );
                return (bool) this.Invoke(d, new object[] {compoundMessage});
            }

            // A null line means ReadLine hit end of stream, so the listener is told to stop.
            if (compoundMessage == null)
                return false;


            // server guarantees delivery so we need to split up the commands we receive
            //  to ensure we handle the commands in correct order
            messageQueue.Enqueue(compoundMessage);
            // An earlier message is still in the queue, so this one only waits there; it is
            // handled when the earlier call drains the queue at the end of this method.
            if (messageQueue.Count>1)
                return true;  // calls for a recursive call at the end of the message.


            if (DEBUGMODE)
            {
                // Trace output puts a colon after the first two characters of the line, between
                // the code and the payload.
                if (compoundMessage.Length>2)
                    Console.WriteLine("IN> [" + compoundMessage.Insert(2,":") + "] " + (new Messages(compoundMessage)).Debugstring());
                else
                    Console.WriteLine("IN> " + (new Messages(compoundMessage)).Debugstring());
            }
            // The message code is built from the line, and StripMessageCode leaves the
            // tab-separated payload that each branch parses with head and tail.
            Messages messageCode = new Messages(compoundMessage);
            string message = Messages.StripMessageCode(compoundMessage);

            // Keep-alive: answered at once with Pong and no other effect.
            if (messageCode == Messages.Ping)
            {
                SendMessage(Messages.Pong);
            }
            #region GAME CHAT   *** GAME CHAT ***

            else if (messageCode == Messages.GameChat)
            {
                string username, style;
                float fontsize;
                FontStyle fs = System.Drawing.FontStyle.Regular;

                // parsing the inbound string
                username = head(message); message = tail(message);
                style = head(message); message = tail(message);
                fontsize = (float)Convert.ToDouble(head(message)); message = tail(message);

                // Only the exact strings "Bold, Italic", "Bold" and "Italic" change the style;
                // anything else stays Regular.
                if (style == "Bold, Italic")
                    fs = FontStyle.Bold | FontStyle.Italic;
                if (style == "Bold")
                    fs = FontStyle.Bold;
                if (style == "Italic")
                    fs = FontStyle.Italic;


                int red, green, blue;

                // Color.FromArgb throws if a component is outside 0 to 255.
                red   = Convert.ToInt32(head(message)); message = tail(message);
                green = Convert.ToInt32(head(message)); message = tail(message);
                blue  = Convert.ToInt32(head(message)); message = tail(message);

                Color rgb = Color.FromArgb(red, green,blue);

                form1.formOptions.PlaySound(SoundType.IncomingChat);

                form1.AddFormattedTextLeft (message, username, fontsize, fs, rgb);
            }
            #endregion
            #region GAME HANDLING   *** GAME HANDLING ***

            else if (messageCode == Messages.MP_DealerAndCards) 
            {
                bool dealer;
                int[] card =new int[6];

                // parse the inbound string
                dealer = Convert.ToBoolean(head(message));
                message = tail(message);
                for (int i=0;i<6;i++)
                {
                    card[i] = Convert.ToInt32(head(message));
                    message = tail(message);
                }

                form1.AddTextLeft("");
                owner.MP_NextHand(dealer,card);
            }
            else if (messageCode == Messages.MP_JoinCards) 
            {
                bool myDeal;
                int numCards,numOpponentCards,cutCard;
                int[] myCards;
                int[] tableCards;

                //parse the inbound string
                myDeal = Convert.ToBoolean(head(message));
                message = tail(message);
                numOpponentCards = Convert.ToInt32(head(message));
                message = tail(message);
                cutCard = Convert.ToInt32(head(message));
                message = tail (message);
                numCards = Convert.ToInt32(head(message));
                message = tail(message);
                myCards = new int[numCards];
                for (int i=0;i<numCards;i++)
                {
                    myCards[i]=Convert.ToInt32(head(message));
                    message = tail(message);
                }

                numCards = Convert.ToInt32(head(message));
                message = tail(message);
                tableCards = new int[numCards];
                for(int i=0;i<numCards;i++) 
                {
                    tableCards[i]=Convert.ToInt32(head(message));
                    message = tail(message);
                
                }
                form1.AddTextLeft("");
                owner.MP_JoinCards(myDeal,myCards,tableCards,numOpponentCards,cutCard);
            }

            else if (messageCode == Messages.MP_Discard) 
            {
                form1.formOptions.PlaySound(SoundType.Discard);
                owner.MP_Discard(); 
            }
            else if (messageCode == Messages.MP_Cut) 
            {
                // These handlers only add states to owner.GameState; the owner's game loop acts on
                // them.
                owner.GameState.Add(GameStates.Cutting);
            }
            else if (messageCode == Messages.MP_CutCard)
            {
                // The cut card is set on the deck before the states that show it and start play
                // are added.
                owner.Deck.MP_SetCutCard(Convert.ToInt32(message));
                owner.GameState.Add(GameStates.ShowCutCard);
                owner.GameState.Add(GameStates.PlayingCards);
            }
            else if (messageCode == Messages.MP_PlayACard) 
            {
                form1.formOptions.PlaySound(SoundType.PlayACard);
                owner.GameState.Add(GameStates.PlayACard);
            }
            else if (messageCode == Messages.MP_PlayingCard) 
            {
                owner.MP_OpponentPlaysCard(Convert.ToInt32(message)); 
            }
            else if (messageCode == Messages.MP_Reset31) 
            {
                owner.Deck.Reset31();
            }

            else if (messageCode == Messages.MP_Pegs)
            {
                // Payload: player number, front hole, back hole, then peg type. The type is the
                // remainder after the back field, which Convert.ToChar accepts only as a single
                // character.
                int playerNumber,front,back;
                char pegType;

                playerNumber = Convert.ToInt32(head(message));
                message=tail(message);
                front = Convert.ToInt32(head(message));
                message=tail(message);
                back = Convert.ToInt32(head(message));
                pegType = Convert.ToChar(tail(message));

                this.owner.SetPegs(playerNumber,front,back,pegType);
            }
            else if (messageCode == Messages.MP_InitHand) 
            {
                // MP_InitHand runs before the player number is stored from the payload.
                owner.MP_InitHand(); 
                owner.MyPlayerNumber = Convert.ToInt32(message);
            }
            else if (messageCode == Messages.MP_NextCountingState) 
            {
                
                string playerType = head(message);
                if (playerType == "NotReady")
                {
                    owner.GameState.Add(GameStates.CountingHands);
                }
                else
                { 
                    owner.GameState.Remove(GameStates.MPWait);
                    owner.GameState.Remove(GameStates.ShowCards);
                    owner.GameState.Remove(GameStates.CountingOpponentHand);
                    owner.GameState.Remove(GameStates.CountingMyHand);
                    owner.GameState.Remove(GameStates.CountingMyCrib);
                    owner.GameState.Remove(GameStates.CountingOpponentCrib);

                        
                    message = tail(message);
                    ArrayList cards = new ArrayList();
                    for (int i=0;i<4;i++) 
                    {
                        cards.Add(Convert.ToInt32(head(message)));
                        message = tail(message);
                    }

                    // A player type not listed here leaves the counting states cleared with none
                    // added.
                    switch (playerType)
                    {
                        case "NonDealerHand" :
                            if (owner.GameState.Contains(GameStates.MyDeal))
                            {
                                owner.Deck.OpponentCards=cards;
                                owner.GameState.Add(GameStates.CountingOpponentHand);
                            }
                            else
                            {
                                owner.Deck.MyCards=cards;
                                owner.GameState.Add(GameStates.CountingMyHand); 
                                // The peg sound plays only when counting this player's own cards
                                // and scoring is not automatic.
                                if (owner.AutoScore == false) 
                                    form1.formOptions.PlaySound(SoundType.Peg); 
                            }
                            break; 
                        case "DealerHand" :
                            if (owner.GameState.Contains(GameStates.MyDeal)) 
                            {
                                owner.Deck.MyCards=cards;
                                owner.GameState.Add(GameStates.CountingMyHand);
                                if (owner.AutoScore == false) 
                                    form1.formOptions.PlaySound(SoundType.Peg); 
                            }
                            else 
                            {
                                owner.Deck.OpponentCards=cards;
                                owner.GameState.Add(GameStates.CountingOpponentHand);
                            }
                            break;
                        case "DealerCrib" :
                            if (owner.GameState.Contains(GameStates.MyDeal)) 
                            {
                                owner.Deck.CribCards=cards;
                                owner.GameState.Add(GameStates.CountingMyCrib);
                                if (owner.AutoScore == false) 
                                    form1.formOptions.PlaySound(SoundType.Peg); 
                            }
                            else 
                            {
                                owner.Deck.CribCards=cards;
                                owner.GameState.Add(GameStates.CountingOpponentCrib);
                            }
                            break;
                    }
                }
            }
            else if (messageCode == Messages.MP_JoinCounting)
            {
                bool myDeal;
                int cutCard;

                // Payload is the dealer flag and the cut card.
                myDeal= Convert.ToBoolean(head(message));
                cutCard=Convert.ToInt32(tail(message));
                
                owner.MP_JoinCounting(myDeal,cutCard);
            }
            else if (messageCode == Messages.MP_DoneCounting)
            {
                owner.NextHand();
            }

            else if (messageCode == Messages.MP_VerifyWin)
            {
                // The modal answer is sent back as the bool's text, "True" or "False"; only
                // agreement records the loss locally.
                if (MessageBox.Show(form1,
                    "Your opponent has pegged out, do you agree that they are the winner?",
                    "Opponent Wins?",MessageBoxButtons.YesNo)== DialogResult.Yes)
                {
                    SendMessage(Messages.MP_WinVerified,true.ToString());
                    form1.formOptions.PlaySound(SoundType.LoseGame);
                    owner.GameState.Add(GameStates.OpponentWin);
                }
                else
                {
                    SendMessage(Messages.MP_WinVerified,false.ToString());
                }
            }
            else if (messageCode == Messages.MP_WinVerified)
            {
                // The winner is the player whose number is sent; the score card row puts 121 on
                // the winner's side and the other player's current score on the other.
                int winnerNumber;
                winnerNumber = Convert.ToInt32(message);
                if (winnerNumber == owner.MyPlayerNumber)
                {
                    form1.formOptions.PlaySound(SoundType.WinGame);
                    owner.GameState.Add(GameStates.MyWin);
                    form1.AddScoreCardRow(121,owner.OpponentScore);
                }
                else
                {
                    form1.formOptions.PlaySound(SoundType.LoseGame);
                    owner.GameState.Add(GameStates.OpponentWin);
                    form1.AddScoreCardRow(owner.MyScore,121);
                }






                // Asking to play again sends MP_InitGame; declining closes the game on the owner
                // and leaves it on the server.
                if (MessageBox.Show (form1,
                    "Play Again?","Play Again?",MessageBoxButtons.YesNo)==DialogResult.Yes)
                {
                    SendMessage(Messages.MP_InitGame);
                }
                else
                {
                    owner.CloseGame();
                    SendMessage(Messages.LeaveGame);
                }
                
            }
            else if ( messageCode == Messages.LostOpponent)
            {
                // MPWait pauses the game while FormLostOpponent decides: No ends with the score,
                // Abort leaves the game, Yes continues against the computer and removes the wait
                // state. Any other result leaves MPWait in place.
                owner.GameState.Add(GameStates.MPWait);
                form1.formOptions.PlaySound(SoundType.OpponentLeavesGame);
                form1.AddTextLeft("Your opponent has left the game.");
                form1.DoCloseGameActions();
 
                FormLostOpponent frmLost = new FormLostOpponent(form1,this.MyOpponent);
                DialogResult r = frmLost.ShowDialog(form1);
 
                
                if (r == DialogResult.No) 
                {
                    // The opponent name is read before amPlayingOnline is cleared; myOpponent
                    // itself is not reset in this branch.
                    SendMessage(Messages.LostOpponent,"end_score" + "\t" + MyOpponent);
                    this.amPlayingOnline = false;
                    owner.GameState.Clear();
                    form1.ShowPlayersTab();
                }
                if (r == DialogResult.Abort)
                {
                    SendMessage(Messages.LeaveGame);  
                    CloseGame();
                }
                if (r == DialogResult.Yes)
                {
                    SendMessage(Messages.LostOpponent,"continue" + "\t" + "computer");
                    owner.GameState.Remove(GameStates.MPWait);
                    this.myOpponent = null;
                }
            }
#endregion
            #region RANDOM STUFF

            else if ( messageCode == Messages.MsgBox)
            {
                System.Windows.Forms.MessageBox.Show(message);
            }

            #endregion
            #region CHAT COMMANDS       *** CHAT COMMANDS ***

            else if (messageCode == Messages.LoungeChat)
            {
               
                string username, style;
                float fontsize;
                FontStyle fs = System.Drawing.FontStyle.Regular;

                // parsing the inbound string
                username = head(message); message = tail(message);
                style = head(message); message = tail(message);
                fontsize = (float)Convert.ToDouble(head(message)); message = tail(message);

                if (style == "Bold, Italic")
                    fs = FontStyle.Bold | FontStyle.Italic;
                if (style == "Bold")
                    fs = FontStyle.Bold;
                if (style == "Italic")
                    fs = FontStyle.Italic;



                int red, green, blue;

                red   = Convert.ToInt32(head(message)); message = tail(message);
                green = Convert.ToInt32(head(message)); message = tail(message);
                blue  = Convert.ToInt32(head(message)); message = tail(message);

                Color rgb = Color.FromArgb(red, green,blue);

                form1.formOptions.PlaySound(SoundType.IncomingChat);
                if (AmPlayingOnline)
                    form1.AddFormattedTextRight(message, username, fontsize, fs, rgb);
                else
                    form1.AddFormattedTextLeft(message, username, fontsize, fs, rgb);
            }
            else if (messageCode == Messages.ServerChat)
            {
                // Only the first field is shown; a line ending in "> Go" gets its own sound
                // instead of the chat sound.
                message = head(message);

                if (message.EndsWith("> Go"))
                {
                    form1.formOptions.PlaySound(SoundType.OpponentCallsGo);
                }
                else
                {
                    form1.formOptions.PlaySound(SoundType.IncomingChat);
                }
                
                form1.AddTextLeft(message);
            }
            #endregion
            #region SETUP CODE          *** SETUP CODE ***

            else if (messageCode == Messages.Wager)
            {
                form1.DisableListViewPlayers();
                string playerName;
                int wager;
                bool autoScore;

                playerName = head(message); message=tail(message);
                wager =  Convert.ToInt32(head(message));
                autoScore = Convert.ToBoolean(tail(message));

                FormAcceptWager wagerScreen = new FormAcceptWager(wager,playerName,this.MyPoints,this.amPlayingOnline);               
                form1.AddTextLeft("Incoming game request from " + playerName);
                DialogResult result = wagerScreen.ShowDialog(form1);
                if (result == DialogResult.OK)
                {
                    // Already in a game, the dialog's restart box picks between a fresh game and
                    // continuing the current one; otherwise the client enters online mode and
                    // always asks for a new game.
                    if (this.amPlayingOnline == true)
                    {
                        if (wagerScreen.restartGame.Checked == true)
                        {
                            SendMessage(Messages.AcceptWager,playerName + "\t" + wagerScreen.Wager + "\t" + "NEW_GAME");
                        }
                        else
                        {
                            SendMessage(Messages.AcceptWager,playerName + "\t" + wagerScreen.Wager + "\t" + "CONTINUE_GAME");
                        }
                    }
                    else
                    {
                        amPlayingOnline = true;
                        form1.DoStartGameActions(true);
                        SendMessage(Messages.AcceptWager,playerName + "\t" + wagerScreen.Wager + "\t" + "NEW_GAME");
                    }
                    owner.AutoScore = autoScore;
                    this.myOpponent = playerName;
                    
                }
                else if (result == DialogResult.Cancel)
                {
                    SendMessage(Messages.DeclineWager,playerName);
                }
                // Undoes the disabled player list whenever no game resulted.
                if (this.amPlayingOnline == false)
                {
                    form1.DoCloseGameActions();
                }
            }
            else if ( messageCode == Messages.DeclineWager)
            {
                MessageBox.Show(form1,"Your invitation to play was declined.");
                form1.DoCloseGameActions();
                this.myOpponent = null;
            }
            else if (messageCode == Messages.AcceptWager)
            {
                // Payload is auto-score flag, wager, then the opponent name as the whole
                // remainder; online mode and the game controls start before the text is parsed.
                amPlayingOnline = true;
                form1.DoStartGameActions(true);
                bool autoScore = Convert.ToBoolean(head(message));message=tail(message);
                int wager      = Convert.ToInt32(head(message));message=tail(message);
                this.myOpponent= message;
                form1.AddTextLeft("Your invitation to play was accepted, you are playing for " + wager + " against " + this.myOpponent + ".");
                form1.EnableTextBox1();
            }
            else if ( messageCode == Messages.MP_InitGame)
            {
                amPlayingOnline = true;
                owner.MP_InitGame();
                owner.MyPlayerNumber = Convert.ToInt32(message);
            }
            else if( messageCode == Messages.InitialLounge)
            {
                form1.RemoveLoungesTab();
                form1.ShowPlayersTab();
                form1.ClearPlayers();

                 int numPlayers;
                numPlayers = Convert.ToInt32(head(message));
                message = tail(message);

                for ( int i=0;i<numPlayers;i++) 
                {
                    string name,id,username,password;
                    bool isLoggedIn;

                    // parse the string 
                    name = head(message);
                    message = tail(message);
                    id = head(message);
                    message = tail(message);
                    isLoggedIn=Convert.ToBoolean(head(message));
                    message = tail(message);
                    username="";
                    password="";
                    if (isLoggedIn == true)
                    {
                        username = head(message);
                        message = tail(message);
                        password = head(message);
                        message = tail(message);
                    }
                    form1.AddPlayer(name,id,isLoggedIn,username, password);
                }

            }
            else if (messageCode == Messages.PlayerAdd)
            {
                string name, id;
                name = head(message);
                // Everything after the name is taken as the id.
                id = tail(message);
                form1.AddPlayer(name,id,false,"","");  
            }
            else if ( messageCode== Messages.PlayerRemove)
            {
                form1.RemovePlayer(message);
            }
            else if (messageCode== Messages.PlayerPlayingStatus)
            {
                string id, opponentName, status;
                bool isLoggedIn;


                id = head(message);  
                message = tail(message);
                isLoggedIn = Convert.ToBoolean(head(message));
                message = tail(message);
                opponentName = head(message);
                message = tail(message);
                // When the status field is non-empty the remainder after it is passed on;
                // otherwise the remainder is passed as it stands.
                status = head(message);
                if (status!="")
                    message = tail(message);
                form1.ChangePlayerStatus(id,isLoggedIn, opponentName, status, message);

            }
            else if ( messageCode == Messages.Version )
            {
                // Payload is the two hex halves of a ciphertext which, decrypted with this
                // connection's private key, must read "version\tguid"; a version other than
                // Form1.Version opens the membership page in the browser.
                form1.SetStatusText("Connected");
                try 
                {
                    BigInteger bi1 = new BigInteger(head(message),16);
                    BigInteger bi2 = new BigInteger(tail(message),16);
                    message = decrypt(bi1,bi2);
                    string version;
                    version = head(message);
                    this.guid = new Guid(tail(message));
                    form1.AddTextLeft("The server version is "+version);
                    form1.AddTextLeft("Your version is "+Form1.Version);
                    if (version != Form1.Version)
                    {
                        System.Diagnostics.Process.Start("http://www.cardclub.example/members");
                    }
                }
                catch (System.ArithmeticException)
                { 
                    if (DEBUGMODE)
                        System.Console.WriteLine("ERROR IN BIGINTEGER DURING LOGIN");
                    form1.formOptions.PlaySound(SoundType.AlertMessage);
                    return false;
                }
                catch (System.FormatException)
                {
                    if (DEBUGMODE)
                        System.Console.WriteLine("ERROR IN GUID DURING LOGIN");
                    form1.formOptions.PlaySound(SoundType.AlertMessage);
                    form1.AddTextLeft("Error in Login, please try again..");
                    return false;
                }
            }
            else if ( messageCode == Messages.UserAuthenticated)
            {
                // Credentials are saved to the options only once the server confirms them.
                form1.formOptions.Username = this.username.Text;
                form1.formOptions.Password = this.password.Text;
            }
            else if ( messageCode == Messages.UserValidated)
            {
                this.canPlay = true;    
                // Convert.ToInt64 throws on a non-numeric balance, which escapes to the listener
                // thread's loop.
                this.myPoints = Convert.ToInt64 ( message );
                form1.AddTextLeft ("You are connected to the Cribbage Server. Please select a lounge.");
            }
            else if ( messageCode == Messages.LoungeNames)
            {

                form1.RemovePlayersTab();
                form1.ShowLoungesTab();

                
                form1.ClearLounges();

                
                int numLounges;
                numLounges = Convert.ToInt32(head(message));
                message = tail(message);

                for ( int i=0;i<numLounges;i++) 
                {
                    string name,lid;
                    bool hasPassword;

                    // parse the string 
                    name = head(message);
                    message = tail(message);
                    hasPassword  = Convert.ToBoolean(head(message));
                    message = tail(message);
                    lid = head(message);
                    message = tail(message);
                    form1.AddLounge(name,lid,hasPassword);
                }

            }
            else if ( messageCode == Messages.LoungeCounts)
            {
                int numLounges;
                numLounges = Convert.ToInt32(head(message));
                message = tail(message);

                for ( int i=0;i<numLounges;i++) 
                {
                    string lounge_id,player_count;
                    bool hasPassword;

                    // parse the string 
                    lounge_id = head(message);
                    message = tail(message);
                    hasPassword  = Convert.ToBoolean(head(message));
                    message = tail(message);
                    player_count = head(message);
                    message = tail(message);
                    form1.ChangeLoungeCount(lounge_id,player_count,hasPassword);
                }
            }

            #endregion
            #region LOGIN CODE          *** LOGIN CODE ***
            else if (messageCode == Messages.ExpiredAccount)
            {
                FormAccountExpired f = new FormAccountExpired();
                DialogResult r = f.ShowDialog(this);
                
                // Ignore asks the server to activate a demo, sending the same encrypted
                // "username\tpassword" pair as at login; Cancel disconnects.
                if (r == DialogResult.Ignore)
                {
                    SendMessage(Messages.ActivateDemo,encrypt (username.Text + "\t" + password.Text));
                }
                if (r == DialogResult.Cancel)
                {
                    CloseConnection();
                }


            }
            else if ( messageCode == Messages.UserNotAuthenticated)
            { 
                FormAuthenticationError f = new FormAuthenticationError();
                DialogResult dr = f.ShowDialog (this);
                // Retry shows the login window again and stops the listener with false and an
                // empty queue; Cancel disconnects.
                if (dr == DialogResult.Retry)
                {
                    this.Show();

                    // we didn't authenticate, server is closing connection just dump out of this
                    messageQueue.Clear();
                    return false;
                }
                else if (dr == DialogResult.Cancel)
                {
                    CloseConnection();
                }
            }
            else if ( messageCode == Messages.ActivateDemo)
            {
                form1.AddTextLeft("It is recommended that you visit our web page and submit your e-mail address so that you may retrieve your password if you should forget it. Click 'Submit e-mail Address' in the Main menu. We take no responsibility for lost Usernames or Passwords if you do not keep your e-mail address up to date.");
                form1.formOptions.Username = this.username.Text;
                form1.formOptions.Password = this.password.Text;
            }
            else if ( messageCode == Messages.ExirationDate)
            {
                form1.SetStatusText("Connected, Account Expires: "+ message);
            }

            #endregion
            #region CLEANUP
            else if ( messageCode == Messages.DestroyMe)
            {
                // nothing, we've disconnected
                messageQueue.Clear();
                return false;
            }
            else 
            {
                if (DEBUGMODE)
                    System.Console.WriteLine("Unhandled Server command....");
                messageQueue.Clear();
                return false;
            }

            #endregion

            // dequeue the first element and if there is another element in the queue, 
            // recursivley call this method to handle the message.
            messageQueue.Dequeue();
            if (messageQueue.Count > 0)
                return this.HandleMessageIn(Convert.ToString(messageQueue.Dequeue()));

			return true;

        }


        /// <summary>
        /// Sends the code's text immediately followed by the payload as one line and flushes it. A
        /// write error closes the connection; with no stream nothing is sent and nothing is shown.
        /// </summary>
        public void SendMessage(Messages msg, string msgstr)
        {
            if (DEBUGMODE)
                Console.WriteLine("OUT> ["+msg + msgstr + "] " + msg.Debugstring());
            if (inOut != null && inOut.CanWrite) 
            {
                try 
                {
                    streamOut.WriteLine(msg + msgstr);
                    streamOut.Flush();
                }
                catch (System.IO.IOException)
                {
                    if (DEBUGMODE)
                        Console.WriteLine("SendMessage failed (IOException): ["+msg + ":" + msgstr + "] " + msg.Debugstring());
                    CloseConnection();
                }
                catch( System.ObjectDisposedException)
                {
                    if (DEBUGMODE)
                        Console.WriteLine("SendMessage failed (ObjectDisposedException): ["+msg + ":" + msgstr + "] " + msg.Debugstring());
                    CloseConnection();
                }
            } 
            else 
            {
                // The error text appears only when a stream exists but can no longer be read.
                if ((inOut != null) && (inOut.CanRead == false))
                {
                    form1.formOptions.PlaySound(SoundType.AlertMessage);
                    form1.AddTextLeft("Error sending to Cribbage Server.  Please try again later.");
                    form1.SetStatusText("Not Connected");
                }
            }
        }

        /// <summary>
        /// Same as the two-argument form but sends the bare code, and shows its error text without
        /// the alert sound.
        /// </summary>
        public void SendMessage(Messages msg)
        {
            if (DEBUGMODE)
                Console.WriteLine("OUT> ["+msg.ToString() + "] " + msg.Debugstring());
            if (inOut != null && inOut.CanWrite) 
            {
                try 
                {
                    streamOut.WriteLine(msg);
                    streamOut.Flush();
                }
                catch (System.IO.IOException)
                {
                    if (DEBUGMODE)
                        Console.WriteLine("Msg failed (IOException): ["+msg.ToString() + "] " + msg.Debugstring());
                    CloseConnection();
                }
                catch( System.ObjectDisposedException)
                {
                    if (DEBUGMODE)
                        Console.WriteLine("Msg failed (ObjectDisposedException): ["+msg.ToString() + "] " + msg.Debugstring());
                    CloseConnection();
                }
            } 
            else 
            {
                if ((inOut != null) && (inOut.CanRead == false))
                {
                    form1.AddTextLeft("Error sending to Cribbage Server.  Please try again later.");
                    form1.SetStatusText("Not Connected");
                }
            }
        }

        /// <summary>
        /// Resets play state and the connect menu, lounges and players on every call, but closes
        /// streams, clears the game and aborts the listener only when a stream exists, so repeated
        /// calls are harmless. UI calls are skipped while the main form is being disposed.
        /// </summary>
        public void CloseConnection() 
        {
            canPlay = false;   
            amPlayingOnline = false;
            myOpponent = null;

            if (form1.AmDisposing == false)
            {
                form1.EnableMenuItemConnect(true);
                form1.ClearLounges();
                form1.ClearPlayers();
            }

            lock(this) // prevent deadlocked
            {
                if (inOut != null) 
                {
                    if (form1.AmDisposing == false)
                        form1.SetStatusText("Disconnecting..");
                    // Order matters: the streams are flushed and closed and the fields are nulled
                    // before isConnectionClosed turns true, which releases the wait in tryConnect.
                    inOut.Flush();
                    streamIn.Close();
                    streamOut.Close();
                    inOut.Close();

                    streamOut = null;
                    streamIn = null;
                    inOut = null; 

                    mySocket.Close();
                    mySocket = null;
                    isConnectionClosed = true;
                    if (form1.AmDisposing == false)
                    {
                        form1.SetStatusText("Disconnected");
                        form1.formOptions.PlaySound(SoundType.Disconnect);
                        form1.AddTextLeft("Your connection to the Cribbage Server was closed..\r\n\r\n");
                    }
                    owner.GameState.Clear();
                    CloseGame();
                    
                    // When this runs on the listener thread itself, Abort raises
                    // ThreadAbortException in that thread, ending it through the catch in Start.
                    if (listenerThread.IsAlive) 
                    {
                        listenerThread.Abort();
                        listenerThread = null;
                    }
                }
            }
        }

        private void Communications_Activated(object sender, System.EventArgs e)
        {
            // Places the login window 30 pixels right of and 15 pixels below the main window's
            // corner each time it is activated.
            this.Left = form1.Location.X+30;
            this.Top = form1.Location.Y+15;

            // retrieve username and password from registry, unless the user has typed them
            SetUserinfoFromRegistry(this.form1.formOptions.Username, this.form1.formOptions.Password);
            this.Refresh(); 
        }

        /// <summary>
        /// Packs the text into one number with character i weighted by 256^i mod prime, so "ab"
        /// becomes 97 + 98*256 = 25185, then ElGamal-encrypts it with a fresh random exponent k as
        /// y1 = publicAlpha^k and y2 = M * publicBeta^k, both mod prime. Returns the two as hex
        /// separated by a tab.
        /// </summary>
        private string encrypt(string plainText)
        {
            BigInteger ei = 0;
            BigInteger mb = 256;

            for (int i=0; i < plainText.Length; i++) 
            {
                BigInteger p1 = mb.modPow(i,prime);
                ei += p1 * (int)plainText[i];
            }

            BigInteger k = randomExponent();

            BigInteger y1 = publicAlpha.modPow (k, prime);
            BigInteger y2 = (ei * publicBeta.modPow (k, prime)) % prime;
            return y1.ToHexString() + '\t' + y2.ToHexString();
        }

        /// <summary>
        /// Turns 64 random bytes into a number and reduces it mod prime - 3, then adds 2, so the
        /// result lies between 2 and prime - 2 inclusive.
        /// </summary>
        private BigInteger randomExponent()
        {
            byte[] bytes = new byte[64];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            StringBuilder hex = new StringBuilder();
            foreach (byte b in bytes)
                hex.Append(b.ToString("x2"));
            BigInteger modulus = prime - 1;
            return (new BigInteger(hex.ToString(), 16) % (modulus - 2)) + 2;
        }


        /// <summary>
        /// Reverses encrypt for this client's key: k = y1^myPrivateKey mod prime, and M = y2 times
        /// the inverse of k. M's base-256 digits are then read lowest first as characters, so 25185
        /// gives 97 ('a') and then 98 ('b'), and an M of 0 gives an empty string.
        /// </summary>
        private string decrypt (BigInteger y1, BigInteger y2)
        {
            BigInteger k = y1.modPow (myPrivateKey, prime);
            BigInteger M = (y2 * k.modInverse (prime)) % prime;

            string plain = "";

            while (M > 0) {
                BigInteger remainder = M % 256;
                M /= 256;
                int i = remainder.IntValue();
                plain = plain + (char)i;
            }

            return plain;
        }


        /// <summary>
        /// Draws an exponent and steps it upward until it shares no factor with prime - 1, raises 2
        /// to it to get myAlpha, then picks a second random exponent as the private key and
        /// publishes myBeta = myAlpha^key mod prime.
        /// </summary>
        private void generateKeyPair() 
        {
            //
            // Part one: generate parameters
            //

            // 1. generate alpha
            BigInteger modulus = prime - 1;
            BigInteger alpha = randomExponent();

            BigInteger gcd = alpha.gcd(modulus);

			while (gcd > 1)
			{
				alpha += 1;
				gcd = alpha.gcd(modulus);
			}
            
            BigInteger pubalpha = new BigInteger(2);
            BigInteger pubbeta = pubalpha.modPow(alpha, prime);
            
            // 2. generate beta
            BigInteger beta = randomExponent();

            this.myAlpha = new BigInteger(pubbeta);
            this.myBeta = this.myAlpha.modPow(beta, prime);
            this.myPrivateKey = beta;
        }

        /// <summary>
        /// Cancel leaves the connection as it is: it only swaps the main form's tabs back to
        /// pegging and hides this window.
        /// </summary>
        private void linkLabel2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            form1.RemovePlayersTab();
            form1.SelectPeggingTab();
            this.Hide();
        }

        /// <summary>
        /// Both credential boxes use this handler, so Enter in either one acts as a click on
        /// Connect and is swallowed.
        /// </summary>
        private void username_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.linkLabel1_LinkClicked(this,null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Trims both boxes, then checks in order: password at least 4 characters, no double quote
        /// in either box, neither box empty, and each at most 20 characters; only input passing all
        /// four reaches tryConnect. An empty password therefore gets the length message.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            username.Text = username.Text.Trim();
            password.Text = password.Text.Trim();

            if (password.Text.Length <4)
            {
                MessageBox.Show(this,"Password must be at least 4 characters long, please try again.");
                return;
            }

            if (username.Text.IndexOf("\"")== -1 && password.Text.IndexOf("\"")== -1)
            {
                if (username.Text.Length>0 && password.Text.Length > 0 )
                {
                
                    if (username.Text.Length <= 20 && password.Text.Length <= 20)
                    {
                        tryConnect();
                    }
                    else
                    {
                       System.Windows.Forms.MessageBox.Show(this,"Username and Password fields must be less than 21 characters each"); 
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(this,"Username and Password required"); 
                }
            }
            else
            { 
                System.Windows.Forms.MessageBox.Show(this,"Error in Username or Password\r\nPlease try again with?"); 
            }

        }

        private void linkLabel3_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The link's display text is also the address handed to the shell to open.
            System.Diagnostics.Process.Start(linkLabel3.Text);  
        }
    }
}
