using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

using NHibernate;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Represents a group member that can be a project group or a project user.
	/// </summary>
	[SemanticEntityName("ProjectGroupMember")]
	[GuaranteedAcceessKind(AccessKind.Read)]
	public partial class ProjectGroupMember : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
	{
		#region Properties

		/// <summary>
		/// Gets the persistent identity of the entity.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Gets the version indicator (long) value of the entity.
		/// </summary>
		/// <remarks>Use for optimistic locking</remarks>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is used as default role membership for project user.
		/// </summary>
		public virtual bool IsDefaultRoleMembership
		{
			get { return _isDefaultRoleMembership; }
			set
			{
				if (_isDefaultRoleMembership == value)
				{
					return;
				}

				_isDefaultRoleMembership = value;
			}
		}

		/// <summary>
		/// Electronically changes the entity's semantic version information.
		/// </summary>
		public virtual void Touch()
		{
			// Touch only bumps the counter, with no other change. Overflow past int.MaxValue wraps
			// around, since the code runs unchecked by default.
			_semanticVersion++;
		}

		/// <summary>
		/// Gets the entity's semantic version information.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		/// <summary>
		/// Gets or sets the stub.
		/// </summary>
		/// <value>The stub.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get { return _stub; }
			set
			{
				_stub = value;
			}
		}

		/// <summary>
		/// Weight for the role. Used when different users or group have been assigned same role within project (with adding actions), the highest weight role is then used and displayed. Normally 0w
		/// </summary>
		/// <value>The role weight.</value>
		public virtual long RoleWeight
		{
			get { return _roleWeight; }
			set { _roleWeight = value; }
		}

		/// <summary>
		/// Gets or sets the common unique identifier.
		/// </summary>
		/// <value>The cuid.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual Guid Cuid
		{
			get { return _cuid; }
			set
			{
				if (_cuid == value)
				{
					return;
				}

				_cuid = value;
			}
		}

		/// <summary>
		/// Gets or sets the UUID.
		/// If not set, a new unique value is generated when the entity is saved.
		/// </summary>
		/// <value>The UUID.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual Guid Uuid
		{
			get { return _uuid; }
			set { _uuid = value; }
		}

		/// <summary>
		/// Gets or sets the method invoked when validation is being performed.
		/// </summary>
		public static Func<ProjectGroupMember, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Registration replaces the whole combined delegate atomically. Two concurrent add
				// or remove calls can still overwrite each other, because the read and the combine
				// happen before the exchange.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Method invoked during an object life cycle when loaded.
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// Method invoked during an object life cycle before save.
		/// </summary>
		protected virtual void OnSave()
		{
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}

			// Cuid falls back to Uuid only when it was never set, so a new entity gets Cuid equal
			// to Uuid. Uuid must therefore be assigned before this step.
			if (_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}

			// The save handlers run after both identifiers are filled, so a handler never sees an
			// empty Uuid or Cuid.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		/// <summary>
		/// Gets the original unique identifier of the entity on the server.
		/// </summary>
		/// <value>The Ouid.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Ouid
		{
			get
			{
				return _ouid;
			}
			set
			{
				_ouid = value;
			}
		}

		/// <summary>
		/// Method invoked during an object life cycle when updated.
		/// </summary>
		protected virtual void OnUpdate()
		{
		}

		/// <summary>
		/// Method invoked during an object life cycle when deleted.
		/// </summary>
		/// <exception cref="NHibernate.Classic.ValidationFailure">When validation fails.</exception>
		protected virtual void OnDelete()
		{
			// Validation failure throws ValidationFailure here. In that case the delete handlers
			// never run and the associations are left in place.
			Validate();

			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}

            // The associations are cleared after the delete handlers run, so the handlers can
            // still read them. Each setter also removes this member from the other side's
            // collection.
            this.ProjectGroup = null;
            this.MemberProjectGroup = null;
            this.MemberProjectUser = null;
		}

		/// <summary>
		/// Method for entity validation.
		/// Call all methods that were registered to this method.
		/// </summary>
		/// <exception cref="NHibernate.Classic.ValidationFailure">When validation fails.</exception>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string validationResults = string.Empty;
				// Each registered validator is called one by one through the invocation list.
				// Invoking the combined delegate would return only the last validator's result.
				foreach (Func<ProjectGroupMember, ISession, string> singleValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<ProjectGroupMember, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					validationResults += (string.IsNullOrEmpty(validationResults) ? "" : Environment.NewLine) + singleValidationMethod(this, _session);
				}

				if (!string.IsNullOrEmpty(validationResults))
				{
					throw new NHibernate.Classic.ValidationFailure(validationResults);
				}
			}
		}

		/// <summary>
		/// Gets the persistent identity of the entity.
		/// </summary>
		public virtual long ID
		{
			get { return Id; }
		}

		/// <summary>
		/// Adds the given method into a list of methods that are called upon validation.
		/// </summary>
		/// <param name="validationMethod">The method that is called upon validation.</param>
		public static void AddValidationMethod(Func<ProjectGroupMember, ISession, string> validationMethod)
		{
			// Combining with a null delegate works, so the first registration needs no special
			// case. Adding the same method twice makes it run twice.
			ValidationMethod = (Func<ProjectGroupMember, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes the given method from the list of methods that are called upon validation.
		/// </summary>
		/// <param name="validationMethod">The method to be removed from this call list.</param>
		public static void RemoveValidationMethod(Func<ProjectGroupMember, ISession, string> validationMethod)
		{
			// Delegate.Remove takes out only the last occurrence of the method. Removing the last
			// one leaves the property null.
			ValidationMethod = (Func<ProjectGroupMember, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Gets or sets the project group.
		/// (xtnilist+)
		/// </summary>
		public virtual ProjectGroup ProjectGroup
		{
			get
			{
				// A lazy proxy is initialized and unwrapped, so the caller gets the real
				// ProjectGroup. Type checks and the reference comparisons in the setters then work
				// on the real object.
				if (_projectGroup is INHibernateProxy)
				{
					ILazyInitializer initializer = ((INHibernateProxy)_projectGroup).HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (ProjectGroup)initializer.GetImplementation();
				}
				return _projectGroup;
			}
			set
			{
				// The comparison goes through the field, not the getter, so an uninitialized proxy
				// is never loaded just to detect a change.
				if (_projectGroup != value)
				{
					if (_projectGroup != null)
					{
						// The member is detached from the old group's collection before the field
						// changes, and attached to the new one afterwards, so both sides stay in
						// step.
						_projectGroup.InternalRemoveItemFromChildProjectGroupMembers(this);
					}

					_projectGroup = value;

					if (_projectGroup != null)
					{
						_projectGroup.InternalAddItemToChildProjectGroupMembers(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the membership project group for the project group member.
		/// In case UserOrGroup is ProjectGroup.
		/// </summary>
		public virtual ProjectGroup MemberProjectGroup
		{
			get
			{
				if (_memberProjectGroup is INHibernateProxy)
				{
					ILazyInitializer initializer = ((INHibernateProxy)_memberProjectGroup).HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (ProjectGroup)initializer.GetImplementation();
				}
				return _memberProjectGroup;
			}
			set
			{
				if (_memberProjectGroup != value)
				{
					if (_memberProjectGroup != null)
					{
						// The member leaves the old group's MemberOfGroup collection before the
						// reference is replaced.
						_memberProjectGroup.InternalRemoveItemFromMemberOfGroup(this);
					}

					_memberProjectGroup = value;

					if (_memberProjectGroup != null)
					{
						_memberProjectGroup.InternalAddItemToMemberOfGroup(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the membership project user for the project group member.
		/// In case UserOrGroup is ProjectUser.
		/// </summary>
		public virtual ProjectUser MemberProjectUser
		{
			get
			{
				if (_memberProjectUser is INHibernateProxy)
				{
					ILazyInitializer initializer = ((INHibernateProxy)_memberProjectUser).HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (ProjectUser)initializer.GetImplementation();
				}
				return _memberProjectUser;
			}
			set
			{
				if (_memberProjectUser != value)
				{
					if (_memberProjectUser != null)
					{
						// The member leaves the old user's MemberOfGroup collection before the
						// reference is replaced.
						_memberProjectUser.InternalRemoveItemFromMemberOfGroup(this);
					}

					_memberProjectUser = value;

					if (_memberProjectUser != null)
					{
						_memberProjectUser.InternalAddItemToMemberOfGroup(this);
					}
				}
			}
		}

		/// <summary>
		/// Method invoked when an instance of ProjectGroupMember is deleted.
		/// </summary>
		public static Action<ISession, ProjectGroupMember> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}

			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Adds the delete method.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void AddDeletedMethod(Action<ISession, ProjectGroupMember> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ProjectGroupMember>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the delete method.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void RemoveDeletedMethod(Action<ISession, ProjectGroupMember> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ProjectGroupMember>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Method invoked when an instance of ProjectGroupMember is updated.
		/// </summary>
		public static Action<ISession, ProjectGroupMember, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}

			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Adds the update method.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void AddUpdatedMethod(Action<ISession, ProjectGroupMember, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ProjectGroupMember, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the update method.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void RemoveUpdatedMethod(Action<ISession, ProjectGroupMember, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ProjectGroupMember, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Method invoked when an instance of ProjectGroupMember is saved.
		/// </summary>
		public static Action<ISession, ProjectGroupMember> SavedMethod
		{
			get
			{
				return _savedMethod;
			}

			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Adds the save method.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void AddSavedMethod(Action<ISession, ProjectGroupMember> savedMethod)
		{
			SavedMethod = (Action<ISession, ProjectGroupMember>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the save method.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void RemoveSavedMethod(Action<ISession, ProjectGroupMember> savedMethod)
		{
			SavedMethod = (Action<ISession, ProjectGroupMember>)Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion

        /// <summary> 
        /// Indicates whether this instance is equals the comparing object.
        /// </summary>
        /// <param name="obj">
        /// The object to be compared.
        /// </param>
        /// <returns>
        /// True if the objects are equal, otherwise false.
        /// </returns>
        public override bool Equals(object obj)
        {
            ProjectGroupMember cmp = obj as ProjectGroupMember;
            if (cmp == null)
            {
                return false;
            }

            // Two unsaved entities both have Id 0, so comparing by Id would make every pair of
            // unsaved entities equal.
            if (IsEntityTransient && cmp.IsEntityTransient)
            {
                // If both are transient, they are equal only if references are the same
                return ReferenceEquals(this, cmp);
            }

            // A transient entity compared with a persistent one falls through to the Id
            // comparison.
            return Id == cmp.Id;
        }

        /// <summary>
        /// Compares two entities each other.
        /// </summary>
        /// <param name="item1">Item to be compared.</param>
        /// <param name="item2">Item the first one is compared to.</param>
        /// <returns>True if the entities are equal. False if not equal.</returns>
        public static bool operator ==(ProjectGroupMember item1, ProjectGroupMember item2)
        {
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }

            return (object)item2 == null;
        }

        /// <summary>
        /// Compares two entities each other.
        /// </summary>
        /// <param name="item1">Item to be compared.</param>
        /// <param name="item2">Item the first one is compared to.</param>
        /// <returns>True if the entities are not equal. False if equal.</returns>
        public static bool operator !=(ProjectGroupMember item1, ProjectGroupMember item2)
        {
            return !(item1 == item2);
        }

        /// <summary> 
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash depends only on Id. An entity put in a hash set before saving, while its Id
            // is 0, ends up in the wrong bucket once an Id is assigned.
            return string.Concat(typeof(ProjectGroupMember).ToString(), "|", Id).GetHashCode();
        }

        #region ILifecycle Members

        /// <summary>
        /// Type of the entity.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            // Version 0 means the entity was never saved, a positive version means it is
            // persisted, and a negative version means it is being deleted.
            get { return Version == 0L; }
        }

        /// <summary>
        /// Type of the entity.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0L; }
        }

        /// <summary>
        /// Type of the entity.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0L; }
        }

        void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
        {
            // The session passed in by NHibernate is kept, so the hooks and Remove can use it
            // later.
            if (_session != s)
            {
                _session = s;
            }

            OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }

            OnSave();

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }

            OnUpdate();

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s)
        {
            if (_session != s)
            {
                _session = s;
            }

            // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
            // for the validation methods and the delete handlers.
            long previousVersion = _version;
            _version = -1L;

            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }

            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }
        #endregion

        /// <summary>
        /// Gets or sets the relative availability.
        /// </summary>
        /// <value>
        /// The relative availability.
        /// </value>
        public virtual double RelativeAvailability
        {
            get
            {
                return _relativeAvailability;
            }
            set
            {
                _relativeAvailability = value;
                // The update handlers fire on every assignment, even when the value is unchanged.
                InvokeUpdatedMethods("RelativeAvailability");
            }
        }

        #region IValidatable Members
        /// <summary>
        /// Completely validating this instance.
        /// </summary>
        void NHibernate.Classic.IValidatable.Validate()
        {
            Validate();
        }
        #endregion

        #region Refactoring helpers

        /// <summary>
        /// Removes this instance from persistent memory.
        /// </summary>
        public virtual void Remove()
        {
            // Transient or already deleted entities are skipped without any error. A persistent
            // entity needs a session from an earlier load or save.
            if (IsEntityPersistent)
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }

                _session.Delete(this);
            }
        }

        /// <summary>
        /// Invokes the methods registered for updates of this instance.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // The update handlers receive a null session if the entity was never loaded or saved.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }

        #endregion
    }
}
