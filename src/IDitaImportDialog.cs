using TELTATRO.CoreKit;
using TELTATRO.CatapultDitaImportKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	/// <summary>
	/// What the wizard's pages reach through their root dialog: the import document, the preview
	/// file, the project's stylesheets and the scan of the chosen source files.
	/// </summary>
	public interface IDitaImportDialog
	{
		CatapultImportDitaFile ImportDocument { get; set; }
		IUrl TempUrl { get; set; }
		UrlList CollectStylesheets ();
		bool ScanSourceFiles ();
	}
}
