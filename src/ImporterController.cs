using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;
using TELTATRO.FileBrowserKit;
using TELTATRO.CatapultDitaImportKit;
using TELTATRO.CatapultImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.ReplicatedFileSystemKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	/// <summary>
	/// Implements the Wizard for DITA import
	/// </summary>
	public class ImporterController : BaseImportController
	{
		Control mRefControl;

		CatapultProject mTemporaryProject;
		UrlList mDeleteFiles = null; // ultimate list of files to delete

		//! the files that should not be overwritten.
		StringList mNonOverwritableFiles = new StringList();

		/// <summary>
		/// content attribute nonOverwritableFiles
		/// </summary>
		public StringList NonOverwritableFiles
		{
			get { return mNonOverwritableFiles; }
			set { mNonOverwritableFiles = value; }
		}

		DitaImporter mDitaImporter;

		//===================
		//! The actual DITA import file.
		/*!
		//=================*/
		public CatapultImportDitaFile DitaImportFile
		{
			get { return mImportDocument as CatapultImportDitaFile; }
		}

		//==================
		//! Default Constructor.
		/*!
		//=================*/
		public ImporterController(Control refc)
		{
			mRefControl = refc;
		}
		


		//==============================
		/// <summary>
		/// ask the user if he wants to delete the files that will be deleted on the next import
		/// </summary> 
		/// <returns></returns>
		/*!
		//=============================*/
		protected bool ConfirmDeleteOld()
		{
			// nothing should be deleted?!?
			if (DeleteOld == false)
			{
				return true;
			}

			// The project file and the import document are checked out along with the earlier
			// outputs, since a later import modifies them too.
			UrlList outfiles = mOutputFiles.ToUrlList();
			outfiles.AddUnique(CatapultProject.SourceUrl.ToUrl());
			outfiles.AddUnique(mImportDocument.SourceUrl.ToUrl());

			Editor editor = CommandRouter.FindEditor(mRefControl);
			if (editor != null)
			{
				// Cancelling the checkout cancels the whole import.
				if (editor.TryCheckOut(outfiles, CheckOutAction.ListedFilesOnly) == DialogAllResult.Cancel)
				{
					return false;
				}
			}
			
			// Only earlier outputs that still exist on disk are shown for confirmation.
			UrlTimeStampList changedFiles = mOutputFiles.ToChangedList();

			UrlTimeStampList files = new UrlTimeStampList();
			foreach (UrlTimeStamp uts in changedFiles)
			{
				if (uts.Url.DoesFileExist())
				{
					files.Add(uts);
				}
			}

			// confirm deletion; without UI nothing is asked
			if (files.Count != 0 && mRunWithoutUI == false)
			{
				// Confirm deletion of files in a dialog
				using (ConfirmDeleteDialog confirmDialog = new ConfirmDeleteDialog("DITA"))
				{
					confirmDialog.OutUrls = files;

					// Show the dialog
					if (confirmDialog.Run(mRefControl) == DialogResult.Cancel)
					{
						// User cancelled!
						return false;
					}

					// Delete old files
					mDeleteFiles = mOutputFiles.ToUrlList();
					// Files the user chooses to keep are taken out of the delete list, so they are
					// never deleted and end up protected from overwriting below.
					mDeleteFiles.RemoveEqual(confirmDialog.FilesToKeep);
				}
			}
			else
			{
				// When none of the earlier outputs exist, or there is no UI, the whole list is
				// marked for deletion without asking.
				mDeleteFiles = mOutputFiles.ToUrlList();
			}

			
			
			//Create nonOverwritableFiles List
			string pattern = Url.ExtensionListToPatternList(CatapultProject.ImageFileExtensionList) 
				+ ";" + CatapultTopicFile.FilePatterns
				+ ";" + CatapultCssFile.FilePatterns 
				+ ";" + CatapultTocFile.FilePatterns
				+ ";" + CatapultMasterPageFile.FilePatterns
				+ ";" + CatapultRelationshipTableFile.FilePatterns;
			// Collects the existing project images, topics, stylesheets, TOCs, master pages and
			// relationship tables so the importer can avoid overwriting them.
			UrlList urlList = FileSystem.Shared.CollectFiles(CatapultProject.ContentFolder,pattern, FileTreeOperation.Recursive, HiddenAttributeOperation.Include); 
			urlList.AppendUnique(FileSystem.Shared.CollectFiles(CatapultProject.TocFolder, pattern, FileTreeOperation.Recursive, HiddenAttributeOperation.Include));

			urlList.AppendUnique(FileSystem.Shared.CollectFiles(CatapultProject.RelationshipTableFileFolder, pattern, FileTreeOperation.Recursive, HiddenAttributeOperation.Include));

			if ((mDeleteFiles != null) && (mDeleteFiles.Count > 0))
			{
				// Files about to be deleted may be replaced, so they are taken out of the
				// protected list.
				urlList.RemoveEqual(mDeleteFiles);
			}			
				
			// Paths are stored relative to the project base URL.
			urlList.MakeRelative(CatapultProject.BaseUrl);
					
			mNonOverwritableFiles = urlList.ToStringList();

			return true;
		}
		


		//==============================
		/// <summary>
		/// Copy all files from source to target without overwrite
		/// </summary>
		/// <param name="src">the source folder</param>
		/// <param name="target">the target folder</param>
		/// <returns></returns>
		/*!
		//=============================*/
		bool CopyFolder(IUrl src, IUrl target)
		{
			try
			{
				// Existing files in the target are never overwritten; read-only targets are
				// overridden.
				FileSystem.Shared.CopyContents(FileCopy.DoNotOverwriteExistingFile, src, target, "*", null, FileTreeOperation.Recursive, FolderCopy.WhenNotEmpty, ReadOnlyAction.Override, PostCopyAction.DoNotUpdateUnChangedFiles, null);
				return true;
			}
			catch (Exception exception)
			{
				// The error is kept in the exec context and reported as false instead of being
				// thrown.
				ExecContext.LastException = exception;
				return false;
			}
		}


		//==============================
		/// <summary>
		/// Delete a Url List with output files
		/// </summary>
		/// <param name="files"></param>
		/// <returns></returns>
		/*!
		//=============================*/
		bool DeleteFiles(UrlList files)
		{
			if (files == null)
			{
				return true;
			}

			// Without UI, files are deleted one by one and an abort request is checked after each
			// file.
			if (mRunWithoutUI)
			{
				foreach (Url url in files)
				{
					FileSystem.Shared.DeleteFile(url);

					ExecContext.ThrowOnAborted();
				}

				return true;
			}
			// this will show a progress dialog!						
			using (DeleteProgressDialog dlg = new DeleteProgressDialog())
			{

				dlg.SourceUrls = files;

				// The native file system is rooted at the folder of the first file; the list is
				// non-empty because the caller checks Count > 0.
				dlg.Rfs = new RfsNativeFileSystem(files[0].ToFolder());
				dlg.Recycle = false;

				return (dlg.Run(mRefControl) == DialogResult.OK);
			}

		}


		bool DeleteFolder(IUrl folder)
		{
			// is there anything created?
			if (folder.DoesDirectoryExist() == false)
			{
				return true;
			}

			if (mRunWithoutUI)
			{
				FileSystem.Shared.DeleteFolder(folder);
				return true;
			}
			// this will show a progress dialog!
			using (DeleteProgressDialog dlg = new DeleteProgressDialog())
			{				
				dlg.SourceUrls = new UrlList(folder);

				dlg.Rfs = new RfsNativeFileSystem(folder);
				dlg.Recycle = false;

				return (dlg.Run(mRefControl) == DialogResult.OK);
			}
		}



		//================================================
		/// <summary>
		/// Import asynchronously
		/// </summary>
		/// <returns></returns>
		/*!
		//===============================================*/
		public override async Task<bool> ImportAsync()
		{
			//* Confirm deleting old files *
			if (ConfirmDeleteOld() == false)
			{
				return false;
			}

			mDitaImporter = new DitaImporter();

			// Maps the project path from the temporary tree onto the real target tree. For
			// example, temp\Project\a.flprj with real folder D:\Doc becomes
			// D:\Doc\Project\a.flprj.
			mNewProjectFileUrl = mProject.SourceUrl.ToRelative(mTempTargetFolder).ToAbsolute(mRealTargetFolder);

			mTemporaryProject = new CatapultProject();
			mTemporaryProject.SourceUrl = mTempTargetFolder.AddFile("temporary.flprj");
			
			

			mDitaImporter.Project = mProject;

			// * Give the project which gets created along the way *
			mDitaImporter.TemporaryProject = mTemporaryProject;

			mDitaImporter.ImportDocument = DitaImportFile;

			mDitaImporter.SourceUrls = mSourceFiles;

			// Without DeleteOld the import is treated as a new-project import.
			mDitaImporter.NewProjectImport = !DeleteOld;

			mDitaImporter.NonOverwritableFiles = mNonOverwritableFiles;
			
			if (mPrimaryCss != null && !mPrimaryCss.IsEmpty)
			{
				mDitaImporter.PrimaryCss = new CssKit.CssStylesheet(); 
				mDitaImporter.PrimaryCss.Load(mPrimaryCss, false);
			}

			ExecContext.LogStandard(StringResources.Get(1, "Importing files..."));

			//* Check files out of the source control if they exist *

			UrlList outFiles = new UrlList();
			if (mOutputFiles != null)
			{
				UrlList outputFiles = mOutputFiles.ToUrlList();
				// The recorded output paths point into the temporary folder; rewriting their
				// prefix makes the checkout cover the files that will be overwritten in the real
				// target.
				outputFiles.ReplacePrefix(mTempTargetFolder, mRealTargetFolder);
				outFiles.AddRange(outputFiles);
			}

			if (mDeleteFiles != null)
			{
				outFiles.AddRange(mDeleteFiles);
			}
			outFiles.AddUnique(mImportDocument.SourceUrl.ToUrl());

			// project file will now be modified as well - we need to check it out, too!
			outFiles.AddUnique(mProject.SourceUrl.ToUrl());

			if (mProject.SourceControlProvider != null)
			{
				if (mProject.SourceControlProvider.CheckOut(outFiles, mShowSourceControlDialogs, true, ExecContext) == false)
				{
					return false;
				}
			}
			else
			{
				// With no source control provider, a single read-only file aborts the whole import
				// before anything is generated.
				foreach (Url url in outFiles)
				{
					if (FileSystem.Shared.IsReadOnly(url))
					{
						return false;
					}
				}
			}
		
			if (mRunWithoutUI)
			{
				// Without UI the import is awaited directly; otherwise the progress dialog drives
				// the importer.
				await mDitaImporter.ImportAsync();
			}
			else
			{
				ImportProgressDialog ipd = new ImportProgressDialog();
				ipd.Importer = mDitaImporter;

				using (ipd)
				{
					ipd.Run(mRefControl);
				}
			}


			// On failure only the temporary target folder is removed; the real target has not been
			// touched yet.
			if (mDitaImporter.Failed)
			{
				// delete temporary folder
				DeleteFolder(mTempTargetFolder);
				
				return false;
			}

			// From here on mOutputFiles holds the outputs of this run, replacing the list from the
			// earlier import.
			mOutputFiles = new UrlTimeStampList(mDitaImporter.OutputUrls);

			if (mRunWithoutUI == false)
			{
				using (ResultDialog rd = new ResultDialog())
				{
					// some output files were generated

					// Show a dialog if files will be overwritten and see if the user still wants to delete those files
					rd.OutUrls = mOutputFiles;
					rd.ProjectRoot = mTempTargetFolder;
					rd.Importer = this;

					// Show the dialog
					DialogResult result = DialogResult.OK;
					// Always true inside this block, so the result dialog always runs here.
					if (mRunWithoutUI == false)
					{
						result = rd.Run(mRefControl);
					}

					if (result == DialogResult.Cancel)
					{
						// User cancelled!

						// Delete so far generated files
						DeleteFolder(mTempTargetFolder);

						return false;
					}
				}
			}


			// Stays null until the job has run; the job sets it to false when deleting old files or
			// copying the generated files fails, and to true when it runs to the end.
			bool? success = null;
			System.Action job = () =>
			{
				if (mDeleteFiles != null && mDeleteFiles.Count > 0)
				{
					// Delete old files
					if (DeleteFiles(mDeleteFiles) == false)
					{
						success = false;
						return;
					}
				}

				// * Copy the temp folder's file system to the real one. *
				ExecContext.LogStandard(StringResources.Get(2, "Copying generated files to {0} ..."), mRealTargetFolder.ToFileSystemPath());
				if (CopyFolder(mTempTargetFolder, mRealTargetFolder) == false)
				{
					success = false;
					return;
				}

				// The outputs are moved onto the real target paths only after the copy succeeds,
				// so the import file records where the files actually are.
				mOutputFiles.ReplacePrefix(mTempTargetFolder, mRealTargetFolder);

				//* Save the import file changes *
				DitaImportFile.GeneratedFiles = mOutputFiles;
				mImportDocument.CollectedSourceFiles = mDitaImporter.FilesToConvert;
				// The import document is saved under the real target's project data folder, in the
				// import type folder, keeping its original file name.
				IUrl importFile = mRealTargetFolder.AddFolder(CatapultProject.ProjectDataFolderName).AddFolder(CatapultImportFile.TypeFolder).AddFile(mImportDocument.SourceUrl.Name);
				ExecContext.LogStandard(StringResources.Get(3, "Saving import document {0}..."), importFile.Name);
				DitaImportFile.LastImport = DateTime.Now;
				DitaImportFile.Save(importFile);

                // Sets the file time to LastImport so it matches the stored import time instead of
                // the moment of the save.
                FileSystem.Shared.SetLastWriteTime(importFile, DitaImportFile.LastImport);

                if (mProject.SourceControlProvider != null)
                {
                    // Skipped for Subversion and Git; other providers get the watch and the item
                    // map refreshed for every output and import file.
                    if (mProject.SourceControlProvider.IsSubversion == false && mProject.SourceControlProvider.IsGit == false) //no change in git.
                    {
                        //* Update the timestamps of the source control provider *
                        UrlList updateUrlList = new UrlList(mOutputFiles.Select(ts => ts.Url));
                        updateUrlList.AddRange(CatapultProject.CollectImports());
                        foreach (Url url in updateUrlList) //call it to make sure that item is refreshed
                        {
                            mProject.SourceControlProvider.RefreshWatch(url);
                            mProject.SourceControlProvider.ItemMap[url] = mProject.SourceControlProvider.GetItem(url);
                        }
                    }

                    // Exactly one import means this is the first import, so the import file folder
                    // is checked in as well.
                    if (mProject.CollectImports().Count == 1) //new import, only one import and nothing to check in -> check in new project file (fs-folder already exists). 
                    {
                        // check in new resources
                        KeepCheckedOutActionType old = mProject.SourceControlProvider.KeepCheckedOutAction;
                        // KeepCheckedOutAction is switched only for this check-in and restored
                        // afterward.
                        mProject.SourceControlProvider.KeepCheckedOutAction = KeepCheckedOutActionType.ByOther;

                        // check in project files with the folder import
                        mProject.SourceControlProvider.CheckIn(mProject.ImportFileFolder.ToUrlList());
                        mProject.SourceControlProvider.KeepCheckedOutAction = old;
                    }

                    // refresh versions
                    mProject.SourceControlProvider.GetPendingChanges(mProject.SourceControlProvider.WorkingFolder, true);
                }
				success = true;
			};

			if (mRunWithoutUI == false)
			{
				using (ThreadProgressDialog tpd = new ThreadProgressDialog())
				{
					tpd.BackgroundJob += (c, e) => { job(); };
					
					// The job runs on the progress dialog's background thread, so cancelling or
					// closing the dialog returns false without deleting the temporary folders.
					if (tpd.Run(null) != DialogResult.OK)
					{
						return false;
					}
				}
			}
			else
			{
				job();
			}

			if (success != null)
			{
				ExecContext.LogStandard(StringResources.Get(4, "Deleting temporary folder {0}..."), mTempTargetFolder.ToFileSystemPath());
				// delete temporary folder
				DeleteFolder(mTempTargetFolder);
				DeleteFolder(mTempFolder);
				
				return (bool)success;
			}
			
			return true;
		}

		public override void CleanUp()
		{
		}

	}
}
