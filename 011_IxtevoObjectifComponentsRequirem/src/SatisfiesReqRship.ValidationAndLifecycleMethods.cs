namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Linq;
    using global::System.Threading;
    using global::Ixtevo.RiaFramework.RiaServices;
    using global::Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using global::Ixtevo.RiaFramework.RiaEntityAttributes;
    using global::Ixtevo.Objectif.Components.EntityComponent.Entities;

    public partial class SatisfiesReqRship : AbstractDomainEntityWrapper
    {
        /// <summary>
        ///     Executes or calls the associated validate implementations for the <see cref="SatisfiesReqRship" /> entity.
        ///     For validation of the entire collection of <see cref="SatisfiesReqRship" />, call SatisfiesReqRshipRepository.Validate();
        /// </summary>
        public override string Validate()
        {
            // When no validator is registered the entity counts as valid and an empty string is
            // returned.
            if (!(ValidationMethod == null))
            {
                var message = string.Empty;
                // Each registered validator is called on its own, because calling a multicast Func
                // directly would return only the last validator's message.
                foreach (
                    var method in
                        ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SatisfiesReqRship, string>>())
                {
                    var result = method(RiaSession, this);
                    // A newline goes in only between two non-empty messages. For example, results
                    // "A", "" and "B" give "A" + newline + "B", with no blank line and no leading
                    // newline.
                    message += (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + result;
                }
                // The result is empty only if every validator returned null or an empty string.
                return message;
            }
            return string.Empty;
        }

        /// <summary>
        /// The field is static, so every registered validator applies to all SatisfiesReqRship
        /// instances in the process, not to one entity.
        /// </summary>
        private static Func<RiaSession, SatisfiesReqRship, string> _validationMethod;

        /// <summary>
        ///     Returns the delegate used for the <see cref="SatisfiesReqRship" /> entity validation.
        /// </summary>
        public static Func<RiaSession, SatisfiesReqRship, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The delegate reference is swapped atomically. The read in the Add and Remove methods
            // is a separate step from this write.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        ///     The delegate which is executed when the values from an entity on the
        ///     client is updated.
        /// </summary>
        private static Action<RiaSession, SatisfiesReqRship, string> _updatedMethod;

        /// <summary>
        ///     Returns the delegate used for the <see cref="SatisfiesReqRship" /> entity update.
        /// </summary>
        public static Action<RiaSession, SatisfiesReqRship, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        ///     This method is executed when the values from an entity on the
        ///     client are updated.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // All update handlers run in registration order in one multicast call. An exception
            // from one handler stops the handlers after it.
            if (!(UpdatedMethod == null))
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        ///     The delegate which is executed when the entity delete.
        /// </summary>
        private static Action<RiaSession, SatisfiesReqRship> _deletedMethod;

        /// <summary>
        ///     Returns the delegate used for the <see cref="SatisfiesReqRship" /> entity delete.
        /// </summary>
        public static Action<RiaSession, SatisfiesReqRship> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        ///     This method is executed when the entity delete.
        /// </summary>
        public override void EntityDeleted()
        {
            // Delete handlers run in registration order, and an exception from one stops the ones
            // after it.
            if (!(DeletedMethod == null))
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        ///     Adds a validation.
        /// </summary>
        /// <param name="validationMethod">Validation entity method</param>
        public static void AddValidationMethod(Func<RiaSession, SatisfiesReqRship, string> validationMethod)
        {
            // Delegate.Combine with a null current value returns just the new handler. Adding the
            // same handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, SatisfiesReqRship, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        ///     Removes a validation.
        /// </summary>
        /// <param name="validationMethod">Validation entity method</param>
        public static void RemoveValidationMethod(Func<RiaSession, SatisfiesReqRship, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching registration. An unregistered handler
            // leaves the list unchanged. Removing the last one leaves null, and the invoke methods
            // rely on that null to skip the call.
            ValidationMethod = (Func<RiaSession, SatisfiesReqRship, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        ///     Adds an update.
        /// </summary>
        /// <param name="updatedMethod">Update entity method</param>
        public static void AddUpdatedMethod(Action<RiaSession, SatisfiesReqRship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SatisfiesReqRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        ///     Removes an update.
        /// </summary>
        /// <param name="updatedMethod">Update entity method</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, SatisfiesReqRship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SatisfiesReqRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        ///     The delegate which is executed when the entity gets saved.
        /// </summary>
        private static Action<RiaSession, SatisfiesReqRship> _savedMethod;

        /// <summary>
        ///     Returns the delegate used for the <see cref="SatisfiesReqRship" /> entity save.
        /// </summary>
        public static Action<RiaSession, SatisfiesReqRship> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        ///     This method is executed when the entity is saved.
        /// </summary>
        public override void EntitySaved()
        {
            // Save handlers are skipped entirely when none are registered.
            if (!(SavedMethod == null))
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        ///     Adds a save method.
        /// </summary>
        /// <param name="savedMethod">Save entity method</param>
        public static void AddSavedMethod(Action<RiaSession, SatisfiesReqRship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SatisfiesReqRship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        ///     Removes a save method.
        /// </summary>
        /// <param name="savedMethod">Save entity method</param>
        public static void RemoveSavedMethod(Action<RiaSession, SatisfiesReqRship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SatisfiesReqRship>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        ///     Adds a delete method.
        /// </summary>
        /// <param name="deletedMethod">Delete entity method</param>
        public static void AddDeletedMethod(Action<RiaSession, SatisfiesReqRship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SatisfiesReqRship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        ///     Removes a delete method.
        /// </summary>
        /// <param name="deletedMethod">Delete entity method</param>
        public static void RemoveDeletedMethod(Action<RiaSession, SatisfiesReqRship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SatisfiesReqRship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        ///     The delegate which is executed when the entity is updated from database.
        /// </summary>
        private static Action<RiaSession, SatisfiesReqRship> _entityLifecycleUpdatedMethod;

        /// <summary>
        ///     Returns the delegate used for the <see cref="SatisfiesReqRship" /> entity lifecycle update.
        /// </summary>
        public static Action<RiaSession, SatisfiesReqRship> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        ///     Adds a lifecyle update method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Lifecycle updated entity method</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SatisfiesReqRship> entityLifecycleUpdatedMethod)
        {
            // Lifecycle handlers are separate from the update handlers: these run on a refresh
            // from the database, not on a client property change.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SatisfiesReqRship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        ///     Removes a lifecycle update method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Lifecycle updated entity method</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SatisfiesReqRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SatisfiesReqRship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        ///     This method is executed when the entity is updated from database.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (!(EntityLifecycleUpdatedMethod == null))
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
    }

    public partial class SatisfiesReqRship
    {
        /// <summary>
        ///     Triggers the wrapper updated methods via notification. This can happen during object validation, where
        ///     secondary property updates should be sent to the client.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This invokes the same delegate as EntityUpdated, so a handler cannot tell a client
            // edit from an update raised during validation.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}
