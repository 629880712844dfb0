// Stand-ins for the host's XML kits (TELTATRO.XmlKit, XmlFormatKit, XmlStylesKit,
// XmlStylesEditorKit, CssKit) and the DITA conversion styles editor
// (TELTATRO.CatapultDitaImportStylesEditorKit).
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlKit
{
	public static class XmlDocumentWrapper
	{
		public static void SaveAsXhtml (XmlDocument doc, IUrl url)
		{
			using (XmlWriter w = XmlWriter.Create (url.ToString (), new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
				doc.Save (w);
		}
	}

	public static class XmlNodeCreator
	{
		//! The text with XML's special characters escaped.
		public static string ToXmlText (string text)
		{
			return SecurityElement.Escape (text);
		}
	}
}

namespace TELTATRO.XmlFormatKit
{
	public class DocumentFormatter
	{
		//! Puts its number before each item of an ordered list.
		public void FormatAutoNumbers (XmlDocument doc)
		{
			foreach (XmlElement ol in doc.SelectNodes ("//*[local-name()='ol']"))
			{
				int n = 1;
				foreach (XmlElement li in ol.ChildNodes.OfType<XmlElement> ().Where (e => e.LocalName == "li"))
					li.PrependChild (doc.CreateTextNode ((n++) + ". "));
			}
		}
	}
}

namespace TELTATRO.CssKit
{
	public class CssStylesheet
	{
		public IUrl SourceUrl { get; private set; }
		public string Text { get; private set; }

		public void Load (IUrl url, bool showErrors)
		{
			Text = File.ReadAllText (url.ToString ());
			SourceUrl = url;
		}
	}
}

namespace TELTATRO.XmlStylesKit
{
	//! A styles document: which XHTML element each source element becomes.
	public class XmlStylesDocument
	{
		public XmlDocument XmlDocument { get; private set; }

		public XmlStylesDocument (string xml)
		{
			XmlDocument = new XmlDocument ();
			XmlDocument.LoadXml (xml);
		}

		public static XmlStylesDocument DitaDefaults ()
		{
			return new XmlStylesDocument ("<Styles><Style Name=\"title\" Tag=\"h1\" /><Style Name=\"shortdesc\" Tag=\"p\" /><Style Name=\"p\" Tag=\"p\" />"
				+ "<Style Name=\"ul\" Tag=\"ul\" /><Style Name=\"ol\" Tag=\"ol\" /><Style Name=\"li\" Tag=\"li\" /><Style Name=\"section\" Tag=\"div\" />"
				+ "<Style Name=\"b\" Tag=\"b\" /><Style Name=\"i\" Tag=\"i\" /><Style Name=\"codeblock\" Tag=\"pre\" /><Style Name=\"note\" Tag=\"p\" /></Styles>");
		}

		//! The XHTML element for a source element, or null where it has no style.
		public string GetTag (string name)
		{
			XmlElement e = XmlDocument.SelectNodes ("/Styles/Style").Cast<XmlElement> ().FirstOrDefault (s => s.GetAttribute ("Name") == name);
			return e == null ? null : e.GetAttribute ("Tag");
		}

		public XmlStylesDocument Clone ()
		{
			return new XmlStylesDocument (XmlDocument.OuterXml);
		}
	}

	public class XmlComputedStylesDocument
	{
		public XmlStylesDocument SourceDocument { get; private set; }

		public XmlComputedStylesDocument (XmlStylesDocument source)
		{
			SourceDocument = source;
		}
	}
}

namespace TELTATRO.XmlStylesEditorKit
{
	using TELTATRO.XmlStylesKit;

	//! The host's styles editor. This stand-in edits the styles' XML text; OK hands back the edited
	//! document as ComputedDocument.
	public class XmlStylesEditor : Editor
	{
		protected TextBox mText = new TextBox { Name = "mText", Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, AcceptsReturn = true };

		public XmlComputedStylesDocument ComputedDocument { get; private set; }

		public XmlStylesEditor ()
		{
			Text = "Styles";
			ClientSize = new Size (520, 400);
			Controls.Add (mText);
			AddOkCancelButtons ();
		}

		protected void OpenDocument (XmlStylesDocument doc)
		{
			mText.Text = doc.XmlDocument.OuterXml;
		}

		protected override void OnValidateInput (System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				ComputedDocument = new XmlComputedStylesDocument (new XmlStylesDocument (mText.Text));
			}
			catch (XmlException x)
			{
				UA.ReportException (x.Message);
				e.Cancel = true;
			}
		}
	}
}

namespace TELTATRO.CatapultDitaImportStylesEditorKit
{
	using TELTATRO.CatapultDitaImportKit;

	//! Edits the conversion styles of the import document that the opened url carries as its Tag.
	public class CatapultDitaImportStylesEditor : TELTATRO.XmlStylesEditorKit.XmlStylesEditor
	{
		public override void Open (Url url)
		{
			Text = "Conversion Styles";
			OpenDocument (((CatapultImportDitaFile) url.Tag).ImportStyles);
		}
	}
}
