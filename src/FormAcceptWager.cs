/*
 * Shows an invitation to play for a wager and returns OK or Cancel; the caller then reads Wager
 * and, when playing online, the restartGame box.
 */
namespace Cribbage2D
{
    public class FormAcceptWager : System.Windows.Forms.Form
    {
        public int Wager;
        public System.Windows.Forms.CheckBox restartGame;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        public FormAcceptWager(int wager, string playerName, long myPoints, bool amPlayingOnline)
        {
            InitializeComponent();

            this.Wager = wager;
            this.label1.Text = playerName + " invites you to play for " + wager + " points.\r\nYou have " + myPoints + " points.";
            this.restartGame.Visible = amPlayingOnline;
            // Accepting needs enough points: a wager of 50 against 40 points disables Accept,
            // while 40 against 40 leaves it enabled.
            this.buttonOK.Enabled = wager <= myPoints;
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.restartGame = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(264, 40);
            this.label1.TabIndex = 0;
            // 
            // restartGame
            // 
            this.restartGame.Location = new System.Drawing.Point(16, 60);
            this.restartGame.Name = "restartGame";
            this.restartGame.Size = new System.Drawing.Size(264, 24);
            this.restartGame.TabIndex = 1;
            this.restartGame.Text = "Start a new game (else this game goes on)";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(112, 92);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 24);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "Accept";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(200, 92);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 24);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Decline";
            // 
            // FormAcceptWager
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(296, 128);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.restartGame);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAcceptWager";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Game Invitation";
            this.ResumeLayout(false);
        }
    }
}
