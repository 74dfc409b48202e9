/*
 * Client step that shows the panel member details dialog over the last opened form. If the dialog
 * is accepted, it copies every configured field's entered value into the post and into the local
 * provider; if not, it records a cancellation.
 */
using System.Linq;
using System.Windows.Forms;
using Jaltedex.Communication;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Support;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions
{
	public class GetPanelDetails : ClientAction
	{

		#region Dependencies

		[Dependency]
		public Forms.PanelMemberDetails.IPanelMemberDetailsForm PanelMemberDetailsForm
		{
			private get;
			set;
		}

		[Dependency]
		public IPanelMemberProvider PanelMemberProvider
		{
			private get;
			set;
		}

		[Dependency]
		public AppConfig AppConfig
		{
			private get;
			set;
		}

		#endregion

		public override void Perform(ResponseDataBlob response, PostDataBlob post)
		{
			// The wait cursor is cleared so the modal dialog can be used while it is shown on the
			// owner form's thread.
			CTDSApplication.Instance.LastOpenedForm.SafeInvoke(x =>
			{
				PanelMemberDetailsForm.UseWaitCursor = false;
				PanelMemberDetailsForm.ShowDialog(x);
			});
			if (PanelMemberDetailsForm.Accepted)
			{
				post.PanelMember = AppConfig.PanelMember.Select(x => new Jaltedex.Communication.PanelMemberItem {Id = x.Id, Value = PanelMemberDetailsForm.GetValue(x.Id)}).ToList();
				foreach (var item in post.PanelMember)
				{
					PanelMemberProvider.SetValue(item.Id, item.Value);
				}
			}
			else
			{
				// Adding this result stops ResponseProcessor from overwriting it with Succeeded.
				post.ActionResults.Add(new ActionResult {Action = ClientActionType.GetPanelDetails, Status = ActionStatus.Cancelled});
			}
			// Turns the owner form's wait cursor back on once the dialog has closed.
			CTDSApplication.Instance.LastOpenedForm.SafeInvoke(x => x.UseWaitCursor = true);
		}
	}
}
