/*
 * View side of the details dialog, driven by its presenter. Fields come from PanelMemberField
 * definitions and are marked valid or invalid by string id. The presenter can enable Accept, set
 * Accepted and close the form.
 */
using System.Collections.Generic;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.MVP;

namespace Jaltedex.CTDS.Forms.PanelMemberDetails
{
	public interface IPanelMemberDetailsView : IView
	{
		bool Accepted { get; set; }
		string InvalidFieldText { get; set; }
		void CloseForm();
		void InitializeFields(IEnumerable<PanelMemberField> fields);
		void ShowInvalidField(string field);
		void ShowValidField(string field);
		object GetValue(string field);
		void InitializationComplete();
		void EnableAccept(bool enable);
		void SetValue(string id, object value);
	}
}
