/*
 * Runs the whole viewer window through its private handlers. Open shows a Viewer and pumps
 * messages once. Run points the settings at a fresh folder, passes the viewer and its private
 * mainView to the test, and closes the window afterwards. Ui.Key calls the key handler directly,
 * Ui.Modal and Ui.Answer deal with the dialogs, and AssertAllVisible walks the controls
 * recursively.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TextViewer;
using Xunit;

public class ViewerTests
{
	static Viewer Open(string file)
	{
		Viewer v = new Viewer(file);
		v.Show();
		Application.DoEvents();
		return v;
	}

	/// <summary>Starts the viewer with a fresh settings folder as Main does, and closes it after test.</summary>
	static void Run(string file, System.Action<Viewer, TextView> test)
	{
		// A fresh settings folder keeps history and bookmarks from one test out of the next.
		Ui.NewHome();
		using (Viewer v = Open(file))
		{
			test(v, Ui.Field<TextView>(v, "mainView"));
			v.Close();
		}
	}

	static void AssertAllVisible(Control parent)
	{
		foreach (Control c in parent.Controls)
		{
			Assert.True(c.Visible, c.Name);
			// Each control must be visible and lie wholly inside its parent's client area.
			Assert.True(parent.ClientRectangle.Contains(c.Bounds), c.Name + " " + c.Bounds);
			AssertAllVisible(c);
		}
	}

	[Fact]
	public void StartsWithAFileAndPagesIt()
	{
		string file = Ui.LinesFile(500);
		Run(file, (v, view) =>
		{
			int perPage = view.PageEnd.Line;
			Assert.Equal("sample.txt - Text Viewer", v.Text);
			Assert.InRange(perPage, 5, 100);
			// Rounds up: with 30 lines per page, 500 lines give (500 + 29) / 30 = 17 pages.
			Assert.Equal((500 + perPage - 1) / perPage, view.PageCount);
			Assert.StartsWith("Line 1", view.PageText);
			Assert.Contains("Line " + perPage, view.PageText);
			Assert.DoesNotContain("Line " + (perPage + 1), view.PageText);
		});
	}

	[Fact]
	public void OptionsAndBookmarkDialogsOpenWithEveryControlShown()
	{
		Run(Ui.LinesFile(50), (v, view) =>
		{
			// F10 opens the options dialog and F3 opens the bookmark dialog.
			Ui.Modal<OptionDialog>(() => Ui.Key(v, Keys.F10), d =>
			{
				AssertAllVisible(d);
				Ui.Field<Button>(d, "btnApply").PerformClick();
			});
			Ui.Modal<BookmarkDialog>(() => Ui.Key(v, Keys.F3), d =>
			{
				// btnHiddenClose is skipped because it is not meant to be visible.
				foreach (Control c in d.Controls.Cast<Control>().Where(c => c.Name != "btnHiddenClose"))
				{
					AssertAllVisible(c);
				}
				// The only history entry is the file just opened.
				Assert.Single(Ui.Field<ListView>(d, "lvHistories").Items);
				Ui.Field<Button>(d, "btnHiddenClose").PerformClick();
			});
		});
	}

	[Fact]
	public void StartsWithoutAFileAndReopensTheLastOne()
	{
		Run(Ui.LinesFile(500), (v, view) =>
		{
			v.Size = new Size(420, 640);
			// Resizing and turning one page before the close lets the second run check that both
			// were kept.
			Ui.Key(v, Keys.PageDown);
		});
		Viewer again = null;
		// The question about reopening the last file is asked while Open runs, so again is
		// assigned inside the action that Ui.Answer runs.
		Ui.Answer(() => again = Open(null), "Open the last file again?", "Yes");
		using (again)
		{
			Assert.Equal("sample.txt - Text Viewer", again.Text);
			// Answering Yes reopens the same file at the same page and window size.
			Assert.Equal(1, Ui.Field<TextView>(again, "mainView").Page);
			Assert.Equal(new Size(420, 640), again.Size);
			again.Close();
		}
	}

	[Fact]
	public void LeftClickInTheSideStripsTurnsPages()
	{
		Run(Ui.LinesFile(500), (v, view) =>
		{
			int middle = view.ClientSize.Height / 2;
			// A left click 5 px from the right edge, halfway down, turns to the next page.
			Ui.Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, view.ClientSize.Width - 5, middle, 0));
			Assert.Equal(1, view.Page);
			// A right click in the same place turns no page.
			Ui.Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, view.ClientSize.Width - 5, middle, 0));
			Assert.Equal(1, view.Page);
			// A left click near the left edge turns back a page.
			Ui.Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, middle, 0));
			Assert.Equal(0, view.Page);
		});
	}

	[Fact]
	public void OpenButtonOfTheBookmarkDialogGoesToTheBookmark()
	{
		Run(Ui.LinesFile(500), (v, view) =>
		{
			view.Page = 3;
			// B bookmarks page 3 and Home returns to page 0; opening the bookmark must lead back
			// to page 3.
			Ui.Key(v, Keys.B);
			Ui.Key(v, Keys.Home);
			Ui.Modal<BookmarkDialog>(() => Ui.Key(v, Keys.F3), d =>
			{
				Ui.Field<ListView>(d, "lvBookmark").Items[0].Selected = true;
				Ui.Field<Button>(d, "btnOpenBM").PerformClick();
			});
			Assert.Equal(3, view.Page);
		});
	}

	[Fact]
	public void GuidelineChangedInOptionsIsDrawnAtOnce()
	{
		Run(Ui.LinesFile(50), (v, view) =>
		{
			Ui.Modal<OptionDialog>(() => Ui.Key(v, Keys.F10), d =>
			{
				Ui.Field<ComboBox>(d, "cbGuideLineStyle").SelectedItem = CustomPen.PenStyle.Dot;
				Ui.Field<Button>(d, "btnApply").PerformClick();
			});
			// After Apply the view's guideline pen already uses the new dash style, without a
			// reopen.
			Assert.Equal(System.Drawing.Drawing2D.DashStyle.Dot, Ui.Field<Pen>(view, "penGuideline").DashStyle);
		});
	}

	[Fact]
	public void PagesTurnByKeysWheelButtonsPageBoxAndTrackBar()
	{
		Run(Ui.LinesFile(1000), (v, view) =>
		{
			// PageDown and Space each turn forward and Up turns back: 0 → 1 → 2 → 1.
			Ui.Key(v, Keys.PageDown);
			Ui.Key(v, Keys.Space);
			Ui.Key(v, Keys.Up);
			Assert.Equal(1, view.Page);
			// Ctrl+Down jumps ten pages, from 1 to 11. Ctrl+Up twice goes from 11 to 1 and then to
			// 0, the first page.
			Ui.Key(v, Keys.Down | Keys.Control);
			Assert.Equal(11, view.Page);
			Ui.Key(v, Keys.Up | Keys.Control);
			Ui.Key(v, Keys.Up | Keys.Control);
			Assert.Equal(0, view.Page);
			Ui.Key(v, Keys.End);
			Assert.Equal(view.PageCount - 1, view.Page);
			Ui.Key(v, Keys.Home);
			// A wheel delta of -120, one notch down, turns one page forward.
			Ui.Call(v, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
			Assert.Equal(1, view.Page);
			// Next, next, previous: 1 → 3 → 2.
			Ui.Field<Button>(v, "btnNext").PerformClick();
			Ui.Field<Button>(v, "btnNext").PerformClick();
			Ui.Field<Button>(v, "btnPrev").PerformClick();
			Assert.Equal(2, view.Page);
			// The page box counts from 1, so 5 shows page index 4.
			Ui.Field<NumericUpDown>(v, "udPage").Value = 5;
			Assert.Equal(4, view.Page);
			// The track bar counts from 0, and the label shows index 7 as "8".
			Ui.Field<CustomTrackBar>(v, "tbPage").Value = 7;
			Assert.Equal(7, view.Page);
			Assert.Equal("8", Ui.Field<Label>(v, "lblPageDisplay").Text);
			Assert.Equal("/ " + view.PageCount, Ui.Field<Label>(v, "lblPages").Text);

			Button next = Ui.Field<Button>(v, "btnNext");
			// Holding btnNext repeats page turns until page 9 is reached. After the release, 700
			// ms of pumped messages check that no further page turns.
			Ui.Call(v, "btnNext_MouseDown", next, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
			Ui.Pump(5000, () => view.Page == 9);
			Ui.Call(v, "btnNext_MouseUp", next, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
			Ui.Pump(700, () => false);
			Assert.Equal(9, view.Page);
		});
	}

	[Fact]
	public void FindGoesToEachHitAndAsksAtTheEnd()
	{
		Run(Ui.LinesFile(500), (v, view) =>
		{
			TextBox find = Ui.Field<TextBox>(v, "tbFind");
			// Ctrl+F shows the find panel.
			Ui.Key(v, Keys.F | Keys.Control);
			Assert.True(Ui.Field<Panel>(v, "panelFind").Visible);

			find.Text = "Line 30";
			Ui.Call(v, "tbFind_KeyDown", find, new KeyEventArgs(Keys.Return));
			Assert.Equal(new LinePoint(29, 0), (LinePoint)find.Tag);
			Ui.Field<Button>(v, "btnFindNext").PerformClick();
			Ui.Field<Button>(v, "btnFindNext").PerformClick();
			Assert.Equal(new LinePoint(300, 0), (LinePoint)find.Tag);
			// The view turns to the hit's page and highlights that line.
			Assert.Equal(view.GetPage(new LinePoint(300, 0)), view.Page);
			Assert.Contains(300, Ui.Field<System.Collections.Generic.HashSet<int>>(view, "highlightedLines"));
			Ui.Field<Button>(v, "btnFindPrev").PerformClick();
			Assert.Equal(new LinePoint(299, 0), (LinePoint)find.Tag);

			find.Text = "Line 500";
			Ui.Call(v, "tbFind_KeyDown", find, new KeyEventArgs(Keys.Return));
			Ui.Answer(() => Ui.Field<Button>(v, "btnFindNext").PerformClick(),
				"Nothing more was found. Search again from the start?", "Yes");
			Assert.Equal(new LinePoint(499, 0), (LinePoint)find.Tag);
			// Searching backwards asks whether to wrap from the end; No is answered.
			Ui.Answer(() => Ui.Field<Button>(v, "btnFindPrev").PerformClick(),
				"Nothing more was found. Search again from the end?", "No");
		});
	}

	[Fact]
	public void OptionsDecodeAgainApplyGapAndColourAndResetHandsThemBack()
	{
		// Writes the lines in Latin-1, code page 28591. Its "é" byte does not decode to "é" under
		// the default encoding, so the first line differs before the options are changed.
		string file = System.IO.Path.Combine(Ui.TempDir(), "latin.txt");
		System.IO.File.WriteAllBytes(file, System.Text.Encoding.GetEncoding(28591).GetBytes(
			string.Join("\n", Enumerable.Range(1, 300).Select(i => "caf\u00e9 " + i))));
		Run(file, (v, view) =>
		{
			int pages = view.PageCount;
			Assert.NotEqual("caf\u00e9 1", view.GetLine(0));
			Ui.Modal<OptionDialog>(() => Ui.Key(v, Keys.F10), d =>
			{
				ComboBox encodings = Ui.Field<ComboBox>(d, "cbEncoding");
				// Picks code page 28591, a gap of 15 and a red text colour, then applies them all
				// at once.
				encodings.SelectedItem = encodings.Items.Cast<OptionDialog.EncodingItem>().First(i => i.CodePage == 28591);
				Ui.Field<NumericUpDown>(d, "udLineGap").Value = 15;
				Ui.Field<ColorDialog>(d, "cdColor").Color = Color.Red;
				Ui.Field<Button>(d, "btnApply").PerformClick();
			});
			Assert.Equal("caf\u00e9 1", view.GetLine(0));
			// The larger line gap fits fewer lines on a page, so the page count grows.
			Assert.True(view.PageCount > pages);
			Assert.Equal(Color.Red.ToArgb(), view.ForeColor.ToArgb());
			AssertPaintsItsPage(view);

			Ui.Modal<OptionDialog>(() => Ui.Key(v, Keys.F10), d =>
			{
				Ui.Field<NumericUpDown>(d, "udLineGap").Value = 0;
				Ui.Field<Button>(d, "btnApply").PerformClick();
			});
			AssertPaintsItsPage(view);

			Ui.Modal<OptionDialog>(() => Ui.Key(v, Keys.F10), d =>
			{
				Ui.Field<NumericUpDown>(d, "udLineGap").Value = 20;
				Ui.Field<ColorDialog>(d, "cdBGColor").Color = Color.Blue;
				// Reset is clicked after setting a gap of 20 and a blue background; the view ends
				// with gap 0 and no blue background.
				Ui.Field<Button>(d, "btnReset").PerformClick();
			});
			Assert.Equal(0f, view.LineGap);
			Assert.NotEqual(Color.Blue.ToArgb(), view.BackColor.ToArgb());
		});
		// Reads the settings from the application-data folder that NewHome redirected; the
		// encoding chosen for this file and the reset values must have been saved.
		ViewerSetting saved = new ViewerSetting(System.IO.Path.Combine(
			System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TextViewer", "TextViewer.xml"));
		Assert.Equal(28591, saved.GetHistory(file).Encoding);
		Assert.Equal(0f, saved.GlobalSetting.LineGap);
		Assert.NotEqual(Color.Blue.ToArgb(), saved.GlobalSetting.BackColor.ToArgb());
	}

	/// <summary>What the view paints is its page as RenderPage draws it with the settings now.</summary>
	static void AssertPaintsItsPage(TextView view)
	{
		using (Bitmap painted = new Bitmap(view.ClientSize.Width, view.ClientSize.Height))
		using (Bitmap page = view.RenderPage(view.Page))
		{
			// Paints into a bitmap by calling OnPaint directly, then compares its PNG bytes with
			// those of RenderPage, so the two images must match pixel for pixel.
			using (Graphics g = Graphics.FromImage(painted))
				Ui.Call(view, "OnPaint", new PaintEventArgs(g, view.ClientRectangle));
			Assert.Equal(Png(page), Png(painted));
		}
	}

	static byte[] Png(Bitmap bmp)
	{
		using (System.IO.MemoryStream png = new System.IO.MemoryStream())
		{
			bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
			return png.ToArray();
		}
	}

	[Fact]
	public void CopiesThePageAndFromTheRightClickMenuALineOrABookmark()
	{
		Run(Ui.LinesFile(50), (v, view) =>
		{
			// Ctrl+C puts the page both as text and as an image on the clipboard.
			Ui.Key(v, Keys.C | Keys.Control);
			Assert.Equal(view.PageText, Clipboard.GetText());
			Assert.True(Clipboard.ContainsImage());

			MenuItem item = new ContextMenu().MenuItems.Add("Copy Line");
			item.Tag = new LinePoint(2, 0);
			Ui.Call(v, "mainView_CopyLine", item, System.EventArgs.Empty);
			Assert.Equal("Line 3", Clipboard.GetText());

			item = new ContextMenu().MenuItems.Add("Add Bookmark Here");
			item.Tag = new LinePoint(4, 0);
			// The same Tag pattern adds a bookmark at line index 4 of the current file.
			Ui.Call(v, "mainView_AddBookmarkAt", item, System.EventArgs.Empty);
			Assert.Equal(new[] { new LinePoint(4, 0) }, Ui.Field<ViewerSetting>(v, "setting").GetBookmarksInFile(Ui.Field<string>(v, "currentFilePath")));
		});
	}

	[Fact]
	public void ADroppedFileOpensAndTwoAreRefused()
	{
		Run(null, (v, view) =>
		{
			string file = Ui.LinesFile(10, "dropped.txt");
			DataObject one = new DataObject(DataFormats.FileDrop, new[] { file });
			DragEventArgs two = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file, file }),
				0, 0, 0, DragDropEffects.All, DragDropEffects.Link);
			// Dragging two files in sets the effect to None.
			Ui.Call(v, "Viewer_DragEnter", v, two);
			Assert.Equal(DragDropEffects.None, two.Effect);
			// A single dropped file opens, and the title shows its name.
			Ui.Call(v, "Viewer_DragDrop", v, new DragEventArgs(one, 0, 0, 0, DragDropEffects.All, DragDropEffects.Link));
			Assert.Equal("dropped.txt - Text Viewer", v.Text);
		});
	}

	[Fact]
	public void ResizingKeepsTheReadingPlace()
	{
		Run(Ui.LinesFile(1000), (v, view) =>
		{
			view.Page = 10;
			LinePoint place = view.PageAnchor;
			int pages = view.PageCount;
			// Shrinking the window by 200 px makes more pages, and the new current page must still
			// contain the old anchor.
			v.Size = new Size(v.Width, v.Height - 200);
			Application.DoEvents();
			Assert.True(view.PageCount > pages);
			Assert.True(view.PageAnchor <= place && place < view.PageEnd);
		});
	}

	[Fact]
	public void TheButtonStripAndThePageBoxShowAndHideAgain()
	{
		Run(null, (v, view) =>
		{
			Panel strip = Ui.Field<Panel>(v, "panelControl");
			Assert.False(strip.Visible);
			// The button strip starts hidden and a mouse move shows it; after five ticks of the
			// hide timer it is hidden again.
			Ui.Call(v, "Viewer_MouseMove", v, new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
			Assert.True(strip.Visible);
			for (int i = 0; i < 5; i++)
				Ui.Call(v, "timerPanelHide_Tick", v, System.EventArgs.Empty);
			Assert.False(strip.Visible);

			NumericUpDown pageBox = Ui.Field<NumericUpDown>(v, "udPage");
			// Hovering over the page label shows the page box, and one tick of its timer hides it.
			Ui.Call(v, "lblPageDisplay_MouseEnter", v, System.EventArgs.Empty);
			Assert.True(pageBox.Visible);
			Ui.Call(v, "timerEditHide_Tick", v, System.EventArgs.Empty);
			Assert.False(pageBox.Visible);
		});
	}
}
