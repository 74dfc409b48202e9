/*
 * Unity interception matching rule that hands the decision to a predicate over the method, which
 * lets registrations such as the action log pass a lambda.
 */
using System;
using System.Reflection;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Jaltedex.CTDS.Interceptors
{
    public class MemberMatchingRule : IMatchingRule
    {
        private readonly Func<MethodBase, bool> match;

        public MemberMatchingRule(Func<MethodBase, bool> match)
        {
            this.match = match;
        }

        public bool Matches(MethodBase member)
        {
            return match(member);
        }
    }
}
