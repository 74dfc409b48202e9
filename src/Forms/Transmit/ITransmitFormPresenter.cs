/*
 * Presenter for the transmit form: initialization, link choice, transmission, validation, detail
 * toggling.
 */
using Jaltedex.CTDS.MVP;

namespace Jaltedex.CTDS.Forms.Transmit
{
	public interface ITransmitFormPresenter : IPresenter
	{
		void Init();
		void LinkSelected();
		void Transmit();
		void ValidateFields();
		void HideDetails();
		void ShowDetails();
	}
}
