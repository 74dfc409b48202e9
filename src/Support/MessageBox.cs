/*
 * Shows localized dialogs. The body is looked up by category and key, and the title by the same
 * key plus ".title". The body is formatted with the arguments, and the box is shown through
 * SafeInvoke, with the last opened form as its owner. Error, Warning and Info use the "dialog"
 * category with an OK button. Confirm takes its own category and returns true only when the user
 * answers Yes.
 */
using System;
using System.Windows.Forms;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Exceptions;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Support
{
	public class MessageBox
	{
		[Dependency]
		public ApplicationTexts ApplicationTexts { private get; set; }
		[Dependency]
		public AppConfig Config { private get; set; }

		private DialogResult Show(string category, string key, MessageBoxIcon icon, MessageBoxButtons buttons, params object[] args)
		{
			string body = string.Format(ApplicationTexts.Get(category, key), args);
			string title = ApplicationTexts.Get(category, key + ".title");

			// OK-only dialogs get a blank line and then the support title, email and phone, each
			// on its own line. Yes/no questions show just the body.
			string fullMessage = buttons != MessageBoxButtons.OK
									 ? body
									 : string.Format("{0}{1}{1}{2}{1}{3}{1}{4}", body, Environment.NewLine,
													 Config.Service.Title, Config.Service.Email, Config.Service.Phone);

			return (DialogResult) CTDSApplication.Instance.LastOpenedForm.SafeInvoke(x => ComponentFactory.Krypton.Toolkit.KryptonMessageBox.Show(CTDSApplication.Instance.LastOpenedForm, fullMessage, title, buttons, icon));
		}

		public virtual void Error(string error, params object[] args)
		{
			Show("dialog", error, MessageBoxIcon.Error, MessageBoxButtons.OK, args);
		}

		public virtual void Error(CTDSException exception)
		{
			Error(exception.MessageKey(ApplicationTexts), exception.MessageArgs);
		}

		public virtual void Warning(string message, params object[] args)
		{
			Show("dialog", message, MessageBoxIcon.Warning, MessageBoxButtons.OK, args);
		}

		public virtual void Info(string message, params object[] args)
		{
			Show("dialog", message, MessageBoxIcon.Information, MessageBoxButtons.OK, args);
		}

		public bool Confirm(string category, string key, params object[] args)
		{
			return Show(category, key, MessageBoxIcon.Question, MessageBoxButtons.YesNo, args) == DialogResult.Yes;
		}
	}
}
