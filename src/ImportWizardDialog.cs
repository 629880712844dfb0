using System;
using TELTATRO.CatapultDitaImportKit;
using TELTATRO.CoreKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CatapultImportUserInterfaceKit;
using TELTATRO.CommonInterfacesKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	/// <summary>
	/// DITA import wizard that runs through six pages in a fixed order. Its import document is the
	/// single place where settings are read from and written back to the property bag.
	/// </summary>
	public class ImportWizardDialog : ImportWizardDialogBase, IDitaImportDialog
	{		
		public CatapultImportDitaFile ImportDocument {
			get { 
				return mImportDocument; 
			}
			// Assigning a document immediately pushes its values into the property bag, so the
			// pages display them.
			set {
				mImportDocument = value;
				LoadImportDocument ();
			}
		}
		public IImporter Importer {
			get { 
				return mImporter; 
			}
		}
		
		public ImportWizardDialog (bool newProject = false) 
		{
			HelpSystemCSHID = "Import_DITA_Wizard";
			// New-project mode is used when requested or when no project is open. Only otherwise
			// does the project-info page get the current project's URL.
			bool forceNewMode = newProject || CurrentProject == null;

			// Page keys are a name plus "DITA". They must match the keys in GetNextPage,
			// SelectPage below and the styles page's SetNextPage call.
			AddPage (new ImportSelectImportFileDialogPage (), "ImportFile" + "DITA");
			ImportEnterProjectInfoDialogPage page = new ImportEnterProjectInfoDialogPage();
			page.ForNewProject = forceNewMode;
			if (!forceNewMode)
				page.ProjectUrl = CurrentProject.SourceUrl;
			AddPage (page, "ProjectInfo" + "DITA");
			AddPage (new ImportSelectSourceFilesDialogPage (), "SourceFiles" + "DITA");
			AddPage (new ImportOptionsDialogPage (), "Options" + "DITA");
			AddPage (new ImportSelectStylesDialogPage (), "SelectStylesheet" + "DITA");
			AddPage (new ImportFinishNoteDialogPage (), "Finish" + "DITA");

			WizardHeading = StringResources.Get (54, "Import DITA Documents...");
			WizardSubheading = "";
			Text = StringResources.Get (55, "Import DITA Wizard");
			ImportType = "DITA";

			// Defaults are applied and the five option flags copied into a fresh bag before any
			// page reads it. AcceptPropertyBag refers to the same bag instance.
			mImportDocument.SetDefaults ();
			PropertyBag = new PropertyBag (DialogPropertyPath.Delimiter);			
			PropertyBag ["attribute_KeepSourceLinks"] = mImportDocument.KeepSourceLinks;
			PropertyBag ["attribute_AutoSync"] = mImportDocument.AutoSync;
			PropertyBag ["attribute_KeepElementIDs"] = mImportDocument.KeepElementIDs;
			PropertyBag ["attribute_CreateSeparateTocs"] = mImportDocument.CreateSeparateTocs;
			PropertyBag ["attribute_SaveContentToOneFolder"] = mImportDocument.SaveContentToOneFolder;
			AcceptPropertyBag = PropertyBag;
			mImporter = new DitaImporter ();
		}
		
		protected override void OnDialogInit (EventArgs e) 
		{ 
			base.OnDialogInit (e);
			if (StartupUrl != null) {
				// A .flimpdita file is treated as a saved import document, while .ditamap or .dita
				// files become the source list.
				if (StartupUrl.HasExtensionIn ("flimpdita")) {
					PropertyBag ["attribute_ImportDocument"] = StartupUrl.ToFileSystemPath ();
				} else if (StartupUrl.HasExtensionIn ("ditamap;dita")) {
					PropertyBag ["attribute_SourceFiles"] = StartupUrl.ToFileSystemPath ();
				}
			} else if (DroppedUrls != null) { 
				ImportEnterProjectInfoDialogPage projectInfoPage = (ImportEnterProjectInfoDialogPage) FindPage ("ProjectInfo" + ImportType);
				projectInfoPage.ProjectUrl = CurrentProject.SourceUrl;
                // Dropped URLs are joined with '|', the separator ScanSourceFiles and
                // WriteImportDocument split on, and the wizard jumps straight to the source-files
                // page.
                PropertyBag["attribute_SourceFiles"] = DroppedUrls.ToString("|");
				SelectPage ("SourceFilesDITA");
			}
		}

		public override IImporterController CreateImporterController(System.Windows.Forms.Control refc)
		{
			return new ImporterController(refc);
		}
		
		protected override void CheckStylesheets()
		{
			// For a stylesheet named topic.css, the file is copied to
			// ContentFolder/Resources/Stylesheets/topic.css, and that copy becomes PrimaryCss.
			if (!mImportDocument.Stylesheet.IsEmpty) {
				IUrl cssUrl = mWorkingProject.ContentFolder
					.AddFolder("Resources")
					.AddFolder("Stylesheets")
					.AddFile(mImportDocument.Stylesheet.Name);
				FileSystem.Shared.CopyFile(mImportDocument.Stylesheet, cssUrl);
				PrimaryCss = cssUrl;
			}
		}
		
		protected override bool SetImporterSettings (IImporterController importer, string targetName, string targetFolder, bool isNewProject)
		{			
			ImporterController controller = (ImporterController) importer;
			// Base settings are applied first, then the document and stylesheet are added. For an
			// existing project, the import also gets a DitaImport temp folder and the document's
			// source and generated file lists.
			base.SetImporterSettings (importer, targetName, targetFolder, isNewProject);
			controller.ImportDocument = mImportDocument;
			if (mImportDocument.Stylesheet != null)
				controller.PrimaryCss = mImportDocument.Stylesheet;
			if (!isNewProject) {
				controller.TempFolder = mWorkingProject.TempFolder.AddFolder ("DitaImport");
				controller.OutputFiles = mImportDocument.GeneratedFiles;
				controller.SourceFiles = mImportDocument.Files;
			}
		    return true;			
		}

		IUrl IDitaImportDialog.TempUrl
		{
			get
			{
				return TempUrl;
			}
			set
			{
				TempUrl = value;
			}
		}

		UrlList IDitaImportDialog.CollectStylesheets()
		{
			return CollectStylesheets();
		}		

		protected void LoadImportDocument ()
		{
			// A null name or folder is not written, so earlier bag values survive. The remaining
			// fields are always written before the pages reload from the bag.
			if (mImportDocument.ProjectName != null) {
				PropertyBag ["attribute_ProjectName"] = mImportDocument.ProjectName;
			}
			if (mImportDocument.ProjectFolder != null) {
				PropertyBag ["attribute_ProjectFolder"] = mImportDocument.ProjectFolder;
			}
			PropertyBag ["attribute_Stylesheet"] = mImportDocument.Stylesheet;
			PropertyBag ["attribute_SourceFiles"] = mImportDocument.Files.ToString ("|");
			PropertyBag ["attribute_KeepSourceLinks"] = mImportDocument.KeepSourceLinks;
			PropertyBag ["attribute_AutoSync"] = mImportDocument.AutoSync;
			PropertyBag ["attribute_KeepElementIDs"] = mImportDocument.KeepElementIDs;
			PropertyBag ["attribute_CreateSeparateTocs"] = mImportDocument.CreateSeparateTocs;
			PropertyBag ["attribute_SaveContentToOneFolder"] = mImportDocument.SaveContentToOneFolder;

			ReloadFromPropertyBag (PropertyBag);
		}

		public override bool ScanSourceFiles ()
		{
			// Source files are read from the root dialog's bag. A new temporary directory is
			// created on every call.
			UrlList files = new UrlList (RootDialog.PropertyBag.GetString ("attribute_SourceFiles"), '|');

			mSourceFiles = files;
			TempFolder = Url.GenerateTemporaryDirectory ("DITA Import");
			return true;
		}
		
		protected override void WriteImportDocument (string targetFolder)
		{
			mImportDocument.ProjectName = PropertyBag.GetString ("attribute_ProjectName");
			mImportDocument.ProjectFolder = PropertyBag.GetString ("attribute_ProjectFolder");
			mImportDocument.Stylesheet = new Url (PropertyBag.GetString ("attribute_Stylesheet"), 0, System.UriKind.RelativeOrAbsolute);
			// The fallback defaults used when a key is missing are KeepSourceLinks true, AutoSync
			// false, KeepElementIDs false, CreateSeparateTocs true and SaveContentToOneFolder
			// true.
			mImportDocument.KeepSourceLinks = PropertyBag.GetBoolean ("attribute_KeepSourceLinks", true);
			mImportDocument.AutoSync = PropertyBag.GetBoolean ("attribute_AutoSync", false);
			mImportDocument.KeepElementIDs = PropertyBag.GetBoolean ("attribute_KeepElementIDs", false);
			mImportDocument.CreateSeparateTocs = PropertyBag.GetBoolean ("attribute_CreateSeparateTocs", true);
			mImportDocument.SaveContentToOneFolder = PropertyBag.GetBoolean ("attribute_SaveContentToOneFolder", true);
			UrlList sourceFiles = new UrlList (PropertyBag.GetString ("attribute_SourceFiles"), '|');
			mImportDocument.Files = sourceFiles;
			// With no source files nothing is saved. Otherwise, for a first source of
			// guide.ditamap, the name keeps "guide", takes CatapultImportDitaFile.Extension, and
			// is made unique within targetFolder.
			if (sourceFiles.Count > 0) {
				Url newUrl = sourceFiles [0].Clone ();
				newUrl.Extension = CatapultImportDitaFile.Extension;
				IUrl filePath = GenerateUniqueSavePath (newUrl, targetFolder);
				mImportDocument.Save (filePath);
			}
		}
		
		#region Wizard page management
		
		/// <summary>
		/// Pages follow a fixed linear order. The finish page and any unknown key both return null.
		/// </summary>
		public override string GetNextPage (string currentPage)
		{
			switch (currentPage)
			{
				case "ImportFileDITA":
					return "ProjectInfoDITA";
				case "ProjectInfoDITA":
					return "SourceFilesDITA";
				case "SourceFilesDITA":
					return "OptionsDITA";
				case "OptionsDITA":
					return "SelectStylesheetDITA";
				case "SelectStylesheetDITA":
					return "FinishDITA";
				case "FinishDITA":
					return null;
			}
			return null;
		}
		
		#endregion
		
		private DitaImporter mImporter;
		/// <summary>
		/// The document is created at field initialization, so the constructor can call SetDefaults
		/// on it before assigning the property bag.
		/// </summary>
		private CatapultImportDitaFile mImportDocument = new CatapultImportDitaFile (null);
	}
}
