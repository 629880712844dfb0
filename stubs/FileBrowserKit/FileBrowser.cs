// Stand-ins for the host's FileBrowserKit, ReplicatedFileSystemKit and SharePointKit: the file
// picker, the delete progress dialog and the file systems they work on.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.FileBrowserKit
{
	using TELTATRO.ReplicatedFileSystemKit;

	//! Picks files; a caller that answers modals (ModalHost) is handed the picker to set its
	//! SelectedUrls.
	public class FileExplorerFileDialog : IDisposable
	{
		string mFilter = "";

		public string InitialDirectory { get; set; }
		public bool MultiSelect { get; set; }
		public UrlList SelectedUrls { get; set; } = new UrlList ();

		public string FileName
		{
			get { return SelectedUrls.Count == 0 ? "" : SelectedUrls [0].ToFileSystemPath (); }
		}

		public void AddFilterExtensionList (string description, string extensionList)
		{
			string patterns = Url.ExtensionListToPatternList (extensionList);
			mFilter += (mFilter.Length > 0 ? "|" : "") + description + " (" + patterns.Replace (";", ", ") + ")|" + patterns;
		}

		public DialogResult Run (Control owner)
		{
			if (ModalHost.Answer != null)
				return ModalHost.Answer (this);
			using (OpenFileDialog dlg = new OpenFileDialog { Filter = mFilter, Multiselect = MultiSelect, InitialDirectory = InitialDirectory })
			{
				DialogResult result = dlg.ShowDialog (owner);
				if (result == DialogResult.OK)
					SelectedUrls = new UrlList (dlg.FileNames.Select (f => new Url (f)));
				return result;
			}
		}

		public void Dispose () { }
	}

	//! Deletes its SourceUrls on a worker thread and closes when it is done.
	public class DeleteProgressDialog : Dialog
	{
		public UrlList SourceUrls { get; set; }
		public RfsNativeFileSystem Rfs { get; set; }
		public bool Recycle { get; set; }

		public DeleteProgressDialog ()
		{
			EnableBackgroundThread = true;
			Text = "Deleting Files";
			ClientSize = new Size (300, 60);
			Button cancel = new Button { Text = SharedStrings.DialogCancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.Add (cancel);
			CancelButton = cancel;
		}

		protected override void OnDoBackgroundThreadTask (EventArgs e)
		{
			foreach (Url url in SourceUrls)
			{
				Rfs.Delete (url);
				ExecContext.ThrowOnAborted ();
			}
		}

		protected override void OnBackgroundThreadFinished (EventArgs e)
		{
			CloseDialog (Aborted || ExecContext.LastException != null ? DialogResult.Cancel : DialogResult.OK);
		}
	}
}

namespace TELTATRO.ReplicatedFileSystemKit
{
	//! The local file system below a root folder.
	public class RfsNativeFileSystem
	{
		public IUrl Root { get; }

		public RfsNativeFileSystem (IUrl root)
		{
			Root = root;
		}

		//! Deletes the file or folder; a relative url is below the root.
		public void Delete (IUrl url)
		{
			url = url.ToAbsolute (Root);
			if (url.DoesDirectoryExist ())
				FileSystem.Shared.DeleteFolder (url);
			else
				FileSystem.Shared.DeleteFile (url);
		}
	}
}

namespace TELTATRO.SharePointKit
{
	//! The host's file system for SharePoint addresses; local paths go to the local file system.
	public class SharePointFileSystem : FileSystem
	{
		public static new SharePointFileSystem Shared { get; } = new SharePointFileSystem ();
	}
}
