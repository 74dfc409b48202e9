/*
 * Lets a component refresh its displayed links when asked to.
 */
namespace Jaltedex.CTDS.Actions
{
	public interface ILinksAware
	{
		void UpdateLinks();
	}
}
