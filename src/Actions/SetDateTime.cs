/*
 * Client action that sets the injected Clicker's date and time to the value carried in the server
 * response.
 */
using Jaltedex.Clicker;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions {

    public class SetDateTime : ClientAction {

        [Dependency]
        public IClicker Clicker { get; set; }

        public override void Perform(ResponseDataBlob response, PostDataBlob post) {
            Clicker.SetDateTime(response.DateTime);
        }

    }

}
