/*
 * Client action that passes each parameter number and value pair from a server response to the
 * injected clicker device, in the order the response lists them.
 */
using Jaltedex.Clicker;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions
{
    public class SetParameters : ClientAction
    {
        [Dependency]
        public IClicker Clicker { get; set; }

        public override void Perform(Jaltedex.Communication.ResponseDataBlob response,
                                     Jaltedex.Communication.PostDataBlob post)
        {
            foreach(var parameter in response.SetParameters)
            {
                Clicker.SetParameter(parameter.Number, parameter.Value);
            }
        }
    }
}
