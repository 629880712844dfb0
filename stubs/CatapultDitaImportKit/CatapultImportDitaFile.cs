// Stand-in for the host's CatapultDitaImportKit (TELTATRO.CatapultDitaImportKit): the DITA import
// settings file (.flimpdita), saved and loaded as XML.
using System;
using System.Globalization;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.XmlStylesKit;

namespace TELTATRO.CatapultDitaImportKit
{
	public class CatapultImportDitaFile : CatapultImportFile
	{
		public const string Extension = "flimpdita";

		public string ProjectName { get; set; }
		public string ProjectFolder { get; set; }
		public Url Stylesheet { get; set; } = new Url ();
		public bool KeepSourceLinks { get; set; }
		public bool AutoSync { get; set; }
		public bool KeepElementIDs { get; set; }
		public bool CreateSeparateTocs { get; set; }
		public bool SaveContentToOneFolder { get; set; }
		public UrlList Files { get; set; } = new UrlList ();
		public UrlTimeStampList GeneratedFiles { get; set; } = new UrlTimeStampList ();
		public DateTime LastImport { get; set; }
		public XmlStylesDocument ImportStyles { get; set; } = XmlStylesDocument.DitaDefaults ();
		public string LastExceptionString { get; private set; }

		public CatapultImportDitaFile (CatapultProject project) : base (project)
		{
		}

		public void SetDefaults ()
		{
			KeepSourceLinks = true;
			AutoSync = false;
			KeepElementIDs = false;
			CreateSeparateTocs = true;
			SaveContentToOneFolder = true;
			ImportStyles = XmlStylesDocument.DitaDefaults ();
		}

		public override void Save (IUrl url)
		{
			XmlDocument doc = new XmlDocument ();
			XmlElement root = doc.CreateElement ("CatapultDitaImport");
			doc.AppendChild (root);
			root.SetAttribute ("ProjectName", ProjectName ?? "");
			root.SetAttribute ("ProjectFolder", ProjectFolder ?? "");
			root.SetAttribute ("Stylesheet", Stylesheet == null ? "" : Stylesheet.ToString ());
			root.SetAttribute ("KeepSourceLinks", KeepSourceLinks.ToString ());
			root.SetAttribute ("AutoSync", AutoSync.ToString ());
			root.SetAttribute ("KeepElementIDs", KeepElementIDs.ToString ());
			root.SetAttribute ("CreateSeparateTocs", CreateSeparateTocs.ToString ());
			root.SetAttribute ("SaveContentToOneFolder", SaveContentToOneFolder.ToString ());
			root.SetAttribute ("LastImport", LastImport.ToString ("o", CultureInfo.InvariantCulture));
			AddUrls (root, "Files", Files);
			AddUrls (root, "CollectedSourceFiles", CollectedSourceFiles);
			XmlElement generated = (XmlElement) root.AppendChild (doc.CreateElement ("GeneratedFiles"));
			foreach (UrlTimeStamp t in GeneratedFiles)
			{
				XmlElement e = (XmlElement) generated.AppendChild (doc.CreateElement ("Url"));
				e.SetAttribute ("Source", t.Url.ToString ());
				e.SetAttribute ("TimeStamp", t.TimeStamp.Ticks.ToString (CultureInfo.InvariantCulture));
			}
			root.AppendChild (root.OwnerDocument.CreateElement ("ImportStyles")).AppendChild (doc.ImportNode (ImportStyles.XmlDocument.DocumentElement, true));
			System.IO.Directory.CreateDirectory (url.ToFolderPath ());
			doc.Save (url.ToString ());
			SourceUrl = url;
		}

		static void AddUrls (XmlElement root, string name, UrlList urls)
		{
			XmlElement list = (XmlElement) root.AppendChild (root.OwnerDocument.CreateElement (name));
			foreach (Url u in urls)
				((XmlElement) list.AppendChild (root.OwnerDocument.CreateElement ("Url"))).SetAttribute ("Source", u.ToString ());
		}

		static UrlList ReadUrls (XmlElement root, string name)
		{
			UrlList list = new UrlList ();
			foreach (XmlElement e in root.SelectNodes (name + "/Url"))
				list.Add (new Url (e.GetAttribute ("Source")));
			return list;
		}

		//! Loads the settings; false, with LastExceptionString set, where the file does not load.
		public bool TryLoad (Url url, bool showErrors)
		{
			try
			{
				XmlDocument doc = new XmlDocument { XmlResolver = null };
				doc.Load (url.ToString ());
				XmlElement root = doc.DocumentElement;
				if (root.Name != "CatapultDitaImport")
					throw new XmlException ("Not a DITA import file: " + url.ToUIString ());
				ProjectName = root.HasAttribute ("ProjectName") && root.GetAttribute ("ProjectName").Length > 0 ? root.GetAttribute ("ProjectName") : null;
				ProjectFolder = root.HasAttribute ("ProjectFolder") && root.GetAttribute ("ProjectFolder").Length > 0 ? root.GetAttribute ("ProjectFolder") : null;
				Stylesheet = new Url (root.GetAttribute ("Stylesheet"));
				KeepSourceLinks = bool.Parse (root.GetAttribute ("KeepSourceLinks"));
				AutoSync = bool.Parse (root.GetAttribute ("AutoSync"));
				KeepElementIDs = bool.Parse (root.GetAttribute ("KeepElementIDs"));
				CreateSeparateTocs = bool.Parse (root.GetAttribute ("CreateSeparateTocs"));
				SaveContentToOneFolder = bool.Parse (root.GetAttribute ("SaveContentToOneFolder"));
				LastImport = DateTime.Parse (root.GetAttribute ("LastImport"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				Files = ReadUrls (root, "Files");
				CollectedSourceFiles = ReadUrls (root, "CollectedSourceFiles");
				GeneratedFiles = new UrlTimeStampList ();
				foreach (XmlElement e in root.SelectNodes ("GeneratedFiles/Url"))
					GeneratedFiles.Add (new UrlTimeStamp (new Url (e.GetAttribute ("Source")), new DateTime (long.Parse (e.GetAttribute ("TimeStamp"), CultureInfo.InvariantCulture), DateTimeKind.Utc)));
				XmlNode styles = root.SelectSingleNode ("ImportStyles/*");
				if (styles != null)
					ImportStyles = new XmlStylesDocument (styles.OuterXml);
				SourceUrl = url;
				return true;
			}
			catch (Exception x)
			{
				LastExceptionString = x.Message;
				return false;
			}
		}
	}
}
