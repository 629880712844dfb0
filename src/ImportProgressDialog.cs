/*
 * Shows the progress of a DITA import run by the DitaImporter assigned to Importer, which must be
 * set before the dialog runs. Two progress bars and a tabbed output box are exposed to the base
 * Dialog through the overridden properties. The constructor turns on EnableBackgroundThread, and
 * OnDoBackgroundThreadTask calls Import. When the task finishes, the dialog clears both bars and
 * then reports an abort, reports a failure and enables Save Log, or closes with OK. Save Log
 * writes the output box into a LogFile in the project's Reports folder.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TELTATRO;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using S = TELTATRO.CatapultDitaImportUserInterfaceKit.StringResources;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CatapultDitaImportKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit 
{
	public class ImportProgressDialog : TELTATRO.AppKit.Dialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar mProgress;

		TELTATRO.CatapultDitaImportKit.DitaImporter mImporter;
		
		private System.Windows.Forms.Button mCancel;
		private TELTATRO.AppKit.OutputTabControl mOutputBox;
		private System.Windows.Forms.ProgressBar mProgress2;
		private System.Windows.Forms.Button mSaveLog;

		public DitaImporter Importer
		{
			get {return mImporter;}
			set {mImporter = value;}
		}

		public override TELTATRO.AppKit.IOutputControl OutputControl
		{
			get {return mOutputBox;}
		}

		public override ProgressBar ProgressBar
		{
			get {return mProgress;}
		}

		public override ProgressBar ProgressBar2
		{
			get {return mProgress2;}
		}

		public ImportProgressDialog ()
		{
			InitializeComponent ();
			EnableBackgroundThread = true;
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();

			mCancel.Text = TELTATRO.AppKit.SharedStrings.DialogCancel;
			mSaveLog.Text = S.Get(100, "Save Log");
			Text =  S.Get(101, "Import Progress");
		}

		protected override void OnBackgroundThreadFinished (EventArgs e)
		{
			// change cancel to close
			MakeCancelButtonCloseButton ();
			
			// turn off progress bar
			SetProgress (0, 0);
			SetProgress2 (0, 0);
	
			// action based on result
			// - aborted
			if (Aborted)
			{
				Log ("Output", S.Get(93, "Aborted."));
				EnableCancelButton (true);
			}
			// - failed
			else if (Importer.Failed)
			{
				// Re-enable the save log button.  We do not want to try to log
				// the import process if we are aborting, so we only do the re-enable
				// if we are not aborting.
				mSaveLog.Enabled = true;

				// inform user about failure
				Log ("Output", S.Get(94, "Import failed."));
			}
			// - success
			else
			{
				// simulate close button and close dialog
				CloseDialog (DialogResult.OK);
			}
		}

		protected override bool OnControlClicked (Control c)
		{
			// Save Log is enabled only after a failed import, so this branch runs only once the
			// importer has finished.
			if (c == mSaveLog)		// save import log
			{
				LogFile logFile = new LogFile();

				// copy output to log file
				mOutputBox.WriteToFile (logFile);

				// find a friendly name for the import
				string name = Importer.ImportName;
				// With no ImportName and no source URLs, name stays null, and string.Format
				// renders it as empty text in the description.
				if (name == null)
				{
					if (Importer.SourceUrls.Count > 0)
						name = Importer.SourceUrls[0].NameWithoutExtension;
				}

				// insert date and type
				logFile.Date = DateTime.Now;
				logFile.Description = string.Format (S.Get(95, "Import DITA Documents, {0}"), name);

				// set base file name
				string fileName;
				fileName = string.Format ("{0} - {1} [{2}].{3}", S.Get(96, "DITA Import"),DateTime.Now.ToLongDateString(), DateTime.Now.ToShortTimeString(), LogFile.Extension);
				// Short times such as 3:45 contain colons, which are not allowed in Windows file
				// names, so 3:45 becomes 3.45 in the saved log's name.
				fileName = fileName.Replace (":", ".");
				IUrl outUrl = Importer.Project.ReportsFolder.AddFile (fileName);
				bool success = logFile.TrySaveWithUI (outUrl, UA);
				if (success) 
				{
					UA.Format (S.Get(97, "The new import log file \"{0}\" was saved to the Reports folder in the Project Organizer"), outUrl.Name);
					UA.ConfirmOK ();
					// Disabled after a successful save, because each click would otherwise add
					// another file to the Reports folder.
					mSaveLog.Enabled = false;
				}
				return true;
			}
			else
				return base.OnControlClicked (c);
		}

		protected override void OnDialogInit (EventArgs e)
		{
			base.OnDialogInit (e);
			// Starts disabled; only the failure path in OnBackgroundThreadFinished turns it on.
			mSaveLog.Enabled = false;
		}

		protected override void OnDialogVisible (EventArgs e)
		{
			base.OnDialogVisible (e);
		}
		
		protected override void OnDoBackgroundThreadTask (EventArgs eventArgs)
		{
			Import ();
		}

		protected override void OnUpdateUI (Control c)
		{
			base.OnUpdateUI (c);
		}

		protected void Import ()
		{
			// The importer needs the dialog's ExecContext before Import runs, because the catch
			// block below logs to ExecContext.
			Importer.ExecContext = ExecContext;

			try
			{
				Importer.Import();
			}
			catch (Exception ex)
			{
				// user aborted (not an error)
				if (UserAborted)
				{
					Importer.Failed = true;
					return;
				}

				// internal error
				if (ex is LogEntryException)
					ExecContext.LogException ((ex as LogEntryException).LogEntry);
				else
				{
					Importer.Failed = true;
					LogEntry le = new LogEntry ();
					le.Message = ex.Message;
					le.Subsystem = S.Get(98, "DITA Importer (Internal Error)");
					ExecContext.LogException (le);
				}

				// Every non-abort exception is shown to the user and then leaves Failed and
				// UserAborted both true.
				UserAssistent UA = new UserAssistent ();
				UA.ReportException (S.Get(99, "Error: ") + ex.Message);
				Importer.Failed = true;
				// Tell the import class that we cancelled so it is flagged as not being done.  If we
				// are doing this then we really are cancelled.
				UserAborted = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mProgress = new System.Windows.Forms.ProgressBar();
			this.mCancel = new System.Windows.Forms.Button();
			this.mOutputBox = new TELTATRO.AppKit.OutputTabControl();
			this.mProgress2 = new System.Windows.Forms.ProgressBar();
			this.mSaveLog = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// mProgress
			// 
			this.mProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mProgress.Location = new System.Drawing.Point(12, 13);
			this.mProgress.Name = "mProgress";
			this.mProgress.Size = new System.Drawing.Size(401, 11);
			this.mProgress.TabIndex = 7;
			// 
			// mCancel
			// 
			this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Location = new System.Drawing.Point(334, 175);
			this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(79, 23);
			this.mCancel.TabIndex = 9;
			this.mCancel.Text = "Cancel";
			// 
			// mOutputBox
			// 
			this.mOutputBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mOutputBox.Location = new System.Drawing.Point(13, 49);
			this.mOutputBox.Name = "mOutputBox";
			this.mOutputBox.SelectedIndex = 0;
			this.mOutputBox.Size = new System.Drawing.Size(400, 119);
			this.mOutputBox.TabIndex = 14;
			// 
			// mProgress2
			// 
			this.mProgress2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mProgress2.Location = new System.Drawing.Point(12, 31);
			this.mProgress2.Name = "mProgress2";
			this.mProgress2.Size = new System.Drawing.Size(401, 11);
			this.mProgress2.TabIndex = 15;
			// 
			// mSaveLog
			// 
			this.mSaveLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mSaveLog.Location = new System.Drawing.Point(13, 175);
			this.mSaveLog.Name = "mSaveLog";
			this.mSaveLog.Size = new System.Drawing.Size(125, 23);
			this.mSaveLog.TabIndex = 18;
			this.mSaveLog.Text = "Save Log";
			this.mSaveLog.UseVisualStyleBackColor = true;
			// 
			// ImportProgressDialog
			// 
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(426, 208);
			this.Controls.Add(this.mSaveLog);
			this.Controls.Add(this.mProgress2);
			this.Controls.Add(this.mOutputBox);
			this.Controls.Add(this.mCancel);
			this.Controls.Add(this.mProgress);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(259, 189);
			this.Name = "ImportProgressDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Import Progress";
			this.ResumeLayout(false);
		}
	}
}
