/*
 * Closes the DITA import wizard with a note page telling the user that the import is ready to
 * start. On activation it sets the wizard subheading, passes null as the next page, and sets
 * FinishAction to "Import". InitLocalizedStrings replaces the designer's label and title with
 * localized strings 18 and 19. Apart from the validation guard for going back or closing, its
 * remaining overrides pass straight to the base Dialog.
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
	using TELTATRO.CatapultDitaImportStylesEditorKit;

	public class ImportFinishNoteDialogPage : Dialog
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;

        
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
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(25, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(360, 80);
			this.label1.TabIndex = 0;
			this.label1.Text = "The DITA Import wizard is ready to start importing. Click the \"Finish\" button to " +
    "start the import.";
			// 
			// ImportFinishNoteDialogPage
			// 
			this.ClientSize = new System.Drawing.Size(409, 75);
			this.Controls.Add(this.label1);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(425, 111);
			this.Name = "ImportFinishNoteDialogPage";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Finish";
			this.ResumeLayout(false);
		}
		#endregion

		public ImportFinishNoteDialogPage()
		{
			InitializeComponent();
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings ();
			// The designer text acts only as a fallback; string id 18 replaces it at run time, and
			// id 19 replaces the title.
			label1.Text = S.Get(18,"The DITA Import wizard is ready to start importing. Click the \"Finish\" button to start the import.");
			this.Text = S.Get(19,"Finish");
		}


        /// <summary>
        /// Every click goes to the base class; the page's only control is a label.
        /// </summary>
        protected override bool OnControlClicked(Control c)
        {
            return base.OnControlClicked(c);
        }

		protected override void OnDialogActivated (EventArgs e)
		{
			base.OnDialogActivated (e);

			if (null != this.WizardDialog)
			{
				this.WizardDialog.WizardSubheading = S.Get(17,"Ready to start the import...");
				// Passing null sets no page to follow this one.
				this.WizardDialog.SetNextPage (null);
				// While this page is active, the wizard is handed "Import" as its finish action.
				this.WizardDialog.FinishAction = "Import";
			}
		}

		protected override void OnDialogInit (EventArgs e)
		{
			base.OnDialogInit (e);
		}

		protected override void OnDialogVisible (EventArgs e)
		{
			base.OnDialogVisible (e);
		}

		protected override void OnLoadInitialRegistryItems (Control c)
		{
			base.OnLoadInitialRegistryItems (c);
		}

		protected override void OnSelectedIndexChanged (Control c)
		{
			base.OnSelectedIndexChanged(c);
		}

		protected override void OnUpdateUI (Control c)
		{
			base.OnUpdateUI (c);
		}

		protected override void OnValidateInput(CancelEventArgs e)
		{
			// Without a wizard host, input always goes through base validation.
			if (null != this.WizardDialog)
			{
				// Going back runs base validation and returns; a closing wizard returns without
				// any validation.
				if (this.WizardDialog.IsGoingBack)
				{
					base.OnValidateInput(e);
					return;
				}

				if (this.WizardDialog.InClosing)
					return;
			}

			base.OnValidateInput (e);
		}
    }
}
