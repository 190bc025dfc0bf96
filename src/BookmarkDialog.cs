/*
 * Shows the file histories and bookmarks held by a ViewerSetting in two list views, and lets the
 * user open, delete or clear entries, or copy a history entry into the bookmarks. Each delete or
 * clear updates the ViewerSetting and the matching list items together. Each open path copies the
 * chosen entry's path, anchor and encoding into the public result fields, sets DialogResult to OK
 * and closes the form. The history list is filled once, in the constructor. The bookmark list is
 * rebuilt by RefreshBookmarkList whenever a bookmark is added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace TextViewer
{
	// Bookmark and File History Dialog
	public partial class BookmarkDialog : Form
	{
		private Button btnClear;
		private Button btnDelete;
		private ListView lvHistories;
		private GroupBox groupBox1;
		private ColumnHeader chHistoryFile;
		private ColumnHeader chHistoryPlace;
		private Button btnOpen;
		private GroupBox groupBox2;
		private ListView lvBookmark;
		private ColumnHeader chBookmarkFile;
		private ColumnHeader chBookmarkPlace;
		private Button btnDeleteBMFile;
		private Button btnClearBM;
		private Button btnDeleteBM;
		private Button btnOpenBM;
		private Button btnAddToBookmark;
		// Result : file name
		public string OpenItem;
		/// <summary>
		/// Set together with OpenItem by the open handlers; callers should read them only when
		/// DialogResult is OK.
		/// </summary>
		public LinePoint PageAnchor;
		public int Encoding;
		// Setting : bookmark, histories
		private ViewerSetting Setting;
		private Button btnHiddenClose;

		private ResourceManager localRM;

		public BookmarkDialog(ViewerSetting setting)
		{
			Setting = setting;
			// Message and caption text for the prompts is looked up by key from the resources
			// belonging to this form type.
			localRM = new ResourceManager(GetType());
			OpenItem = null;

			// Must run before the lists are filled, because it creates the ListView instances.
			InitializeComponent();

			// Add Histories
			ViewerSetting.FileHistory last = Setting.GetLast();

			foreach (ViewerSetting.FileHistory history in Setting.FileHistories.Values)
			{
				ListViewItem item = lvHistories.Items.Add(history.Name);
				item.Tag = history;
				item.ToolTipText = history.Path;
				item.SubItems.Add(string.Format("{0} [{1}]", history.Anchor.Line, history.Anchor.Order));

				if (last != null && last.Path == history.Path)
					item.BackColor = Color.LightGreen;

				// Red marks a history whose file is missing on disk; this is checked only when the
				// dialog opens.
				if (!System.IO.File.Exists(history.Path))
					item.ForeColor = Color.Red;
			}

			RefreshBookmarkList();
		}

		private void RefreshBookmarkList()
		{
			// Refresh bookmarks
			ViewerSetting.FileHistory last = Setting.GetLast();
			// Clearing first keeps repeated calls after AddBookmark from duplicating rows.
			lvBookmark.Items.Clear();

			string bmBeforeName = "";
			bool toggle = true;

			foreach (ViewerSetting.Bookmark bm in Setting.Bookmarks)
			{
				ListViewItem item = lvBookmark.Items.Add(bm.Name);
				item.Tag = bm;
				item.ToolTipText = bm.Path;
				item.SubItems.Add(string.Format("{0} [{1}]", bm.Anchor.Line, bm.Anchor.Order));

				if (last != null && bm.Path == last.Path)
					item.BackColor = Color.LightGreen;
				else
				{
					// Rows that do not belong to the last file alternate their shade whenever the
					// path changes from the previous such row. Paths A, A, B give two A rows in
					// one shade and the B row in the other. LightGreen rows leave bmBeforeName
					// untouched.
					if (bmBeforeName != bm.Path) toggle = !toggle;
					bmBeforeName = bm.Path;
					if (toggle)
						item.BackColor = Color.LightGray;
				}
			}
		}
		
		private void btnDelete_Click(object sender, EventArgs e)
		{
			string msg = localRM.GetString("strCannotUndo");
			string caption = localRM.GetString("strConfirm");
			// Only a Yes answer deletes anything, because the removal cannot be undone.
			if (MessageBox.Show(msg, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				foreach (ListViewItem item in lvHistories.SelectedItems)
				{
					// Delete file history
					ViewerSetting.FileHistory fh = (ViewerSetting.FileHistory)item.Tag;
					Setting.DeleteHistory(fh.Path);
					lvHistories.Items.Remove(item);
				}
			}
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			string msg = localRM.GetString("strCannotUndo");
			string caption = localRM.GetString("strConfirm");
			if (MessageBox.Show(msg, caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				Setting.ClearHistory();
				lvHistories.Items.Clear();
			}
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			// MultiSelect is false, so in practice this catches the case where nothing is
			// selected.
			if (lvHistories.SelectedItems.Count != 1)
			{
				string msg = localRM.GetString("strSelectARecord");
				MessageBox.Show(msg);
				return;
			}

			ViewerSetting.FileHistory fh = (ViewerSetting.FileHistory)lvHistories.SelectedItems[0].Tag;
			OpenItem = fh.Path;
			PageAnchor = fh.Anchor;
			Encoding = fh.Encoding;

			// The caller reads this result after the modal dialog returns.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void lvHistories_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// HitTest finds the row under the pointer; a double click on empty space opens
			// nothing.
			if (e.Button != MouseButtons.Left) return;

			// Get double-clicked item
			ListViewHitTestInfo hit = lvHistories.HitTest(e.Location);

			if (hit.Item != null)
			{
				ViewerSetting.FileHistory fh = (ViewerSetting.FileHistory)hit.Item.Tag;
				OpenItem = fh.Path;
				PageAnchor = fh.Anchor;
				Encoding = fh.Encoding;

				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void btnOpenBM_Click(object sender, EventArgs e)
		{
			if (lvBookmark.SelectedItems.Count != 1)
			{
				string msg = localRM.GetString("strSelectARecord");
				MessageBox.Show(msg);
				return;
			}

			ViewerSetting.Bookmark bm = (ViewerSetting.Bookmark)lvBookmark.SelectedItems[0].Tag;
			OpenItem = bm.Path;
			PageAnchor = bm.Anchor;
			Encoding = bm.Encoding;
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Unlike history deletion, this asks for no confirmation.
		/// </summary>
		private void btnDeleteBM_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvBookmark.SelectedItems)
			{
				// Delete bookmark
				ViewerSetting.Bookmark bm = (ViewerSetting.Bookmark)item.Tag;
				Setting.DeleteBookmark(bm);
				lvBookmark.Items.Remove(item);
			}
		}

		private void btnDeleteBMFile_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvBookmark.SelectedItems)
			{
				// Delete all bookmarks of the same file
				ViewerSetting.Bookmark bm = (ViewerSetting.Bookmark)item.Tag;

				foreach (ListViewItem item2 in lvBookmark.Items)
				{
					ViewerSetting.Bookmark bm2 = (ViewerSetting.Bookmark)item2.Tag;
					// Reference inequality keeps the selected bookmark out of this pass; it is
					// deleted after the loop, together with every other bookmark that has the same
					// Path.
					if (bm != bm2 && bm2.Path == bm.Path)
					{
						Setting.DeleteBookmark(bm2);
						lvBookmark.Items.Remove(item2);
					}
				}

				Setting.DeleteBookmark(bm);
				lvBookmark.Items.Remove(item);
			}
		}

		private void btnClearBM_Click(object sender, EventArgs e)
		{
			// Clears both the stored bookmarks and the list without asking.
			Setting.ClearBookmark();
			lvBookmark.Items.Clear();
		}

		private void lvBookmark_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;
			// Get double-clicked item
			ListViewHitTestInfo hit = lvBookmark.HitTest(e.Location);

			if (hit.Item != null)
			{
				ViewerSetting.Bookmark bm = (ViewerSetting.Bookmark)hit.Item.Tag;
				OpenItem = bm.Path;
				PageAnchor = bm.Anchor;
				Encoding = bm.Encoding;
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void btnAddToBookmark_Click(object sender, EventArgs e)
		{
			if (lvHistories.SelectedItems.Count != 1)
			{
				string msg = localRM.GetString("strSelectARecord");
				MessageBox.Show(msg);
				return;
			}

			ViewerSetting.FileHistory fh = (ViewerSetting.FileHistory)lvHistories.SelectedItems[0].Tag;
			// The new bookmark takes the history's path, anchor and encoding. Rebuilding the list
			// then shows it with the correct shading.
			Setting.AddBookmark(fh.Path, fh.Anchor, fh.Encoding);
			RefreshBookmarkList();
		}

		private void btnHiddenClose_Click(object sender, EventArgs e)
		{
			// The designer makes this button the form's CancelButton with DialogResult Cancel, so
			// Escape closes the dialog as Cancel and OpenItem stays null.
			Close();
		}
	}
}
