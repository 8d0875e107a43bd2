/*
 * Names the departed opponent and returns Yes to play the computer, No to end and score, or Abort
 * to leave; no button is bound to Enter or Escape.
 */
namespace Cribbage2D
{
    public class FormLostOpponent : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonYes;
        private System.Windows.Forms.Button buttonNo;
        private System.Windows.Forms.Button buttonAbort;

        public FormLostOpponent(Form1 form1, string opponentName)
        {
            InitializeComponent();

            this.label1.Text = opponentName + " has left the game.\r\nPlay on against the computer, end and score the game, or leave it?";
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.buttonYes = new System.Windows.Forms.Button();
            this.buttonNo = new System.Windows.Forms.Button();
            this.buttonAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(312, 48);
            this.label1.TabIndex = 0;
            // 
            // buttonYes
            // 
            this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonYes.Location = new System.Drawing.Point(16, 72);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new System.Drawing.Size(100, 24);
            this.buttonYes.TabIndex = 1;
            this.buttonYes.Text = "Play computer";
            // 
            // buttonNo
            // 
            this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.buttonNo.Location = new System.Drawing.Point(124, 72);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new System.Drawing.Size(100, 24);
            this.buttonNo.TabIndex = 2;
            this.buttonNo.Text = "End and score";
            // 
            // buttonAbort
            // 
            this.buttonAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.buttonAbort.Location = new System.Drawing.Point(232, 72);
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.Size = new System.Drawing.Size(100, 24);
            this.buttonAbort.TabIndex = 3;
            this.buttonAbort.Text = "Leave game";
            // 
            // FormLostOpponent
            // 
            this.ClientSize = new System.Drawing.Size(344, 108);
            this.Controls.Add(this.buttonAbort);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLostOpponent";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Opponent Left";
            this.ResumeLayout(false);
        }
    }
}
