/*
 * Applies localized texts from the given category to a view.
 */
using Jaltedex.CTDS.MVP;

namespace Jaltedex.CTDS.Support
{
	public interface IViewLocalizator
	{
		void Localize(IView view, string category);
	}
}
