/*
 * Presenter for the details dialog: initializes fields, validates them, and accepts.
 */
using Jaltedex.CTDS.MVP;

namespace Jaltedex.CTDS.Forms.PanelMemberDetails
{
	public interface IPanelMemberDetailsPresenter : IPresenter
	{
		void Init();
		void ValidateFields();
		void Accept();
	}
}
