using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using NHibernate;
    /// <summary>
    /// Persistent entity holding a rich-text template and a plain-text copy of it. Identity, state
    /// and hook dispatch follow the version rules below; it links one-to-one with a stereo type.
    /// </summary>
    [SemanticEntityNameAttribute("DescriptionTemplate")]
	public class DescriptionTemplate : ILifecycle, NHibernate.Classic.IValidatable
	{
		private long _id;
		private long _version;
		private int _semanticVersion;
		private bool _stub;
		private System.Guid _uuid;
		private System.Guid _cuid;
		private System.Guid _ouid;
		private string _templateContent;
        private IStereoType _stereoType;
		protected NHibernate.ISession _session;
        private static Func<DescriptionTemplate, ISession, string> _validationMethod = null;
        private static Action<ISession, DescriptionTemplate> _deletedMethod = null;
        private static Action<ISession, DescriptionTemplate, string> _updatedMethod = null;
        private static Action<ISession, DescriptionTemplate> _savedMethod = null;

		public DescriptionTemplate()
		{
		}
		public virtual long Id
		{
			get { return _id; }
		}

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return _version; }
		}
		public virtual void Touch()
		{
			this._semanticVersion++;
		}

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		public virtual System.Guid Uuid
		{
			get { return _uuid; }
			set { _uuid = value; }
		}


        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get { return _stub; }
			set { _stub = value; }
		}

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
			set
			{
				if (_cuid == value)
					return;

				_cuid = value;
			}
		}

        [LargeTextFormatAttribute("RTF")]
		public virtual string TemplateContent
		{
			get => _templateContent;
			set
			{
				_templateContent = value;
				// The plain-text copy is recomputed on every assignment, so the two values never
				// drift apart. Setting TemplateContentAsPlainText directly is protected for that
				// reason.
				TemplateContentAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}

        public virtual IStereoType StereoType
        {
            get
            {
                // An uninitialized proxy is loaded and replaced by its implementation, so callers
                // always get the real object and never a lazy stub.
                if (_stereoType is INHibernateProxy)
                {
                    NHibernate.Proxy.INHibernateProxy hibernateProxy = (_stereoType as NHibernate.Proxy.INHibernateProxy);
                    NHibernate.Proxy.ILazyInitializer hibernateLazyInitializer = hibernateProxy.HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                    {
                        hibernateLazyInitializer.Initialize();
                    }
                    return (IStereoType)hibernateLazyInitializer.GetImplementation();
                }

                return _stereoType;
            }

            set
            {
                // Deleted instances ignore the setter so a delete in progress cannot be undone by
                // relinking. Assigning the current value returns early, which also stops the two
                // sides from calling each other back endlessly.
                if (this.IsEntityDeleted || _stereoType == value) return; // issue.164 - ignore setter operation if current instance is marked as deleted
                {
                    // Remove old bi-directional association
                    if (_stereoType != null)
                    {
                        // The old stereo type is detached before the field changes, so it no
                        // longer points back at this template.
                        _stereoType.SetDescriptionTemplate(null);
                    }

                    // Set new value
                    _stereoType = value;

                    // Set new bi-directional association
                    if (value != null)
                    {
                        // This assumes the stereo type's SetDescriptionTemplate sets only its own
                        // side. Calling back into this setter would recurse, because the field
                        // already equals the new value when that call runs.
                        value.SetDescriptionTemplate(this);
                    }
                }
            }
        }

        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        public override bool Equals(object obj)
        {
            var isEqual = false;
            if (obj is DescriptionTemplate item2)
            {
                // Two unsaved instances both have Id 0, so they are compared by reference.
                // Comparing by Id would make every new template equal to every other.
                if (IsEntityTransient && item2.IsEntityTransient)
                {
                    isEqual = ReferenceEquals(this, item2);
                }
                else
                {
                    // When only one side is transient the Ids still decide. A transient Id of 0
                    // differs from any saved Id.
                    isEqual = Id == item2.Id;
                }
            }
            return isEqual;
        }

        public static bool operator ==(DescriptionTemplate item1, DescriptionTemplate item2)
        {
            if (item1 is object)
            {
                return item1.Equals(item2);
            }
            else
            {
                return item2 is null;
            }
        }
        public static bool operator !=(DescriptionTemplate item1, DescriptionTemplate item2) => !(item1 == item2);

        /// <summary>
        /// The hash depends only on Id, so a transient instance's hash changes once it is saved.
        /// Avoid keeping unsaved templates in hash sets across a flush.
        /// </summary>
        public override int GetHashCode() => ("Ixtevo.Objectif.Components.EntityComponent.Entities.DescriptionTemplate|" + Id.ToString()).GetHashCode();

        /// <summary>
        /// The version encodes the lifecycle state: 0 means unsaved, a positive value means
        /// persisted, and -1 (set in OnDelete) means deleted.
        /// </summary>
        public virtual bool IsEntityTransient => this.Version == 0;
        public virtual bool IsEntityPersistent => this.Version > 0;
        public virtual bool IsEntityDeleted => this.Version < 0;

        #region ILifecycle Members
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
            OnLoad();
        }
        LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
            OnSave();
            return LifecycleVeto.NoVeto;
        }
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            if (!ReferenceEquals(_session, s))
                _session = s;
            // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
            // inside the delete hooks and the StereoType setter.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        public static Func<DescriptionTemplate, ISession, string> ValidationMethod
        {
            get => _validationMethod;
            // Handlers are combined by delegate arithmetic and then swapped atomically. Concurrent
            // Add and Remove calls can still race between the read and the exchange.
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        void NHibernate.Classic.IValidatable.Validate()
        {
            Validate();
        }

        protected virtual void OnLoad() { /* used for extensions */ }
        protected virtual void OnSave() {
            // The Uuid is assigned on first save. Cuid defaults to that Uuid, so a new template
            // with neither set gets the same value in both.
            if (this._uuid == System.Guid.Empty) this._uuid = System.Guid.NewGuid();
            if (this._cuid == System.Guid.Empty) this._cuid = this._uuid;
            SavedMethod?.Invoke(this._session, this);
        }
        protected virtual void OnUpdate() { /* used for extensions */ }
        protected virtual void OnDelete()
        {
            // First call the Delete interceptor
            // by calling the default Validate
            Validate();

            // Call delete method, if assigned
            DeletedMethod?.Invoke(this._session, this);

            // release the association on the related stereoType
            if (_stereoType is not null && !_stereoType.IsEntityDeleted)
            {
                _stereoType.SetDescriptionTemplate(null);
            }
            // remove from oppposite side, if exists (we do it also when item is marked as deleted, otherwise NHibernate saves null for the required field and fails)
            _stereoType = null;
        }
        #endregion

        public virtual void Validate()
        {
            //call of the registered methods
            if (ValidationMethod != null)
            {
                var message = String.Empty;
                // Every registered validator runs, not just the last, because calling a multicast
                // Func directly would return only the final result. The messages are joined with a
                // line break between them.
                foreach (Func<DescriptionTemplate, ISession, string> itm in ValidationMethod.GetInvocationList())
                    message += (String.IsNullOrEmpty(message) ? "" : Environment.NewLine) + itm(this, this._session);
                // Any non-empty combined message fails validation, so a single failing validator
                // blocks the save or delete.
                if (!String.IsNullOrEmpty(message))
                    throw new NHibernate.Classic.ValidationFailure(message);
            }
        }

        /// <summary>
        /// Remove this instance from the session cache. Changes to
        /// the instance will not be synchronized with the database.
        /// This operation cascades to child objects if the underlying mapping type cascades the delete
        /// operation.
        /// </summary>
        public virtual void Remove()
        {
            // Transient or already deleted instances are silently ignored. Only persisted ones
            // need a session.
            if (this.IsEntityPersistent)
            {
                if (_session == null)
                    throw new Exception("_session is null.");

                _session.Delete(this);
            }
        }

        protected internal virtual void SetStereoType(IStereoType item)
        {
            var oldValue = _stereoType;

            // A null argument only clears this side; the old stereo type is not told.
            if (item is null)
                _stereoType = null;
            else
            {
                // safe check to prevent infinite recursion.
                if (item != _stereoType)
                {
                    // set new value
                    _stereoType = item;

                    // try to remove the old association
                    if (oldValue is not null and { IsEntityDeleted: false })
                    {
                        // The old stereo type is detached only if it still points at this
                        // template, so a link it has since taken to another template is left
                        // alone.
                        if (Equals(oldValue.DescriptionTemplate))
                            oldValue.SetDescriptionTemplate(null);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a <see cref="Func<DescriptionTemplate, ISession, string>"/> method..
        /// </summary>
        /// <param name="validationMethod">The method to add.</param>
        public static void AddValidationMethod(Func<DescriptionTemplate, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a <see cref="Func<DescriptionTemplate, ISession, string>"/> method..
        /// </summary>
        /// <param name="validationMethod">The method to remove.</param>
        public static void RemoveValidationMethod(Func<DescriptionTemplate, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        public static Action<ISession, DescriptionTemplate> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
        /// <summary>
        /// Adds a <see cref="Action<ISession, DescriptionTemplate>"/> method..
        /// </summary>
        /// <param name="deletedMethod">The method to add.</param>
        public static void AddDeletedMethod(Action<ISession, DescriptionTemplate> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a <see cref="Action<ISession, DescriptionTemplate>"/> method..
        /// </summary>
        /// <param name="deletedMethod">The method to remove.</param>
        public static void RemoveDeletedMethod(Action<ISession, DescriptionTemplate> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        public static Action<ISession, DescriptionTemplate, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }
        /// <summary>
        /// Adds a <see cref="Action<ISession, DescriptionTemplate, string>"/> method..
        /// </summary>
        /// <param name="updatedMethod">The method to add.</param>
        public static void AddUpdatedMethod(Action<ISession, DescriptionTemplate, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes a <see cref="Action<ISession, DescriptionTemplate, string>"/> method..
        /// </summary>
        /// <param name="updatedMethod">The method to remove.</param>
        public static void RemoveUpdatedMethod(Action<ISession, DescriptionTemplate, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        public static Action<ISession, DescriptionTemplate> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }
        /// <summary>
        /// Adds a <see cref="Action<ISession, DescriptionTemplate>"/> method..
        /// </summary>
        /// <param name="savedMethod">The method to add.</param>
        public static void AddSavedMethod(Action<ISession, DescriptionTemplate> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a <see cref="Action<ISession, DescriptionTemplate>"/> method..
        /// </summary>
        /// <param name="savedMethod">The method to remove.</param>
        public static void RemoveSavedMethod(Action<ISession, DescriptionTemplate> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

		private string _templateContentAsPlainText;

        [QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual string TemplateContentAsPlainText
		{
			get => _templateContentAsPlainText;
			protected set => _templateContentAsPlainText = value;
		}

        /// <summary>
        /// Invoke all registered UpdatedMethods.
        /// </summary>
        /// <param name="propertyName">the name of the updated property</param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod is not null)
            {
                // This is a multicast call, so every registered handler receives the property
                // name.
                UpdatedMethod(this._session, this, propertyName);
            }
        }
	}
}
