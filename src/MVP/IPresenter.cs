/*
 * Presenter half of the MVP pairing; receives its view through a write-only property.
 */
namespace Jaltedex.CTDS.MVP
{
	public interface IPresenter
	{
		IView View { set; }
	}
}
