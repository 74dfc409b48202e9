/*
 * Turns one server reply into the next post. Reported errors are thrown before anything else.
 * Otherwise the progress bar is set and messages are logged through localized texts. Each required
 * action is then resolved by its type name and performed against one shared PostDataBlob, which
 * collects action outcomes while the bar advances by each action's points. The caller sends the
 * returned post back.
 */
using System;
using System.Linq;
using Jaltedex.Communication;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Exceptions;
using Jaltedex.CTDS.Support;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions
{
	public class ResponseProcessor
	{

		#region Dependencies

		[Dependency]
		public IObjectFactory ObjectFactory
		{
			private get;
			set;
		}

		[Dependency]
		public IProgressBar ProgressBar
		{
			private get;
			set;
		}

		[Dependency]
		public ILogger Logger
		{
			private get;
			set;
		}

		[Dependency]
		public ApplicationTexts ApplicationTexts
		{
			private get;
			set;
		}

		#endregion

		private static CTDSException CTDSException(Error error)
		{
			// Every "Exception" is removed from the error type to form a specific text key, with
			// ctws.generic as the fallback key; for example, type FooException gives ctws.Foo.
			return new CTDSException(new[] { "ctws." + error.Type.Replace("Exception", string.Empty), "ctws.generic" }, error.Message);
		}

		public virtual PostDataBlob Process(ResponseDataBlob response)
		{
			// One error is thrown on its own and several are wrapped together; either way no post
			// is built and nothing else runs.
			if (response.Errors.Count == 1)
			{
				throw CTDSException(response.Errors[0]);
			}
			if (response.Errors.Count > 1)
			{
				throw new CompositeException(response.Errors.Select(CTDSException));
			}
			var post = new PostDataBlob {SessionId = response.SessionId};
			var pb = response.ProgressBarValue;
			ProgressBar.SetProgressBarTo(pb);
			foreach (var message in response.Messages)
			{
				Logger.Info(DateTime.Now, ApplicationTexts.Get("ctws", message));
			}
			foreach (var requiredAction in response.RequiredActions)
			{
				ActionStatus? status = null;
				var clientAction = GetActionFrom(requiredAction.Action);
				try
				{
					clientAction.Perform(response, post);
					// An action that already added a result for its type, such as a cancellation,
					// keeps that result; otherwise success is recorded.
					if (!post.ActionResults.Any(x => x.Action == requiredAction.Action))
					{
						status = ActionStatus.Succeeded;
					}
				}
				catch
				{
					status = ActionStatus.Failed;
				}
				// Points add to the reply's starting value whether or not the action failed; for
				// example, 40 followed by actions worth 10 and 5 sets the bar to 50, then 55.
				if (requiredAction.Points > 0)
				{
					pb += requiredAction.Points;
					ProgressBar.SetProgressBarTo(pb);
				}
				if (status != null)
				{
					post.ActionResults.Add(new ActionResult {Action = requiredAction.Action, Status = status.Value});
				}
			}
			return post;
		}

		private ClientAction GetActionFrom(ClientActionType action)
		{
			// Resolution runs outside the try block, so a failure here stops the whole reply
			// instead of marking the action Failed.
			var typeName = string.Concat(GetType().Namespace, ".", action);
			var type = GetType().Assembly.GetType(typeName);
			return (ClientAction)ObjectFactory.Get(type);
		}

	}
}
