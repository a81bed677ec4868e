/*
 * Forwards entity events (save, delete, property update, validation and lifecycle update) to the
 * AbstractDomainEntityWrapper that EntityService resolves for a session, subtype name and
 * instance. Each operation has two overloads. The ISession overload first finds the RiaSession
 * registered for the NHibernate session through TryGetWrapperInstance. When no RiaSession or no
 * wrapper is found, it does nothing, or returns an empty string for Validate. The RiaSession
 * overloads, except EntityLifecycleUpdated, call the wrapper without a null check, so they expect
 * a wrapper to be registered. Only the ISession overload of EntityUpdated also skips wrappers that
 * report IsEntityDeleted.
 */
using NHibernate;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Service class that invokes the corresponding method in the
    /// respective DomainEntityWrapper class.
    /// </summary>
    public static class DomainEntityWrapperService
    {
        /// <summary>
        /// Called with an NHibernate session; a session with no RiaSession, including a null
        /// session, makes this a no-op.
        /// </summary>
        public static void EntitySaved(ISession session, string subTypeName, object instance)
        {
            AbstractDomainEntityWrapper wrapperInstance;
            if (TryGetWrapperInstance(session, subTypeName, instance, out wrapperInstance))
            {
                wrapperInstance.EntitySaved();
            }
        }

        /// <summary>
        /// Assumes a wrapper is registered for the instance; unlike the ISession overload there is
        /// no lookup step that can fail quietly.
        /// </summary>
        public static void EntitySaved(RiaSession session, string subTypeName, object instance)
        {
            var wrapperInstance = GetWrapperInstance(session, subTypeName, instance);
            wrapperInstance.EntitySaved();
        }

        public static void EntityDeleted(ISession session, string subTypeName, object instance)
        {
            AbstractDomainEntityWrapper wrapperInstance;
            if (TryGetWrapperInstance(session, subTypeName, instance, out wrapperInstance))
            {
                wrapperInstance.EntityDeleted();
            }
        }

        public static void EntityDeleted(RiaSession session, string subTypeName, object instance)
        {
            var wrapperInstance = GetWrapperInstance(session, subTypeName, instance);
            wrapperInstance.EntityDeleted();
        }

        public static void EntityUpdated(ISession session, string subTypeName, object instance, string propertyName)
        {
            AbstractDomainEntityWrapper wrapperInstance;
            if (!TryGetWrapperInstance(session, subTypeName, instance, out wrapperInstance))
            {
                return;
            }

            // Property updates for an entity that its wrapper already marks as deleted are
            // dropped, so no update handlers run after a delete on the same wrapper.
            if (wrapperInstance.IsEntityDeleted)
            {
                return;
            }

            wrapperInstance.EntityUpdated(propertyName);
        }

        public static void EntityUpdated(RiaSession session, string subTypeName, object instance, string propertyName)
        {
            var wrapperInstance = GetWrapperInstance(session, subTypeName, instance);
            wrapperInstance.EntityUpdated(propertyName);
        }

        public static void InvokeUpdatedMethods(ISession session, string subTypeName, object instance, string propertyName)
        {
            AbstractDomainEntityWrapper wrapperInstance;
            if (TryGetWrapperInstance(session, subTypeName, instance, out wrapperInstance))
            {
                wrapperInstance.InvokeUpdatedMethods(propertyName);
            }
        }

        public static void InvokeUpdatedMethods(RiaSession session, string subTypeName, object instance, string propertyName)
        {
            var wrapperInstance = GetWrapperInstance(session, subTypeName, instance);
            wrapperInstance.InvokeUpdatedMethods(propertyName);
        }

        public static string Validate(ISession session, string subTypeName, object instance)
        {
            AbstractDomainEntityWrapper wrapperInstance;
            if (TryGetWrapperInstance(session, subTypeName, instance, out wrapperInstance))
            {
                return wrapperInstance.Validate();
            }
            // Returned when no RiaSession or wrapper exists; it is the same value
            // EntityExtensionBase returns when validation is disabled or by default.
            return string.Empty;
        }

        public static string Validate(RiaSession session, string subTypeName, object instance)
        {
            var wrapperInstance = GetWrapperInstance(session, subTypeName, instance);
            return wrapperInstance.Validate();
        }

        private static bool TryGetWrapperInstance(ISession session, string subTypeName, object instance, out AbstractDomainEntityWrapper wrapper)
        {
            wrapper = null;
            RiaSession riaSession;
            // Fails for a null session and for a session whose SessionId has no registered
            // RiaSession, so events from sessions opened outside the framework are ignored.
            if (!session.TryGetRiaSession(out riaSession))
            {
                return false;
            }

            // True is returned only when a wrapper is registered for the entity.
            wrapper = GetWrapperInstance(riaSession, subTypeName, instance);

            return wrapper != null;
        }

        private static AbstractDomainEntityWrapper GetWrapperInstance(RiaSession session, string subTypeName, object instance)
        {
            // EntityService returns object; the reference cast lets null through, which
            // TryGetWrapperInstance turns into false, and throws for any other non-wrapper type.
            return (AbstractDomainEntityWrapper)EntityService.GetWrapperInstance(session, subTypeName, instance);
        }

        public static void EntityLifecycleUpdated(RiaSession session, string subTypeName, object instance)
        {
            var wrapperInstance = GetWrapperInstance(session, subTypeName, instance);
            
            // The only RiaSession overload that tolerates a missing wrapper.
            if (wrapperInstance == null)
            {
                return;
            }
            wrapperInstance.EntityLifecycleUpdated();
        }

        public static void EntityLifecycleUpdated(ISession session, string subTypeName, object instance)
        {
            AbstractDomainEntityWrapper wrapperInstance;
            if (TryGetWrapperInstance(session, subTypeName, instance, out wrapperInstance))
            {
                wrapperInstance.EntityLifecycleUpdated();
            }
        }
    }
}
