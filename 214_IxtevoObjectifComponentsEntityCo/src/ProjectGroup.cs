/*
 * Adds plain flag and rights properties, the activity-resource relation, and validation and
 * lifecycle hooks to the project group entity. Validate runs the base checks, then every handler
 * registered with AddValidationMethod, and throws NHibernate's ValidationFailure with their joined
 * messages if any text came back. OnSave runs the base save logic and then the shared SavedMethod
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public partial class ProjectGroup
    {
        #region Attributes

        /// <summary>
        /// Unlike GroupId or EMail, this setter and those of IsProjectAdministrator and Rights do
        /// not call InvokeUpdatedMethods, so update handlers are not told of these changes.
        /// </summary>
        public virtual global::System.Boolean IsDisabled
        {
            get
            {
                return this._isDisabled;
            }
            set
            {
                this._isDisabled = value;
            }
        }

        public virtual global::System.Boolean IsProjectAdministrator
        {
            get
            {
                return this._isProjectAdministrator;
            }
            set
            {
                this._isProjectAdministrator = value;
            }
        }

        public virtual global::System.Int64 Rights
        {
            get
            {
                return this._rights;
            }
            set
            {
                this._rights = value;
            }
        }


        #endregion
        #region Relations

        /// <summary>
        /// Snapshot of activity resources; uninitialized proxies are loaded and replaced by their
        /// real instances.
        /// </summary>
        public virtual ReadOnlyCollection<ActivityResource> ActivityResources
        {
            get
            {
                IList<ActivityResource> result = new List<ActivityResource>();
                for (int index = 0; index < this._activityResources.Count; index++)
                {
                    ActivityResource item = this._activityResources[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ActivityResource)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ActivityResource>(result);
            }
        }
        #endregion
        public static global::System.Func<ProjectGroup, global::NHibernate.ISession, global::System.String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                global::System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        #region Methods

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            // Base save logic runs first, so saved handlers run after it, with this group's
            // session.
            base.OnSave();

            if (SavedMethod != null)
            {
                SavedMethod(this._session, this);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string s = string.Empty;
                // Each handler is called separately so that every message is collected, not just
                // the last return value of a multicast call.
                foreach (Func<ProjectGroup, ISession, string> invocation in ValidationMethod.GetInvocationList())
                {
                    // A newline goes in only once s is non-empty. For results "", "A", "B", s
                    // becomes "A" then "A" plus newline plus "B"; an empty result after "A" still
                    // appends a trailing newline.
                    s += (String.IsNullOrEmpty(s) ? "" : Environment.NewLine) + invocation(this, _session);
                }

                // If every handler returned an empty string or null, validation passes without an
                // exception.
                if (!String.IsNullOrEmpty(s))
                {
                    throw new global::NHibernate.Classic.ValidationFailure(s);
                }
            }
        }

        public virtual Int64 ID
        {
            get
            {
                // Exposes the Id value under the name ID as a read-only property.
                return this.Id;
            }
        }

        /// <summary>
        /// Pass-through to IsProjectAdministrator, so reads and writes hit the same backing field.
        /// </summary>
        public virtual global::System.Boolean InternalIsProjectAdministrator
        {
            get
            {
                return this.IsProjectAdministrator;
            }
            set
            {
                this.IsProjectAdministrator = value;
            }
        }

        public virtual global::System.Int64 InternalRights
        {
            get
            {
                return this.Rights;
            }
            set
            {
                this.Rights = value;
            }
        }

        /// <summary>
        /// Sets only item.ProjectGroup; InternalAddItemToActivityResources is what changes the
        /// list.
        /// </summary>
        public virtual void AddItemToActivityResources(ActivityResource item)
        {
            if (item.ProjectGroup != this)
            {
                item.ProjectGroup = this;
            }
        }

        /// <summary>
        /// Same guard order as the other relations: a deleted group ignores the call, a deleted
        /// item is dropped from the list, and a live item attached here loses its back-reference.
        /// </summary>
        public virtual void RemoveItemFromActivityResources(ActivityResource item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromActivityResources(item);
            else if (item.ProjectGroup == this)
            {
                item.ProjectGroup = null;
            }
        }
        public static void AddValidationMethod(Func<ProjectGroup, ISession, string> validationMethod)
        {
            // Combine appends, so Validate calls handlers and joins their messages in registration
            // order.
            ValidationMethod = (Func<ProjectGroup, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<ProjectGroup, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ProjectGroup, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region Internal methods

        protected internal virtual void InternalAddItemToActivityResources(ActivityResource item)
        {
            // Appends with no duplicate check.
            this._activityResources.Add(item);
        }

        protected internal virtual void InternalRemoveItemFromActivityResources(ActivityResource item)
        {
            // The list is frozen once the group is marked deleted.
            if (!IsEntityDeleted)
            {
                this._activityResources.Remove(item);
            }
        }
        #endregion
    }
}
