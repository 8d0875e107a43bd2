/*
 * Asks whether to switch to the demo or disconnect, returning Ignore for the demo and Cancel for
 * disconnecting; Enter picks the demo.
 */
namespace Cribbage2D
{
    public class FormAccountExpired : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonIgnore;
        private System.Windows.Forms.Button buttonCancel;

        public FormAccountExpired()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.buttonIgnore = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(264, 40);
            this.label1.TabIndex = 0;
            this.label1.Text = "Your account has expired.\r\nActivate the demo, or disconnect?";
            // 
            // buttonIgnore
            // 
            this.buttonIgnore.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.buttonIgnore.Location = new System.Drawing.Point(96, 64);
            this.buttonIgnore.Name = "buttonIgnore";
            this.buttonIgnore.Size = new System.Drawing.Size(96, 24);
            this.buttonIgnore.TabIndex = 1;
            this.buttonIgnore.Text = "Activate demo";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(200, 64);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 24);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Disconnect";
            // 
            // FormAccountExpired
            // 
            this.AcceptButton = this.buttonIgnore;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(296, 100);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonIgnore);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAccountExpired";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Account Expired";
            this.ResumeLayout(false);
        }
    }
}
