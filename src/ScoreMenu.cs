namespace Cribbage2D
{
    using System;
    using System.Windows.Forms;

    public class ScoreMenu : System.Windows.Forms.Form
    {
        public int SelectedNumber;

        private System.Windows.Forms.Button[] numbers = new System.Windows.Forms.Button[16];

        public ScoreMenu()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // numbers: the points a play can score, 0 to 15, four to a row
            // 
            for (int i = 0; i < 16; i++)
            {
                this.numbers[i] = new System.Windows.Forms.Button();
                this.numbers[i].Location = new System.Drawing.Point(4 + (i % 4) * 50, 4 + (i / 4) * 26);
                this.numbers[i].Name = "number" + i;
                this.numbers[i].Size = new System.Drawing.Size(48, 24);
                this.numbers[i].TabIndex = i;
                this.numbers[i].Text = i.ToString();
                this.numbers[i].Click += new System.EventHandler(this.number_Click);
                this.Controls.Add(this.numbers[i]);
            }
            // 
            // ScoreMenu
            // 
            this.ClientSize = new System.Drawing.Size(206, 108);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "ScoreMenu";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Points for this card";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ScoreMenu_KeyDown);
            this.Load += new System.EventHandler(this.ScoreMenu_Load);
            this.ResumeLayout(false);
        }

        private void ScoreMenu_Load(object sender, System.EventArgs e)
        {
            this.ActiveControl = this.numbers[SelectedNumber];
        }

        private void number_Click(object sender, System.EventArgs e)
        {
            SelectedNumber = Convert.ToInt32(((Button)sender).Text);
            this.DialogResult = DialogResult.OK;
        }

        private void ScoreMenu_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.DialogResult = DialogResult.Cancel;
        }
    }
}
