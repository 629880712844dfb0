/*
 * Wizard page that sets the import options with four check boxes whose captions come from string
 * resources. When it becomes active inside a wizard, it sets the wizard's subheading and names the
 * stylesheet page as the step after it. Its input validation defers to the base class, except
 * while the wizard is closing, when it returns without calling the base.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	/// <summary>
	/// Implements the 'ImportOptionsDialog" Wizard page.
	/// </summary>
	public partial class ImportOptionsDialogPage : Dialog
	{

		public ImportOptionsDialogPage()
		{
			InitializeComponent();
		}

		//==================
		//! Initialize localized strings in this dialog page.
		/*!
		//=================*/
		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();


			sync_attribute_AutoSync.Text = StringResources.Get(24, "Auto-reimport before \'Generate Output\'");
			sync_attribute_KeepElementIDs.Text = StringResources.Get(25, "Preserve ID attributes for elements");
			sync_attribute_SaveContentToOneFolder.Text = StringResources.Get(26, "Import all Content files to one folder");
			sync_attribute_CreateSeparateTocs.Text = StringResources.Get(85, "Create separate Flare TOC files for each converted DITAMAP");
			
			Text = StringResources.Get(28, "Options");
		}

		protected override bool OnControlClicked(Control c)
		{
			return base.OnControlClicked(c);
		}

		protected override void OnDialogActivated(EventArgs e)
		{
			base.OnDialogActivated(e);
			// Shown outside a wizard, the page leaves the heading and the navigation alone.
			if (WizardDialog != null)
			{
				WizardDialog.ParentWizard.WizardSubheading = StringResources.Get(23, "Options...");
				// The format gives the page name "SelectStylesheetDITA", so Next leads there from
				// this page.
				WizardDialog.ParentWizard.SetNextPage(string.Format("SelectStylesheet{0}", "DITA"));
			}

		}

		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit(e);
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible(e);
		}

		protected override void OnLoadInitialRegistryItems(Control c)
		{
			base.OnLoadInitialRegistryItems(c);
		}

		protected override void OnSelectedIndexChanged(Control c)
		{
			base.OnSelectedIndexChanged(c);
		}

		protected override void OnUpdateUI(Control c)
		{
			base.OnUpdateUI(c);
		}

		protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
		{
			// Going back still runs the base validation, but closing the wizard returns before it,
			// so the base does no work for this page then.
			if (WizardDialog != null)
			{
				if (WizardDialog.IsGoingBack)
				{
					base.OnValidateInput(e);
					return;
				}

				if (WizardDialog.InClosing)
				{
					return;
				}
			}


			base.OnValidateInput(e);
		}
	}
}
