/*
 * Drives the add-in the way a host would. Hosted creates it, installs it, initialises it and gives
 * it a panel on a shown form. Press clicks a toolbar button by raising the toolbar's OnButtonClick
 * through reflection, so the add-in's own handler runs. Write puts a text file into a fresh temp
 * folder in a chosen encoding. The tests then read the add-in's private box and buttons.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Selleno.DraveLio.Common;
using Selleno.DraveLio.Common.Interface.Addin;
using Xunit;

public class AddinTests
{
	/// <summary>The add-in as a host sets it up: created, installed, given a panel of a shown window.</summary>
	static TextViewer.TextViewer Hosted(Form host)
	{
		TextViewer.TextViewer addin = new TextViewer.TextViewer();
		((IAddinClientEntry)addin).Install();
		((IAddinClientEntry)addin).InitBrowser();
		Panel panel = new Panel { Dock = DockStyle.Fill };
		host.Controls.Add(panel);
		((IInnerBrowser)addin).AddControl(panel);
		host.Show();
		return addin;
	}

	static void Press(TextViewer.TextViewer addin, string button)
	{
		ToolBar bar = Ui.Field<ToolBar>(addin, "toolBar");
		Ui.Call(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(Ui.Field<ToolBarButton>(addin, button)));
	}

	static string Write(string name, string text, Encoding enc)
	{
		string path = Path.Combine(Ui.TempDir(), name);
		File.WriteAllText(path, text, enc);
		return path;
	}

	[Fact]
	public void ShowsPlainTextAndReloadsItPlainOrAsUnicode()
	{
		using (Form host = new Form())
		{
			TextViewer.TextViewer addin = Hosted(host);
			// The file is UTF-8 with no byte-order mark, so its text reaches the box unchanged.
			string path = Write("a.txt", "first line\nsecond line", new UTF8Encoding(false));
			((IInnerBrowser)addin).SetSourceFile(path);
			RichTextBox box = Ui.Field<RichTextBox>(addin, "txtText");
			Assert.Equal("first line\nsecond line", box.Text);
			Assert.True(Ui.Field<ToolBarButton>(addin, "btnText").Enabled);
			Assert.True(Ui.Field<ToolBarButton>(addin, "btnUniText").Enabled);

			// Rewrites the same path as UTF-16, then reloads it with the Unicode button; the box
			// must show the new text decoded as UTF-16.
			File.WriteAllText(path, "wide text", Encoding.Unicode);
			Press(addin, "btnUniText");
			Assert.Equal("wide text", box.Text);
			// Then rewrites it in ASCII and reloads it with the plain-text button.
			File.WriteAllText(path, "narrow text", Encoding.ASCII);
			Press(addin, "btnText");
			Assert.Equal("narrow text", box.Text);
		}
	}

	[Fact]
	public void ShowsRtfAsRichTextWithoutReloadButtons()
	{
		using (Form host = new Form())
		{
			TextViewer.TextViewer addin = Hosted(host);
			// The extension is upper case and the content is minimal RTF; the box must show the
			// rendered text, not the markup.
			string path = Write("b.RTF", @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Hello {\b bold} text.\par Next.}", Encoding.ASCII);
			((IInnerBrowser)addin).SetSourceFile(path);
			// Trailing line breaks are trimmed so that only the paragraph text is compared.
			Assert.Equal("Hello bold text.\nNext.", Ui.Field<RichTextBox>(addin, "txtText").Text.TrimEnd('\n'));
			// For an RTF file both plain-text reload buttons are disabled.
			Assert.False(Ui.Field<ToolBarButton>(addin, "btnText").Enabled);
			Assert.False(Ui.Field<ToolBarButton>(addin, "btnUniText").Enabled);
		}
	}

	[Fact]
	public void ZoomsInOutAndBack()
	{
		using (Form host = new Form())
		{
			TextViewer.TextViewer addin = Hosted(host);
			RichTextBox box = Ui.Field<RichTextBox>(addin, "txtText");
			// Each zoom step doubles or halves: 1 goes to 2, two steps out go to 0.5, and btnZoom
			// goes back to 1.
			Press(addin, "btnZoomIn");
			Assert.Equal(2f, box.ZoomFactor);
			Press(addin, "btnZoomOut");
			Press(addin, "btnZoomOut");
			Assert.Equal(0.5f, box.ZoomFactor);
			Press(addin, "btnZoom");
			Assert.Equal(1f, box.ZoomFactor);

			// Six steps in from 1 give 2^6 = 32; after a reset, six steps out give 1/32.
			for (int i = 0; i < 6; i++)
				Press(addin, "btnZoomIn");
			Assert.Equal(32f, box.ZoomFactor);
			Press(addin, "btnZoom");
			for (int i = 0; i < 6; i++)
				Press(addin, "btnZoomOut");
			Assert.Equal(1 / 32f, box.ZoomFactor);
		}
	}

	[Fact]
	public void SaysSoWhenAFileCannotBeOpenedAndShowsAbout()
	{
		using (Form host = new Form())
		{
			TextViewer.TextViewer addin = Hosted(host);
			string missing = Path.Combine(Ui.TempDir(), "missing.txt");
			// Ui.Modal waits for the message box, reads its private text and closes it, so the
			// test does not block on the modal.
			Ui.Modal<Form>(() => ((IInnerBrowser)addin).SetSourceFile(missing), box =>
			{
				Assert.StartsWith("无法打开指定文件：", Ui.Field<string>(box, "msgbox_text"));
				box.Close();
			});
			Ui.Modal<Form>(() => ((IAddinClientEntry)addin).About(), box =>
			{
				Assert.StartsWith("插件版本：1.0", Ui.Field<string>(box, "msgbox_text"));
				box.Close();
			});
		}
	}
}
