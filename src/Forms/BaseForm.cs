/*
 * Krypton form base that, on every activation, loads its icon from resources\icon.ico and sets its
 * title from the productname app setting.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace Jaltedex.CTDS.Forms
{
	public class BaseForm : KryptonForm
    {
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            Icon = new Icon(@"resources\icon.ico");
            Text = ConfigurationManager.AppSettings["productname"];
        }
	}
}
