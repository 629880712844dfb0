// The host's part: opens the DITA import wizard the way the host's menu, file-open and drop do,
// and runs the auto-reimport without UI.
using System;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CoreKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CatapultDitaImportKit;
using TELTATRO.CatapultDitaImportUserInterfaceKit;

public static class Program
{
	const string Usage = "usage: DitaImportExample [PROJECT.flprj] [FILE.flimpdita|FILE.ditamap|FILE.dita | --drop FILE... | --reimport IMPORTFILE]";

	[STAThread]
	static int Main (string[] args)
	{
		int i = 0;
		if (i < args.Length && args [i].EndsWith ("." + CatapultProject.Extension, StringComparison.OrdinalIgnoreCase))
			CatapultProject.Current = CatapultProject.Open (new Url (args [i++]));
		if (i < args.Length && args [i] == "--reimport" && CatapultProject.Current != null && i + 2 == args.Length)
			return Reimport (CatapultProject.Current, new Url (args [i + 1]));

		UrlList dropped = null;
		Url startup = null;
		if (i < args.Length && args [i] == "--drop" && CatapultProject.Current != null && i + 1 < args.Length)
			dropped = new UrlList (args.Skip (i + 1).Select (a => new Url (System.IO.Path.GetFullPath (a))));
		else if (i + 1 == args.Length && new Url (args [i]).HasExtensionIn ("flimpdita;ditamap;dita"))
			startup = new Url (System.IO.Path.GetFullPath (args [i]));
		else if (i < args.Length)
		{
			Console.Error.WriteLine (Usage);
			return 2;
		}
		System.Windows.Forms.Application.EnableVisualStyles ();
		ImportWizardDialog wizard = new ImportWizardDialog ();
		wizard.DroppedUrls = dropped;
		wizard.StartupUrl = startup;
		if (wizard.Run (null) != DialogResult.OK)
			return 1;
		Console.WriteLine ("Imported into " + wizard.ProjectFileUrl.ToFileSystemPath ());
		return 0;
	}

	//! The host's auto-reimport before output: the sources of an import whose AutoSync is on are
	//! imported again into the project without UI, replacing the earlier outputs.
	static int Reimport (CatapultProject project, Url importFile)
	{
		CatapultImportDitaFile doc = new CatapultImportDitaFile (project);
		if (!doc.TryLoad (importFile, false))
		{
			Console.Error.WriteLine (doc.LastExceptionString);
			return 1;
		}
		if (!doc.AutoSync)
		{
			Console.WriteLine ("Auto-reimport is off for " + importFile.ToFileSystemPath () + ": nothing imported.");
			return 0;
		}
		bool ok = CreateReimportController (project, doc).ImportAsync ().Result;
		foreach (string line in ExecContext.Shared.Lines)
			Console.WriteLine (line);
		Console.WriteLine ((ok ? "Reimported into " : "Reimport failed: ") + project.SourceUrl.ToFileSystemPath ());
		return ok ? 0 : 1;
	}

	//! A controller that imports the document's sources again into the project without UI,
	//! deleting the earlier outputs first.
	public static ImporterController CreateReimportController (CatapultProject project, CatapultImportDitaFile doc)
	{
		ImporterController controller = new ImporterController (null);
		controller.CatapultProject = project;
		controller.RunWithoutUI = true;
		controller.DeleteOld = true;
		controller.ImportDocument = doc;
		controller.SourceFiles = doc.Files;
		controller.OutputFiles = doc.GeneratedFiles;
		controller.TempFolder = Url.GenerateTemporaryDirectory ("DITA Import");
		controller.RealTargetFolder = project.BaseUrl;
		IUrl css = project.ContentFolder.AddFolder ("Resources").AddFolder ("Stylesheets").AddFile (doc.Stylesheet.Name);
		if (!doc.Stylesheet.IsEmpty && css.DoesFileExist ())
			controller.PrimaryCss = css;
		return controller;
	}
}
