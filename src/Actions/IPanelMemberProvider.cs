/*
 * Holds panel member values by item id; GetPanelDetails stores accepted dialog values here.
 */
using Jaltedex.CTDS.Configuration;

namespace Jaltedex.CTDS.Actions
{
	public interface IPanelMemberProvider
	{
		void UpdateFields();
		void SetValue(string panelMemeberItemId, object value);
		object GetValue(string panelMemeberItemId);
	}
}
