// Stand-in for the host's CatapultImportUserInterfaceKit (TELTATRO.CatapultImportUserInterfaceKit):
// the import wizard's finish flow and the importer controller base.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.CatapultProjectKit;

namespace TELTATRO.CatapultImportUserInterfaceKit
{
	public interface IImporterController
	{
		Task<bool> ImportAsync ();
		void CleanUp ();
	}

	//=====================================================================
	//! Holds what an import needs: the project, its temporary and real target folders, the
	//! sources, the earlier outputs and the import document.
	public abstract class BaseImportController : IImporterController
	{
		protected CatapultProject mProject;
		protected CatapultImportFile mImportDocument;
		protected IUrl mTempFolder;
		protected IUrl mTempTargetFolder;
		protected IUrl mRealTargetFolder;
		protected IUrl mNewProjectFileUrl;
		protected IUrl mPrimaryCss;
		protected UrlList mSourceFiles = new UrlList ();
		protected UrlTimeStampList mOutputFiles;
		protected bool mRunWithoutUI;
		protected bool mShowSourceControlDialogs = true;

		public ExecContext ExecContext { get; set; } = ExecContext.Shared;
		public bool DeleteOld { get; set; }

		public CatapultProject CatapultProject
		{
			get { return mProject; }
			set { mProject = value; }
		}

		public CatapultProject Project { get { return mProject; } }

		public CatapultImportFile ImportDocument { get { return mImportDocument; } set { mImportDocument = value; } }
		public IUrl PrimaryCss { get { return mPrimaryCss; } set { mPrimaryCss = value; } }
		public UrlList SourceFiles { get { return mSourceFiles; } set { mSourceFiles = value; } }
		public UrlTimeStampList OutputFiles { get { return mOutputFiles; } set { mOutputFiles = value; } }
		public IUrl RealTargetFolder { get { return mRealTargetFolder; } set { mRealTargetFolder = value; } }
		public bool RunWithoutUI { get { return mRunWithoutUI; } set { mRunWithoutUI = value; } }
		public IUrl NewProjectFileUrl { get { return mNewProjectFileUrl; } }

		//! The import is generated in this folder before it is copied to the real target.
		public IUrl TempFolder
		{
			get { return mTempFolder; }
			set { mTempFolder = mTempTargetFolder = value; }
		}

		public abstract Task<bool> ImportAsync ();
		public abstract void CleanUp ();
	}

	//=====================================================================
	//! The host's import wizard. Finish validates the page, saves all pages, makes the working
	//! project (a new one in the temporary folder, or the host's open project), then writes the
	//! import document and runs the importer controller.
	public abstract class ImportWizardDialogBase : WizardDialog
	{
		protected CatapultProject mWorkingProject;
		protected UrlList mSourceFiles;

		public string ImportType { get; set; }
		public IUrl StartupUrl { get; set; }
		public UrlList DroppedUrls { get; set; }
		public IUrl PrimaryCss { get; set; }
		public IUrl TempFolder { get; set; }

		//! The project file that the import went into, once it has succeeded.
		public IUrl ProjectFileUrl { get; private set; }

		public CatapultProject CurrentProject
		{
			get { return CatapultProject.Current; }
		}

		public abstract IImporterController CreateImporterController (Control refc);
		protected virtual void CheckStylesheets () { }
		protected virtual void WriteImportDocument (string targetFolder) { }
		public virtual bool ScanSourceFiles () { return true; }

		protected virtual bool SetImporterSettings (IImporterController importer, string targetName, string targetFolder, bool isNewProject)
		{
			BaseImportController c = (BaseImportController) importer;
			c.CatapultProject = mWorkingProject;
			c.TempFolder = TempFolder;
			c.SourceFiles = mSourceFiles;
			c.RealTargetFolder = isNewProject ? new Url (targetFolder).AddFolder (targetName) : mWorkingProject.BaseUrl;
			return true;
		}

		//! The stylesheets in the working project's Content folder.
		protected UrlList CollectStylesheets ()
		{
			CatapultProject project = mWorkingProject ?? CurrentProject;
			return project == null ? new UrlList () : FileSystem.Shared.CollectFiles (project.ContentFolder, CatapultCssFile.FilePatterns, FileTreeOperation.Recursive, HiddenAttributeOperation.Exclude);
		}

		//! The url's name in the folder, with a number added where a file of that name exists
		//! there.
		protected IUrl GenerateUniqueSavePath (Url url, string folder)
		{
			IUrl target = new Url (folder);
			string name = url.Name;
			for (int i = 1; target.AddFile (name).DoesFileExist (); i++)
				name = url.NameWithoutExtension + i + "." + url.Extension;
			return target.AddFile (name);
		}

		protected override async void OnFinish ()
		{
			if (!ValidatePages ())
				return;
			string name = PropertyBag.GetString ("attribute_ProjectName");
			string folder = PropertyBag.GetString ("attribute_ProjectFolder");
			bool isNew = CurrentProject == null || (name != null && !new Url (folder).AddFolder (name).EqualsPlainNoCase (CurrentProject.BaseUrl));
			if (isNew)
			{
				mWorkingProject = new CatapultProject { SourceUrl = TempFolder.AddFile (name + "." + CatapultProject.Extension) };
				mWorkingProject.Save ();
			}
			else
				mWorkingProject = CurrentProject;
			// The import document is written in the temporary folder; the controller saves it in
			// the project once the import has been accepted.
			WriteImportDocument (TempFolder.AddFolder (CatapultProject.ProjectDataFolderName).AddFolder (CatapultImportFile.TypeFolder).ToFileSystemPath ());
			IImporterController controller = CreateImporterController (this);
			BaseImportController c = (BaseImportController) controller;
			if (!SetImporterSettings (controller, name, folder, isNew))
				return;
			CheckStylesheets ();
			if (PrimaryCss != null)
				c.PrimaryCss = PrimaryCss;
			// An import into the open project whose earlier outputs are known replaces them.
			c.DeleteOld = !isNew && c.OutputFiles != null && c.OutputFiles.Count > 0;
			if (await controller.ImportAsync ())
			{
				ProjectFileUrl = isNew ? c.NewProjectFileUrl : mWorkingProject.SourceUrl;
				CloseDialog (DialogResult.OK);
			}
			controller.CleanUp ();
		}
	}

	//=====================================================================
	//! Lists the earlier outputs that an import will delete; the user unticks those to keep.
	public class ConfirmDeleteDialog : Dialog
	{
		CheckedListBox mFiles = new CheckedListBox { Name = "mFiles", Dock = DockStyle.Fill, CheckOnClick = true };
		UrlTimeStampList mOutUrls;

		public ConfirmDeleteDialog (string importType)
		{
			Text = "Delete Files Changed Since the Last " + importType + " Import";
			ClientSize = new System.Drawing.Size (520, 320);
			Label label = new Label { Dock = DockStyle.Top, Height = 36, Text = "These generated files were changed since the last import. Ticked files are deleted and generated again; unticked files are kept." };
			Controls.Add (mFiles);
			Controls.Add (label);
			AddOkCancelButtons ();
		}

		public UrlTimeStampList OutUrls
		{
			get { return mOutUrls; }
			set
			{
				mOutUrls = value;
				mFiles.Items.Clear ();
				foreach (UrlTimeStamp t in value)
					mFiles.Items.Add (t.Url, true);
			}
		}

		public UrlList FilesToKeep
		{
			get
			{
				UrlList keep = new UrlList ();
				for (int i = 0; i < mFiles.Items.Count; i++)
					if (!mFiles.GetItemChecked (i))
						keep.Add ((Url) mFiles.Items [i]);
				return keep;
			}
		}
	}
}
