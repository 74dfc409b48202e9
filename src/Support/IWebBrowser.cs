/*
 * Opens the page at the given url.
 */
namespace Jaltedex.CTDS.Support
{
	public interface IWebBrowser
	{
		void OpenPage(string url);
	}
}
