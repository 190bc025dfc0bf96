// Stand-in for the file-browser host program, which can't be had here: it does the host's part
// for one add-in and no more. It loads the add-in assembly, creates its entry class, hands it a
// panel and gives it the file named on the command line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Selleno.DraveLio.Common;
using Selleno.DraveLio.Common.Interface.Addin;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		Assembly addin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TextViewer.Addin.dll"));
		Type entryType = addin.GetTypes().First(t => typeof(IAddinClientEntry).IsAssignableFrom(t));
		IAddinClientEntry entry = (IAddinClientEntry)Activator.CreateInstance(entryType);
		entry.Install();
		entry.InitBrowser();

		Form host = new Form { Text = "Host example", ClientSize = new System.Drawing.Size(640, 480) };
		Panel panel = new Panel { Dock = DockStyle.Fill };
		host.Controls.Add(panel);
		IInnerBrowser browser = (IInnerBrowser)entry;
		browser.AddControl(panel);
		if (args.Length > 0)
			browser.SetSourceFile(Path.GetFullPath(args[0]));
		Application.Run(host);
	}
}
