/*
 * Keeps the managed instance outside the manager itself. Get, set and remove all go to a shared
 * ObjectContainer under one type key, so managers built with the same container and type share a
 * single instance.
 */
using System;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Support
{
    /// <summary>
    /// LifeTimeManager that stores the singleton in an ObjectContainer instance so that
    /// it doesn't get disposed when the container is disposed.
    /// </summary>
    public class ActuallySingletonLifetimeManager : LifetimeManager
    {
        /// <summary>
        /// Shared store that owns the instances.
        /// </summary>
        private readonly ObjectContainer objectContainer;
        /// <summary>
        /// Key under which this manager's instance is stored.
        /// </summary>
        private readonly Type type;

        public ActuallySingletonLifetimeManager(ObjectContainer objectContainer, Type type)
        {
            this.objectContainer = objectContainer;
            this.type = type;
        }

        public override object GetValue()
        {
            return objectContainer.Get(type);
        }

        public override void SetValue(object newValue)
        {
            objectContainer.Set(type, newValue);
        }

        public override void RemoveValue()
        {
            objectContainer.Remove(type);
        }
    }
}
