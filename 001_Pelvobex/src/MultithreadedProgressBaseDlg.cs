#region Using Directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

#endregion

namespace Pelvobex
{
	/// <summary>
	/// This dialog functions as base class for all dialogs that execute work in a background
	/// thread in order to avoid locking up the UI. The background thread is run by a BackgroundWorker
	/// object. The BackgroundWorker provides many events, however, the derived classes must
	/// override three: Window Load (OnLoad), BackgroundWorker Do Work (OnWorkerDoWork)
	/// and BackgroundWorker Run Worker Completed (OnWorkerRunWorkerCompleted). In addition, this base
	/// offers controls such as Cancel ("OnCancelClicked") button and progressbar ("worker
	/// ProgressChanged"), which can be customized.
	/// </summary>
	public class MultithreadedProgressBaseDlg : BaseDlg
	{
		#region Components

		private Pelvobex.Controls.PelvobexButton btnCancel;
		private ProgressBar progressBar;
		private Label lblCaption;
		private BackgroundWorker worker;

		#endregion

		#region Data

		//
		// Message to be compared to check if abnormal thread abort occured.
		//
		private string message;

		//
		// Exception that may have been thrown by the worker thread.
		//
		private Exception workerException;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the dialog.
		/// </summary>
		protected MultithreadedProgressBaseDlg()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <value>Message to be compared to check if abnormal thread abort occured.</value>
		[Browsable(false)]
		public string Message
		{
			get { return (message); }
			protected set { message = value; }
		}

		/// <value>Exception that may have been thrown by the worker thread.</value>
		[Browsable(false)]
		public Exception WorkerThreadException
		{
			get { return (workerException); }
			protected set { workerException = value; }
		}

		/// <value>Button object to derived classes.</value>
		protected Button ButtonCancel
		{
			get { return (btnCancel); }
		}

		/// <value>Label object to derived classes.</value>
		protected Label Caption
		{
			get { return (lblCaption); }
		}

		/// <value>BackgroundWorker object to derived classes.</value>
		protected BackgroundWorker Worker
		{
			get { return (worker); }
		}

		/// <value>ProgressBar object to derived classes.</value>
		protected ProgressBar ProgressBar
		{
			get { return (progressBar); }
		}

		#endregion

		#region Events: Own (Base Class-Specific)

		/// <summary>
		/// Cancel button clicked event.
		/// </summary>
		/// <param name="sender">Required parameter.</param>
		/// <param name="e">Required parameter.</param>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			OnCancelClicked(sender, e);
		}

		#endregion

		#region Events: Window (General)

		/// <summary>
		/// Load event.
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		private void MultithreadedProgressBaseDlg_Load(object sender, System.EventArgs e)
		{
			// This OnLoad overload takes sender and event arguments and is separate from
			// Form.OnLoad(EventArgs). Derived dialogs override this one.
			OnLoad(sender, e);
		}

		#endregion

		#region Events: Worker

		/// <summary>
		/// DoWork event.
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			// This runs on a thread-pool thread. Overrides must not touch controls directly and
			// should report through Worker.ReportProgress, which is enabled for this worker.
			OnWorkerDoWork(sender, e);
		}

		/// <summary>
		/// ProgressChanged event. Report the current progress (in percentage) to the progressbar
		/// control.
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			OnWorkerProgressChanged(sender, e);
		}

		/// <summary>
		/// RunWorkerCompleted event.
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			OnWorkerRunWorkerCompleted(sender, e);
		}

		#endregion

		#region Methods: Event Handling (Window)

		/// <summary>
		/// Called inside the MultithreadedProgressBaseDlg_Load event handler. Override to add functionality
		/// that should be executed when the dialog is instantiated.
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		[SuppressMessage
			("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		protected virtual void OnLoad(object sender, EventArgs e)
		{
			// Does nothing by default.
		}

		#endregion

		#region Methods: Event Handling (Controls)

		/// <summary>
		/// Called when the user clicks the cancel button inside the dialog
		/// (btnCancel_Click event handler).
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		[SuppressMessage
			("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		protected virtual void OnCancelClicked(object sender, EventArgs e)
		{
			// This only sets CancellationPending. The work stops early only if OnWorkerDoWork
			// polls that flag and sets e.Cancel, which makes the completion report Cancelled.
			worker.CancelAsync();
		}

		#endregion

		#region Methods: Event Handling (Worker)

		/// <summary>
		/// Called inside the worker_DoWork event handler. Override to add functionality
		/// that should be executed as soon as BackGroundWorker starts work. This method should
		/// always be overridden for performing slow operations rather than in the Onload, because
		/// doing so will lock the UI.
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		[SuppressMessage
			("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		protected virtual void OnWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// Give the thread a name to help when debugging.
			if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "Worker";
		}

		/// <summary>
		/// Called inside the worker_ProgressChanged event handler. Reports the current progress
		/// via the progressbar control.
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		[SuppressMessage
			("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		protected virtual void OnWorkerProgressChanged
			(object sender, ProgressChangedEventArgs e)
		{
			if (null == e) return;

			// This runs on the UI thread. The percentage must lie within the bar's Minimum to
			// Maximum range (0 to 100 by default), or setting Value throws
			// ArgumentOutOfRangeException.
			progressBar.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// Called inside the worker_RunWorkerCompleted event handler. Override to add functionality
		/// as soon as BackgroundWorker finishes work, which is done by setting the DialogResult
		/// property of this class (dialog).
		/// </summary>
		/// <param name="sender">Default parameter.</param>
		/// <param name="e">Default parameter.</param>
		[SuppressMessage
			("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		protected virtual void OnWorkerRunWorkerCompleted
			(object sender, RunWorkerCompletedEventArgs e)
		{
			// Without event data no DialogResult is set, so the dialog stays open.
			if (null == e) return;

			//
			// This code runs inside the parent thread and it's the perfect place to report
			// any exceptions thrown by the worker thread, so they can be logged.
			//
			if (e.Error != null)
			{
				// An error takes priority over cancellation. The exception is kept so the caller
				// can read WorkerThreadException after ShowDialog returns Abort.
				workerException = e.Error;
				DialogResult = DialogResult.Abort;
			}
			else if (e.Cancelled) DialogResult = DialogResult.Cancel;
			else
			{
				// Complete the progress bar.
				progressBar.Value = progressBar.Maximum;
				// Setting DialogResult closes the modal dialog. The close is accepted here because
				// the worker no longer counts as busy when this handler runs.
				DialogResult = DialogResult.OK;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Prevents form from being closed if worker thread is busy.
		/// </summary>
		/// <param name="e">Default parameter.</param>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// While the worker runs, every close is refused, including the one the Cancel button
			// starts through its DialogResult. The dialog closes once the completion handler sets
			// DialogResult.
			if (Worker.IsBusy) e.Cancel = true;
			else base.OnFormClosing(e);
		}

		/// <summary>
		/// Releases the unmanaged resources used and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region (Windows Form Designer generated code)

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new Pelvobex.Controls.PelvobexButton();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblCaption = new System.Windows.Forms.Label();
			this.worker = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.errors)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ForeColor = System.Drawing.Color.Black;
			this.btnCancel.Location = new System.Drawing.Point(311, 90);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 30);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.tips.SetToolTip(this.btnCancel, "Cancels the load operation.");
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(15, 50);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(376, 13);
			this.progressBar.TabIndex = 4;
			// 
			// lblCaption
			// 
			this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCaption.BackColor = System.Drawing.Color.Transparent;
			this.lblCaption.Location = new System.Drawing.Point(15, 18);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(376, 17);
			this.lblCaption.TabIndex = 3;
			this.lblCaption.Text = "Loading Data";
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// worker
			// 
			this.worker.WorkerReportsProgress = true;
			this.worker.WorkerSupportsCancellation = true;
			this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
			this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
			this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
			// 
			// LoadDataDlg
			// 
			this.ClientSize = new System.Drawing.Size(407, 138);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.lblCaption);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "LoadDataDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = this.Name;
			this.Load += new System.EventHandler(this.MultithreadedProgressBaseDlg_Load);
			((System.ComponentModel.ISupportInitialize)(this.errors)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
