/*
 * Small fixed dialog holding a 0–100 progress bar and a "Connecting..." label, both internal so
 * that other Sync code can update them while a file-version download runs.
 */
using System.Windows.Forms;

namespace Sync
{
    /// <summary>
    /// Progress of a file-version download. EVSAPI.ExecuteEvsExeForVersion moves the bar from the
    /// utility's output and hides the label once the first progress line arrives.
    /// </summary>
    internal class FormProgressforVersion : Form
    {
        public FormProgressforVersion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ProgressBarVersion = new System.Windows.Forms.ProgressBar();
            this.LabelConnecting = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ProgressBarVersion
            // 
            this.ProgressBarVersion.Location = new System.Drawing.Point(12, 40);
            this.ProgressBarVersion.Maximum = 100;
            this.ProgressBarVersion.Minimum = 0;
            this.ProgressBarVersion.Name = "ProgressBarVersion";
            this.ProgressBarVersion.Size = new System.Drawing.Size(360, 23);
            this.ProgressBarVersion.TabIndex = 0;
            // 
            // LabelConnecting
            // 
            this.LabelConnecting.AutoSize = true;
            this.LabelConnecting.Location = new System.Drawing.Point(12, 15);
            this.LabelConnecting.Name = "LabelConnecting";
            this.LabelConnecting.Size = new System.Drawing.Size(70, 13);
            this.LabelConnecting.TabIndex = 1;
            this.LabelConnecting.Text = "Connecting...";
            // 
            // FormProgressforVersion
            // 
            this.ClientSize = new System.Drawing.Size(384, 81);
            this.Controls.Add(this.LabelConnecting);
            this.Controls.Add(this.ProgressBarVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProgressforVersion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "File version";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Stays null here because no component is added, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.ProgressBar ProgressBarVersion;
        internal System.Windows.Forms.Label LabelConnecting;
    }
}
