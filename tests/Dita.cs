using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultDitaImportUserInterfaceKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;

namespace DitaImportTests
{
	//! DITA sources and wizard steps that the tests share.
	public static class Dita
	{
		public static string Topic (string folder, string name, string title, string body)
		{
			string path = Path.Combine (folder, name + ".dita");
			File.WriteAllText (path, "<?xml version=\"1.0\"?>\n<!DOCTYPE concept PUBLIC \"-//OASIS//DTD DITA Concept//EN\" \"concept.dtd\">\n<concept id=\"" + name + "\"><title>" + title + "</title><conbody>" + body + "</conbody></concept>");
			return path;
		}

		//! A map whose topicrefs name the given topic files in order.
		public static string Map (string folder, string name, params string[] topics)
		{
			string path = Path.Combine (folder, name + ".ditamap");
			File.WriteAllText (path, "<?xml version=\"1.0\"?>\n<map><title>" + name + "</title>" + string.Concat (topics.Select (t => "<topicref href=\"" + Path.GetFileName (t) + "\"/>")) + "</map>");
			return path;
		}

		//! A map with two topics in a new folder.
		public static string TwoTopicMap ()
		{
			string folder = Ui.NewFolder ();
			return Map (folder, "guide", Topic (folder, "intro", "Introduction", "<p>Welcome.</p><ul><li>One</li><li>Two</li></ul>"), Topic (folder, "setup", "Setup", "<section><title>Steps</title><p>Run it.</p></section>"));
		}

		//! A saved project with a stylesheet, made the host's open project.
		public static CatapultProject OpenProject ()
		{
			string folder = Path.Combine (Ui.NewFolder (), "Manual");
			CatapultProject project = new CatapultProject { SourceUrl = new Url (Path.Combine (folder, "Manual.flprj")) };
			project.Save ();
			File.WriteAllText (Path.Combine (folder, "Content", "main.css"), "p { color: red; }");
			CatapultProject.Current = project;
			return project;
		}

		public static string Current (WizardDialog w)
		{
			return new[] { "ImportFileDITA", "ProjectInfoDITA", "SourceFilesDITA", "OptionsDITA", "SelectStylesheetDITA", "FinishDITA" }.First (n => w.FindPage (n).Visible);
		}

		public static void Next (WizardDialog w) { Ui.Click (w, "mNext"); }

		public static T Control<T> (WizardDialog w, string page, string name) where T : Control
		{
			return Ui.Find<T> (w.FindPage (page), name);
		}

		//! Sets the project page to a new project in a new folder and moves to the source files.
		public static void ToSourceFiles (WizardDialog w)
		{
			Next (w);
			Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectFolder").Text = Ui.NewFolder ();
			Control<ComboBox> (w, "ProjectInfoDITA", "sync_attribute_ProjectName").Text = "Imported";
			Next (w);
		}

		//! Answers the source files page's Add Files picker with the given files.
		public static DialogResult Pick (object o, params string[] files)
		{
			((TELTATRO.FileBrowserKit.FileExplorerFileDialog) o).SelectedUrls = new UrlList (files.Select (f => new Url (f)));
			return DialogResult.OK;
		}
	}

	//! Each test starts and ends with no project open in the host.
	public abstract class HostTest : System.IDisposable
	{
		protected HostTest ()
		{
			CatapultProject.Current = null;
		}

		public void Dispose ()
		{
			CatapultProject.Current = null;
		}
	}
}
