// Stand-in for the host's AppKit (TELTATRO.AppKit): a wizard that shows its pages one at a time
// under a heading, with Back, Next, Finish and Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class WizardDialog : Dialog
	{
		List<KeyValuePair<string, Dialog>> mPages = new List<KeyValuePair<string, Dialog>> ();
		Stack<string> mHistory = new Stack<string> ();
		string mCurrent;
		string mNextPage;
		Label mHeading = new Label ();
		Label mSubheading = new Label ();
		Panel mPagePanel = new Panel ();
		Button mBack = new Button ();
		Button mNext = new Button ();
		Button mFinish = new Button ();
		Button mCancelWizard = new Button ();

		public bool IsGoingBack { get; private set; }
		public bool InClosing { get; private set; }
		public string FinishAction { get; set; }

		public string WizardHeading
		{
			get { return mHeading.Text; }
			set { mHeading.Text = value; }
		}

		public string WizardSubheading
		{
			get { return mSubheading.Text; }
			set { mSubheading.Text = value; }
		}

		//! The outermost wizard; the wizard itself when it is not a page of another.
		public WizardDialog ParentWizard
		{
			get { return WizardDialog == null ? this : WizardDialog.ParentWizard; }
		}

		public WizardDialog ()
		{
			ClientSize = new Size (640, 480);
			Panel top = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White };
			mHeading.SetBounds (12, 8, 600, 20);
			mHeading.Font = new Font (Font, FontStyle.Bold);
			mSubheading.SetBounds (24, 30, 590, 20);
			top.Controls.AddRange (new Control[] { mHeading, mSubheading });
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding (6) };
			mCancelWizard.Text = SharedStrings.DialogCancel;
			mCancelWizard.Name = "mCancelWizard";
			mCancelWizard.DialogResult = DialogResult.Cancel;
			mFinish.Text = "Finish";
			mFinish.Name = "mFinish";
			mNext.Text = "Next >";
			mNext.Name = "mNext";
			mBack.Text = "< Back";
			mBack.Name = "mBack";
			buttons.Controls.AddRange (new Control[] { mCancelWizard, mFinish, mNext, mBack });
			mPagePanel.Dock = DockStyle.Fill;
			Controls.Add (mPagePanel);
			Controls.Add (buttons);
			Controls.Add (top);
			CancelButton = mCancelWizard;
			mBack.Click += (s, e) => GoBack ();
			mNext.Click += (s, e) => GoNext ();
			mFinish.Click += (s, e) => { if (GetNextPage (mCurrent) == null) OnFinish (); };
		}

		public void AddPage (Dialog page, string name)
		{
			page.TopLevel = false;
			page.FormBorderStyle = FormBorderStyle.None;
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			page.mWizard = this;
			mPages.Add (new KeyValuePair<string, Dialog> (name, page));
			mPagePanel.Controls.Add (page);
		}

		public Dialog FindPage (string name)
		{
			return mPages.Where (p => p.Key == name).Select (p => p.Value).FirstOrDefault ();
		}

		public void SelectPage (string name)
		{
			Dialog page = FindPage (name);
			if (page == null)
				return;
			if (mCurrent != null && mCurrent != name)
			{
				mHistory.Push (mCurrent);
				FindPage (mCurrent).Visible = false;
			}
			mCurrent = name;
			page.InitDialog ();
			page.Visible = true;
			page.ShowAsCurrent ();
			UpdateButtons ();
		}

		public void SetNextPage (string name)
		{
			mNextPage = name;
			UpdateButtons ();
		}

		//! The page that Next leads to from the given one; null where the wizard ends.
		public virtual string GetNextPage (string currentPage)
		{
			return mNextPage;
		}

		void UpdateButtons ()
		{
			bool last = mCurrent == null || GetNextPage (mCurrent) == null;
			mNext.Enabled = !last;
			mFinish.Enabled = last;
			mBack.Enabled = mHistory.Count > 0;
			AcceptButton = last ? mFinish : mNext;
		}

		protected override void OnShown (EventArgs e)
		{
			if (mCurrent == null && mPages.Count > 0)
				SelectPage (mPages [0].Key);
			base.OnShown (e);
		}

		void GoNext ()
		{
			string next = GetNextPage (mCurrent);
			if (next != null && FindPage (mCurrent).ValidateInput ())
				SelectPage (next);
		}

		void GoBack ()
		{
			if (mHistory.Count == 0)
				return;
			IsGoingBack = true;
			try
			{
				FindPage (mCurrent).ValidateInput ();
			}
			finally
			{
				IsGoingBack = false;
			}
			FindPage (mCurrent).Visible = false;
			mCurrent = null;
			SelectPage (mHistory.Pop ());
		}

		//! Finish: the current page is validated and every page saved into the property bag.
		protected virtual void OnFinish ()
		{
			if (ValidatePages ())
				CloseDialog (DialogResult.OK);
		}

		protected bool ValidatePages ()
		{
			if (!FindPage (mCurrent).ValidateInput ())
				return false;
			if (PropertyBag != null)
				foreach (var p in mPages.Where (p => p.Value.IsInitialized))
					p.Value.SaveToPropertyBag (PropertyBag);
			return true;
		}

		public override void ReloadFromPropertyBag (TELTATRO.CoreKit.PropertyBag bag)
		{
			base.ReloadFromPropertyBag (bag);
			foreach (var p in mPages)
				p.Value.ReloadFromPropertyBag (bag);
		}

		public override void UpdateUITree (Control c)
		{
			base.UpdateUITree (c);
			if (mCurrent != null)
				FindPage (mCurrent).UpdateUITree (c);
		}

		protected override void OnFormClosing (FormClosingEventArgs e)
		{
			if (DialogResult != DialogResult.OK && mCurrent != null)
			{
				InClosing = true;
				FindPage (mCurrent).ValidateInput ();
				InClosing = false;
			}
			base.OnFormClosing (e);
		}
	}
}
