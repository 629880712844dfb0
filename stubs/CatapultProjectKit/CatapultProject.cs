// Stand-in for the host's CatapultProjectKit (TELTATRO.CatapultProjectKit): a project file (.flprj)
// and its folders, and the project's file types.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.CommonInterfacesKit.SourceControl;

namespace TELTATRO.CatapultProjectKit
{
	public class CatapultProject
	{
		public const string Extension = "flprj";
		public const string ProjectDataFolderName = "Project";
		public const string ImageFileExtensionList = "png;jpg;jpeg;gif;bmp;svg";
		public const string MediaFileExtensionList = ImageFileExtensionList + ";mp3;mp4;wav;avi;swf";

		IUrl mTempFolder;

		//! The project that the host has open, or null.
		public static CatapultProject Current { get; set; }

		public IUrl SourceUrl { get; set; }
		public SourceControlProvider SourceControlProvider { get; set; }

		public string Name { get { return SourceUrl.NameWithoutExtension; } }
		public IUrl BaseUrl { get { return SourceUrl.ToFolder (); } }
		public IUrl ContentFolder { get { return BaseUrl.AddFolder ("Content"); } }
		public IUrl ProjectDataFolder { get { return BaseUrl.AddFolder (ProjectDataFolderName); } }
		public IUrl TocFolder { get { return ProjectDataFolder.AddFolder ("TOCs"); } }
		public IUrl ImportFileFolder { get { return ProjectDataFolder.AddFolder (CatapultImportFile.TypeFolder); } }
		public IUrl ReportsFolder { get { return ProjectDataFolder.AddFolder ("Reports"); } }
		public IUrl RelationshipTableFileFolder { get { return ProjectDataFolder.AddFolder ("Advanced"); } }

		public IUrl TempFolder
		{
			get { return mTempFolder ?? (mTempFolder = Url.GenerateTemporaryDirectory (Name)); }
		}

		//! Writes the project file and makes its folders.
		public void Save ()
		{
			foreach (IUrl folder in new[] { ContentFolder, TocFolder, ImportFileFolder, ReportsFolder })
				Directory.CreateDirectory (folder.ToString ());
			XmlDocument doc = new XmlDocument ();
			doc.AppendChild (doc.CreateElement ("CatapultProject"));
			doc.Save (SourceUrl.ToString ());
		}

		//! Reads the project file; a SourceControl attribute ("Git", "Subversion" or another
		//! provider's name) binds the project to a provider over its folder.
		public static CatapultProject Open (IUrl url)
		{
			XmlDocument doc = new XmlDocument ();
			doc.Load (url.ToString ());
			CatapultProject project = new CatapultProject { SourceUrl = new Url (url.ToFileSystemPath ()) };
			string binding = doc.DocumentElement.GetAttribute ("SourceControl");
			if (binding.Length > 0)
				project.SourceControlProvider = new SourceControlProvider { IsGit = binding == "Git", IsSubversion = binding == "Subversion", WorkingFolder = project.BaseUrl };
			return project;
		}

		public UrlList CollectImports ()
		{
			return FileSystem.Shared.CollectFiles (ImportFileFolder, "*.flimp*", FileTreeOperation.Flat, HiddenAttributeOperation.Include);
		}
	}

	public static class CatapultCssFile
	{
		public const string ExtensionList = "css";
		public const string FilePatterns = "*.css";
	}

	public static class CatapultTocFile
	{
		public const string Extension = "fltoc";
		public const string FilePatterns = "*.fltoc";
	}

	public static class CatapultMasterPageFile
	{
		public const string FilePatterns = "*.flmsp";
	}

	public static class CatapultRelationshipTableFile
	{
		public const string FilePatterns = "*.flrtb";
	}

	//=====================================================================
	//! An XHTML topic of the project.
	public class CatapultTopicFile
	{
		public const string ExtensionList = "htm;html";
		public const string FilePatterns = "*.htm;*.html";

		CatapultProject mProject;
		IUrl mSourceUrl;
		XmlAttribute[] mLinks = new XmlAttribute[0];

		public XmlDocument Document { get; private set; }

		public CatapultTopicFile (CatapultProject project)
		{
			mProject = project;
		}

		public void Load (IUrl url)
		{
			XmlDocument doc = new XmlDocument { XmlResolver = null };
			doc.Load (url.ToString ());
			Document = doc;
			mSourceUrl = url;
		}

		//! Collects the href and src attributes of the topic.
		public void CacheLinkSet ()
		{
			mLinks = Document.SelectNodes ("//@href|//@src").Cast<XmlAttribute> ().ToArray ();
		}

		//! Turns the cached relative links into absolute paths from the topic's folder.
		public void MakeAbsoluteLinks ()
		{
			foreach (XmlAttribute a in mLinks)
				if (a.Value.Length > 0 && !a.Value.StartsWith ("#") && !Uri.IsWellFormedUriString (a.Value, UriKind.Absolute) && !Path.IsPathRooted (a.Value))
				{
					string[] parts = a.Value.Split (new[] { '#' }, 2);
					a.Value = new Url (parts [0]).ToAbsolute (mSourceUrl.ToFolder ()).ToFileSystemPath () + (parts.Length > 1 ? "#" + parts [1] : "");
				}
		}
	}

	//=====================================================================
	//! An import settings file of the project, kept in the project's Imports folder.
	public abstract class CatapultImportFile
	{
		public const string TypeFolder = "Imports";

		protected CatapultProject mProject;

		public IUrl SourceUrl { get; set; }
		public UrlList CollectedSourceFiles { get; set; } = new UrlList ();

		protected CatapultImportFile (CatapultProject project)
		{
			mProject = project;
		}

		public abstract void Save (IUrl url);
	}
}
