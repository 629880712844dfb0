/*
 * Checks reimporting an existing import in several cases. Outputs changed since the import need
 * confirmation before they are replaced, and read-only files or refused checkouts stop the import
 * early. The source control calls made around an import are recorded, and the example program
 * reimports without a UI. ImportedProject prepares a project with one import whose intro.htm was
 * edited afterwards, and later tests rely on that file being the one changed output.
 * RecordingProvider logs the source control calls it receives and can refuse checkouts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CatapultDitaImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;
using TELTATRO.CatapultImportUserInterfaceKit;
using Xunit;

namespace DitaImportTests
{
	public class ReimportTests : HostTest
	{
		//! An open project with one import of a two-topic map; intro.htm is then changed.
		static CatapultProject ImportedProject (out string importFile)
		{
			CatapultProject project = Dita.OpenProject ();
			ImportTests.Import (new ImportWizardDialog (), new[] { Dita.TwoTopicMap () }, null, rd => DialogResult.OK);
			importFile = project.CollectImports ().Single ().ToString ();
			string intro = Path.Combine (project.ContentFolder.ToString (), "intro.htm");
			File.WriteAllText (intro, "<html>edited</html>");
			// The write time is moved a minute ahead so that intro.htm differs from its time at
			// import, which makes it the changed output the reimport asks about.
			File.SetLastWriteTime (intro, DateTime.Now.AddMinutes (1));
			return project;
		}

		static string Content (CatapultProject project, string name)
		{
			return File.ReadAllText (Path.Combine (project.ContentFolder.ToString (), name));
		}

		[Fact]
		public void ReimportAsksAboutChangedOutputsAndKeepsTheKeptOnes ()
		{
			string importFile;
			CatapultProject project = ImportedProject (out importFile);
			string setup = Path.Combine (project.ContentFolder.ToString (), "setup.htm");
			DateTime setupTime = File.GetLastWriteTime (setup);
			var asked = new List<string[]> ();
			string[] results = null;
			ImportWizardDialog w = new ImportWizardDialog ();
			// With StartupUrl on the import file the sources come from that file, so Import is
			// given null sources.
			w.StartupUrl = new Url (importFile);
			ImportTests.Import (w, null, null, rd => DialogResult.OK, o => {
				if (!(o is ConfirmDeleteDialog))
					return DialogResult.None;
				asked.Add (((ConfirmDeleteDialog) o).OutUrls.Select (t => t.Url.Name).ToArray ());
				// Cancel in ConfirmDeleteDialog must stop the reimport before setup.htm is
				// rewritten.
				return DialogResult.Cancel;
			});
			Assert.Equal (setupTime, File.GetLastWriteTime (setup));
			Assert.NotEqual (DialogResult.OK, w.DialogResult);

			w = new ImportWizardDialog ();
			w.StartupUrl = new Url (importFile);
			ImportTests.Import (w, null, null, rd => {
				results = Ui.Find<DataGridView> (rd, "mTable").Rows.Cast<DataGridViewRow> ().Select (r => (string) r.Cells ["File"].Value).ToArray ();
				return DialogResult.OK;
			}, o => {
				if (!(o is ConfirmDeleteDialog))
					return DialogResult.None;
				asked.Add (((ConfirmDeleteDialog) o).OutUrls.Select (t => t.Url.Name).ToArray ());
				// Unchecking intro.htm keeps the edited file and leaves it out of the results,
				// while setup.htm is regenerated and the same import file is kept.
				Ui.Find<CheckedListBox> ((Control) o, "mFiles").SetItemChecked (0, false);
				return DialogResult.OK;
			});
			Assert.Equal (DialogResult.OK, w.DialogResult);
			Assert.Equal (new[] { new[] { "intro.htm" }, new[] { "intro.htm" } }, asked);
			Assert.Equal ("<html>edited</html>", Content (project, "intro.htm"));
			Assert.DoesNotContain ("intro.htm", results);
			Assert.NotEqual (setupTime, File.GetLastWriteTime (setup));
			Assert.Contains ("<h2>Steps</h2>", Content (project, "setup.htm"));
			Assert.Equal (importFile, project.CollectImports ().Single ().ToString ());
		}

		[Fact]
		public void AReadOnlyFileStopsTheImportBeforeAnythingIsGenerated ()
		{
			CatapultProject project = Dita.OpenProject ();
			// A read-only project file must stop the import before any dialog reaches the handler
			// and before any page is written.
			File.SetAttributes (project.SourceUrl.ToString (), FileAttributes.ReadOnly);
			var shown = new List<string> ();
			ImportWizardDialog w = new ImportWizardDialog ();
			ImportTests.Import (w, new[] { Dita.TwoTopicMap () }, null, rd => DialogResult.OK, o => { shown.Add (o.GetType ().Name); return DialogResult.None; });
			Assert.Empty (shown);
			Assert.NotEqual (DialogResult.OK, w.DialogResult);
			Assert.False (File.Exists (Path.Combine (project.ContentFolder.ToString (), "intro.htm")));
		}

		class RecordingProvider : SourceControlProvider
		{
			/// <summary>
			/// When false, CheckOut refuses without calling the base provider.
			/// </summary>
			public bool Answer = true;
			public List<string> Calls = new List<string> ();

			public override bool CheckOut (UrlList files, bool showDialogs, bool silent, ExecContext context)
			{
				Calls.Add ("CheckOut " + files.Count);
				return Answer && base.CheckOut (files, showDialogs, silent, context);
			}

			public override void CheckIn (UrlList files)
			{
				// KeepCheckedOutAction is logged as it is at check-in, because the test later
				// expects it to be back to None.
				Calls.Add ("CheckIn " + string.Join (",", files.Select (f => f.Name)) + " " + KeepCheckedOutAction);
				base.CheckIn (files);
			}

			public override UrlList GetPendingChanges (IUrl folder, bool recursive)
			{
				Calls.Add ("GetPendingChanges");
				return base.GetPendingChanges (folder, recursive);
			}
		}

		[Fact]
		public void SourceControlChecksOutRefreshesAndChecksInTheFirstImport ()
		{
			CatapultProject project = Dita.OpenProject ();
			// The refusing provider must see one checkout of two files, and the import must not
			// finish with OK.
			RecordingProvider refusing = new RecordingProvider { Answer = false, WorkingFolder = project.BaseUrl };
			project.SourceControlProvider = refusing;
			ImportWizardDialog w = new ImportWizardDialog ();
			ImportTests.Import (w, new[] { Dita.TwoTopicMap () }, null, rd => DialogResult.OK);
			Assert.Equal (new[] { "CheckOut 2" }, refusing.Calls);
			Assert.NotEqual (DialogResult.OK, w.DialogResult);

			RecordingProvider provider = new RecordingProvider { WorkingFolder = project.BaseUrl };
			project.SourceControlProvider = provider;
			ImportTests.Import (new ImportWizardDialog (), new[] { Dita.TwoTopicMap () }, null, rd => DialogResult.OK);
			UrlList imports = project.CollectImports ();
			// An accepted run checks out, checks in the Imports item with ByOther and then asks
			// for pending changes. Afterwards the action is back to None, the import file is
			// read-only, and there are four watches and an item entry for the import.
			Assert.Equal (new[] { "CheckOut 2", "CheckIn Imports ByOther", "GetPendingChanges" }, provider.Calls);
			Assert.Equal (KeepCheckedOutActionType.None, provider.KeepCheckedOutAction);
			Assert.True (FileSystem.Shared.IsReadOnly (imports.Single ()));
			Assert.Equal (4, provider.Watches.Count);
			Assert.Contains (imports.Single (), provider.ItemMap.Keys);

			// With IsGit set there are no watches and no check-in call for this import.
			RecordingProvider git = new RecordingProvider { IsGit = true, WorkingFolder = project.BaseUrl };
			project.SourceControlProvider = git;
			string folder = Ui.NewFolder ();
			ImportTests.Import (new ImportWizardDialog (), new[] { Dita.Map (folder, "more", Dita.Topic (folder, "more", "More", "<p/>")) }, null, rd => DialogResult.OK);
			Assert.Empty (git.Watches);
			Assert.Equal (new[] { "CheckOut 2", "GetPendingChanges" }, git.Calls);
		}

		//! Runs the example's --reimport of the import file and returns what it printed.
		static string RunReimport (CatapultProject project, string importFile)
		{
			string exe = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "DitaImportExample.exe");
			ProcessStartInfo start = new ProcessStartInfo ("mono", "\"" + exe + "\" \"" + project.SourceUrl + "\" --reimport \"" + importFile + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
			// DISPLAY is set to a name that is not a valid X display, so the reimport has to work
			// without opening a window.
			start.EnvironmentVariables ["DISPLAY"] = ":no-display";
			using (Process p = Process.Start (start))
			{
				// Output is read to its end before waiting for exit, so a full output pipe cannot
				// stall the child process while the test waits.
				string output = p.StandardOutput.ReadToEnd ();
				Assert.True (p.WaitForExit (60000));
				Assert.Equal (0, p.ExitCode);
				return output;
			}
		}

		[Fact]
		public void TheExampleReimportsWithoutUIWhereAutoSyncIsOn ()
		{
			string importFile;
			CatapultProject project = ImportedProject (out importFile);
			// The project file is replaced by one with SourceControl set to Local; with the
			// import's AutoSync off, the example imports nothing and intro.htm stays edited.
			File.WriteAllText (project.SourceUrl.ToString (), "<CatapultProject SourceControl=\"Local\" />");
			Assert.Equal ("Auto-reimport is off for " + importFile + ": nothing imported." + Environment.NewLine, RunReimport (project, importFile));
			Assert.Equal ("<html>edited</html>", Content (project, "intro.htm"));

			TELTATRO.CatapultDitaImportKit.CatapultImportDitaFile doc = new TELTATRO.CatapultDitaImportKit.CatapultImportDitaFile (project);
			Assert.True (doc.TryLoad (new Url (importFile), false));
			// Turning AutoSync on in the saved import file makes the same command check out the
			// project, rewrite intro.htm, copy the generated files and end with a Reimported line.
			doc.AutoSync = true;
			doc.Save (new Url (importFile));
			string output = RunReimport (project, importFile);
			Assert.Contains ("Checked out " + project.SourceUrl, output);
			Assert.Contains ("Wrote Content/intro.htm", output);
			Assert.Contains ("Copying generated files to " + project.BaseUrl, output);
			Assert.EndsWith ("Reimported into " + project.SourceUrl + Environment.NewLine, output);
			Assert.Contains ("<h1>Introduction</h1>", Content (project, "intro.htm"));
			Assert.True (FileSystem.Shared.IsReadOnly (project.CollectImports ().Single ()));
		}

		[Fact]
		public void WithoutUIAnAbortStopsAfterTheFirstDeletion ()
		{
			string importFile;
			CatapultProject project = ImportedProject (out importFile);
			TELTATRO.CatapultDitaImportKit.CatapultImportDitaFile doc = new TELTATRO.CatapultDitaImportKit.CatapultImportDitaFile (project);
			Assert.True (doc.TryLoad (new Url (importFile), false));
			ImporterController controller = Program.CreateReimportController (project, doc);
			// An ExecContext that is already aborted makes ImportAsync throw a cancellation after
			// the first generated file is deleted; the other two files still exist.
			controller.ExecContext = new ExecContext { Aborted = true };
			Assert.ThrowsAny<OperationCanceledException> (() => System.Threading.Tasks.Task.Run (() => controller.ImportAsync ()).GetAwaiter ().GetResult ());
			Assert.Equal (new[] { false, true, true }, doc.GeneratedFiles.Select (t => t.Url.DoesFileExist ()));
		}
	}
}
