using System.Windows.Forms;
namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	public partial class ImportOptionsDialogPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sync_attribute_AutoSync = new System.Windows.Forms.CheckBox();
            this.sync_attribute_KeepElementIDs = new System.Windows.Forms.CheckBox();
            this.sync_attribute_SaveContentToOneFolder = new System.Windows.Forms.CheckBox();
            this.sync_attribute_CreateSeparateTocs = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // sync_attribute_AutoSync
            // 
            this.sync_attribute_AutoSync.AutoSize = true;
            this.sync_attribute_AutoSync.Location = new System.Drawing.Point(23, 53);
            this.sync_attribute_AutoSync.Name = "sync_attribute_AutoSync";
            this.sync_attribute_AutoSync.Size = new System.Drawing.Size(207, 17);
            this.sync_attribute_AutoSync.TabIndex = 1;
            this.sync_attribute_AutoSync.Text = "Auto-reimport before \'Generate Output\'";
            // 
            // sync_attribute_KeepElementIDs
            // 
            this.sync_attribute_KeepElementIDs.AutoSize = true;
            this.sync_attribute_KeepElementIDs.Location = new System.Drawing.Point(23, 83);
            this.sync_attribute_KeepElementIDs.Name = "sync_attribute_KeepElementIDs";
            this.sync_attribute_KeepElementIDs.Size = new System.Drawing.Size(188, 17);
            this.sync_attribute_KeepElementIDs.TabIndex = 2;
            this.sync_attribute_KeepElementIDs.Text = "Preserve ID attributes for elements";
            // 
            // sync_attribute_SaveContentToOneFolder
            // 
            this.sync_attribute_SaveContentToOneFolder.AutoSize = true;
            this.sync_attribute_SaveContentToOneFolder.Location = new System.Drawing.Point(23, 23);
            this.sync_attribute_SaveContentToOneFolder.Name = "sync_attribute_SaveContentToOneFolder";
            this.sync_attribute_SaveContentToOneFolder.Size = new System.Drawing.Size(191, 17);
            this.sync_attribute_SaveContentToOneFolder.TabIndex = 0;
            this.sync_attribute_SaveContentToOneFolder.Text = "Import all Content files to one folder";
            // 
            // sync_attribute_CreateSeparateTocs
            // 
            this.sync_attribute_CreateSeparateTocs.AutoSize = true;
            this.sync_attribute_CreateSeparateTocs.Location = new System.Drawing.Point(23, 188);
            this.sync_attribute_CreateSeparateTocs.Name = "sync_attribute_CreateSeparateTocs";
            this.sync_attribute_CreateSeparateTocs.Size = new System.Drawing.Size(317, 17);
            this.sync_attribute_CreateSeparateTocs.TabIndex = 3;
            this.sync_attribute_CreateSeparateTocs.Text = "Create separate Flare TOC files for each converted DITAMAP";
            this.sync_attribute_CreateSeparateTocs.Visible = false;
            // 
            // ImportOptionsDialogPage
            // 
            this.ClientSize = new System.Drawing.Size(502, 454);
            this.Controls.Add(this.sync_attribute_CreateSeparateTocs);
            this.Controls.Add(this.sync_attribute_SaveContentToOneFolder);
            this.Controls.Add(this.sync_attribute_KeepElementIDs);
            this.Controls.Add(this.sync_attribute_AutoSync);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(518, 490);
            this.Name = "ImportOptionsDialogPage";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Options";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private CheckBox sync_attribute_AutoSync;
        private CheckBox sync_attribute_KeepElementIDs;
		private CheckBox sync_attribute_SaveContentToOneFolder;
        private CheckBox sync_attribute_CreateSeparateTocs;
    }
}
