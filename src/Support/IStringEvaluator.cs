/*
 * Evaluates a statement string and returns the resulting string.
 */
namespace Jaltedex.CTDS.Support
{
	public interface IStringEvaluator
	{
		string Evaluate(string statement);
	}
}
