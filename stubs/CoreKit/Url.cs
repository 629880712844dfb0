// Stand-in for the host's CoreKit (TELTATRO.CoreKit): URLs over local file system paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TELTATRO.CoreKit
{
	public interface IUrl
	{
		string Name { get; }
		string NameWithoutExtension { get; }
		string Extension { get; }
		bool IsEmpty { get; }
		IUrl AddFile (string name);
		IUrl AddFolder (string name);
		bool DoesFileExist ();
		bool DoesDirectoryExist ();
		bool HasExtensionIn (string extensionList);
		bool EqualsPlainNoCase (IUrl other);
		Url ToUrl ();
		IUrl ToFolder ();
		IUrl ToRelative (IUrl baseFolder);
		IUrl ToAbsolute (IUrl baseFolder);
		UrlList ToUrlList ();
		string ToFileSystemPath ();
		string ToFolderPath ();
		string ToUIString ();
	}

	//=====================================================================
	//! A file or folder path. ToString gives the plain path, which new Url(string) reads back.
	public class Url : IUrl
	{
		string mPath;

		public object Tag { get; set; }

		public Url () : this ((string) null)
		{
		}

		public Url (string path)
		{
			mPath = path == null ? "" : path.Trim ();
			if (mPath.StartsWith ("file://"))
				mPath = new Uri (mPath).LocalPath;
			if (mPath.Length > 1)
				mPath = mPath.TrimEnd ('/', '\\');
		}

		public Url (string path, int flags, UriKind kind) : this (path)
		{
		}

		public static IUrl UserDocumentsPath
		{
			get { return new Url (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments)); }
		}

		public static IUrl GenerateTemporary (string extension)
		{
			return new Url (Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N") + "." + extension));
		}

		public static IUrl GenerateTemporaryDirectory (string name)
		{
			string path = Path.Combine (Path.GetTempPath (), name + " " + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (path);
			return new Url (path);
		}

		public static string ExtensionListToPatternList (string extensionList)
		{
			return string.Join (";", SplitList (extensionList).Select (e => "*." + e));
		}

		internal static IEnumerable<string> SplitList (string list)
		{
			return (list ?? "").Split (new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select (s => s.Trim ());
		}

		public bool IsEmpty { get { return mPath.Length == 0; } }
		public string Name { get { return Path.GetFileName (mPath); } }
		public string NameWithoutExtension { get { return Path.GetFileNameWithoutExtension (mPath); } }

		public string Extension
		{
			get { return Path.GetExtension (mPath).TrimStart ('.'); }
			set { mPath = Path.ChangeExtension (mPath, value); }
		}

		public Url Clone ()
		{
			Url u = new Url (mPath);
			u.Tag = Tag;
			return u;
		}

		public void AppendFile (string name) { mPath = Path.Combine (mPath, name); }
		public void AppendFolder (string name) { mPath = Path.Combine (mPath, name); }
		public IUrl AddFile (string name) { return new Url (Path.Combine (mPath, name)); }
		public IUrl AddFolder (string name) { return new Url (Path.Combine (mPath, name)); }
		public bool DoesFileExist () { return !IsEmpty && File.Exists (mPath); }
		public bool DoesDirectoryExist () { return !IsEmpty && Directory.Exists (mPath); }

		public bool HasExtensionIn (string extensionList)
		{
			string ext = Extension;
			return SplitList (extensionList).Any (e => string.Equals (e, ext, StringComparison.OrdinalIgnoreCase));
		}

		public bool EqualsPlainNoCase (IUrl other)
		{
			return other != null && string.Equals (mPath, other.ToString (), StringComparison.OrdinalIgnoreCase);
		}

		public Url ToUrl () { return this; }
		public IUrl ToFolder () { return new Url (Path.GetDirectoryName (mPath)); }
		public string ToFolderPath () { return Path.GetDirectoryName (mPath); }
		public string ToFileSystemPath () { return IsEmpty ? "" : Path.GetFullPath (mPath); }
		public string ToUIString () { return mPath; }
		public UrlList ToUrlList () { return new UrlList (this); }

		//! A path below baseFolder becomes relative to it; any other path stays as it is.
		public IUrl ToRelative (IUrl baseFolder)
		{
			string b = baseFolder.ToString () + Path.DirectorySeparatorChar;
			if (mPath.StartsWith (b, StringComparison.Ordinal))
				return new Url (mPath.Substring (b.Length));
			return mPath == baseFolder.ToString () ? new Url ("") : new Url (mPath);
		}

		public IUrl ToAbsolute (IUrl baseFolder)
		{
			return Path.IsPathRooted (mPath) ? new Url (mPath) : new Url (Path.Combine (baseFolder.ToString (), mPath));
		}

		public override string ToString () { return mPath; }
		public override bool Equals (object obj) { return obj is IUrl && obj.ToString () == mPath; }
		public override int GetHashCode () { return mPath.GetHashCode (); }
	}

	//=====================================================================
	public class UrlList : List<Url>
	{
		public UrlList () { }
		public UrlList (IUrl url) { Add (url.ToUrl ()); }
		public UrlList (IEnumerable<Url> urls) : base (urls) { }
		public UrlList (StringList paths) : base (paths.Select (p => new Url (p))) { }

		public UrlList (string list, char delimiter)
		{
			foreach (string s in (list ?? "").Split (delimiter))
				if (s.Trim ().Length > 0)
					Add (new Url (s));
		}

		public void AddUnique (Url url)
		{
			if (!Contains (url))
				Add (url);
		}

		public void AppendUnique (UrlList list)
		{
			foreach (Url u in list)
				AddUnique (u);
		}

		public void RemoveEqual (UrlList list)
		{
			RemoveAll (u => list != null && list.Contains (u));
		}

		public void MakeRelative (IUrl baseFolder)
		{
			for (int i = 0; i < Count; i++)
				this[i] = this[i].ToRelative (baseFolder).ToUrl ();
		}

		public void ReplacePrefix (IUrl oldPrefix, IUrl newPrefix)
		{
			for (int i = 0; i < Count; i++)
				this[i] = this[i].ToRelative (oldPrefix).ToAbsolute (newPrefix).ToUrl ();
		}

		public StringList ToStringList () { return new StringList (this.Select (u => u.ToString ())); }
		public StringList ToFileSystemPathStringList () { return new StringList (this.Select (u => u.ToFileSystemPath ())); }
		public string ToString (string delimiter) { return string.Join (delimiter, this.Select (u => u.ToString ())); }
	}

	public class StringList : List<string>
	{
		public StringList () { }
		public StringList (IEnumerable<string> items) : base (items) { }
	}

	//=====================================================================
	//! A file with the write time it had when it was recorded.
	public class UrlTimeStamp
	{
		public Url Url { get; set; }
		public DateTime TimeStamp { get; set; }

		public UrlTimeStamp (Url url, DateTime timeStamp)
		{
			Url = url;
			TimeStamp = timeStamp;
		}

		public DateTime CurrentTimeStamp
		{
			get { return Url.DoesFileExist () ? File.GetLastWriteTimeUtc (Url.ToString ()) : DateTime.MinValue; }
		}
	}

	public class UrlTimeStampList : List<UrlTimeStamp>
	{
		public UrlTimeStampList () { }

		//! Records each file with its present write time.
		public UrlTimeStampList (UrlList urls)
		{
			foreach (Url u in urls)
			{
				UrlTimeStamp uts = new UrlTimeStamp (u, DateTime.MinValue);
				uts.TimeStamp = uts.CurrentTimeStamp;
				Add (uts);
			}
		}

		public UrlList ToUrlList () { return new UrlList (this.Select (t => t.Url)); }

		//! The entries whose file time differs from the recorded one.
		public UrlTimeStampList ToChangedList ()
		{
			UrlTimeStampList list = new UrlTimeStampList ();
			list.AddRange (this.Where (t => t.CurrentTimeStamp != t.TimeStamp));
			return list;
		}

		public void ReplacePrefix (IUrl oldPrefix, IUrl newPrefix)
		{
			foreach (UrlTimeStamp t in this)
				t.Url = t.Url.ToRelative (oldPrefix).ToAbsolute (newPrefix).ToUrl ();
		}
	}
}
