/*
 * Shows a pre-release notice as a wizard page whose only control is a text label. Activation sets
 * the wizard subheading and names "ImportFile" as the next page. InitLocalizedStrings swaps in
 * localized strings 21 and 22 for the label and the title. The other overrides forward to the base
 * Dialog, with the same guard as the other import pages: going back validates through the base,
 * and closing skips validation.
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

	public class ImportPrereleaseNoteDialogPage : Dialog
	{
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;

        public ImportPrereleaseNoteDialogPage()
		{
			InitializeComponent();
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings ();
			// Strings 21 and 22 replace the designer label and title at run time, so a text change
			// needs the string resources as well as InitializeComponent.
			label1.Text = S.Get(21,"The DITA Import utility is in a pre-release stage. You will be notified when a new version is available. Please report bugs to vendor-support.example.");
			this.Text = S.Get(22,"Pre-release");
		}


        /// <summary>
        /// Clicks go to the base class unchanged.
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
				this.WizardDialog.WizardSubheading = S.Get(20,"Pre-release Notice...");
				// Advancing from this notice goes to the page named "ImportFile".
				this.WizardDialog.SetNextPage ("ImportFile");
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
				// Going back validates through the base, while a closing wizard returns with no
				// validation at all.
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

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose (disposing);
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
			this.label1.Size = new System.Drawing.Size(318, 66);
			this.label1.TabIndex = 0;
			this.label1.Text = "The DITA Import utility is in a pre-release stage. You will be notified when a ne" +
    "w version is available. Please report bugs to vendor-support.example.";
			// 
			// ImportPrereleaseNoteDialogPage
			// 
			this.ClientSize = new System.Drawing.Size(502, 454);
			this.Controls.Add(this.label1);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(376, 123);
			this.Name = "ImportPrereleaseNoteDialogPage";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Pre-release";
			this.ResumeLayout(false);
		}
		#endregion

	}
}
