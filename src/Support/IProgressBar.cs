/*
 * Sets the bar to an absolute value; ResponseProcessor passes running totals.
 */
namespace Jaltedex.CTDS.Support
{
	public interface IProgressBar
	{
		void SetProgressBarTo(int value);
	}
}
