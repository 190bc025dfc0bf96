using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: a fresh settings folder, sample files, private members and modal dialogs.
/// </summary>
static class Ui
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Points the viewer's application-data folder at a new empty folder.</summary>
	public static void NewHome()
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TempDir());
	}

	/// <summary>A file of lines "Line 1" .. "Line n".</summary>
	public static string LinesFile(int n, string name = "sample.txt")
	{
		string path = Path.Combine(TempDir(), name);
		File.WriteAllLines(path, Enumerable.Range(1, n).Select(i => "Line " + i), Encoding.UTF8);
		return path;
	}

	public static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, All).GetValue(o);
	}

	public static object Call(object o, string name, params object[] args)
	{
		return o.GetType().GetMethod(name, All).Invoke(o, args);
	}

	/// <summary>
	/// Runs open, and act on the modal dialog of type T that it shows. A failure inside act
	/// closes the dialog and is thrown here.
	/// </summary>
	public static void Modal<T>(Action open, Action<T> act) where T : Form
	{
		Exception failure = null;
		bool ran = false;
		using (Timer t = new Timer { Interval = 100 })
		{
			t.Tick += delegate
			{
				T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
				if (dlg == null) return;
				t.Stop();
				ran = true;
				try { act(dlg); }
				catch (Exception e) { failure = e; dlg.Close(); }
			};
			t.Start();
			open();
		}
		if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
		Assert.True(ran, typeof(T).Name + " was not shown");
	}

	/// <summary>Runs open and answers the message box it shows, which must say text.</summary>
	public static void Answer(Action open, string text, string button)
	{
		Modal<Form>(open, box =>
		{
			Assert.Equal(text, Field<string>(box, "msgbox_text"));
			box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
		});
	}

	/// <summary>Handles window messages until done is true or the time is up.</summary>
	public static void Pump(int milliseconds, Func<bool> done)
	{
		DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
		while (!done() && DateTime.Now < until)
			Application.DoEvents();
	}

	public static void Key(TextViewer.Viewer v, Keys key)
	{
		Call(v, "mainView_KeyDown", Field<TextViewer.TextView>(v, "mainView"), new KeyEventArgs(key));
	}
}
