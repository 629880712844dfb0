/*
 * Exercises the wizard pages one at a time: project name and folder, the source file list,
 * options, stylesheet and conversion styles, and how a startup map or dropped files fill the
 * source list. Rows, Selection and Select read and set the SourceFilesDITA grid, whose row Tags
 * hold file paths. Selection prints the rows and their selection as one string, so each step of a
 * list edit can be checked as text. Tests that expect a refusal press Next, then check that the
 * page stayed where it was and which messages appeared.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultDitaImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using Xunit;

namespace DitaImportTests
{
	public class PageTests : HostTest
	{
		static string[] Rows (WizardDialog w)
		{
			// Each row's Tag is a path; only the bare file name is kept, so rows compare as a, b
			// or guide.
			return Dita.Control<DataGridView> (w, "SourceFilesDITA", "sync_attribute_SourceFiles").Rows.Cast<DataGridViewRow> ().Select (r => Path.GetFileNameWithoutExtension ((string) r.Tag)).ToArray ();
		}

		//! The rows, with each run of selected ones in brackets.
		static string Selection (WizardDialog w)
		{
			DataGridView grid = Dita.Control<DataGridView> (w, "SourceFilesDITA", "sync_attribute_SourceFiles");
			string[] rows = Rows (w);
			// Every row is printed, wrapped in brackets when selected, and touching brackets are
			// merged: rows a d c b e with c and b selected give ad[c][b]e, then ad[cb]e.
			return string.Concat (Enumerable.Range (0, rows.Length).Select (i => grid.Rows [i].Selected ? "[" + rows [i] + "]" : rows [i])).Replace ("][", "");
		}

		static void Select (WizardDialog w, params int[] rows)
		{
			DataGridView grid = Dita.Control<DataGridView> (w, "SourceFilesDITA", "sync_attribute_SourceFiles");
			// Clearing first makes the given rows the whole selection; called with no rows it
			// leaves nothing selected.
			grid.ClearSelection ();
			foreach (int i in rows)
				grid.Rows [i].Selected = true;
		}

		[Fact]
		public void ProjectPageStartsFromSavedOrDefaultValuesAndMakesAnExistingNameUnique ()
		{
			// Nothing saved yet: the defaults; the values of a page left with Next are saved.
			Environment.SetEnvironmentVariable ("XDG_CONFIG_HOME", Ui.NewFolder ());
			string folder = Ui.NewFolder ();
			string[] defaults = null;
			ImportWizardDialog w = new ImportWizardDialog (true);
			Ui.Show (w, () => {
				Dita.Next (w);
				defaults = new[] { Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectName").Text, Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectFolder").Text };
				Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectFolder").Text = folder;
				Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectName").Text = "Guide";
				Dita.Next (w);
				return DialogResult.Cancel;
			});
			// With no saved values the page shows NewProject in a My Projects folder under
			// Documents.
			Assert.Equal (new[] { "NewProject", Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments), "My Projects") }, defaults);

			// Creating folder/Guide makes the saved name taken, so the next wizard must show
			// Guide1 along with the saved folder.
			Directory.CreateDirectory (Path.Combine (folder, "Guide"));
			string[] saved = null;
			w = new ImportWizardDialog (true);
			Ui.Show (w, () => {
				Dita.Next (w);
				saved = new[] { Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectName").Text, Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectFolder").Text };
				return DialogResult.Cancel;
			});
			Assert.Equal (new[] { "Guide1", folder }, saved);
		}

		[Fact]
		public void ProjectPagePicksAFolderAndRefusesBadEntries ()
		{
			string folder = Ui.NewFolder ();
			Directory.CreateDirectory (Path.Combine (folder, "Taken"));
			string picked = null, page = null;
			ImportWizardDialog w = new ImportWizardDialog (true);
			Ui.Show (w, () => {
				Dita.Next (w);
				ComboBox name = Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectName");
				ComboBox path = Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectFolder");
				Ui.AnswerPicker (folder);
				Ui.Click (w.FindPage ("ProjectInfoDITA"), "mPickTarget");
				// After mPickTarget the path box must hold folder, as picked records.
				picked = path.Text;
				// Four bad entries, each refused with its own message so the page stays put: a
				// blank name, a name with a colon, a relative folder, and a name whose folder
				// already exists.
				foreach (string[] entry in new[] { new[] { " ", folder }, new[] { "a:b", folder }, new[] { "Fine", "relative/folder" }, new[] { "Taken", folder } })
				{
					name.Text = entry [0];
					path.Text = entry [1];
					Dita.Next (w);
				}
				page = Dita.Current (w);
				return DialogResult.Cancel;
			});
			Assert.Equal (folder, picked);
			Assert.Equal ("ProjectInfoDITA", page);
			Assert.Equal (4, Ui.Messages.Count);
			Assert.Contains ("please enter a name", Ui.Messages [0]);
			Assert.Contains ("is not a legal name", Ui.Messages [1]);
			Assert.Contains ("is not a legal path", Ui.Messages [2]);
			Assert.StartsWith ("The folder " + Path.Combine (folder, "Taken") + " already exists.", Ui.Messages [3]);
		}

		[Fact]
		public void ProjectPageShowsTheOpenProject ()
		{
			CatapultProject project = Dita.OpenProject ();
			string[] shown = null;
			string page = null;
			ImportWizardDialog w = new ImportWizardDialog ();
			Ui.Show (w, () => {
				Dita.Next (w);
				shown = new[] { Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectName").Text, Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectFolder").Text };
				Dita.Next (w);
				page = Dita.Current (w);
				return DialogResult.Cancel;
			});
			// With a project open the page shows its name and base folder, and Next passes without
			// a message even though that folder exists.
			Assert.Equal (new[] { "Manual", project.BaseUrl.ToFolderPath () }, shown);
			Assert.Equal ("SourceFilesDITA", page);
			Assert.Empty (Ui.Messages);
		}

		[Fact]
		public void SourceListAddsAfterTheSelectionRemovesAndMovesBlocks ()
		{
			string folder = Ui.NewFolder ();
			string[] f = "a b c d e".Split (' ').Select (n => Dita.Topic (folder, n, n, "<p/>")).ToArray ();
			// The three picks answer the three mPickSource clicks in order; f[0] in the second
			// pick is already in the list.
			var picks = new System.Collections.Generic.Queue<string[]> (new[] { new[] { f [0], f [1] }, new[] { f [2], f [0] }, new[] { f [3], f [4] } });
			var states = new System.Collections.Generic.List<string> ();
			ImportWizardDialog w = new ImportWizardDialog (true);
			Ui.Show (w, () => {
				Dita.ToSourceFiles (w);
				Dialog page = w.FindPage ("SourceFilesDITA");
				Ui.Click (page, "mPickSource");
				// With row a selected, picked files go in after it, giving acb; the duplicate a is
				// refused with the single message asserted below.
				Select (w, 0);
				Ui.Click (page, "mPickSource");
				states.Add (string.Concat (Rows (w)));
				// With nothing selected, d and e are added at the end, giving acbde.
				Select (w);
				Ui.Click (page, "mPickSource");
				// Selected from the lower row up: click, then Shift+click above.
				Select (w, 2, 1);
				// The selected c and b move down past d as one block, giving ad[cb]e.
				Ui.Click (page, "mDown");
				states.Add (Selection (w));
				// The first move up reaches the top; the second changes nothing, leaving [cb]ade.
				Ui.Click (page, "mUp");
				Ui.Click (page, "mUp");
				states.Add (Selection (w));
				Select (w, 0, 1);
				Ui.Click (page, "mDown");
				states.Add (Selection (w));
				// Removing the selection drops c and b, and the attribute_SourceFiles string,
				// joined with |, is left with three paths.
				Ui.Click (page, "mRemove");
				states.Add (string.Concat (Rows (w)) + ":" + w.AcceptPropertyBag.GetString ("attribute_SourceFiles").Split ('|').Length);
				return DialogResult.Cancel;
			}, o => Dita.Pick (o, picks.Dequeue ()));
			Assert.Equal (new[] { "acb", "ad[cb]e", "[cb]ade", "a[cb]de", "ade:3" }, states);
			Assert.Equal (new[] { f [0] + ":\n\nThis file is already in the list." }, Ui.Messages);
		}

		[Fact]
		public void SourceListOpensFilesDeletesWithTheKeyAndMarksMissingFiles ()
		{
			string folder = Ui.NewFolder ();
			string topic = Dita.Topic (folder, "a", "A", "<p/>");
			ImportWizardDialog w = new ImportWizardDialog (true);
			// The second path does not exist, so its row must be marked Missing file.
			w.PropertyBag ["attribute_SourceFiles"] = topic + "|" + Path.Combine (folder, "gone.dita");
			string status = null;
			bool openEnabled = false, claimedUnfocused = true;
			string[] left = null;
			Ui.Show (w, () => {
				Dita.ToSourceFiles (w);
				Dialog page = w.FindPage ("SourceFilesDITA");
				DataGridView grid = Dita.Control<DataGridView> (w, "SourceFilesDITA", "sync_attribute_SourceFiles");
				status = (string) grid.Rows [1].Cells ["Status"].Value;
				Select (w, 0);
				openEnabled = Ui.Find<Button> (page, "mOpenFile").Enabled;
				// Opening the selected topic is expected to fail and is reported as Failed to open
				// with its path.
				Ui.Click (page, "mOpenFile");
				Ui.Find<CheckBox> (page, "sync_attribute_KeepSourceLinks").Focus ();
				// With the checkbox focused the page must not claim the delete command, so the
				// grid keeps its rows.
				claimedUnfocused = page.OnCommand (new CommandContext (new EditDeleteCommand (), true));
				grid.Focus ();
				// With the grid focused, a context built with true is sent first and its Enabled
				// is read; only then is the delete sent with false, removing the selected row a
				// and leaving gone.
				CommandContext update = new CommandContext (new EditDeleteCommand (), true);
				if (page.OnCommand (update) && update.Enabled)
					page.OnCommand (new CommandContext (update.Command, false));
				left = Rows (w);
				return DialogResult.Cancel;
			});
			Assert.Equal ("Missing file", status);
			Assert.True (openEnabled);
			Assert.Equal (new[] { "Failed to open " + topic }, Ui.Messages);
			Assert.False (claimedUnfocused);
			Assert.Equal (new[] { "gone" }, left);
		}

		[Fact]
		public void SourcePageRefusesBadListsAndScansAGoodOne ()
		{
			string one = Ui.NewFolder (), two = Ui.NewFolder ();
			string topic = Dita.Topic (one, "t", "T", "<p/>");
			string hash = Dita.Topic (one, "a#b", "A", "<p/>");
			string mapOne = Dita.Map (one, "m1", topic), mapTwo = Dita.Map (two, "m2", topic);
			var picks = new System.Collections.Generic.Queue<string[]> (new[] { new[] { hash }, new[] { Path.Combine (one, "gone.dita") }, new[] { mapOne, mapTwo }, new[] { mapOne, topic } });
			string page = null;
			ImportWizardDialog w = new ImportWizardDialog (true);
			Ui.Show (w, () => {
				Dita.ToSourceFiles (w);
				Dialog source = w.FindPage ("SourceFilesDITA");
				// Next on the empty list is the first refusal, asking for Add Files.
				Dita.Next (w);
				// Four rounds each clear the grid, add one pick and press Next: a name with #, a
				// missing file and two maps from different folders are refused, and the map with
				// its topic passes to OptionsDITA.
				for (int i = 0; i < 4; i++)
				{
					DataGridView grid = Dita.Control<DataGridView> (w, "SourceFilesDITA", "sync_attribute_SourceFiles");
					grid.Rows.Clear ();
					Ui.Click (source, "mPickSource");
					Dita.Next (w);
				}
				page = Dita.Current (w);
				return DialogResult.Cancel;
			}, o => Dita.Pick (o, picks.Dequeue ()));
			Assert.Equal (4, Ui.Messages.Count);
			Assert.StartsWith ("Click \"Add Files...\"", Ui.Messages [0]);
			Assert.StartsWith ("Illegal filename: " + hash, Ui.Messages [1]);
			Assert.StartsWith ("Missing source file: ", Ui.Messages [2]);
			Assert.StartsWith ("You cannot select multiple DITAMAP files from different folders", Ui.Messages [3]);
			Assert.Equal ("OptionsDITA", page);
			// The accepted scan leaves the wizard's temporary folder in place.
			Assert.True (w.TempFolder.DoesDirectoryExist ());
		}

		[Fact]
		public void OptionsReachThePropertyBag ()
		{
			string map = Dita.TwoTopicMap ();
			ImportWizardDialog w = new ImportWizardDialog (true);
			Ui.Show (w, () => {
				Dita.ToSourceFiles (w);
				Ui.Click (w.FindPage ("SourceFilesDITA"), "mPickSource");
				Dita.Next (w);
				// These checkbox changes on OptionsDITA must reach the property bag once the page
				// is left with Next.
				Dita.Control<CheckBox> (w, "OptionsDITA", "sync_attribute_AutoSync").Checked = true;
				Dita.Control<CheckBox> (w, "OptionsDITA", "sync_attribute_SaveContentToOneFolder").Checked = false;
				Dita.Next (w);
				return DialogResult.Cancel;
			}, o => Dita.Pick (o, map));
			Assert.True (w.PropertyBag.GetBoolean ("attribute_AutoSync", false));
			Assert.False (w.PropertyBag.GetBoolean ("attribute_SaveContentToOneFolder", true));
		}

		[Fact]
		public void StylesheetPageListsProjectStylesheetsAndChecksThePick ()
		{
			CatapultProject project = Dita.OpenProject ();
			string css = Path.Combine (Ui.NewFolder (), "picked.css");
			File.WriteAllText (css, "h1 { }");
			string map = Dita.TwoTopicMap ();
			string[] items = null;
			var pages = new System.Collections.Generic.List<string> ();
			ImportWizardDialog w = new ImportWizardDialog ();
			Ui.Show (w, () => {
				Dita.Next (w);
				Dita.Next (w);
				Ui.Click (w.FindPage ("SourceFilesDITA"), "mPickSource");
				Dita.Next (w);
				Dita.Next (w);
				ComboBox box = Dita.Control<ComboBox> (w, "SelectStylesheetDITA", "sync_attribute_Stylesheet");
				items = box.Items.Cast<string> ().ToArray ();
				// A path that does not exist keeps the page on SelectStylesheetDITA, with a does
				// not exist message.
				box.Text = css + ".missing";
				Dita.Next (w);
				pages.Add (Dita.Current (w));
				Ui.AnswerPicker (css);
				// mPickSource on this page must fill the box with the picked stylesheet, which
				// Next then accepts.
				Ui.Click (w.FindPage ("SelectStylesheetDITA"), "mPickSource");
				pages.Add (box.Text);
				Dita.Next (w);
				pages.Add (Dita.Current (w));
				Ui.Click (w, "mBack");
				// An empty box is accepted too: Next goes to FinishDITA without another message.
				box.Text = "";
				Dita.Next (w);
				pages.Add (Dita.Current (w));
				return DialogResult.Cancel;
			}, o => Dita.Pick (o, map));
			Assert.Equal (new[] { Path.Combine (project.ContentFolder.ToString (), "main.css") }, items);
			Assert.Equal (new[] { "SelectStylesheetDITA", css, "FinishDITA", "FinishDITA" }, pages);
			Assert.Single (Ui.Messages);
			Assert.Contains ("does not exist", Ui.Messages [0]);
		}

		[Fact]
		public void ConversionStylesEditorCancelKeepsAndOkReplacesTheStyles ()
		{
			ImportWizardDialog w = new ImportWizardDialog (true);
			// The styles XML is captured before any edit so that the cancelled edit can be
			// compared against it.
			string before = w.ImportDocument.ImportStyles.XmlDocument.OuterXml, afterCancel = null;
			int answers = 0;
			Ui.Show (w, () => {
				Dialog page = w.FindPage ("SelectStylesheetDITA");
				w.SelectPage ("SelectStylesheetDITA");
				Ui.Click (page, "mImportStyles");
				afterCancel = w.ImportDocument.ImportStyles.XmlDocument.OuterXml;
				Ui.Click (page, "mImportStyles");
				return DialogResult.Cancel;
			}, o => {
				TextBox text = Ui.Find<TextBox> ((Control) o, "mText");
				text.Text = "<Styles><Style Name=\"p\" Tag=\"div\" /></Styles>";
				// The editor handler writes a style mapping p to div both times, but cancels the
				// first time and confirms the second; only the confirmed edit may change
				// ImportStyles.
				return ++answers == 1 ? DialogResult.Cancel : DialogResult.OK;
			});
			Assert.Equal (before, afterCancel);
			Assert.Equal ("div", w.ImportDocument.ImportStyles.GetTag ("p"));
		}

		[Fact]
		public void StartupMapAndDroppedFilesFillTheSourceList ()
		{
			string map = Dita.TwoTopicMap ();
			string[] rows = null;
			ImportWizardDialog w = new ImportWizardDialog (true);
			// A map given as StartupUrl must already be in the source list on reaching
			// SourceFilesDITA.
			w.StartupUrl = new Url (map);
			Ui.Show (w, () => {
				Dita.ToSourceFiles (w);
				rows = Rows (w);
				return DialogResult.Cancel;
			});
			Assert.Equal (new[] { "guide" }, rows);

			Dita.OpenProject ();
			string page = null;
			w = new ImportWizardDialog ();
			// With a project open, dropped URLs must start the wizard on SourceFilesDITA with both
			// files listed, without any steps.
			w.DroppedUrls = new UrlList (new[] { new Url (map), new Url (Path.Combine (Path.GetDirectoryName (map), "intro.dita")) });
			Ui.Show (w, () => {
				page = Dita.Current (w);
				rows = Rows (w);
				return DialogResult.Cancel;
			});
			Assert.Equal ("SourceFilesDITA", page);
			Assert.Equal (new[] { "guide", "intro" }, rows);
		}
	}
}
