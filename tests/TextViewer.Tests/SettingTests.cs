/*
 * Round-trips the settings file and LinePoint ordering. Each test writes a ViewerSetting to a file
 * in a fresh temp folder, then reads it back with a new ViewerSetting for the same path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using TextViewer;
using Xunit;

public class SettingTests
{
	static string TempFile()
	{
		return Path.Combine(Ui.TempDir(), "TextViewer.xml");
	}

	[Fact]
	public void LinePointsOrderByLineThenOrder()
	{
		// Line decides the order first, even against a larger Order; Order only breaks ties on the
		// same line.
		Assert.True(new LinePoint(1, 9) < new LinePoint(2, 0));
		Assert.True(new LinePoint(2, 3) > new LinePoint(2, 1));
		Assert.True(new LinePoint(2, 3) <= new LinePoint(2, 3));
		Assert.True(new LinePoint(2, 3) == new LinePoint(2, 3));
		Assert.True(new LinePoint(2, 3) != new LinePoint(3, 2));
		Assert.Equal(new LinePoint(4, 5), new LinePoint(4, 5));
	}

	[Fact]
	public void EveryGuidelineStyleSurvivesTheSettingFile()
	{
		string file = TempFile();
		// Saves and reloads every PenStyle value with the same width and colour.
		foreach (CustomPen.PenStyle style in Enum.GetValues(typeof(CustomPen.PenStyle)))
		{
			ViewerSetting setting = new ViewerSetting(file);
			setting.GlobalSetting.GuidelineStyle = new CustomPen(style, 3f, Color.FromArgb(255, 10, 20, 30));
			setting.Save();

			CustomPen pen = new ViewerSetting(file).GlobalSetting.GuidelineStyle;
			Assert.Equal(style, pen.Style);
			Assert.Equal(3f, pen.Width);
			// Compares ARGB values because Color equality also compares how the colour was
			// created.
			Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), pen.PenColor.ToArgb());
			// Building a GDI+ pen checks that each reloaded style is usable.
			pen.CreatePen().Dispose();
		}
	}

	[Fact]
	public void AFractionalFontSizeSurvivesTheSettingFileInACommaCulture()
	{
		string file = TempFile();
		System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
		// German culture writes 10.5 as "10,5", so this checks that the saved font size reads back
		// as 10.5 whatever the culture.
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			ViewerSetting setting = new ViewerSetting(file);
			setting.GlobalSetting.FontText = new Font(FontFamily.GenericSansSerif, 10.5f, FontStyle.Bold);
			setting.Save();
			Font font = new ViewerSetting(file).GlobalSetting.FontText;
			Assert.Equal(10.5f, font.SizeInPoints);
			Assert.True(font.Bold);
		}
		finally
		{
			// Restores the culture so that later tests run in the usual one.
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	[Fact]
	public void SavingOnAFullDiskThrowsNothing()
	{
		string file = TempFile();
		ViewerSetting setting = new ViewerSetting(file);
		setting.SetLastest("/a/one.txt");
		// Links the settings path to /dev/full, where every write fails for lack of space; Save
		// must not let that exception escape.
		System.Diagnostics.Process.Start("ln", "-s /dev/full " + file).WaitForExit();
		setting.Save();
	}

	[Fact]
	public void HistoryAndBookmarksSurviveTheSettingFile()
	{
		string file = TempFile();
		ViewerSetting setting = new ViewerSetting(file);
		setting.SetLastest("/a/one.txt");
		// GetLast is the entry set most recently, so its anchor and code page are stored under
		// one.txt.
		setting.GetLast().Anchor = new LinePoint(7, 3);
		setting.GetLast().Encoding = 1200;
		setting.SetLastest("/a/two.txt");
		setting.AddBookmark("/a/one.txt", new LinePoint(9, 0), 1200);
		setting.AddBookmark("/a/one.txt", new LinePoint(2, 4), 1200);
		setting.AddBookmark("/a/two.txt", new LinePoint(1, 1), 65001);
		setting.Save();

		ViewerSetting loaded = new ViewerSetting(file);
		Assert.Equal("/a/two.txt", loaded.GetLast().Path);
		Assert.Equal(new LinePoint(7, 3), loaded.GetHistory("/a/one.txt").Anchor);
		Assert.Equal(1200, loaded.GetHistory("/a/one.txt").Encoding);
		Assert.Equal(3, loaded.Bookmarks.Count);
		// Bookmarks of a file come back sorted by LinePoint: (2,4) comes before (9,0) even though
		// it was added later.
		Assert.Equal(new[] { new LinePoint(2, 4), new LinePoint(9, 0) }, loaded.GetBookmarksInFile("/a/one.txt"));

		loaded.DeleteHistory("/a/one.txt");
		loaded.DeleteBookmark("/a/one.txt", new LinePoint(9, 0));
		loaded.Save();
		ViewerSetting again = new ViewerSetting(file);
		Assert.Null(again.GetHistory("/a/one.txt"));
		// Three bookmarks minus the one deleted leaves 2.
		Assert.Equal(2, again.Bookmarks.Count);

		again.ClearHistory();
		again.ClearBookmark();
		again.Save();
		Assert.Empty(new ViewerSetting(file).FileHistories);
		Assert.Empty(new ViewerSetting(file).Bookmarks);
	}

	[Fact]
	public void TheAutoSaveWritesAFirstChangeAtOnce()
	{
		string file = TempFile();
		ViewerSetting setting = new ViewerSetting(file);
		setting.StartAutoSave();
		try
		{
			setting.SetLastest("/a/one.txt");
			ViewerSetting.FileHistory saved = null;
			// Polls for up to 50 × 100 ms = 5 s, reading the file afresh each time, until the
			// auto-save has written the first change.
			for (int i = 0; i < 50 && saved == null; i++)
			{
				System.Threading.Thread.Sleep(100);
				saved = new ViewerSetting(file).GetLast();
			}
			Assert.Equal("/a/one.txt", saved.Path);
		}
		finally
		{
			// Stops the auto-save even when the test fails.
			setting.EndAutoSave();
		}
	}
}
