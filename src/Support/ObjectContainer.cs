/*
 * Keeps at most one object per type in a dictionary, and creates lifetime managers tied to this
 * store and a given type.
 */
using System;
using System.Collections.Generic;

namespace Jaltedex.CTDS.Support
{
	public class ObjectContainer
	{
		private readonly Dictionary<Type, object> objects = new Dictionary<Type, object>();

		public object Get(Type type)
		{
			if (!objects.ContainsKey(type))
			{
				return null;
			}

			return objects[type];
		}

		public void Set(Type type, object newValue)
		{
			// A type that is already stored keeps its first value, and later Set calls are ignored
			// until Remove.
			if (!objects.ContainsKey(type))
			{
				objects.Add(type, newValue);
			}
		}

		public void Remove(Type type)
		{
			objects.Remove(type);
		}

		public ActuallySingletonLifetimeManager CreateLifetimeManager(Type type)
		{
			return new ActuallySingletonLifetimeManager(this, type);
		}
	}
}
