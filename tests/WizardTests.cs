/*
 * Drives the DITA import wizard through Ui.Show, where each test body runs on the UI thread while
 * the wizard is open. The body navigates pages, copies what it reads into locals and returns
 * Cancel to close the wizard. Assertions run afterwards on the test thread, and Ui.Messages shows
 * which message boxes the wizard raised.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CatapultDitaImportKit;
using TELTATRO.CatapultDitaImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using Xunit;

namespace DitaImportTests
{
	public class WizardTests : HostTest
	{
		[Fact]
		public void WizardOpensOnItsFirstPage ()
		{
			ImportWizardDialog wizard = new ImportWizardDialog (true);
			string page = null, subheading = null;
			Ui.Show (wizard, () => {
				page = Dita.Current (wizard);
				subheading = wizard.WizardSubheading;
				return DialogResult.Cancel;
			});
			Assert.Equal ("ImportFileDITA", page);
			Assert.Equal ("Reuse Previous Import Data...", subheading);
		}

		[Fact]
		public void NextFollowsThePageOrderAndBackSkipsTheChecks ()
		{
			string map = Dita.TwoTopicMap ();
			ImportWizardDialog w = new ImportWizardDialog ();
			var seen = new System.Collections.Generic.List<string> ();
			// finishEarly starts true, so the later False assertion proves that Finish was read as
			// disabled.
			bool finishOnLast = false, finishEarly = true;
			Ui.Show (w, () => {
				finishEarly = Ui.Find<Button> (w, "mFinish").Enabled;
				Dita.ToSourceFiles (w);
				// Back from the source files page gives ProjectInfoDITA, the first entry of seen.
				Ui.Click (w, "mBack");
				seen.Add (Dita.Current (w));
				Dita.Next (w);
				// The picker this opens is answered by the others callback below, which hands it
				// the map path.
				Ui.Click (w.FindPage ("SourceFilesDITA"), "mPickSource");
				Dita.Next (w);
				seen.Add (Dita.Current (w) + " " + w.WizardSubheading);
				Dita.Next (w);
				seen.Add (Dita.Current (w));
				Dita.Next (w);
				seen.Add (Dita.Current (w));
				finishOnLast = Ui.Find<Button> (w, "mFinish").Enabled && !Ui.Find<Button> (w, "mNext").Enabled;
				return DialogResult.Cancel;
			}, o => Dita.Pick (o, map));
			Assert.Equal (new[] { "ProjectInfoDITA", "OptionsDITA Options...", "SelectStylesheetDITA", "FinishDITA" }, seen);
			Assert.Empty (Ui.Messages);
			Assert.False (finishEarly);
			Assert.True (finishOnLast);
			Assert.Equal ("Import DITA Documents...", w.WizardHeading);
		}

		[Fact]
		public void ClosingSkipsThePageChecks ()
		{
			ImportWizardDialog w = new ImportWizardDialog (true);
			Ui.Show (w, () => {
				// The typed path names no file; cancelling straight away must raise no message, so
				// closing runs no page check.
				Dita.Control<ComboBox> (w, "ImportFileDITA", "sync_attribute_ImportDocument").Text = "/no/such/file.flimpdita";
				return DialogResult.Cancel;
			});
			Assert.Empty (Ui.Messages);
		}

		[Fact]
		public void SavedImportDataIsLoadedIntoTheLaterPages ()
		{
			string folder = Ui.NewFolder ();
			string map = Dita.TwoTopicMap ();
			CatapultImportDitaFile saved = new CatapultImportDitaFile (null);
			saved.SetDefaults ();
			saved.ProjectName = "Saved";
			saved.ProjectFolder = folder;
			saved.Files = new UrlList (new Url (map));
			saved.AutoSync = true;
			saved.Save (new Url (Path.Combine (folder, "saved.flimpdita")));
			ImportWizardDialog w = new ImportWizardDialog ();
			// StartupUrl points the wizard at the saved file, whose values should then fill the
			// later pages.
			w.StartupUrl = saved.SourceUrl;
			string name = null, files = null;
			bool autoSync = false;
			Ui.Show (w, () => {
				Dita.Next (w);
				name = Dita.Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectName").Text;
				Dita.Next (w);
				// Each source row carries its file in Tag; with one file the joined text equals
				// the map path.
				files = string.Join ("|", Dita.Control<DataGridView> (w, "SourceFilesDITA", "sync_attribute_SourceFiles").Rows.Cast<DataGridViewRow> ().Select (r => r.Tag));
				Dita.Next (w);
				autoSync = Dita.Control<CheckBox> (w, "OptionsDITA", "sync_attribute_AutoSync").Checked;
				return DialogResult.Cancel;
			});
			Assert.Equal ("Saved", name);
			Assert.Equal (map, files);
			Assert.True (autoSync);
		}

		[Fact]
		public void ImportDataPageRefusesWhatIsNotAnImportFile ()
		{
			string notXml = Path.Combine (Ui.NewFolder (), "broken.flimpdita");
			File.WriteAllText (notXml, "not xml");
			ImportWizardDialog w = new ImportWizardDialog (true);
			string picked = null;
			var pages = new System.Collections.Generic.List<string> ();
			Ui.Show (w, () => {
				ComboBox box = Dita.Control<ComboBox> (w, "ImportFileDITA", "sync_attribute_ImportDocument");
				// A folder path exists but is not a file, so Next is refused with the "does not
				// exist" message and the page stays.
				box.Text = Path.GetDirectoryName (notXml);
				Dita.Next (w);
				pages.Add (Dita.Current (w));
				// The answer is armed before the click, because the click blocks in the picker's
				// modal loop until the timer answers it.
				Ui.AnswerPicker (notXml);
				Ui.Click (w.FindPage ("ImportFileDITA"), "mPickSource");
				picked = box.Text;
				// The picked file holds no XML, so Next stays on the page and reports a load
				// failure as the second message.
				Dita.Next (w);
				pages.Add (Dita.Current (w));
				return DialogResult.Cancel;
			});
			Assert.Equal (notXml, picked);
			Assert.Equal (new[] { "ImportFileDITA", "ImportFileDITA" }, pages);
			Assert.Contains ("does not exist", Ui.Messages [0]);
			Assert.StartsWith ("Failed to load import document [", Ui.Messages [1]);
		}
	}
}
