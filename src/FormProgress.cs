/*
 * A modal dialog that runs a worker thread and shows its progress. When shown it starts thread,
 * passing itself, so the worker can write nProgress and nTotal. A 50 ms timer copies those values
 * to the bar and closes the dialog once the thread has ended, so thread must be set before the
 * dialog is shown.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace TextViewer
{
	/// <summary>
	/// Modal progress dialog for a worker thread. When shown it starts thread with itself as the
	/// parameter, shows nProgress of nTotal, and closes itself once the thread has finished.
	/// </summary>
	public class FormProgress : Form
	{
		/// <summary>
		/// Volatile because the worker thread writes it while the UI thread's timer reads it.
		/// </summary>
		public volatile int nProgress;
		public int nTotal;
		public Thread thread;

		private System.ComponentModel.IContainer components;
		private ProgressBar pbProgress;
		private System.Windows.Forms.Timer timerCheck;

		public FormProgress()
		{
			InitializeComponent();
		}

		private void FormProgress_Shown(object sender, EventArgs e)
		{
			thread.Start(this);
			timerCheck.Start();
		}

		private void timerCheck_Tick(object sender, EventArgs e)
		{
			// Keeps Maximum at 1 or more, so an nTotal of 0 still gives a valid bar, and clamps
			// Value so that progress past the total cannot set Value above Maximum.
			pbProgress.Maximum = Math.Max(nTotal, 1);
			pbProgress.Value = Math.Min(nProgress, pbProgress.Maximum);
			if (!thread.IsAlive)
			{
				timerCheck.Stop();
				Close();
			}
		}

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
			this.components = new System.ComponentModel.Container();
			this.pbProgress = new System.Windows.Forms.ProgressBar();
			this.timerCheck = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// pbProgress
			// 
			this.pbProgress.Location = new System.Drawing.Point(12, 12);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(260, 20);
			// 
			// timerCheck
			// 
			this.timerCheck.Interval = 50;
			this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);
			// 
			// FormProgress
			// 
			this.ClientSize = new System.Drawing.Size(284, 44);
			this.ControlBox = false;
			this.Controls.Add(this.pbProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Text Viewer";
			this.Shown += new System.EventHandler(this.FormProgress_Shown);
			this.ResumeLayout(false);
		}
	}
}
