/*
 * Lets the user review the files produced by an import before accepting or cancelling it. A table
 * lists every URL in OutUrls with its name, extension and folder relative to ProjectRoot, and a
 * browser pane previews the selected row. OutUrls and ProjectRoot must be set before OnDialogInit,
 * which enumerates OutUrls unless PreviewMode is set; Importer must be set before a topic file is
 * previewed. The preview is refreshed when the dialog becomes visible and whenever the table's
 * selection changes. Accept and Cancel close the dialog through the DialogResult set on each
 * button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using TELTATRO;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using S = TELTATRO.CatapultDitaImportUserInterfaceKit.StringResources;
using TELTATRO.XmlKit;
using TELTATRO.XmlFormatKit;
using TELTATRO.XmlStylesKit;
using TELTATRO.XmlStylesEditorKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CatapultImportUserInterfaceKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	public class ResultDialog : TELTATRO.AppKit.Dialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button mCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button mOK;
		private TELTATRO.AppKit.CustomDataGridView mTable;
		private TELTATRO.AppKit.CustomWebBrowser mBrowser;

		TELTATRO.CoreKit.UrlTimeStampList mOutUrls;
		TELTATRO.CoreKit.IUrl mProjectRoot;

		ImporterController mImporter;

		public ImporterController Importer
		{
			get { return mImporter; }
			set {mImporter = value;}
		}

		public TELTATRO.CoreKit.UrlTimeStampList OutUrls
		{
			get {return mOutUrls;}
			set {mOutUrls = value;}
		}

		public TELTATRO.CoreKit.IUrl ProjectRoot
		{
			get {return mProjectRoot;}
			set {mProjectRoot = value;}
		}

		public ResultDialog ()
		{
			HelpSystemCSHID = "Accept_Imported_Documents_Dialog";
			InitializeComponent();
			if(TELTATRO.AppKit.Application.Shared != null)
				WrapInVerticalSplitter(mTable, mBrowser);
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();

			mCancel.Text = TELTATRO.AppKit.SharedStrings.DialogCancel;
			label1.Text = S.Get(34, "The import is complete. Please review the generated documents and accept/cancel the import.");
			mOK.Text = S.Get(35, "Accept");
			Text =  S.Get(36, "Accept Imported Documents");
		}

		protected override bool OnControlClicked (Control c)
		{
			return base.OnControlClicked (c);
		}

		protected override void OnDialogInit (EventArgs e)
		{
			base.OnDialogInit (e);

			mTable.AllowUserToDeleteRows = false;
			mTable.AllowUserToResizeColumns = false;
			mTable.AllowUserToAddRows = false;
			mTable.AllowUserToResizeRows = false;
			mTable.MultiSelect = true;
			mTable.RowHeadersVisible = false;
			mTable.BackgroundColor = Color.White;
			// Setting the grid colour to the background colour makes the cell lines invisible.
			mTable.GridColor = mTable.BackgroundColor;
			mTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			// create table columns
			mTable.Columns.Clear();

			DataGridViewTextBoxColumn fileColumn = new DataGridViewTextBoxColumn ();
			fileColumn.Name = "File"; fileColumn.HeaderText = S.Get(6, "File"); fileColumn.ReadOnly = true;
			fileColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells; fileColumn.Resizable = DataGridViewTriState.True;
			mTable.Columns.Add(fileColumn);

			DataGridViewTextBoxColumn typeColumn = new DataGridViewTextBoxColumn ();
			typeColumn.Name = "Type"; typeColumn.HeaderText = S.Get(8, "Type"); typeColumn.ReadOnly = true;
			typeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells; typeColumn.Resizable = DataGridViewTriState.True;
			mTable.Columns.Add(typeColumn);

			DataGridViewTextBoxColumn folderColumn = new DataGridViewTextBoxColumn ();
			folderColumn.Name = "Folder"; folderColumn.HeaderText = S.Get(9, "Folder"); folderColumn.ReadOnly = true;
			folderColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet; folderColumn.Resizable = DataGridViewTriState.True;
			mTable.Columns.Add(folderColumn);

			DataGridViewTextBoxColumn fillerColumn = new DataGridViewTextBoxColumn ();
			fillerColumn.Name = "Filler"; fillerColumn.HeaderText = "";fillerColumn.ReadOnly = true;
			// File and Type size to their content, and Filler takes whatever width is left, so the
			// table has no empty strip on the right.
			fillerColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; // fill remaining space
			mTable.Columns.Add(fillerColumn);

			if (!PreviewMode)
			{
				// add files
				foreach (UrlTimeStamp us in OutUrls)
				{
					IUrl url = us.Url;
					DataGridViewRow row = AddRow (mTable, url.Name);
					// The row's Tag keeps the URL, which UpdatePreview reads back to choose how to
					// preview that file.
					row.Tag = url;
					// The Folder column shows the file's folder relative to ProjectRoot rather
					// than as a full path.
					row.Cells["Folder"].Value = url.ToFolder().ToRelative(ProjectRoot);
					row.Cells["Type"].Value = url.Extension;
				}
			}
		}

		protected override void  OnDialogVisible (EventArgs e)
		{
			base.OnDialogVisible (e);
			UpdatePreview();
		}
	
		protected override void OnSelectedIndexChanged (Control c)
		{
			base.OnSelectedIndexChanged (c);
	
			if (c == mTable)
			{
				UpdatePreview();
			}
		}

		protected override void OnUpdateUI (Control c)
		{	
			base.OnUpdateUI(c);
	}

		protected void UpdatePreview()
		{
			// An empty selection shows a blank preview instead of keeping the last file's preview.
			if (mTable.SelectedRows.Count == 0)
			{
				mBrowser.DocumentStream = Dialog.GetEmptyPreviewStream ();
				return;
			}
			
			// Although MultiSelect is on, only the first selected row is previewed. A Tag that is
			// not a Url becomes null here and falls through to the no-preview branch.
			Url url = mTable.SelectedRows[0].Tag as Url;
						
			// One temporary .htm file is created on first use and then reused by the topic, error
			// and no-preview branches.
			if (TempUrl == null)
				TempUrl = Url.GenerateTemporary ("htm");
			
			// if topic file selected
			if (url != null && url.HasExtensionIn(CatapultTopicFile.ExtensionList))
			{
				try
				{
					// The topic is loaded against the importer's project, its links are made
					// absolute and its auto-numbers are formatted. It is then saved as XHTML into
					// TempUrl for the browser.
					CatapultTopicFile f = new CatapultTopicFile (Importer.Project);
					f.Load (url);
					f.CacheLinkSet();
					f.MakeAbsoluteLinks();
					DocumentFormatter formatter = new DocumentFormatter ();
					formatter.FormatAutoNumbers(f.Document);
					XmlDocumentWrapper.SaveAsXhtml (f.Document, TempUrl);
					mBrowser.Navigate (TempUrl.ToString());
				}
				catch (Exception x)
				{
					// On any failure the browser shows the error text in place of the topic.
					FileSystem.Shared.TryWriteToDisk (XmlNodeCreator.ToXmlText(S.Get(32, "Preview failed: ") + x.Message), TempUrl);
					mBrowser.Navigate (TempUrl.ToString());
				}
			}
			
			// if css file selected
			else if (url != null && url.HasExtensionIn(CatapultCssFile.ExtensionList))
			{
				// CSS is copied to a separate .txt temporary file, so the browser displays the
				// stylesheet as plain text.
				if (TempUrl2 == null)
					TempUrl2 = Url.GenerateTemporary ("txt");
				
				FileSystem.Shared.TryDeleteFile (TempUrl2);	// else will not be updated
				FileSystem.Shared.CopyFile (url, TempUrl2);
				mBrowser.Navigate (TempUrl2.ToString());	
			}

			// if media file selected
			else if (url != null && url.HasExtensionIn(CatapultProject.MediaFileExtensionList))
			{
				// Media files are opened directly from their own location, with no temporary copy.
				mBrowser.Navigate (url.ToString());
			}

			else
			{
				FileSystem.Shared.TryWriteToDisk (GetPreviewStream (S.Get(10, "(no preview available)")), TempUrl);
				mBrowser.Navigate (TempUrl.ToString());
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultDialog));
			System.Drawing.StringFormat stringFormat1 = new System.Drawing.StringFormat();
			this.mCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.mOK = new System.Windows.Forms.Button();
			this.mTable = new TELTATRO.AppKit.CustomDataGridView();
			this.mBrowser = new TELTATRO.AppKit.CustomWebBrowser();
			((System.ComponentModel.ISupportInitialize)(this.mTable)).BeginInit();
			this.SuspendLayout();
			// 
			// mCancel
			// 
			this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Location = new System.Drawing.Point(557, 415);
			this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(79, 23);
			this.mCancel.TabIndex = 4;
			this.mCancel.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(455, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "The import is complete. Please review the generated documents and accept/cancel t" +
			"he import.";
			// 
			// mOK
			// 
			this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOK.Location = new System.Drawing.Point(472, 415);
			this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mOK.Name = "mOK";
			this.mOK.Size = new System.Drawing.Size(79, 23);
			this.mOK.TabIndex = 3;
			this.mOK.Text = "Accept";
			// 
			// mTable
			// 
			this.mTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mTable.AutoPatchHeaderCellsWithNonBreakingSpaces = true;
			this.mTable.AutoSelectOnRightClick = true;
			this.mTable.BackgroundColor = System.Drawing.Color.White;
			this.mTable.BorderColor = System.Drawing.Color.DarkGray;
			this.mTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.mTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.mTable.DisplayRowIndeces = false;
			this.mTable.HandleClipboardCommands = true;
			this.mTable.ListValueColumn = null;
			this.mTable.Location = new System.Drawing.Point(15, 40);
			this.mTable.Name = "mTable";
			this.mTable.RemoveRowsOnDelete = false;
			this.mTable.RemoveSelectedRowsOnDelete = false;
			stringFormat1.Alignment = System.Drawing.StringAlignment.Far;
			stringFormat1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			stringFormat1.LineAlignment = System.Drawing.StringAlignment.Center;
			stringFormat1.Trimming = System.Drawing.StringTrimming.Character;
			this.mTable.RowIndexFormat = stringFormat1;
			this.mTable.RowIndexFormatRightMargin = 5;
			this.mTable.Size = new System.Drawing.Size(297, 361);
			this.mTable.SupportsFind = false;
			this.mTable.SupportsReplace = false;
			this.mTable.SyncXml = false;
			this.mTable.SyncXmlChild = "Node";
			this.mTable.SyncXmlFromChildValues = false;
			this.mTable.SyncXmlRoot = "Root";
			this.mTable.TabIndex = 1;
			this.mTable.WithinInit = false;
			// 
			// mBrowser
			// 
			this.mBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mBrowser.BorderColor = System.Drawing.Color.DarkGray;
			this.mBrowser.DocumentStream = ((System.IO.Stream)(resources.GetObject("mBrowser.DocumentStream")));
			this.mBrowser.DocumentText = "<HTML></HTML>\0";
			this.mBrowser.Location = new System.Drawing.Point(318, 40);
			this.mBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.mBrowser.Name = "mBrowser";
			this.mBrowser.Padding = new System.Windows.Forms.Padding(1);
			this.mBrowser.Size = new System.Drawing.Size(318, 361);
			this.mBrowser.TabIndex = 2;
			this.mBrowser.Url = new System.Uri("about:blank", System.UriKind.Absolute);
			// 
			// ResultDialog
			// 
			this.AcceptButton = this.mOK;
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(649, 448);
			this.Controls.Add(this.mBrowser);
			this.Controls.Add(this.mTable);
			this.Controls.Add(this.mOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.mCancel);
			this.MinimumSize = new System.Drawing.Size(496, 210);
			this.Name = "ResultDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Accept Imported Documents";
			((System.ComponentModel.ISupportInitialize)(this.mTable)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
