// Stand-in for the file-browser host's interface IInnerBrowser: the host program can't be had,
// so this holds only the members that the add-in implements.
using System.Windows.Forms;
using Selleno.DraveLio.Common.Interface.Environment;

namespace Selleno.DraveLio.Common
{
	/// <summary>A viewer that the host shows inside its own window for the selected file.</summary>
	public interface IInnerBrowser
	{
		void SetSourceFile(string filePath);
		void SetDeletedDir(string dir);
		void AddControl(Control ctrl);
		void SetVisible(bool visible);
		void PastePicFile(string path, object obj);
		void PrintFile(string path);
		bool CanMarkup();
		void EnterMarkupMode(string fileName, string mkPath, string mkName, bool allowMarkup);
		string ExitMarkupMode();
		void SetDisplayRule(BrowserDisplayRule rule);
	}
}
