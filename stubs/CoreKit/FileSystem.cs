// Stand-in for the host's CoreKit (TELTATRO.CoreKit): file system operations over System.IO.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TELTATRO.CoreKit
{
	public enum FileTreeOperation { Flat, Recursive }
	public enum HiddenAttributeOperation { Exclude, Include }
	public enum FileCopy { OverwriteExistingFile, DoNotOverwriteExistingFile }
	public enum FolderCopy { WhenNotEmpty }
	public enum ReadOnlyAction { Keep, Override }
	public enum PostCopyAction { DoNotUpdateUnChangedFiles }

	public class FileSystem
	{
		public static FileSystem Shared { get; } = new FileSystem ();

		public UrlList CollectFiles (IUrl folder, string patternList, FileTreeOperation tree, HiddenAttributeOperation hidden)
		{
			UrlList list = new UrlList ();
			if (!folder.DoesDirectoryExist ())
				return list;
			SearchOption option = tree == FileTreeOperation.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			foreach (string pattern in Url.SplitList (patternList))
				foreach (string file in Directory.GetFiles (folder.ToString (), pattern, option))
					if (hidden == HiddenAttributeOperation.Include || (File.GetAttributes (file) & FileAttributes.Hidden) == 0)
						list.AddUnique (new Url (file));
			return list;
		}

		//! Copies the files below src that match pattern into target; folders are made only for
		//! the files copied into them.
		public void CopyContents (FileCopy copy, IUrl src, IUrl target, string pattern, StringList exclude, FileTreeOperation tree,
			FolderCopy folders, ReadOnlyAction readOnly, PostCopyAction post, ExecContext context)
		{
			SearchOption option = tree == FileTreeOperation.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			foreach (string file in Directory.GetFiles (src.ToString (), pattern, option))
			{
				IUrl relative = new Url (file).ToRelative (src);
				if (exclude != null && exclude.Contains (relative.ToString ()))
					continue;
				IUrl to = relative.ToAbsolute (target);
				if (to.DoesFileExist () && copy == FileCopy.DoNotOverwriteExistingFile)
					continue;
				if (IsReadOnly (to))
				{
					if (readOnly == ReadOnlyAction.Keep)
						continue;
					File.SetAttributes (to.ToString (), FileAttributes.Normal);
				}
				CopyFile (new Url (file), to);
				if (context != null)
					context.LogStandard ("{0}", to.ToFileSystemPath ());
			}
		}

		public void CopyFile (IUrl src, IUrl target)
		{
			Directory.CreateDirectory (target.ToFolderPath ());
			File.Copy (src.ToString (), target.ToString (), true);
		}

		public void DeleteFile (IUrl url)
		{
			if (url.DoesFileExist ())
			{
				File.SetAttributes (url.ToString (), FileAttributes.Normal);
				File.Delete (url.ToString ());
			}
		}

		public void DeleteFolder (IUrl folder)
		{
			if (folder.DoesDirectoryExist ())
				Directory.Delete (folder.ToString (), true);
		}

		public bool DoesDirectoryExist (IUrl url) { return url.DoesDirectoryExist (); }

		public bool IsReadOnly (IUrl url)
		{
			return url.DoesFileExist () && (File.GetAttributes (url.ToString ()) & FileAttributes.ReadOnly) != 0;
		}

		//! Opens the file with the first command that the settings register for its extension.
		public void SendFile (string verb, IUrl url)
		{
			OpenWithCommandList commands = Registry.GetOpenWithList (url, false);
			if (commands.Count > 0)
				Process.Start (commands [0], "\"" + url.ToFileSystemPath () + "\"");
		}

		public void SetLastWriteTime (IUrl url, DateTime time)
		{
			File.SetLastWriteTime (url.ToString (), time);
		}

		public bool TryDeleteFile (IUrl url)
		{
			try { DeleteFile (url); return true; }
			catch (Exception) { return false; }
		}

		public bool TryWriteToDisk (string text, IUrl url)
		{
			try { Directory.CreateDirectory (url.ToFolderPath ()); File.WriteAllText (url.ToString (), text); return true; }
			catch (Exception) { return false; }
		}

		public bool TryWriteToDisk (Stream stream, IUrl url)
		{
			using (StreamReader reader = new StreamReader (stream))
				return TryWriteToDisk (reader.ReadToEnd (), url);
		}
	}

	public class OpenWithCommandList : StringList
	{
	}

	//=====================================================================
	//! The host's settings, kept as "key=value" lines in a file under the user's profile.
	public static class Registry
	{
		static readonly object mLock = new object ();

		static string FilePath
		{
			get { return Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), "TELTATRO", "settings.txt"); }
		}

		public static string GetString (string key, string defaultValue)
		{
			lock (mLock)
			{
				if (File.Exists (FilePath))
					foreach (string line in File.ReadAllLines (FilePath))
						if (line.StartsWith (key + "=", StringComparison.Ordinal))
							return line.Substring (key.Length + 1).Replace ("\\n", "\n");
			}
			return defaultValue;
		}

		public static void Set (string key, string value)
		{
			lock (mLock)
			{
				Directory.CreateDirectory (Path.GetDirectoryName (FilePath));
				var lines = File.Exists (FilePath) ? File.ReadAllLines (FilePath).Where (l => !l.StartsWith (key + "=", StringComparison.Ordinal)).ToList () : new System.Collections.Generic.List<string> ();
				if (value != null)
					lines.Add (key + "=" + value.Replace ("\n", "\\n"));
				File.WriteAllLines (FilePath, lines);
			}
		}

		//! The commands registered under "OpenWith.<extension>", separated by ';'.
		public static OpenWithCommandList GetOpenWithList (IUrl url, bool includeAll)
		{
			OpenWithCommandList list = new OpenWithCommandList ();
			list.AddRange (Url.SplitList (GetString ("OpenWith." + url.Extension.ToLowerInvariant (), null)));
			return list;
		}
	}
}
