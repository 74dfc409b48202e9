/*
 * Reflection helpers that find public and non-public instance members by name, ignoring case. They
 * walk from a type up through its base types and stop before object, so members declared on object
 * are never returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Jaltedex.CTDS.Support {

    public static class ReflectionExtensions {
        /// <summary>
        /// With IgnoreCase, a lookup for "value" also finds a member named Value.
        /// </summary>
        private const BindingFlags MembersBindingFlags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static IEnumerable<PropertyInfo> NotXmlIgnored(this IEnumerable<PropertyInfo> self) {
            // Keeps properties whose getter, public or not, is an instance method and that carry no
            // XmlIgnore attribute, whether declared on the property or inherited.
            return self.Where(x => x.GetGetMethod(true)?.IsStatic == false && x.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length == 0);
        }

        public static bool IsSystem(this Type self) {
            // For example, "System.Xml" and "System" count as system namespaces, but "SystemX"
            // does not.
            return self.Namespace.StartsWith("System.") || self.Namespace == "System";
        }

        public static FieldInfo GetFieldRecursive(this Type self, string name) {
            // The most derived type is searched first, so a field declared in a subclass is found
            // before a base field with the same name.
            for (var type = self; type != typeof(object); type = type.BaseType) {
                var result = type.GetField(name, MembersBindingFlags);
                if (result != null) {
                    return result;
                }
            }
            return null;
        }

        public static PropertyInfo GetPropertyRecursive(this Type self, string name) {
            for (var type = self; type != typeof(object); type = type.BaseType) {
                var result = type.GetProperty(name, MembersBindingFlags);
                if (result != null) {
                    return result;
                }
            }
            return null;
        }

        public static IEnumerable<PropertyInfo> GetPropertiesRecursive(this Type self) {
            // Results are produced lazily. Without DeclaredOnly, each level also reports the
            // public properties it inherits, so a base property can be yielded once for every
            // level that sees it.
            for (var type = self; type != typeof(object); type = type.BaseType) {
                foreach (var property in type.GetProperties(MembersBindingFlags)) {
                    yield return property;
                }
            }
        }
    }

}
