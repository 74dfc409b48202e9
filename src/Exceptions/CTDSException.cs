/*
 * Exception that carries one or more candidate text keys plus format arguments instead of a
 * finished message. MessageKey picks the first candidate that exists among the "errors" keys of
 * ApplicationTexts, and otherwise falls back to the first candidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltedex.CTDS.Configuration;

namespace Jaltedex.CTDS.Exceptions
{
    public class CTDSException : Exception
    {
        readonly IEnumerable<string> messageKeys;

        /// <summary>
        /// Leaves messageKeys and MessageArgs unset, for subclasses that carry no key of their own.
        /// </summary>
        protected CTDSException()
        {
        }

        public CTDSException(string messageKey, params object[] args)
        {
            messageKeys = new[] {messageKey};
            MessageArgs = args;
        }

        public CTDSException(IEnumerable<string> messageKeys, params object[] args)
        {
            // Keys given as a list are lowercased, while the single-key constructor keeps its key
            // as given.
            this.messageKeys = messageKeys.Select(x => x.ToLower());
            MessageArgs = args;
        }

        public object[] MessageArgs { get; private set; }

        public string MessageKey(ApplicationTexts texts)
        {
            var errorKeys = texts.GetKeys("errors").ToList();
            // With candidates ["a.b", "a"] and "a" among the error keys, the result is "a". With
            // neither present, it is "a.b". An empty candidate list throws at First().
            return messageKeys.FirstOrDefault(errorKeys.Contains) ?? messageKeys.First();
        }
    }
}
