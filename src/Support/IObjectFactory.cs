/*
 * Builds an object for a runtime type; ResponseProcessor creates its actions this way.
 */
using System;

namespace Jaltedex.CTDS.Support
{
	public interface IObjectFactory
	{
		object Get(Type type);
	}
}
