// Stand-in for the host's CatapultDitaImportKit (TELTATRO.CatapultDitaImportKit): the DITA
// converter. Each topic reached from the source files (a map's topicrefs in order) becomes an
// XHTML topic under the temporary project's Content folder, and each map a TOC. The images that a
// topic shows are copied beside the converted topic.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.CssKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.XmlStylesKit;

namespace TELTATRO.CatapultDitaImportKit
{
	public class DitaImporter : IImporter
	{
		const string Xhtml = "http://www.w3.org/1999/xhtml";
		XmlStylesDocument mStyles;

		public CatapultProject Project { get; set; }
		public CatapultProject TemporaryProject { get; set; }
		public CatapultImportDitaFile ImportDocument { get; set; }
		public UrlList SourceUrls { get; set; } = new UrlList ();
		public bool NewProjectImport { get; set; }
		public StringList NonOverwritableFiles { get; set; } = new StringList ();
		public CssStylesheet PrimaryCss { get; set; }
		public bool Failed { get; set; }
		public UrlList OutputUrls { get; private set; } = new UrlList ();
		public UrlList FilesToConvert { get; private set; } = new UrlList ();
		public ExecContext ExecContext { get; set; } = ExecContext.Shared;

		public string ImportName
		{
			get { return ImportDocument == null || ImportDocument.SourceUrl == null ? null : ImportDocument.SourceUrl.NameWithoutExtension; }
		}

		public Task ImportAsync ()
		{
			return Task.Run (() => Import ());
		}

		public void Import ()
		{
			Failed = false;
			OutputUrls = new UrlList ();
			FilesToConvert = new UrlList ();
			mStyles = ImportDocument.ImportStyles;
			IUrl sourceRoot = SourceUrls.Count > 0 ? SourceUrls [0].ToFolder () : null;
			foreach (Url source in SourceUrls)
			{
				ExecContext.ThrowOnAborted ();
				XmlDocument doc = Read (source);
				if (doc == null)
					return;
				if (!source.HasExtensionIn ("ditamap"))
				{
					if (ConvertTopic (source, doc, sourceRoot) == null)
						return;
					continue;
				}
				XmlDocument toc = new XmlDocument ();
				toc.AppendChild (toc.CreateElement ("CatapultToc"));
				if (!ConvertRefs (doc.DocumentElement, source.ToFolder (), sourceRoot, toc.DocumentElement))
					return;
				Write (TemporaryProject.TocFolder.AddFile (source.NameWithoutExtension + "." + CatapultTocFile.Extension), toc.Save);
			}
		}

		//! Follows the map's references in order; each becomes a TOC entry under its parent's.
		bool ConvertRefs (XmlElement parent, IUrl mapFolder, IUrl sourceRoot, XmlElement tocParent)
		{
			foreach (XmlElement e in parent.ChildNodes.OfType<XmlElement> ())
			{
				XmlElement entry = tocParent;
				string href = e.GetAttribute ("href");
				if (href.Length > 0 && (e.GetAttribute ("format").Length == 0 || e.GetAttribute ("format") == "dita"))
				{
					ExecContext.ThrowOnAborted ();
					Url topic = new Url (new Url (href.Split ('#') [0]).ToAbsolute (mapFolder).ToFileSystemPath ());
					XmlDocument doc = Read (topic);
					string link = doc == null ? null : ConvertTopic (topic, doc, sourceRoot);
					if (link == null)
						return false;
					entry = (XmlElement) tocParent.AppendChild (tocParent.OwnerDocument.CreateElement ("TocEntry"));
					entry.SetAttribute ("Title", e.GetAttribute ("navtitle").Length > 0 ? e.GetAttribute ("navtitle") : TitleOf (doc.DocumentElement));
					entry.SetAttribute ("Link", "/" + link);
				}
				if (!ConvertRefs (e, mapFolder, sourceRoot, entry))
					return false;
			}
			return true;
		}

		XmlDocument Read (Url url)
		{
			FilesToConvert.AddUnique (url);
			ExecContext.LogStandard ("Reading {0}...", url.ToFileSystemPath ());
			try
			{
				XmlDocument doc = new XmlDocument ();
				using (XmlReader reader = XmlReader.Create (url.ToString (), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
					doc.Load (reader);
				return doc;
			}
			catch (Exception x)
			{
				Failed = true;
				ExecContext.LogException (new LogEntry { Subsystem = "DITA Importer", Message = x.Message });
				return null;
			}
		}

		static string TitleOf (XmlElement topic)
		{
			XmlNode title = topic.SelectSingleNode ("title");
			return title == null ? "" : title.InnerText.Trim ();
		}

		//! Writes the XHTML topic; returns its path relative to the project, or null on failure.
		string ConvertTopic (Url source, XmlDocument dita, IUrl sourceRoot)
		{
			string folder = "Content";
			IUrl below = source.ToFolder ().ToRelative (sourceRoot);
			if (!ImportDocument.SaveContentToOneFolder && below.ToString () != source.ToFolder ().ToString ())
				folder = Path.Combine (folder, below.ToString ());
			string relative = Path.Combine (folder, source.NameWithoutExtension + ".htm");

			XmlDocument doc = new XmlDocument ();
			XmlElement html = (XmlElement) doc.AppendChild (doc.CreateElement ("html", Xhtml));
			XmlElement head = (XmlElement) html.AppendChild (doc.CreateElement ("head", Xhtml));
			head.AppendChild (doc.CreateElement ("title", Xhtml)).InnerText = TitleOf (dita.DocumentElement);
			if (PrimaryCss != null)
			{
				XmlElement link = (XmlElement) head.AppendChild (doc.CreateElement ("link", Xhtml));
				link.SetAttribute ("rel", "stylesheet");
				link.SetAttribute ("type", "text/css");
				link.SetAttribute ("href", RelativeLink (relative, PrimaryCss.SourceUrl));
			}
			if (ImportDocument.KeepSourceLinks)
			{
				XmlElement meta = (XmlElement) head.AppendChild (doc.CreateElement ("meta", Xhtml));
				meta.SetAttribute ("name", "source");
				meta.SetAttribute ("content", source.ToFileSystemPath ());
			}
			XmlElement body = (XmlElement) html.AppendChild (doc.CreateElement ("body", Xhtml));
			foreach (XmlNode n in dita.DocumentElement.ChildNodes)
				if (n.LocalName == "title" || n.LocalName == "shortdesc" || n.LocalName.EndsWith ("body"))
					Convert (n, body, 1);
			foreach (XmlElement img in doc.GetElementsByTagName ("img", Xhtml).Cast<XmlElement> ().ToList ())
				if (!CopyImage (source, relative, img.GetAttribute ("src")))
					return null;
			return Write (TemporaryProject.BaseUrl.AddFile (relative), doc.Save) ? relative : null;
		}

		//! Copies the image from beside the source topic to the same path beside the converted one.
		bool CopyImage (Url topic, string relative, string src)
		{
			Url image = new Url (new Url (src).ToAbsolute (topic.ToFolder ()).ToFileSystemPath ());
			FilesToConvert.AddUnique (image);
			IUrl copy = new Url (Path.GetFullPath (Path.Combine (TemporaryProject.BaseUrl.ToString (), Path.GetDirectoryName (relative), src)));
			return Write (copy, path => File.Copy (image.ToString (), path, true));
		}

		//! Copies a DITA node into the XHTML parent, each element as the tag that the styles give it
		//! (a title one heading level below its section); elements without a style keep only their
		//! content.
		void Convert (XmlNode node, XmlElement parent, int level)
		{
			if (node is XmlText || node is XmlWhitespace || node is XmlSignificantWhitespace)
			{
				parent.AppendChild (parent.OwnerDocument.CreateTextNode (node.Value));
				return;
			}
			if (!(node is XmlElement))
				return;
			XmlElement source = (XmlElement) node;
			if (source.LocalName == "image" && source.HasAttribute ("href"))
			{
				XmlElement img = (XmlElement) parent.AppendChild (parent.OwnerDocument.CreateElement ("img", Xhtml));
				img.SetAttribute ("src", source.GetAttribute ("href"));
				return;
			}
			string tag = mStyles.GetTag (source.LocalName);
			if (tag != null && source.LocalName == "title" && level > 1)
				tag = "h" + Math.Min (level, 6);
			XmlElement target = parent;
			if (tag != null)
			{
				target = (XmlElement) parent.AppendChild (parent.OwnerDocument.CreateElement (tag, Xhtml));
				if (ImportDocument.KeepElementIDs && source.HasAttribute ("id"))
					target.SetAttribute ("id", source.GetAttribute ("id"));
			}
			foreach (XmlNode child in source.ChildNodes)
				Convert (child, target, source.LocalName == "section" ? level + 1 : level);
		}

		string RelativeLink (string topic, IUrl target)
		{
			IUrl relative = target.ToRelative (Project.BaseUrl);
			if (relative.ToString () == target.ToString ())
				relative = target.ToRelative (TemporaryProject.BaseUrl);
			Uri from = new Uri ("file:///project/" + topic.Replace ('\\', '/'));
			return Uri.UnescapeDataString (from.MakeRelativeUri (new Uri (new Uri ("file:///project/"), relative.ToString ().Replace ('\\', '/'))).ToString ());
		}

		//! Writes the file unless it is one that must not be overwritten.
		bool Write (IUrl url, Action<string> save)
		{
			string relative = url.ToRelative (TemporaryProject.BaseUrl).ToString ().Replace ('\\', '/');
			if (NonOverwritableFiles.Any (f => string.Equals (f.Replace ('\\', '/'), relative, StringComparison.OrdinalIgnoreCase)))
			{
				ExecContext.LogStandard ("Skipped {0}: the project's file is kept.", relative);
				return true;
			}
			try
			{
				Directory.CreateDirectory (url.ToFolderPath ());
				save (url.ToString ());
				OutputUrls.Add (url.ToUrl ());
				ExecContext.LogStandard ("Wrote {0}", relative);
				return true;
			}
			catch (Exception x)
			{
				Failed = true;
				ExecContext.LogException (new LogEntry { Subsystem = "DITA Importer", Message = x.Message });
				return false;
			}
		}
	}
}
