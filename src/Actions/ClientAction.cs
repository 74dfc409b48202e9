/*
 * Base for a service-requested action that reads the response and fills the outgoing post.
 */
using Jaltedex.Communication;

namespace Jaltedex.CTDS.Actions
{
    public abstract class ClientAction
    {
        public abstract void Perform(ResponseDataBlob response, PostDataBlob post);
    }
}
