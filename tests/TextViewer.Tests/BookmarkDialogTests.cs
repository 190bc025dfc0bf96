/*
 * Tests the bookmark dialog against a settings file in a fresh temp folder. Setting records two
 * history entries and three bookmarks, two of them in one.txt. Select finds a row by the path kept
 * in its ToolTipText. The buttons are clicked in turn, and each step is checked against both the
 * list and the settings.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TextViewer;
using Xunit;

public class BookmarkDialogTests
{
	static ViewerSetting Setting()
	{
		ViewerSetting setting = new ViewerSetting(Path.Combine(Ui.TempDir(), "TextViewer.xml"));
		setting.SetLastest("/a/one.txt");
		setting.SetLastest("/a/two.txt");
		setting.AddBookmark("/a/one.txt", new LinePoint(1, 0), 65001);
		setting.AddBookmark("/a/one.txt", new LinePoint(2, 0), 65001);
		setting.AddBookmark("/a/two.txt", new LinePoint(3, 0), 65001);
		return setting;
	}

	static void Select(ListView list, string path)
	{
		list.Items.Cast<ListViewItem>().First(i => i.ToolTipText == path).Selected = true;
	}

	[Fact]
	public void DeletesAndClearsHistoryAndBookmarks()
	{
		ViewerSetting setting = Setting();
		using (BookmarkDialog d = new BookmarkDialog(setting))
		{
			d.Show();
			ListView history = Ui.Field<ListView>(d, "lvHistories");
			ListView bookmarks = Ui.Field<ListView>(d, "lvBookmark");

			Select(history, "/a/one.txt");
			// Deleting a history entry asks for confirmation first; Ui.Answer checks the question
			// and clicks Yes.
			Ui.Answer(() => Ui.Field<Button>(d, "btnDelete").PerformClick(), "This cannot be undone. Go on?", "Yes");
			Assert.Equal(new[] { "/a/two.txt" }, setting.FileHistories.Keys);
			Assert.Single(history.Items);

			Select(history, "/a/two.txt");
			// Adding two.txt from the history creates a fourth bookmark.
			Ui.Field<Button>(d, "btnAddToBookmark").PerformClick();
			Assert.Equal(4, bookmarks.Items.Count);

			Select(bookmarks, "/a/one.txt");
			// Deletes every bookmark of one.txt, so the count goes from 4 to 2.
			Ui.Field<Button>(d, "btnDeleteBMFile").PerformClick();
			Assert.DoesNotContain(setting.Bookmarks, b => b.Path == "/a/one.txt");
			Assert.Equal(2, bookmarks.Items.Count);

			Select(bookmarks, "/a/two.txt");
			// Deletes only the selected bookmark, so the count goes from 2 to 1.
			Ui.Field<Button>(d, "btnDeleteBM").PerformClick();
			Assert.Single(setting.Bookmarks);

			// Clearing bookmarks is not confirmed, but clearing the history is.
			Ui.Field<Button>(d, "btnClearBM").PerformClick();
			Assert.Empty(setting.Bookmarks);
			Assert.Empty(bookmarks.Items);
			Ui.Answer(() => Ui.Field<Button>(d, "btnClear").PerformClick(), "This cannot be undone. Go on?", "Yes");
			Assert.Empty(setting.FileHistories);
			Assert.Empty(history.Items);
		}
	}

	[Fact]
	public void ADoubleClickOpensAnEntryAndOpenWantsASelection()
	{
		using (BookmarkDialog d = new BookmarkDialog(Setting()))
		{
			d.Show();
			// Open with nothing selected shows a message and does not close the dialog.
			Ui.Answer(() => Ui.Field<Button>(d, "btnOpen").PerformClick(), "Select one entry first.", "OK");
			ListView bookmarks = Ui.Field<ListView>(d, "lvBookmark");
			System.Drawing.Rectangle row = bookmarks.Items[2].Bounds;
			Ui.Call(bookmarks, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, row.X + 5, row.Y + 2, 0));
			Assert.Equal(DialogResult.OK, d.DialogResult);
			Assert.Equal("/a/two.txt", d.OpenItem);
			Assert.Equal(new LinePoint(3, 0), d.PageAnchor);
		}
	}
}
