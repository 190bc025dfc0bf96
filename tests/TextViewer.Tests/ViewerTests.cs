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

	static void AssertAllVisible(Control parent)
	{
		foreach (Control c in parent.Controls)
		{
			Assert.True(c.Visible, c.Name);
			Assert.True(parent.ClientRectangle.Contains(c.Bounds), c.Name + " " + c.Bounds);
			AssertAllVisible(c);
		}
	}

	[Fact]
	public void StartsWithAFileAndPagesIt()
	{
		Ui.NewHome();
		string file = Ui.LinesFile(500);
		using (Viewer v = Open(file))
		{
			TextView view = Ui.Field<TextView>(v, "mainView");
			int perPage = view.PageEnd.Line;
			Assert.Equal("sample.txt - Text Viewer", v.Text);
			Assert.InRange(perPage, 5, 100);
			Assert.Equal((500 + perPage - 1) / perPage, view.PageCount);
			Assert.StartsWith("Line 1", view.PageText);
			Assert.Contains("Line " + perPage, view.PageText);
			Assert.DoesNotContain("Line " + (perPage + 1), view.PageText);
			v.Close();
		}
	}

	[Fact]
	public void OptionsAndBookmarkDialogsOpenWithEveryControlShown()
	{
		Ui.NewHome();
		using (Viewer v = Open(Ui.LinesFile(50)))
		{
			Ui.Modal<OptionDialog>(() => Ui.Key(v, Keys.F10), d =>
			{
				AssertAllVisible(d);
				Ui.Field<Button>(d, "btnApply").PerformClick();
			});
			Ui.Modal<BookmarkDialog>(() => Ui.Key(v, Keys.F3), d =>
			{
				foreach (Control c in d.Controls.Cast<Control>().Where(c => c.Name != "btnHiddenClose"))
				{
					AssertAllVisible(c);
				}
				Assert.Single(Ui.Field<ListView>(d, "lvHistories").Items);
				Ui.Field<Button>(d, "btnHiddenClose").PerformClick();
			});
			v.Close();
		}
	}

	[Fact]
	public void StartsWithoutAFileAndReopensTheLastOne()
	{
		Ui.NewHome();
		string file = Ui.LinesFile(500);
		using (Viewer v = Open(file))
		{
			Ui.Key(v, Keys.PageDown);
			v.Close();
		}
		Viewer again = null;
		Ui.Modal<Form>(() => again = Open(null), box =>
		{
			Assert.Equal("Open the last file again?", Ui.Field<string>(box, "msgbox_text"));
			box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick();
		});
		using (again)
		{
			Assert.Equal("sample.txt - Text Viewer", again.Text);
			Assert.Equal(1, Ui.Field<TextView>(again, "mainView").Page);
			again.Close();
		}
	}

	[Fact]
	public void LeftClickInTheSideStripsTurnsPages()
	{
		Ui.NewHome();
		using (Viewer v = Open(Ui.LinesFile(500)))
		{
			TextView view = Ui.Field<TextView>(v, "mainView");
			int middle = view.ClientSize.Height / 2;
			Ui.Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, view.ClientSize.Width - 5, middle, 0));
			Assert.Equal(1, view.Page);
			Ui.Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, view.ClientSize.Width - 5, middle, 0));
			Assert.Equal(1, view.Page);
			Ui.Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, middle, 0));
			Assert.Equal(0, view.Page);
			v.Close();
		}
	}

	[Fact]
	public void OpenButtonOfTheBookmarkDialogGoesToTheBookmark()
	{
		Ui.NewHome();
		using (Viewer v = Open(Ui.LinesFile(500)))
		{
			TextView view = Ui.Field<TextView>(v, "mainView");
			view.Page = 3;
			Ui.Key(v, Keys.B);
			Ui.Key(v, Keys.Home);
			Ui.Modal<BookmarkDialog>(() => Ui.Key(v, Keys.F3), d =>
			{
				Ui.Field<ListView>(d, "lvBookmark").Items[0].Selected = true;
				Ui.Field<Button>(d, "btnOpenBM").PerformClick();
			});
			Assert.Equal(3, view.Page);
			v.Close();
		}
	}

	[Fact]
	public void GuidelineChangedInOptionsIsDrawnAtOnce()
	{
		Ui.NewHome();
		using (Viewer v = Open(Ui.LinesFile(50)))
		{
			TextView view = Ui.Field<TextView>(v, "mainView");
			Ui.Modal<OptionDialog>(() => Ui.Key(v, Keys.F10), d =>
			{
				Ui.Field<ComboBox>(d, "cbGuideLineStyle").SelectedItem = CustomPen.PenStyle.Dot;
				Ui.Field<Button>(d, "btnApply").PerformClick();
			});
			Assert.Equal(System.Drawing.Drawing2D.DashStyle.Dot, Ui.Field<Pen>(view, "penGuideline").DashStyle);
			v.Close();
		}
	}
}
