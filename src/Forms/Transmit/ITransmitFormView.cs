/*
 * View side of the transmit form. It shows panel member fields by id and marks them valid or
 * invalid. It enables or disables the fields, Close and Transmit, and shows links and a details
 * area that can be hidden.
 */
using System.Collections.Generic;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.MVP;


namespace Jaltedex.CTDS.Forms.Transmit
{
	public interface ITransmitFormView : IView
	{
		string InvalidFieldText { get; set; }
		string SelectedLinkUrl { get; }
		void ShowHideDetailsButtonText(string text);
		void CloseForm();
		void InitializeFields(IEnumerable<PanelMemberField> fields);
		void ShowInvalidField(string field);
		void ShowValidField(string field);
		object GetValue(string field);
		void EnableClose(bool enable);
		void EnableFields(bool enable);
		void EnableTransmit(bool enable);
		void InitializationComplete();
		void ResetProgressBar();
		/// <summary>
		/// Fields are addressed by the same string id here and in GetValue.
		/// </summary>
		void SetValue(string panelMemeberItemId, object value);
		void ShowLinks(IEnumerable<Link> links);
		void HideDetails();
		void ShowDetails();
	}
}
