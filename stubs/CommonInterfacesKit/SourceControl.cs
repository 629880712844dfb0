// Stand-in for the host's CommonInterfacesKit (TELTATRO.CommonInterfacesKit): the importer
// interface and a plain source control provider over a local folder, where a checked-in file is
// read-only and checking it out makes it writable. A project has no provider by default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit
{
	public interface IImporter
	{
		bool Failed { get; set; }
		void Import ();
	}
}

namespace TELTATRO.CommonInterfacesKit.SourceControl
{
	public enum CheckOutAction { ListedFilesOnly }
	public enum KeepCheckedOutActionType { None, ByOther }

	public class SourceControlItem
	{
		public Url Url { get; set; }
		public DateTime TimeStamp { get; set; }
	}

	public class SourceControlProvider
	{
		public bool IsGit { get; set; }
		public bool IsSubversion { get; set; }
		public IUrl WorkingFolder { get; set; }
		public KeepCheckedOutActionType KeepCheckedOutAction { get; set; }
		public Dictionary<Url, SourceControlItem> ItemMap { get; } = new Dictionary<Url, SourceControlItem> ();
		public Dictionary<Url, DateTime> Watches { get; } = new Dictionary<Url, DateTime> ();

		//! Makes the files that exist writable.
		public virtual bool CheckOut (UrlList files, bool showDialogs, bool silent, ExecContext context)
		{
			foreach (Url url in files.Where (u => u.DoesFileExist ()))
			{
				File.SetAttributes (url.ToString (), FileAttributes.Normal);
				if (context != null)
					context.LogStandard ("Checked out {0}", url.ToFileSystemPath ());
			}
			return true;
		}

		//! Makes the files (and the files in listed folders) read-only.
		public virtual void CheckIn (UrlList files)
		{
			foreach (Url url in files)
			{
				IEnumerable<string> paths = url.DoesDirectoryExist () ? Directory.GetFiles (url.ToString (), "*", SearchOption.AllDirectories) : new[] { url.ToString () };
				foreach (string path in paths.Where (File.Exists))
					File.SetAttributes (path, FileAttributes.ReadOnly);
			}
		}

		public virtual void RefreshWatch (Url url)
		{
			Watches [url] = url.DoesFileExist () ? File.GetLastWriteTimeUtc (url.ToString ()) : DateTime.MinValue;
		}

		public virtual SourceControlItem GetItem (Url url)
		{
			return new SourceControlItem {
				Url = url,
				TimeStamp = url.DoesFileExist () ? File.GetLastWriteTimeUtc (url.ToString ()) : DateTime.MinValue
			};
		}

		//! The writable files below the folder.
		public virtual UrlList GetPendingChanges (IUrl folder, bool recursive)
		{
			return new UrlList (FileSystem.Shared.CollectFiles (folder, "*", recursive ? FileTreeOperation.Recursive : FileTreeOperation.Flat, HiddenAttributeOperation.Include)
				.Where (u => !FileSystem.Shared.IsReadOnly (u)));
		}
	}
}
