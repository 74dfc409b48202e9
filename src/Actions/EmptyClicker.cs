/*
 * Empties the clicker when the service asks for it. It ignores the response and adds nothing to
 * the post.
 */
using Jaltedex.Clicker;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions
{
    public class EmptyClicker : ClientAction
    {
        [Dependency]
        public IClicker Clicker { get; set; }

        public override void Perform(ResponseDataBlob response, PostDataBlob post)
        {
            Clicker.Empty();
        }
    }
}
