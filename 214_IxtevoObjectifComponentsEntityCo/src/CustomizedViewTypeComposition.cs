/*
 * Defines a persisted composition entity that holds two Guid identifiers and sits in an owner
 * tree. Its parent and child CustomizedViewType are read from the inherited Owner and
 * OwnedElements rather than from fields of its own. The lifecycle overrides call the base
 * behaviour and also run static, process-wide handler lists for save, delete, update and
 * validation, which callers register or unregister through the Add and Remove methods. Handlers
 * receive the inherited session field, so they see whatever session was last recorded for this
 * instance. Validate joins every validator's message into one ValidationFailure.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {

    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute(@"CustomizedViewTypeComposition")]
    [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
    public class CustomizedViewTypeComposition : IElement
    {
        /// <summary>
        /// CompositionUuid
        /// </summary>
        public virtual System.Guid CompositionUuid
        {
            get { return _compositionUuid; }
            set { _compositionUuid = value; }
        }

        /// <summary>
        /// CustomizedCompositionUuid
        /// </summary>
        public virtual System.Guid CustomizedCompositionUuid
        {
            get { return _customizedCompositionUuid; }
            set { _customizedCompositionUuid = value; }
        }

        /// <summary>
        /// ParentCustomizedViewType
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType ParentCustomizedViewType
        {
            get
            {
                // The owner may be a lazy NHibernate proxy. When a session is at hand, the proxy
                // is replaced by the real loaded object so that the final type test against
                // CustomizedViewType can match instead of failing on the proxy type.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parent = InternalGetOwner();
                if ((parent is NHibernate.Proxy.INHibernateProxy) && (_session != null))
                {
                    // Get by the proxy's Id returns the instance this session tracks, or null if
                    // no such row exists, in which case the getter returns null.
                    parent = _session.Get<CustomizedViewType>(parent.Id);
                    if (parent != null)
                    {
                        // Unproxy hands back the underlying implementation when the session
                        // returned the proxy object itself.
                        parent = (CustomizedViewType)_session.GetSessionImplementation().PersistenceContext.Unproxy(parent);
                    }
                }
                // Any owner that is not a CustomizedViewType, including no owner at all, yields
                // null.
                return parent as Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType;
            }
            set
            {
                // Owner is only reassigned when it differs from the value, so setting the same
                // parent again leaves Owner untouched.
                if ((Owner == null) || (!Owner.Equals(value)))
                    Owner = value;
            }
        }
        
        /// <summary>
        /// Calls UpdatedMethod, and also calls the base class' InvokeUpdatedMethods() to enable chaining of calls
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's handlers run first and then the base chain, so a property change reaches
            // this type's subscribers and those registered further up.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
        
        /// <summary>
        /// ValidationMethod
        /// </summary>
        public static System.Func<CustomizedViewTypeComposition, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The handler list is static and shared by every instance, and Interlocked.Exchange
            // publishes the new delegate reference in one atomic write.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        public static void AddValidationMethod(System.Func<CustomizedViewTypeComposition, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine appends to the invocation list and treats a null current list as
            // empty. Adding the same delegate twice makes it run twice.
            ValidationMethod = (System.Func<CustomizedViewTypeComposition, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        public static void RemoveValidationMethod(System.Func<CustomizedViewTypeComposition, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence and leaves the list unchanged if
            // the delegate is absent. Removing the only handler leaves null, which the callers
            // test for.
            ValidationMethod = (System.Func<CustomizedViewTypeComposition, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Called when the entity has been loaded
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Called before the entity is saved
        /// </summary>
        protected override void OnSave()
        {
            // Base save logic runs before the handlers, so they observe its result.
            base.OnSave();

            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// Called before the entity is updated
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Called before the entity is deleted
        /// </summary>
        protected override void OnDelete()
        {
            // Delete handlers run before the base delete logic rather than after it, the reverse
            // of the order in OnSave.
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            base.OnDelete();
        }

        /// <summary>
        /// Validate the entity
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first and can throw on its own before this type's validators
            // are called.
            base.Validate();
            if (ValidationMethod != null)
            {
                string validationMsg = string.Empty;
                // Each validator is invoked separately so that every message is collected.
                // Invoking the combined delegate would return only the last validator's string.
                foreach (System.Func<CustomizedViewTypeComposition, NHibernate.ISession, string> validationMethod in ValidationMethod.GetInvocationList())
                {
                    // Text is joined with NewLine: validators returning "A" then "B" give "A" +
                    // NewLine + "B", while a first validator returning null or empty adds nothing.
                    validationMsg += (string.IsNullOrEmpty(validationMsg) ? "" : System.Environment.NewLine) + validationMethod(this, _session);
                }
                // Only a non-empty combined message fails validation, so validators signal success
                // by returning null or an empty string.
                if (!string.IsNullOrEmpty(validationMsg))
                    throw new NHibernate.Classic.ValidationFailure(validationMsg);
            }
        }
            
        /// <summary>
        /// ChildCustomizedViewType
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "OwnedElements")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType ChildCustomizedViewType
        {
            get
            {
                // Every read rescans OwnedElements. The first CustomizedViewType in enumeration
                // order is the child, any later ones are ignored, and if there are none the result
                // is null.
                System.Collections.Generic.IList<CustomizedViewType> children = new System.Collections.Generic.List<CustomizedViewType>();
                if (OwnedElements != null)
                {
                    foreach (IElement elem in OwnedElements)
                    {
                        if (elem is CustomizedViewType child && (child != null))
                        {
                            children.Add(child);
                        }
                    }
                }
                return (children.Count > 0) ? children[0] : null;
            }
            set
            {
                // The getter is re-evaluated here, so assigning the value it already returns does
                // nothing.
                if (value != this.ChildCustomizedViewType)
                {
                    if (this.ChildCustomizedViewType != null)
                    {
                        // The old child is detached through its Remove method before the new one
                        // is linked.
                        this.ChildCustomizedViewType.Remove();
                    }

                    if (value != null)
                    {
                        // The link is made from the child's side by setting its Owner to this
                        // composition. Passing null only removes the current child.
                        value.Owner = this;
                    }
                }
            }
        }
        
        /// <summary>
        /// DeletedMethod
        /// </summary>
        public static System.Action<NHibernate.ISession, CustomizedViewTypeComposition> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, CustomizedViewTypeComposition> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, CustomizedViewTypeComposition>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, CustomizedViewTypeComposition> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, CustomizedViewTypeComposition>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// UpdatedMethod
        /// </summary>
        public static System.Action<NHibernate.ISession, CustomizedViewTypeComposition, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, CustomizedViewTypeComposition, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, CustomizedViewTypeComposition, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, CustomizedViewTypeComposition, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, CustomizedViewTypeComposition, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// SavedMethod
        /// </summary>
        public static System.Action<NHibernate.ISession, CustomizedViewTypeComposition> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        
        public static void AddSavedMethod(System.Action<NHibernate.ISession, CustomizedViewTypeComposition> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, CustomizedViewTypeComposition>)System.Delegate.Combine(SavedMethod, savedMethod);
        }
        
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, CustomizedViewTypeComposition> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, CustomizedViewTypeComposition>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

		private System.Guid _compositionUuid;
		private System.Guid _customizedCompositionUuid;
		/// <summary>
		/// These are static handler lists, one per hook, shared by all instances of this type and
		/// null when nothing is registered.
		/// </summary>
		private static System.Func<CustomizedViewTypeComposition, NHibernate.ISession, string> _validationMethod;
		private static System.Action<NHibernate.ISession, CustomizedViewTypeComposition> _deletedMethod;
		private static System.Action<NHibernate.ISession, CustomizedViewTypeComposition, string> _updatedMethod;
		private static System.Action<NHibernate.ISession, CustomizedViewTypeComposition> _savedMethod;
	}
}
