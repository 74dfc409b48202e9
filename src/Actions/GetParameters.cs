/*
 * Answers the service's request for device settings. For each parameter number in the response, it
 * reads the value from the injected clicker and stores number/value pairs on the post.
 */
using System.Linq;
using Jaltedex.Clicker;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions
{
    public class GetParameters : ClientAction
    {
        [Dependency]
        public IClicker Clicker { get; set; }

        public override void Perform(ResponseDataBlob response, PostDataBlob post)
        {
            // ToList reads every parameter immediately, in the order requested, and replaces any
            // list already on the post.
            post.RequestedParameters = response.GetParameters.Select(x => new Parameter
                                                            {
                                                                Number = x,
                                                                Value = Clicker.GetParameter(x)
                                                            }).ToList();
        }
    }
}
