/*
 * Drives the DITA import wizard from start to finish and checks what lands on disk, in the result
 * dialog and in the progress dialog's output. Import is the shared driver, and ReimportTests calls
 * it too. It steps through the wizard pages, feeds source files to the file browser and passes the
 * result dialog to a caller's function, so a test only states what to answer and what to expect.
 * The tests cover new and open projects, existing files that must survive, topic images, failures,
 * cancelling, an importer exception and the preview of each output kind.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CatapultDitaImportKit;
using TELTATRO.CatapultDitaImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using Xunit;

namespace DitaImportTests
{
	public class ImportTests : HostTest
	{
		//! Goes through the wizard with the sources (and stylesheet) and clicks Finish; result
		//! answers the result dialog.
		internal static void Import (ImportWizardDialog w, string[] sources, string css, Func<ResultDialog, DialogResult> result, Func<object, DialogResult> others = null)
		{
			// The second lambda answers by the type of its argument: a FileExplorerFileDialog
			// receives the sources through Dita.Pick, a ResultDialog goes to result, and anything
			// else goes to others or gets DialogResult.None.
			Ui.Show (w, () => {
				Dita.Next (w);
				// The project page is stepped past only when it is current, so the steps below
				// begin from the same page whether or not the wizard shows ProjectInfoDITA.
				if (Dita.Current (w) == "ProjectInfoDITA")
					Dita.Next (w);
				// Reimport callers pass null sources and set StartupUrl instead, so no files are
				// added here and the source list keeps what the wizard started with.
				if (sources != null)
					Ui.Click (w.FindPage ("SourceFilesDITA"), "mPickSource");
				// These two steps lead from SourceFilesDITA past OptionsDITA to
				// SelectStylesheetDITA, where the stylesheet box is set.
				Dita.Next (w);
				Dita.Next (w);
				if (css != null)
					Dita.Control<ComboBox> (w, "SelectStylesheetDITA", "sync_attribute_Stylesheet").Text = css;
				Dita.Next (w);
				Ui.Click (w, "mFinish");
				return w.DialogResult == DialogResult.OK ? DialogResult.None : DialogResult.Cancel;
			}, o => o is TELTATRO.FileBrowserKit.FileExplorerFileDialog ? Dita.Pick (o, sources) : o is ResultDialog ? result ((ResultDialog) o) : others != null ? others (o) : DialogResult.None);
		}

		[Fact]
		public void FinishImportsIntoANewProject ()
		{
			// The sources are a map with two topics and a topic outside any map that holds a list,
			// plus a stylesheet in its own folder outside the project.
			string map = Dita.TwoTopicMap ();
			string lone = Dita.Topic (Ui.NewFolder (), "lone", "Lone Topic", "<p>Alone.</p><ol><li>First</li></ol>");
			string css = Path.Combine (Ui.NewFolder (), "look.css");
			File.WriteAllText (css, "body { }");
			string folder = Ui.NewFolder ();
			ImportWizardDialog w = new ImportWizardDialog (true);
			// Folder and name set in the property bag decide where the new project goes:
			// Book.flprj is expected under folder/Book.
			w.PropertyBag ["attribute_ProjectFolder"] = folder;
			w.PropertyBag ["attribute_ProjectName"] = "Book";
			string[][] rows = null;
			string preview = null;
			Import (w, new[] { map, lone }, css, rd => {
				DataGridView table = Ui.Find<DataGridView> (rd, "mTable");
				// The table is read inside the handler and kept in rows and preview for the
				// asserts after Import returns; selecting row 0, intro.htm, is what makes the
				// preview show the Introduction heading.
				rows = table.Rows.Cast<DataGridViewRow> ().Select (r => new[] { (string) r.Cells ["File"].Value, (string) r.Cells ["Type"].Value, r.Cells ["Folder"].Value.ToString () }).ToArray ();
				table.ClearSelection ();
				table.Rows [0].Selected = true;
				preview = Ui.Find<CustomWebBrowser> (rd, "mBrowser").DocumentText;
				return DialogResult.OK;
			});
			string project = Path.Combine (folder, "Book");
			Assert.Equal (Path.Combine (project, "Book.flprj"), w.ProjectFileUrl.ToString ());
			Assert.Equal (new[] { "intro.htm", "htm", "Content" }, rows [0]);
			Assert.Equal (new[] { "setup.htm", "guide.fltoc", "lone.htm" }, rows.Skip (1).Select (r => r [0]));
			Assert.Contains ("<h1>Introduction</h1>", preview);
			// The stylesheet is copied into Content/Resources/Stylesheets, and topics link to it
			// by a path relative to Content.
			Assert.True (File.Exists (Path.Combine (project, "Content", "Resources", "Stylesheets", "look.css")));
			string intro = File.ReadAllText (Path.Combine (project, "Content", "intro.htm"));
			Assert.Contains ("href=\"Resources/Stylesheets/look.css\"", intro);
			Assert.Contains ("<li>One</li>", intro);
			Assert.Contains ("<h2>Steps</h2>", File.ReadAllText (Path.Combine (project, "Content", "setup.htm")));
			XmlDocument toc = new XmlDocument ();
			toc.Load (Path.Combine (project, "Project", "TOCs", "guide.fltoc"));
			Assert.Equal (new[] { "Introduction", "Setup" }, toc.SelectNodes ("//TocEntry/@Title").Cast<XmlNode> ().Select (n => n.Value));
			string[] imports = Directory.GetFiles (Path.Combine (project, "Project", "Imports"));
			// One import file records the whole run: both picked sources, four generated files
			// (three pages and the TOC), the map plus the three topic files collected from it, the
			// picked stylesheet path and a LastImport time.
			Assert.Single (imports);
			CatapultImportDitaFile doc = new CatapultImportDitaFile (null);
			Assert.True (doc.TryLoad (new Url (imports [0]), false));
			Assert.Equal (new[] { map, lone }, doc.Files.Select (u => u.ToString ()));
			Assert.Equal (4, doc.GeneratedFiles.Count);
			Assert.Equal (new[] { "guide.ditamap", "intro.dita", "setup.dita", "lone.dita" }, doc.CollectedSourceFiles.Select (u => u.Name));
			Assert.True (File.Exists (w.ProjectFileUrl.ToString ()));
			Assert.All (doc.GeneratedFiles, t => Assert.StartsWith (project, t.Url.ToString ()));
			Assert.Equal (css, doc.Stylesheet.ToString ());
			// LastImport must match the import file's write time to within one second.
			Assert.Equal (doc.LastImport, File.GetLastWriteTime (imports [0]), TimeSpan.FromSeconds (1));
		}

		[Fact]
		public void CancelInTheResultDialogLeavesNothing ()
		{
			string folder = Ui.NewFolder ();
			ImportWizardDialog w = new ImportWizardDialog (true);
			w.PropertyBag ["attribute_ProjectFolder"] = folder;
			w.PropertyBag ["attribute_ProjectName"] = "Book";
			// Answering Cancel in the result dialog must undo the run: no project URL, an empty
			// target folder and no temporary folder left behind.
			Import (w, new[] { Dita.TwoTopicMap () }, null, rd => DialogResult.Cancel);
			Assert.Null (w.ProjectFileUrl);
			Assert.Empty (Directory.GetFileSystemEntries (folder));
			Assert.False (w.TempFolder.DoesDirectoryExist ());
		}

		[Fact]
		public void FinishImportsIntoTheOpenProjectWithoutOverwriting ()
		{
			CatapultProject project = Dita.OpenProject ();
			string mine = Path.Combine (project.ContentFolder.ToString (), "intro.htm");
			// An existing intro.htm with the same name as a page the import generates; its text
			// must survive the import.
			File.WriteAllText (mine, "<html>mine</html>");
			ImportWizardDialog w = new ImportWizardDialog ();
			// The picked stylesheet is main.css directly in Content, yet the generated setup.htm
			// links it under Resources/Stylesheets.
			Import (w, new[] { Dita.TwoTopicMap () }, Path.Combine (project.ContentFolder.ToString (), "main.css"), rd => DialogResult.OK);
			Assert.Equal (project.SourceUrl, w.ProjectFileUrl);
			Assert.Equal ("<html>mine</html>", File.ReadAllText (mine));
			Assert.Contains ("href=\"Resources/Stylesheets/main.css\"", File.ReadAllText (Path.Combine (project.ContentFolder.ToString (), "setup.htm")));
			Assert.True (File.Exists (Path.Combine (project.TocFolder.ToString (), "guide.fltoc")));
			Assert.Single (project.CollectImports ());
		}

		[Fact]
		public void TopicImagesAreCopiedBesideTheTopicUnlessTheProjectKeepsThem ()
		{
			CatapultProject project = Dita.OpenProject ();
			string folder = Ui.NewFolder ();
			string images = Path.Combine (project.ContentFolder.ToString (), "images");
			Directory.CreateDirectory (Path.Combine (folder, "images"));
			Directory.CreateDirectory (images);
			File.WriteAllText (Path.Combine (folder, "images", "a.png"), "new a");
			File.WriteAllText (Path.Combine (folder, "images", "b.png"), "new b");
			// b.png already exists in the project's images folder with different text; a.png does
			// not.
			File.WriteAllText (Path.Combine (images, "b.png"), "mine");
			string map = Dita.Map (folder, "pics", Dita.Topic (folder, "pics", "Pictures", "<p><image href=\"images/a.png\"/><image href=\"images/b.png\"/></p>"));
			Import (new ImportWizardDialog (), new[] { map }, null, rd => DialogResult.OK);
			// The image path stays relative, a.png is copied beside pics.htm, and the project's
			// own b.png keeps its text.
			Assert.Contains ("<img src=\"images/a.png\" />", File.ReadAllText (Path.Combine (images, "..", "pics.htm")));
			Assert.Equal ("new a", File.ReadAllText (Path.Combine (images, "a.png")));
			Assert.Equal ("mine", File.ReadAllText (Path.Combine (images, "b.png")));

			string output = null;
			// The second map points at an image file that does not exist, which must fail the
			// import.
			map = Dita.Map (folder, "gone", Dita.Topic (folder, "gone", "Gone", "<image href=\"images/gone.png\"/>"));
			Import (new ImportWizardDialog (), new[] { map }, null, rd => DialogResult.OK, o => {
				// The handler returns None until mSaveLog on the ImportProgressDialog is enabled,
				// then reads the output tab and answers Cancel.
				if (!(o is ImportProgressDialog) || !Ui.Find<Button> ((Control) o, "mSaveLog").Enabled)
					return DialogResult.None;
				output = Output ((Control) o);
				return DialogResult.Cancel;
			});
			Assert.Contains ("DITA Importer: Could not find file", output);
			Assert.False (File.Exists (Path.Combine (images, "..", "gone.htm")));
		}

		/// <summary>
		/// Text of the first control on the first tab of mOutputBox, which is where the progress
		/// dialog's messages are read from.
		/// </summary>
		static string Output (Control dialog)
		{
			return Ui.Find<TabControl> (dialog, "mOutputBox").TabPages [0].Controls [0].Text;
		}

		[Fact]
		public void FailedImportStaysOpenAndSavesItsLog ()
		{
			CatapultProject project = Dita.OpenProject ();
			string folder = Ui.NewFolder ();
			// The map lists one topic that exists and one path that does not.
			string map = Dita.Map (folder, "broken", Dita.Topic (folder, "fine", "Fine", "<p/>"), Path.Combine (folder, "missing.dita"));
			string output = null;
			bool saveEnabled = true;
			string[] reports = null;
			Import (new ImportWizardDialog (), new[] { map }, null, rd => DialogResult.OK, o => {
				if (!(o is ImportProgressDialog) || Ui.Find<Button> ((Control) o, "mSaveLog").Enabled == false)
					return DialogResult.None;
				output = Output ((Control) o);
				// Saving the log must put one report into the project's Reports folder, show a
				// message naming that file and then disable mSaveLog.
				Ui.Click ((Control) o, "mSaveLog");
				saveEnabled = Ui.Find<Button> ((Control) o, "mSaveLog").Enabled;
				reports = Directory.GetFiles (project.ReportsFolder.ToString ());
				return DialogResult.Cancel;
			});
			Assert.Contains ("DITA Importer: Could not find file", output);
			Assert.EndsWith ("Import failed." + Environment.NewLine, output);
			Assert.Single (reports);
			Assert.Contains ("Could not find file", File.ReadAllText (reports [0]));
			Assert.Equal ("The new import log file \"" + Path.GetFileName (reports [0]) + "\" was saved to the Reports folder in the Project Organizer", Ui.Messages.Last ());
			Assert.False (saveEnabled);
			Assert.False (File.Exists (Path.Combine (project.ContentFolder.ToString (), "fine.htm")));
		}

		[Fact]
		public void CancelDuringTheImportEndsAborted ()
		{
			string output = null;
			int asked = 0;
			Import (new ImportWizardDialog (true), new[] { Dita.TwoTopicMap () }, null, rd => DialogResult.OK, o => {
				if (!(o is ImportProgressDialog))
					return DialogResult.None;
				// On its first call the handler presses mCancel and returns None; the next call
				// reads the output, which must end with Aborted.
				if (asked++ == 0)
				{
					Ui.Click ((Control) o, "mCancel");
					return DialogResult.None;
				}
				output = Output ((Control) o);
				return DialogResult.Cancel;
			});
			Assert.EndsWith ("Aborted." + Environment.NewLine, output);
		}

		[Fact]
		public void AnExceptionInTheImporterIsAnInternalError ()
		{
			ImportProgressDialog dialog = new ImportProgressDialog ();
			// The importer is a bare DitaImporter with nothing set, so the run hits a
			// NullReferenceException. It must appear in the output tab tagged Internal Error and
			// as one message starting with Error.
			dialog.Importer = new DitaImporter ();
			string output = null;
			Ui.Show (dialog, () => DialogResult.None, o => {
				output = Output (dialog);
				return DialogResult.Cancel;
			});
			Assert.Contains ("DITA Importer (Internal Error): Object reference not set", output);
			Assert.StartsWith ("Error: Object reference not set", Ui.Messages.Single ());
		}

		[Fact]
		public void ResultDialogPreviewsEachKindOfFile ()
		{
			CatapultProject project = Dita.OpenProject ();
			string root = project.BaseUrl.ToString ();
			File.WriteAllText (Path.Combine (root, "Content", "topic.htm"), "<html><body><a href=\"other.htm\">Other</a></body></html>");
			File.WriteAllBytes (Path.Combine (root, "Content", "logo.png"), new byte[] { 137, 80, 78, 71, 0, 0 });
			File.WriteAllText (Path.Combine (root, "Content", "notes.txt"), "plain");
			ResultDialog dialog = new ResultDialog ();
			// Four outputs, one per preview kind: an HTML page with a relative link, the project's
			// main.css, a png file and a plain text file.
			dialog.OutUrls = new UrlTimeStampList (new UrlList (new[] { "topic.htm", "main.css", "logo.png", "notes.txt" }.Select (n => new Url (Path.Combine (root, "Content", n)))));
			dialog.ProjectRoot = project.BaseUrl;
			ImporterController controller = new ImporterController (null);
			controller.CatapultProject = project;
			dialog.Importer = controller;
			var previews = new System.Collections.Generic.List<string> ();
			Ui.Show (dialog, () => {
				DataGridView table = Ui.Find<DataGridView> (dialog, "mTable");
				CustomWebBrowser browser = Ui.Find<CustomWebBrowser> (dialog, "mBrowser");
				for (int i = 0; i < 4; i++)
				{
					table.ClearSelection ();
					table.Rows [i].Selected = true;
					// For the png row the browser's Url is read instead of DocumentText, because
					// the expected preview there is the file's own path.
					previews.Add (i == 2 ? browser.Url.LocalPath : browser.DocumentText);
				}
				return DialogResult.OK;
			});
			// The relative link is rewritten to an absolute path in Content, the stylesheet text
			// is shown as it is, and the text file gets a no-preview note.
			Assert.Contains ("href=\"" + Path.Combine (root, "Content", "other.htm") + "\"", previews [0]);
			Assert.Equal ("p { color: red; }", previews [1]);
			Assert.Equal (Path.Combine (root, "Content", "logo.png"), previews [2]);
			Assert.Contains ("(no preview available)", previews [3]);
		}
	}
}
