/*
 * Shows a fixed About box with the program name and Form1.Version; its two check boxes are public
 * so the caller can read them after the box closes.
 */
namespace Cribbage2D
{
    public class FormAbout : System.Windows.Forms.Form
    {
        public System.Windows.Forms.CheckBox checkBoxTestMode;
        public System.Windows.Forms.CheckBox checkBoxLegacyConnection;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonOK;

        public FormAbout()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxTestMode = new System.Windows.Forms.CheckBox();
            this.checkBoxLegacyConnection = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(264, 28);
            this.label1.TabIndex = 0;
            this.label1.Text = "Cribbage2D";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(264, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Version " + Form1.Version;
            // 
            // checkBoxTestMode
            // 
            this.checkBoxTestMode.Location = new System.Drawing.Point(16, 76);
            this.checkBoxTestMode.Name = "checkBoxTestMode";
            this.checkBoxTestMode.Size = new System.Drawing.Size(264, 24);
            this.checkBoxTestMode.TabIndex = 2;
            this.checkBoxTestMode.Text = "Test mode";
            // 
            // checkBoxLegacyConnection
            // 
            this.checkBoxLegacyConnection.Location = new System.Drawing.Point(16, 100);
            this.checkBoxLegacyConnection.Name = "checkBoxLegacyConnection";
            this.checkBoxLegacyConnection.Size = new System.Drawing.Size(264, 24);
            this.checkBoxLegacyConnection.TabIndex = 3;
            this.checkBoxLegacyConnection.Text = "Legacy connection";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(200, 136);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 24);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            // 
            // FormAbout
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(296, 172);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.checkBoxLegacyConnection);
            this.Controls.Add(this.checkBoxTestMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
