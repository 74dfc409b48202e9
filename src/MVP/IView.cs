/*
 * View half of the MVP pairing; receives its presenter through a write-only property.
 */
namespace Jaltedex.CTDS.MVP
{
	public interface IView
	{
		IPresenter Presenter { set; }
	}
}
