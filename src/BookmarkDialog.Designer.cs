namespace TextViewer {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	
	partial class BookmarkDialog : Form
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private IContainer components;
		
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コードエディタで変更しないでください。
		/// </summary>
		void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BookmarkDialog));
			btnClear = new Button();
			btnDelete = new Button();
			lvHistories = new ListView();
			chHistoryFile = new ColumnHeader();
			chHistoryPlace = new ColumnHeader();
			groupBox1 = new GroupBox();
			btnAddToBookmark = new Button();
			btnOpen = new Button();
			groupBox2 = new GroupBox();
			btnDeleteBMFile = new Button();
			btnClearBM = new Button();
			btnDeleteBM = new Button();
			btnOpenBM = new Button();
			lvBookmark = new ListView();
			chBookmarkFile = new ColumnHeader();
			chBookmarkPlace = new ColumnHeader();
			btnHiddenClose = new Button();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			SuspendLayout();
			// 
			// btnClear
			// 
			resources.ApplyResources(btnClear, "btnClear");
			btnClear.Name = "btnClear";
			btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// btnDelete
			// 
			resources.ApplyResources(btnDelete, "btnDelete");
			btnDelete.Name = "btnDelete";
			btnDelete.UseVisualStyleBackColor = true;
			btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// lvHistories
			// 
			lvHistories.BorderStyle = BorderStyle.FixedSingle;
			lvHistories.Columns.AddRange(new ColumnHeader[] {
									chHistoryFile,
									chHistoryPlace});
			lvHistories.FullRowSelect = true;
			lvHistories.GridLines = true;
			lvHistories.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvHistories.HideSelection = false;
			resources.ApplyResources(lvHistories, "lvHistories");
			lvHistories.MultiSelect = false;
			lvHistories.Name = "lvHistories";
			lvHistories.ShowGroups = false;
			lvHistories.UseCompatibleStateImageBehavior = false;
			lvHistories.View = View.Details;
			lvHistories.MouseDoubleClick += new MouseEventHandler(this.lvHistories_MouseDoubleClick);
			// 
			// chHistoryFile
			// 
			resources.ApplyResources(chHistoryFile, "chHistoryFile");
			// 
			// chHistoryPlace
			// 
			resources.ApplyResources(chHistoryPlace, "chHistoryPlace");
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(btnAddToBookmark);
			groupBox1.Controls.Add(btnOpen);
			groupBox1.Controls.Add(lvHistories);
			groupBox1.Controls.Add(btnClear);
			groupBox1.Controls.Add(btnDelete);
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// btnAddToBookmark
			// 
			resources.ApplyResources(btnAddToBookmark, "btnAddToBookmark");
			btnAddToBookmark.Name = "btnAddToBookmark";
			btnAddToBookmark.UseVisualStyleBackColor = true;
			btnAddToBookmark.Click += new System.EventHandler(this.btnAddToBookmark_Click);
			// 
			// btnOpen
			// 
			resources.ApplyResources(btnOpen, "btnOpen");
			btnOpen.Name = "btnOpen";
			btnOpen.UseVisualStyleBackColor = true;
			btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(btnDeleteBMFile);
			groupBox2.Controls.Add(btnClearBM);
			groupBox2.Controls.Add(btnDeleteBM);
			groupBox2.Controls.Add(btnOpenBM);
			groupBox2.Controls.Add(lvBookmark);
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			// 
			// btnDeleteBMFile
			// 
			resources.ApplyResources(btnDeleteBMFile, "btnDeleteBMFile");
			btnDeleteBMFile.Name = "btnDeleteBMFile";
			btnDeleteBMFile.UseVisualStyleBackColor = true;
			btnDeleteBMFile.Click += new System.EventHandler(this.btnDeleteBMFile_Click);
			// 
			// btnClearBM
			// 
			resources.ApplyResources(btnClearBM, "btnClearBM");
			btnClearBM.Name = "btnClearBM";
			btnClearBM.Click += new System.EventHandler(this.btnClearBM_Click);
			// 
			// btnDeleteBM
			// 
			resources.ApplyResources(btnDeleteBM, "btnDeleteBM");
			btnDeleteBM.Name = "btnDeleteBM";
			btnDeleteBM.UseVisualStyleBackColor = true;
			btnDeleteBM.Click += new System.EventHandler(this.btnDeleteBM_Click);
			// 
			// btnOpenBM
			// 
			resources.ApplyResources(btnOpenBM, "btnOpenBM");
			btnOpenBM.Name = "btnOpenBM";
			btnOpenBM.UseVisualStyleBackColor = true;
			btnOpenBM.Click += new System.EventHandler(this.btnOpenBM_Click);
			// 
			// lvBookmark
			// 
			lvBookmark.AllowColumnReorder = true;
			lvBookmark.BorderStyle = BorderStyle.FixedSingle;
			lvBookmark.Columns.AddRange(new ColumnHeader[] {
									chBookmarkFile,
									chBookmarkPlace});
			lvBookmark.FullRowSelect = true;
			lvBookmark.GridLines = true;
			lvBookmark.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvBookmark.HideSelection = false;
			resources.ApplyResources(lvBookmark, "lvBookmark");
			lvBookmark.MultiSelect = false;
			lvBookmark.Name = "lvBookmark";
			lvBookmark.ShowItemToolTips = true;
			lvBookmark.UseCompatibleStateImageBehavior = false;
			lvBookmark.View = View.Details;
			lvBookmark.MouseDoubleClick += new MouseEventHandler(this.lvBookmark_MouseDoubleClick);
			// 
			// chBookmarkFile
			// 
			resources.ApplyResources(chBookmarkFile, "chBookmarkFile");
			// 
			// chBookmarkPlace
			// 
			resources.ApplyResources(chBookmarkPlace, "chBookmarkPlace");
			// 
			// btnHiddenClose
			// 
			btnHiddenClose.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(btnHiddenClose, "btnHiddenClose");
			btnHiddenClose.Name = "btnHiddenClose";
			btnHiddenClose.TabStop = false;
			btnHiddenClose.UseVisualStyleBackColor = false;
			btnHiddenClose.Click += new System.EventHandler(this.btnHiddenClose_Click);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnHiddenClose;
			Controls.Add(btnHiddenClose);
			Controls.Add(groupBox2);
			Controls.Add(groupBox1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BookmarkDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			groupBox1.ResumeLayout(false);
			groupBox2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
