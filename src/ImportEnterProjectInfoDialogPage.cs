/*
 * Collects the project name and folder for a DITA import as a wizard page, using two editable
 * combo boxes that both carry the "savevalue" property. GetDefaultValue fills them with a
 * localized "NewProject" name and the MyProjects folder under the user's documents. Each time the
 * page becomes visible it either copies the open project's location (when ForNewProject is false
 * and ProjectUrl is set) or, if the entered folder already exists, hands both fields to
 * GenerateAndSetUniqueFile. Moving forward trims and validates both fields, and activating the
 * page sets the wizard's next page to "Options".
 */
#pragma warning disable 1591

namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using TELTATRO;
	using TELTATRO.AppKit;
	using TELTATRO.CoreKit;
	using S = TELTATRO.CatapultDitaImportUserInterfaceKit.StringResources;
	using TELTATRO.CatapultProjectKit;
	using TELTATRO.FileBrowserKit;

	public class ImportEnterProjectInfoDialogPage : Dialog
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button mPickTarget;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox sync_attribute_ProjectFolder;
		private System.Windows.Forms.ComboBox sync_attribute_ProjectName;
		/// <summary>
		/// Defaults to true, so unless the host sets ForNewProject to false, the page fills nothing
		/// from ProjectUrl and OnValidateInput refuses an existing target folder.
		/// </summary>
		private bool mForNewProject = true;
		private IUrl mProjectUrl;

		/// <summary>
		/// False when the import goes into the host's open project, whose file is ProjectUrl.
		/// </summary>
		public bool ForNewProject
		{
			get { return mForNewProject; }
			set { mForNewProject = value; }
		}

		/// <summary>
		/// Read only in OnDialogVisible, and only while ForNewProject is false; a null value falls
		/// through to the same checks a new project gets.
		/// </summary>
		public IUrl ProjectUrl
		{
			get { return mProjectUrl; }
			set { mProjectUrl = value; }
		}

        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.sync_attribute_ProjectFolder = new System.Windows.Forms.ComboBox();
			this.sync_attribute_ProjectName = new System.Windows.Forms.ComboBox();
			this.mPickTarget = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.groupBox2.Controls.Add(this.sync_attribute_ProjectFolder);
			this.groupBox2.Controls.Add(this.sync_attribute_ProjectName);
			this.groupBox2.Controls.Add(this.mPickTarget);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Location = new System.Drawing.Point(12, 12);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(478, 107);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Enter Flare Project Name and Folder";
			// 
			// sync_attribute_ProjectFolder
			// 
			this.sync_attribute_ProjectFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sync_attribute_ProjectFolder.FormattingEnabled = true;
			this.sync_attribute_ProjectFolder.Location = new System.Drawing.Point(105, 66);
			this.sync_attribute_ProjectFolder.Name = "sync_attribute_ProjectFolder";
			this.sync_attribute_ProjectFolder.Size = new System.Drawing.Size(331, 21);
			this.sync_attribute_ProjectFolder.TabIndex = 4;
			// 
			// sync_attribute_ProjectName
			// 
			this.sync_attribute_ProjectName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sync_attribute_ProjectName.FormattingEnabled = true;
			this.sync_attribute_ProjectName.Location = new System.Drawing.Point(105, 31);
			this.sync_attribute_ProjectName.Name = "sync_attribute_ProjectName";
			this.sync_attribute_ProjectName.Size = new System.Drawing.Size(331, 21);
			this.sync_attribute_ProjectName.TabIndex = 1;
			// 
			// mPickTarget
			// 
			this.mPickTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mPickTarget.Location = new System.Drawing.Point(442, 66);
			this.mPickTarget.Name = "mPickTarget";
			this.mPickTarget.Size = new System.Drawing.Size(30, 21);
			this.mPickTarget.TabIndex = 5;
			this.mPickTarget.Text = "...";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 69);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 13);
			this.label3.TabIndex = 3;
			this.label3.Text = "Project folder:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Project name:";
			// 
			// ImportEnterProjectInfoDialogPage
			// 
			this.ClientSize = new System.Drawing.Size(502, 367);
			this.Controls.Add(this.groupBox2);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(383, 170);
			this.Name = "ImportEnterProjectInfoDialogPage";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Enter New Project Info";
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public ImportEnterProjectInfoDialogPage ()
		{
			InitializeComponent ();
			// GetDefaultValue below supplies the starting values for these two flagged controls.
			this.SetControlProperty (this.sync_attribute_ProjectFolder, "savevalue", true);
			this.SetControlProperty (this.sync_attribute_ProjectName, "savevalue", true);
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings ();
			this.groupBox2.Text = S.Get (71,"Enter Flare Project Name and Folder");
			this.label3.Text = S.Get (74,"Project folder:");
			this.label2.Text = S.Get (75,"Project name:");
			this.Text = S.Get (76,"Enter New Project Info");
		}
		
		public override object GetDefaultValue (Control c)
		{
			if (c == this.sync_attribute_ProjectFolder)
			{
				// For example, the user documents path with SharedStrings.MyProjects appended as
				// one more segment, returned as a file-system path string rather than as a Url.
				Url u = Url.UserDocumentsPath.ToUrl ();
				u.AppendFile (SharedStrings.MyProjects);
				return u.ToFileSystemPath ();
			}
			else if (c == this.sync_attribute_ProjectName)
			{
				return S.Get(64,"NewProject");
			}

			return base.GetDefaultValue (c);
		}

		protected override bool OnControlClicked (Control c)
		{
            if (c == this.mPickTarget)
            {
                FolderBrowserDialog picker = new FolderBrowserDialog();
                picker.Description = S.Get(65, "Select a folder for the imported project:");
                picker.ShowNewFolderButton = true;
                // Only an OK result replaces the folder text; on cancel the field keeps its value,
                // and the picker is disposed in both cases.
                DialogResult r = picker.ShowDialog();
                if (r == DialogResult.OK)
                {
                    this.sync_attribute_ProjectFolder.Text = picker.SelectedPath;
                    // Setting Text from code is followed by UpdateUITree on the button, so the
                    // dialog refreshes once the new folder is in place.
                    this.RootDialog.UpdateUITree(this.mPickTarget);
                }
                picker.Dispose();
                // Returning true marks the click as handled, so the base class never sees this
                // button.
                return true;
            }

            return base.OnControlClicked(c);
		}

		protected override void OnDialogActivated (EventArgs e)
		{
			base.OnDialogActivated (e);

			if (null != this.WizardDialog)
			{
				this.WizardDialog.WizardSubheading = S.Get(67,"Enter Project Info...");
				this.WizardDialog.SetNextPage ("Options");
			}
		}

		protected override void OnDialogInit (EventArgs e)
		{
			this.groupBox2.Text = Branding.GetBrandedString (this.groupBox2.Text);
			base.OnDialogInit (e);
		}

		protected override void OnDialogVisible (EventArgs e)
		{
			base.OnDialogVisible (e);

			// An import into the open project shows that project's name and parent folder.
			if (!this.ForNewProject && this.ProjectUrl != null)
			{
				this.SetControl (this.sync_attribute_ProjectName, this.ProjectUrl.ToFolder ().Name);
				this.SetControl (this.sync_attribute_ProjectFolder, this.ProjectUrl.ToFolder ().ToFolderPath ());
				return;
			}

			IUrl folder = new Url (this.sync_attribute_ProjectFolder.Text);
			IUrl projectFolder = folder.AddFile (this.sync_attribute_ProjectName.Text);

			// Only a collision triggers GenerateAndSetUniqueFile; a name and folder that are not
			// yet in use are left as typed.
			if (projectFolder.DoesDirectoryExist ())
			{
				this.GenerateAndSetUniqueFile (this.sync_attribute_ProjectName, this.sync_attribute_ProjectFolder, Url.UserDocumentsPath.AddFolder (SharedStrings.MyProjects));
			}
		}

		protected override void OnUpdateUI (Control c)
		{
			base.OnUpdateUI (c);

			// A change in either combo box refreshes the whole root dialog, not just this page.
			if (c == this.sync_attribute_ProjectName || c == this.sync_attribute_ProjectFolder)
				this.RootDialog.UpdateUI ();

			string n = this.GetControlString (this.sync_attribute_ProjectName);
			string f = this.GetControlString (this.sync_attribute_ProjectFolder);

			Url projectFolder = new Url (f);
			projectFolder.AppendFolder (n);

		}
		
		protected override void OnValidateInput(CancelEventArgs e)
		{
			if (null != this.WizardDialog)
			{
				// Going back runs only the base validation and skips the trimming and every check
				// below; a closing wizard skips validation altogether.
				if (this.WizardDialog.IsGoingBack)
				{
					base.OnValidateInput(e);
					return;
				}

				if (this.WizardDialog.InClosing)
					return;
			}

			// Trimming writes back into the controls, so " Docs " is validated and kept as "Docs".
			this.sync_attribute_ProjectName.Text = this.sync_attribute_ProjectName.Text.Trim ();
			this.sync_attribute_ProjectFolder.Text = this.sync_attribute_ProjectFolder.Text.Trim ();

			// The name is checked before the folder, and the first failure cancels the step and
			// returns.
			if (!this.ValidateFileName (this.sync_attribute_ProjectName, S.Get(68, "Project name"), false))
			{
				e.Cancel = true;
				return;
			}

			if (!this.ValidatePath (this.sync_attribute_ProjectFolder, S.Get(69, "Project folder"), false))
			{
				e.Cancel = true;
				return;
			}

			string name = this.GetControlString (this.sync_attribute_ProjectName);
			string folder = this.GetControlString (this.sync_attribute_ProjectFolder);
			Url f = new Url (folder);
			f.AppendFolder (name);


			// The target is folder plus name; refusing an existing one keeps a new project's
			// import from writing into an existing folder.
			if (this.ForNewProject && FileSystem.Shared.DoesDirectoryExist (f))
			{
				// The message fills {0} with the full target path, and the error is then shown
				// against the name field, the one the text asks the user to change.
				this.UA.Format(S.Get(70,"The folder {0} already exists.\nPlease enter another project name or pick another folder."),f.ToFileSystemPath (),name);
				this.UA.ReportException ();
				this.ShowValidationError(this.sync_attribute_ProjectName);
				e.Cancel = true;
				return;
			}

			// Base validation runs only after every check above has passed.
			base.OnValidateInput (e);
		}
	}
}
