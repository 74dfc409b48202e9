/*
 * Sends one post blob to the web service and returns its reply.
 */
using Jaltedex.Communication;

namespace Jaltedex.CTDS.Communication
{
	public interface ICTWS
	{
		ResponseDataBlob Post(PostDataBlob dataBlob);
	}
}
