// Stand-in for the file-browser host's interface IAddinClientEntry: the host program can't be
// had, so this holds only the members that the add-in implements.
namespace Selleno.DraveLio.Common.Interface.Addin
{
	/// <summary>The entry class of an add-in, which the host creates and drives.</summary>
	public interface IAddinClientEntry
	{
		void InitBrowser();
		void Finalize();
		bool IsNeedPool();
		void Uninstall();
		void Install();
		void About();
	}
}
