/*
 * Client action that opens the response's web address in the injected browser and then clears the
 * session id on the post.
 */
using Jaltedex.Communication;
using Jaltedex.CTDS.Support;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions {

    public class OpenWeb : ClientAction {

        [Dependency]
        public IWebBrowser Browser { private get; set; }

        public override void Perform(ResponseDataBlob response, PostDataBlob post) {
            Browser.OpenPage(response.WebUrl);
            post.SessionId = null;
        }

    }

}
