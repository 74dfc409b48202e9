/*
 * Sends scanned barcodes and panel member data to the web service and hands each response to the
 * response processor. Whatever post the processor returns is sent again, for as long as that post
 * carries a session id.
 */
using System.Collections.Generic;
using System.Linq;
using Jaltedex.Clicker;
using Jaltedex.Communication;
using Jaltedex.CTDS.Actions;
using Jaltedex.CTDS.Configuration;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Communication {

    public class Transmitter {

        [Dependency]
        public ResponseProcessor ResponseProcessor { private get; set; }

        [Dependency]
        public ICTWS CTWS { private get; set; }

        [Dependency]
        public AppConfig Config { private get; set; }


        private static bool RequiresRepost(PostDataBlob post) {
            return post.SessionId != null;
        }

        public void Transmit(Barcodes barcodes, IEnumerable<Jaltedex.Communication.PanelMemberItem> panelMember) {
            // The application version is fixed at "1.0", and the config file version comes from
            // the injected AppConfig.
            PostDataBlob post = new PostDataBlob {
                ApplicationVersion = "1.0",
                BarCodes = new BarcodesData(barcodes.Serialize(), barcodes.Count),
                ConfigFileVersion = Config.Version,
                PanelMember = panelMember.ToList()
            };
            ResponseDataBlob response;
            // Posts at least once. The loop ends only when the processor returns a post whose
            // SessionId is null, which OpenWeb does, for example, by clearing it.
            do {
                response = CTWS.Post(post);
                post = ResponseProcessor.Process(response);
            } while (RequiresRepost(post));
        }
    }

}
