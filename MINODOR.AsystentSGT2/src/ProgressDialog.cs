/*
 * Runs an AsyncFunc<T> behind a small dialog with an animated bar until the work finishes. The
 * constructor subscribes to completion, Load starts the work, and the completion handler stores
 * Result or Error and sets DialogResult to OK or Abort. Callers read Result or Error after the
 * dialog closes.
 */
using MINODOR.AsystentSGT2.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MINODOR.AsystentSGT2
{
    public class ProgressDialog<T> : Form
    {
        public T Result { get; private set; }
        /// <summary>
        /// Stays null on success, and is set together with DialogResult.Abort when the task reports
        /// an error.
        /// </summary>
        public Exception Error { get; private set; }
        private AsyncFunc<T> func;

        private IContainer components;
        private ProgressBar progressBar1;

        public ProgressDialog(string title, AsyncFunc<T> func)
        {
            InitializeComponent();

            this.func = func;
            // Subscribed here, before Load starts the task, so completion cannot be missed.
            func.Completed += func_Completed;
            Text = title;
        }

        void func_Completed(object sender, AsyncFuncCompletedEventArgs<T> e)
        {
            // Result is copied even when the task failed, so callers should check Error first.
            Result = e.Result;
            if (e.Error == null)
            {
                // Assigning DialogResult closes the dialog when it was opened with ShowDialog, so
                // completion is the only way it closes; the control box is hidden.
                DialogResult = DialogResult.OK;
            }
            else
            {
                Error = e.Error;
                DialogResult = DialogResult.Abort;
            }
        }

        private void FormProgress_Load(object sender, EventArgs e)
        {
            // Starting here rather than in the constructor means the work begins only once the
            // dialog is being shown.
            func.InvokeAsync();
            // Marquee animates without a percentage value, so the bar never needs updating from
            // the task.
            progressBar1.Style = ProgressBarStyle.Marquee;
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null because InitializeComponent never creates it, so this guard is
            // needed.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(12, 14);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(260, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // FormProgress
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 51);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = Resources.ikona;
            this.Name = "FormProgress";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "FormProgress";
            this.Load += new EventHandler(this.FormProgress_Load);
            this.ResumeLayout(false);
        }
    }
}
