/*
 * Marks an entity as updated in the session's change tracking when it is locked with
 * LockMode.Force, after the default lock handling has run.
 */
using System;
using NHibernate;
using NHibernate.Event;
using NHibernate.Event.Default;
using NHibernate.Impl;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    class LockEventListener : DefaultLockEventListener
    {
        public override void OnLock(LockEvent @event)
        {
            base.OnLock(@event);
            if (@event.LockMode.Equals(LockMode.Force))
            {
                // Other interceptor types are left alone.
                var interceptor = @event.Session.GetSessionImplementation().Interceptor;
                if (interceptor != null && interceptor is EntityListenerInterceptor)
                {
                    ((EntityListenerInterceptor)interceptor).AddModifiedEntity(@event.Entity);
                }
            }
        }
    }
}
