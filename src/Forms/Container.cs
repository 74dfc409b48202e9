/*
 * Panel whose background is transparent from construction.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Jaltedex.CTDS.Forms
{
	public class Container : Panel
    {
		public Container()
		{
			BackColor = Color.Transparent;
		}
	}
}
