/*
 * Base for an extension of one wrapper type: a subclass names its hooks through GetExtensionType
 * and overrides the matching virtual methods. SetExtensionDelegates turns each set flag into a
 * delegate bound to this instance and passes it to the wrapper's static Add method, found by
 * reflection. The validation, delete, save and update delegates go through private gates that
 * consult the session before calling the override; the lifecycle delegate calls its override
 * directly.
 */
namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Reflection;

    /// <summary>
    /// An extension of a wrapper type: registers its hooks on the wrapper through the wrapper's
    /// static Add...Method methods, one per flag of <see cref="GetExtensionType"/>. The hooks run
    /// only while the session has the matching kind of hook enabled.
    /// </summary>
    public abstract class EntityWrapperExtensionBase<TEntityWrapper> : IEntityExtension
        where TEntityWrapper : class
    {
        public abstract EntityExtensionType GetExtensionType();

        /// <summary>
        /// A missing Add method throws, except for the lifecycle hook, which is skipped when the
        /// wrapper has none.
        /// </summary>
        public void SetExtensionDelegates()
        {
            var extensionType = this.GetExtensionType();
            Type wrapperType = typeof(TEntityWrapper);
            // Each bit is tested separately, so a combined value registers several hooks in this
            // fixed order; for example, 0xC adds a saved method and then an updated method.
            if ((extensionType & EntityExtensionType.Validation) == EntityExtensionType.Validation)
            {
                // GetMethod looks the name up among public methods, and Invoke with a null target
                // works only for a static one; an overloaded name throws AmbiguousMatchException.
                GetAddMethod(wrapperType, "AddValidationMethod").Invoke(null, new object[] { new Func<RiaSession, TEntityWrapper, string>(this.OnValidateInternal) });
            }
            if ((extensionType & EntityExtensionType.DeleteEntity) == EntityExtensionType.DeleteEntity)
            {
                GetAddMethod(wrapperType, "AddDeletedMethod").Invoke(null, new object[] { new Action<RiaSession, TEntityWrapper>(this.OnDeleteInternal) });
            }
            if ((extensionType & EntityExtensionType.SaveEntity) == EntityExtensionType.SaveEntity)
            {
                GetAddMethod(wrapperType, "AddSavedMethod").Invoke(null, new object[] { new Action<RiaSession, TEntityWrapper>(this.OnSaveInternal) });
            }
            if ((extensionType & EntityExtensionType.UpdateEntityProperty) == EntityExtensionType.UpdateEntityProperty)
            {
                GetAddMethod(wrapperType, "AddUpdatedMethod").Invoke(null, new object[] { new Action<RiaSession, TEntityWrapper, string>(this.OnUpdateInternal) });
            }
            if ((extensionType & EntityExtensionType.EntityLifecycleUpdated) == EntityExtensionType.EntityLifecycleUpdated)
            {
                // No session gate wraps this delegate, so OnEntityLifecycleUpdated runs whatever
                // the session's hook switches are.
                MethodInfo method = wrapperType.GetMethod("AddEntityLifecycleUpdatedMethod");
                if (method != null)
                {
                    method.Invoke(null, new object[] { new Action<RiaSession, TEntityWrapper>(this.OnEntityLifecycleUpdated) });
                }
            }
        }

        private static MethodInfo GetAddMethod(Type wrapperType, string methodName)
        {
            MethodInfo method = wrapperType.GetMethod(methodName);
            if (method == null)
            {
                // Thrown as a plain Exception naming the method and the wrapper type; Add calls
                // already made for earlier flags are not undone here.
                throw new Exception(string.Format("Could not find {0} on entity wrapper type '{1}'", methodName, wrapperType.Name));
            }
            return method;
        }

        private string OnValidateInternal(RiaSession session, TEntityWrapper wrapper)
        {
            // Without a session the override always runs; with validation switched off the result
            // is empty, which reads as valid.
            return session == null || session.IsValidationEnabled() ? this.OnValidate(session, wrapper) : string.Empty;
        }

        private void OnDeleteInternal(RiaSession session, TEntityWrapper wrapper)
        {
            // Same gate as validation: a null session or an enabled delete switch lets the
            // override run; otherwise the call does nothing.
            if (session == null || session.IsEntityDeletedEnabled())
            {
                this.OnDelete(session, wrapper);
            }
        }

        private void OnSaveInternal(RiaSession session, TEntityWrapper wrapper)
        {
            if (session == null || session.IsEntitySavedEnabled())
            {
                this.OnSave(session, wrapper);
            }
        }

        private void OnUpdateInternal(RiaSession session, TEntityWrapper wrapper, string propertyName)
        {
            // The property name is passed through unchanged to OnUpdate.
            if (session == null || session.IsEntityUpdatedEnabled())
            {
                this.OnUpdate(session, wrapper, propertyName);
            }
        }

        /// <summary>
        /// An empty string means the wrapper is valid.
        /// </summary>
        public virtual string OnValidate(RiaSession session, TEntityWrapper entity)
        {
            return string.Empty;
        }

        public virtual void OnDelete(RiaSession session, TEntityWrapper entity)
        {
        }

        public virtual void OnSave(RiaSession session, TEntityWrapper entity)
        {
        }

        public virtual void OnUpdate(RiaSession session, TEntityWrapper entity, string propertyName)
        {
        }

        public virtual void OnEntityLifecycleUpdated(RiaSession session, TEntityWrapper entity)
        {
        }
    }
}
