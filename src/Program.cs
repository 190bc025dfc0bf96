/*
 * Starts the viewer with the first command-line argument as its file, or none.
 */
using System;
using System.Windows.Forms;

namespace TextViewer
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new Viewer(args.Length > 0 ? args[0] : null));
		}
	}
}
