/*
 * Bundles several CTDSExceptions into one, with no message keys or arguments of its own.
 */
using System.Collections.Generic;

namespace Jaltedex.CTDS.Exceptions
{
    public class CompositeException : CTDSException
    {
        public CompositeException(IEnumerable<CTDSException> exceptions)
        {
            Exceptions = exceptions;
        }

        public IEnumerable<CTDSException> Exceptions { get; private set; }
    }
}
