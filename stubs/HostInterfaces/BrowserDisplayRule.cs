// Stand-in for the file-browser host's BrowserDisplayRule: the host program can't be had, and
// the add-in only names this type, so it has no members.
namespace Selleno.DraveLio.Common.Interface.Environment
{
	/// <summary>How the host asks an inner browser to show its file.</summary>
	public class BrowserDisplayRule
	{
	}
}
