/*
 * Dialog contract used by GetPanelDetails: shown modally, then read for acceptance and values.
 */
using System.Windows.Forms;

namespace Jaltedex.CTDS.Forms.PanelMemberDetails
{
	public interface IPanelMemberDetailsForm
	{
		void ShowDialog(Form owner);
		bool Accepted { get; }
		bool UseWaitCursor { get; set; }
		object GetValue(string field);
	}
}
