/*
 * Opens a URL by passing it to Process.Start, which hands it to the system's default handler.
 */
using System.Diagnostics;
using Jaltedex.CTDS.Interceptors;

namespace Jaltedex.CTDS.Support
{
    [HandleError]
    public class WebBrowser : IWebBrowser
    {
        public void OpenPage(string url)
        {
            Process.Start(url);
        }
    }
}
