/*
 * Lets the user pick an optional CSS stylesheet for a DITA import and edit the conversion styles,
 * either as a wizard page or under another root dialog. The stylesheet path lives in the
 * sync_attribute_Stylesheet combo box. OnDialogVisible fills its drop-down from the stylesheets
 * the root import dialog collects, and the file picker writes a chosen path into it through
 * SetControl and RunOperation. The Conversion Styles button edits a cloned copy of the import
 * document's styles in a modal editor. On acceptance it assigns them back directly inside a
 * wizard, or sends them as an "import-styles" operation otherwise. Validation only checks that a
 * named stylesheet file exists, and it is skipped when the wizard is going back or closing.
 */
namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;

	using TELTATRO.AppKit;
	using TELTATRO.CommonInterfacesKit;
	using TELTATRO.CoreKit;
	using TELTATRO.XmlStylesKit;
	using TELTATRO.XmlStylesEditorKit;

	using TELTATRO.CatapultProjectKit;
	using TELTATRO.CatapultImportUserInterfaceKit;
	using TELTATRO.CatapultDitaImportKit;
	using TELTATRO.CatapultDitaImportStylesEditorKit;

	/// <summary>
	/// Several handlers branch on the host: WizardDialog is set when the page runs inside a wizard,
	/// and RootDialog is used otherwise.
	/// </summary>
	public class ImportSelectStylesDialogPage : Dialog {
		
		public ImportSelectStylesDialogPage ()
		{
			InitializeComponent ();
			// This must follow InitializeComponent, because the combo box it configures is created
			// there.
			SetControlProperty (sync_attribute_Stylesheet, "saveitems", true);
		}

		/// <summary>
		/// Base strings are set first, then the designer texts are replaced. The title shares its
		/// string with the field name in the validation message, so both change together.
		/// </summary>
		public override void InitLocalizedStrings ()
		{
			base.InitLocalizedStrings ();
			mPickSource.Text = StringResources.Get (46, "Stylesheet...");
			label1.Text = StringResources.Get (49, "Do you want to associate a stylesheet?");
			label2.Text = StringResources.Get (50, "If you associate a stylesheet, the styles will be applied to the converted topics.");
			mImportStyles.Text = StringResources.Get (51, "Conversion Styles...");
			label3.Text = StringResources.Get (52, "Customize the styles that will be used for conversion:");
			Text = StringResources.Get (47, "Stylesheet");
		}

		protected override bool OnControlClicked (Control c)
		{
			// In preview mode, on this page or on the root dialog, clicks go to the base handler,
			// so no file dialog or editor opens.
			if (PreviewMode || RootDialog.PreviewMode) {
				return base.OnControlClicked (c);
			}
			if (c == mPickSource) {
				OpenFileDialog openFileDialog = new OpenFileDialog ();
				using (openFileDialog) {
					// Restore and store use the same key. Store runs whether the user pressed OK
					// or Cancel.
					RestoreFileDialog (openFileDialog, "ImportDitaWizardCss");
					// The filter is cleared before the CSS entry is appended, so only .css files
					// are offered, one at a time.
					openFileDialog.Filter = "";
						openFileDialog.Filter += StringResources.Get (44, "CSS Stylesheets (*.css)|*.css");
						openFileDialog.Multiselect = false;
						DialogResult result = openFileDialog.ShowDialog (); 
						StoreFileDialog (openFileDialog, "ImportDitaWizardCss");  
						if (result == DialogResult.OK) {
							// The path goes into the combo box first, then the operation for that
							// control runs, then a UI refresh that is not tied to any one control.
							SetControl (sync_attribute_Stylesheet, openFileDialog.FileName);
							RunOperation (sync_attribute_Stylesheet);
							OnUpdateUI (null);
						}
				}
				// Returning true marks the click as handled, including when the picker was
				// cancelled.
				return true;
			
			} else if (c == mImportStyles) {
				// The editor is disposed when this block ends, on both the Cancel and the accept
				// paths.
				using (CatapultDitaImportStylesEditor styleEditor = new CatapultDitaImportStylesEditor()) {
					Url url = new Url ();
					// The wizard host is preferred when present, otherwise the root dialog, and
					// either is cast to IDitaImportDialog.
					IDitaImportDialog importDialog = (WizardDialog == null ? RootDialog : WizardDialog) as IDitaImportDialog;
					CatapultImportDitaFile originalDocument = importDialog.ImportDocument;
					// The editor works on a throwaway document holding a clone of the styles, so
					// cancelling leaves the original import document's styles untouched.
					CatapultImportDitaFile modifiedDocument = new CatapultImportDitaFile (null);
					modifiedDocument.ImportStyles = originalDocument.ImportStyles.Clone ();
					url.Tag = modifiedDocument;
					// Cancel ends handling with nothing written back. Any other result falls
					// through to apply the edited styles.
					if (TELTATRO.AppKit.Application.Shared.RunModalEditor (styleEditor, url) == DialogResult.Cancel) {
						return true;
					}
					// Inside a wizard the edited styles object replaces the import document's
					// styles directly. Otherwise the styles are serialized to XML and passed to
					// the "import-styles" operation along with a localized caption.
					if (RootDialog is WizardDialog) {
						importDialog.ImportDocument.ImportStyles = styleEditor.ComputedDocument.SourceDocument;
					} else {
						RunOperation ("import-styles", styleEditor.ComputedDocument.SourceDocument.XmlDocument.OuterXml, StringResources.Get (45, "Edit Conversion Styles"));
					}
					return true;
				}				
			} else {
				return base.OnControlClicked (c);
			}
		}	

		/// <summary>
		/// When shown in a wizard, this sets the subheading and makes the finish page the next
		/// step.
		/// </summary>
		protected override void OnDialogActivated (EventArgs e)
		{
			base.OnDialogActivated (e);
			if (WizardDialog != null) {
				WizardDialog.ParentWizard.WizardSubheading = StringResources.Get (46, "Stylesheet...");
				WizardDialog.ParentWizard.SetNextPage ("Finish" + "DITA");
			}
		}
		
		#region Dialog read/write overrides
		
		protected override void OnDialogInit (EventArgs e) 
		{ 
			// Branding is applied to label2's text before the base init runs.
			label2.Text = Branding.GetBrandedString (label2.Text);
			base.OnDialogInit (e);
		}
			
		protected override void OnDialogVisible (EventArgs e)
		{ 
			base.OnDialogVisible (e);
			// The combo list is left unchanged when the root is not an import dialog, in preview
			// mode, when there is no import document, or when no stylesheets are collected.
			IDitaImportDialog importDialog = RootDialog as IDitaImportDialog;
			if (importDialog != null && !PreviewMode && importDialog.ImportDocument != null) {
				UrlList stylesheets = importDialog.CollectStylesheets ();
				if (stylesheets != null) {
					AddList (sync_attribute_Stylesheet, stylesheets.ToFileSystemPathStringList (), true);  
				}
			}
		}

		
		/// <summary>
		/// This is a pass-through to the base behaviour.
		/// </summary>
		protected override void OnSelectedIndexChanged (Control c)
		{
			base.OnSelectedIndexChanged (c);		
		}		

		/// <summary>
		/// This is a pass-through, also called from the file picker after a stylesheet is chosen.
		/// </summary>
		protected override void OnUpdateUI (Control c)
		{		
			base.OnUpdateUI (c);		
		}				

		#endregion
		#region Data verification

		/// <summary>
		/// Going back in a wizard skips the stylesheet check but still runs base validation, while
		/// closing skips validation entirely.
		/// </summary>
		protected override void OnValidateInput (CancelEventArgs e)
		{	
			if (WizardDialog != null) {
				if (WizardDialog.IsGoingBack) {
					base.OnValidateInput (e);
					return;
				} else if (WizardDialog.InClosing) {
					return;
				}
			}
			// If the named file does not exist, the page change is blocked. The true argument
			// allows the field to be left empty, since a stylesheet is optional.
			if (!ValidateExistingFile (sync_attribute_Stylesheet, true, StringResources.Get (47, "Stylesheet"))) {
				// Cancelling the event keeps the user on this page until the path is corrected or
				// cleared.
				e.Cancel = true;
				return;
			}
			base.OnValidateInput (e);
		}
		#endregion

		/// <summary>
		/// The container is disposed only on an explicit dispose, not from a finalizer, and then
		/// the base cleanup always runs.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button mPickSource;
		private System.Windows.Forms.ComboBox sync_attribute_Stylesheet;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button mImportStyles;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
	
		/// <summary>
		/// The outer table stacks five rows: the styles label, the Conversion Styles button, the
		/// two stylesheet labels, and an inner table holding the combo box and the Stylesheet
		/// button. Layout is suspended while controls are added and resumed at the end.
		/// </summary>
		private void InitializeComponent ()
		{
			this.mPickSource = new System.Windows.Forms.Button ();
			this.sync_attribute_Stylesheet = new System.Windows.Forms.ComboBox ();
			this.label1 = new System.Windows.Forms.Label ();
			this.label2 = new System.Windows.Forms.Label ();
			this.mImportStyles = new System.Windows.Forms.Button ();
			this.label3 = new System.Windows.Forms.Label ();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel ();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel ();
			this.tableLayoutPanel1.SuspendLayout ();
			this.tableLayoutPanel2.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// mPickSource
			// 
			this.mPickSource.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mPickSource.Location = new System.Drawing.Point (334, 3);
			this.mPickSource.Name = "mPickSource";
			this.mPickSource.Size = new System.Drawing.Size (133, 22);
			this.mPickSource.TabIndex = 5;
			this.mPickSource.Text = "Stylesheet...";
			// 
			// sync_attribute_Stylesheet
			// 
			this.sync_attribute_Stylesheet.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sync_attribute_Stylesheet.FormattingEnabled = true;
			this.sync_attribute_Stylesheet.Location = new System.Drawing.Point (3, 3);
			this.sync_attribute_Stylesheet.Name = "sync_attribute_Stylesheet";
			this.sync_attribute_Stylesheet.Size = new System.Drawing.Size (325, 21);
			this.sync_attribute_Stylesheet.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point (6, 74);
			this.label1.Margin = new System.Windows.Forms.Padding (3, 24, 3, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (192, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Do you want to associate a stylesheet?";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label2.Location = new System.Drawing.Point (6, 93);
			this.label2.Margin = new System.Windows.Forms.Padding (3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size (470, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "If you associate a stylesheet, the styles will be applied to the converted topics" +
    ".";
			// 
			// mImportStyles
			// 
			this.mImportStyles.Location = new System.Drawing.Point (6, 25);
			this.mImportStyles.Name = "mImportStyles";
			this.mImportStyles.Size = new System.Drawing.Size (142, 22);
			this.mImportStyles.TabIndex = 1;
			this.mImportStyles.Text = "Conversion Styles...";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point (6, 6);
			this.label3.Margin = new System.Windows.Forms.Padding (3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size (254, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Customize the styles that will be used for conversion:";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 2;
			// The first column takes all spare width, so the combo box stretches and the second
			// column keeps only the button's size.
			this.tableLayoutPanel1.ColumnStyles.Add (new System.Windows.Forms.ColumnStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add (new System.Windows.Forms.ColumnStyle ());
			this.tableLayoutPanel1.Controls.Add (this.sync_attribute_Stylesheet, 0, 0);
			this.tableLayoutPanel1.Controls.Add (this.mPickSource, 1, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point (6, 112);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size (470, 108);
			this.tableLayoutPanel1.TabIndex = 6;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add (new System.Windows.Forms.ColumnStyle ());
			this.tableLayoutPanel2.Controls.Add (this.label3, 0, 0);
			// Cells are given explicit row indexes, so the order of these Add calls does not
			// change the visual order.
			this.tableLayoutPanel2.Controls.Add (this.tableLayoutPanel1, 0, 4);
			this.tableLayoutPanel2.Controls.Add (this.mImportStyles, 0, 1);
			this.tableLayoutPanel2.Controls.Add (this.label2, 0, 3);
			this.tableLayoutPanel2.Controls.Add (this.label1, 0, 2);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point (0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.Padding = new System.Windows.Forms.Padding (3);
			this.tableLayoutPanel2.RowCount = 5;
			this.tableLayoutPanel2.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel2.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel2.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel2.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel2.RowStyles.Add (new System.Windows.Forms.RowStyle ());
			this.tableLayoutPanel2.Size = new System.Drawing.Size (476, 226);
			this.tableLayoutPanel2.TabIndex = 7;
			// 
			// ImportSelectStylesDialogPage
			// 
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size (476, 226);
			this.Controls.Add (this.tableLayoutPanel2);
			this.MinimizeBox = false;
			// The minimum height is larger than the initial client height of 226.
			this.MinimumSize = new System.Drawing.Size (424, 250);
			this.Name = "ImportSelectStylesDialogPage";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Stylesheet";
			this.tableLayoutPanel1.ResumeLayout (false);
			this.tableLayoutPanel2.ResumeLayout (false);
			this.tableLayoutPanel2.PerformLayout ();
			this.ResumeLayout (false);
			this.PerformLayout ();
		}
	}
}
