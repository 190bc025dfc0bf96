/*
 * Tests TextView on its own in a 400×300 form. Show loads lines into a LinkedBlockList with a
 * block size of 64 and passes it to SetContents. RowHeight is the measured height of a space plus
 * LineGap. Lowest scans a rendered page from the bottom up for a pixel that matches. Further
 * classes test LinkedBlockList's empty slots and the range and thumb of CustomTrackBar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TextViewer;
using Xunit;

/// <summary>The page view on its own: 400x300, LineGap 5, as in the viewer, in its own colours.</summary>
public class TextViewTests : IDisposable
{
	readonly Form host = new Form { ClientSize = new Size(400, 300) };
	readonly TextView view = new TextView { Size = new Size(400, 300), LineGap = 5 };

	public TextViewTests()
	{
		host.Controls.Add(view);
		host.Show();
	}

	public void Dispose()
	{
		host.Dispose();
	}

	void Show(params string[] lines)
	{
		LinkedBlockList<string> list = new LinkedBlockList<string>(64);
		foreach (string l in lines)
			list.Add(l);
		view.SetContents(list);
	}

	float RowHeight()
	{
		// For example, a 15 px space height plus LineGap 5 gives 20 px per row.
		using (Graphics g = view.CreateGraphics())
			return g.MeasureString(" ", view.Font).Height + view.LineGap;
	}

	/// <summary>The lowest pixel row of a page with a pixel that matches, or -1.</summary>
	int Lowest(int page, Func<int, bool> matches)
	{
		using (Bitmap bmp = view.RenderPage(page))
		{
			// Scans from the bottom row upwards, so the first match is the lowest row that
			// matches.
			for (int y = bmp.Height - 1; y >= 0; y--)
				for (int x = 0; x < bmp.Width; x++)
					if (matches(bmp.GetPixel(x, y).ToArgb()))
						return y;
		}
		return -1;
	}

	[Fact]
	public void PageTextBreaksEveryLine()
	{
		Show("alpha", "beta", "gamma");
		// Each line ends with CRLF, the last one included.
		Assert.Equal("alpha\r\nbeta\r\ngamma\r\n", view.PageText);
	}

	[Fact]
	public void APageInsideOneLongLineHoldsOnlyItsOwnPart()
	{
		float row = RowHeight();
		// A height of 10.5 rows fits only ten whole rows; the half row left over must stay blank.
		view.Height = (int)(row * 10.5f);
		view.Guideline = false;
		// 600 copies of "word " make one 3000-character line that wraps over more than two pages.
		string line = string.Concat(Enumerable.Range(0, 600).Select(i => "word "));
		Show(line);
		Assert.True(view.PageCount > 2);

		view.Page = 1;
		// Page 1 lies inside that single line, so its text is exactly the substring from the
		// anchor's Order to the end's Order.
		Assert.Equal(line.Substring(view.PageAnchor.Order, view.PageEnd.Order - view.PageAnchor.Order), view.PageText);
		// No pixel may differ from the background at or below row × 10; with 20 px rows, nothing
		// may be drawn from y = 200 on.
		Assert.True(Lowest(1, argb => argb != view.BackColor.ToArgb()) < row * 10, "a row of the next page is drawn at the bottom");
	}

	[Fact]
	public void GetLineGivesTheFirstAndLastLine()
	{
		Show("alpha", "beta", "gamma");
		Assert.Equal("alpha", view.GetLine(0));
		Assert.Equal("gamma", view.GetLine(2));
		// An index one past the last line gives an empty string.
		Assert.Equal("", view.GetLine(3));
	}

	[Fact]
	public void AnEmptyFileAfterAnotherHasOnePage()
	{
		Show(Enumerable.Range(1, 500).Select(i => "Line " + i).ToArray());
		view.Page = view.PageCount - 1;
		// Lets the paint for the last page run before the contents are replaced.
		Application.DoEvents();
		Show();
		// Empty contents still make one page, and rendering the current page must not fail even
		// though that page came from the longer file.
		Assert.Equal(1, view.PageCount);
		view.RenderPage(view.Page).Dispose();
	}

	[Fact]
	public void TheFirstPlaceLiesOnTheFirstPageSeenFromAnother()
	{
		Show(Enumerable.Range(1, 500).Select(i => "Line " + i).ToArray());
		view.Page = 2;
		// Seen from page 2, the first place still maps to page 0; line index 500 lies past the 500
		// lines, which gives -1.
		Assert.Equal(0, view.GetPage(new LinePoint(0, 0)));
		Assert.Equal(-1, view.GetPage(new LinePoint(500, 0)));
	}

	[Fact]
	public void HighlightStaysOnTheMatchAndClearsAtALineStart()
	{
		view.Guideline = false;
		Show(Enumerable.Range(1, 50).Select(i => "Line " + i).ToArray());
		view.Highlight(new LinePoint(0, 0), 4, Color.Red);
		Assert.Single(Ui.Field<HashSet<int>>(view, "highlightedLines"));

		// Any pure red pixel on page 0 counts as the highlight being drawn.
		Func<bool> red = () => Lowest(0, argb => argb == Color.Red.ToArgb()) >= 0;
		Assert.True(red());
		view.ClearAllHighlight();
		Assert.False(red());
	}

	[Fact]
	public void AClickOnALastCharacterPointsAtIt()
	{
		Show("first", "x", "abc", "last");
		float row = RowHeight();
		Assert.Equal(new LinePoint(1, 0), view.PointToLine(new Point(2, (int)(row * 1.5f))));

		float ab, abc;
		using (Graphics g = view.CreateGraphics())
		{
			ab = g.MeasureString("ab", view.Font).Width;
			abc = g.MeasureString("abc", view.Font).Width;
		}
		Assert.Equal(new LinePoint(2, 2), view.PointToLine(new Point((int)((ab + abc) / 2), (int)(row * 2.5f))));
	}
}

public class LinkedBlockListTests
{
	[Fact]
	public void SearchAndRemoveStepOverEmptySlots()
	{
		// The asserts expect three null slots from the start: Contains(null) holds before any Add,
		// and Count is back at 3 after one item is added and removed.
		LinkedBlockList<string> list = new LinkedBlockList<string>(3, 16);
		Assert.Equal(-1, list.IndexOf("a"));
		Assert.True(list.Contains(null));
		list.Add("a");
		Assert.True(list.Remove("a"));
		Assert.Equal(3, list.Count);
	}
}

public class TrackBarTests
{
	[Fact]
	public void PressingAndReleasingTheThumbKeepsTheValue()
	{
		using (Form host = new Form())
		{
			CustomTrackBar bar = new CustomTrackBar
			{
				Orientation = CustomTrackBar.BarOrientation.TopToBottom,
				Size = new Size(24, 300),
				TrackerSize = 18,
				TrackerThickness = 8,
				Maximum = 1,
				Value = 1
			};
			host.Controls.Add(bar);
			host.Show();

			// Grabs the thumb one pixel above its centre, then releases it without moving; with a
			// range of 0 to 1 the value must stay 1.
			Rectangle thumb = bar.TrackButton.GetBound();
			Point grab = new Point(thumb.X + thumb.Width / 2, thumb.Y + thumb.Height / 2 - 1);
			Ui.Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, grab.X, grab.Y, 0));
			Ui.Call(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, grab.X, grab.Y, 0));
			Assert.Equal(1, bar.Value);
		}
	}

	[Fact]
	public void ARangeAwayFromZeroPlacesTheThumbAndKeepsTheValueInside()
	{
		using (Form host = new Form())
		{
			// With a range of 50 to 150, Value starts at Minimum. On a bar 200 px wide, the value
			// 100 puts the thumb's centre at x = 100, and x = 100 maps back to 100.
			CustomTrackBar bar = new CustomTrackBar { Size = new Size(200, 40), Maximum = 150, Minimum = 50 };
			host.Controls.Add(bar);
			host.Show();
			Assert.Equal(50, bar.Value);
			bar.Value = 100;
			Rectangle thumb = bar.TrackButton.GetBound();
			Assert.Equal(100, thumb.X + thumb.Width / 2);
			Assert.Equal(100, bar.PointToValue(new PointF(100, 20)));

			// Lowering Maximum below Value clamps Value to 80, which is the top of the range, so
			// RatioValue is 1.
			bar.Maximum = 80;
			Assert.Equal(80, bar.Value);
			Assert.Equal(1f, bar.RatioValue);
			bar.Maximum = 150;
			// Raising Minimum above Value clamps it up to 120.
			bar.Minimum = 120;
			Assert.Equal(120, bar.Value);
			// Maximum drops below the value 120; no assert follows, so this only has to run
			// without an exception.
			bar.Maximum = 100;
		}
	}
}
