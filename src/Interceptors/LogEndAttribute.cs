/*
 * Marker attribute with no data that can only be placed on methods.
 */
using System;

namespace Jaltedex.CTDS.Interceptors {

    [AttributeUsage(AttributeTargets.Method)]
    public class LogEndAttribute : Attribute {

    }

}
