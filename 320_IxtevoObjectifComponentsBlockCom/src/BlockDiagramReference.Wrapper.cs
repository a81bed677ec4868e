namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Wraps a BlockDiagram <see cref="IDomainDependency"/> to make it accessible to SilverLight via the RiaServices.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    [IsReferenceOfElement(typeof(BlockDiagram))]
    [AllowedCopyMoveAction(CopyMoveAction.None, false)]
    public class BlockDiagramReference : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These chains are static and so shared by every wrapper instance and every session. A
        /// callback registered once fires for all BlockDiagramReference instances until it is
        /// removed.
        /// </summary>
        private static Func<RiaSession, BlockDiagramReference, string> _validationMethod;
		private static Action<RiaSession, BlockDiagramReference, string> _updatedMethod;
		private static Action<RiaSession, BlockDiagramReference> _deletedMethod;
		private static Action<RiaSession, BlockDiagramReference> _savedMethod;
        private static Action<RiaSession, BlockDiagramReference> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Gets the current session.
        /// </summary>
		protected RiaSession RiaSession { get; private set; }
        /// <summary>Gets the wrapped instance.</summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>Gets the wrapped instance.</summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>Gets a flag indicating whether this instance has been created in this session.</summary>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>Gets a flag indicating whether this instance has been persisted.</summary>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>Gets a flag indicating whether this instance has been deleted.</summary>
		public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>An identifier property that does not participate in the built-in validation as the instance is created server-side.</summary>
        [DomainElementInstanceProperty()]
		public long Id
        {
            get
            {
				// Id returns 0 when there is no wrapped instance. The constructors reject a null
				// instance, so this case does not arise from them.
				if (Instance == null)
					return 0;
                return Instance.Id;
            }
        }

        /// <summary>
        /// A version property that helps us to keep track of the which version is last saved so that if 
        /// some other user has changed it underneath us we can throw a ConcurrencyException.
        /// </summary>
        [DomainElementInstanceProperty()]
		public long Version
        {
            get
            {
				if (Instance == null)
					return 0;
                return Instance.Version;
            }
        }

        /// <summary>Calls <see cref='ValidationMethod'/> and returns the output.</summary>
        public override string Validate()
        {
            // ValidationMethod is read several times here, so a validator removed on another
            // thread may leave the property null after the check. That would make
            // GetInvocationList throw.
            if (ValidationMethod != null)
            {
                var output = string.Empty;
				// Each validator runs in registration order and its messages are joined with a
				// newline. A validator that returns null or empty adds nothing visible and adds no
				// separator, so the output stays empty when every validator passes. For example,
				// validators returning "A", "" and "B" give "A" + newline + "B".
				foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockDiagramReference, string>>())
					output += (string.IsNullOrEmpty(output) ? "" : Environment.NewLine) + item(RiaSession, this);
                return output;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// An optional method for invoking custom domain validation logic. Functions assigned to this property must take the 
        /// RiaSession as a parameter and return a message that must be empty if validation was successful.
        /// </summary>
        public static Func<RiaSession, BlockDiagramReference, string> ValidationMethod 
        { 
            get { return _validationMethod; }
            // Interlocked.Exchange makes only the store atomic. The += and -= in the Add and
            // Remove methods still read, combine and then write, so two concurrent registrations
            // can lose one of them.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        [DomainElementInstanceProperty()]
        public string Name
        {
            // Unlike Id and Version, these members dereference Instance without a null check.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
        
        
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
        
        
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Adds an item to AllProperties property. 
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an item from AllProperties property. 
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Initialize a new instance wrapping an existing IDomainDependency instance.
        /// </summary>
        public BlockDiagramReference(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            // The entity is unproxied before it is stored, so Instance always refers to the
            // underlying entity rather than a session proxy.
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }
        
        /// <summary>
        /// Initialize a new wrapped instance.
        /// </summary>
        public BlockDiagramReference(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            // This constructor creates a fresh, unsaved dependency for a reference made in this
            // session.
            Instance = new IDomainDependency();
            // The subtype name marks this generic dependency as a BlockDiagramReference. It must
            // match the full wrapper type name, in the same way that the BlockDiagram getter
            // matches its own subtype name.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference";
        }

        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ParentPackage
        {
            get
            {
				if (Instance == null) return null;
                return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
            }
            set
            {
				if (Instance == null) return;
				if (value == null) 
				{
                    Instance.Parent = null;
					return;
				}
                // Assigning only when the parent actually differs keeps repeated sets of the same
                // package from touching Instance.Parent.
                if (Instance.Parent == null || (!Instance.Parent.Equals(value)))
                    Instance.Parent = value;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ClientPackage
        {
            get
            {
				if (Instance == null) return null;
                return Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
            }
            set
            {
				if (Instance == null) return;
				if (value == null) 
				{
                    Instance.ClientElement = null;
					return;
				}
                // As with ParentPackage, the client element is written only on a real change.
                if (Instance.ClientElement == null || (!Instance.ClientElement.Equals(value)))
                    Instance.ClientElement = value;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram BlockDiagram
        {
            get
            {
				if (Instance == null) return null;
                var instance = Instance.GetServerElementAs<IAbstractDiagram>();
                // The getter returns null when the server element is absent or is a diagram of a
                // different subtype. A new BlockDiagram wrapper is built on each read, so two
                // reads are never the same object.
                return instance == null || instance.SubtypeName != "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram" ? null : new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram(RiaSession, instance);
            }
            set
            {
				if (Instance == null) return;
				if (value == null) 
				{
                    Instance.ServerElement = null;
					return;
				}
                // The comparison uses value.Instance because the underlying dependency stores the
                // unwrapped diagram, not the wrapper. Assigning only when the value differs avoids
                // redundant change notifications for an unchanged target.
                if (Instance.ServerElement == null || (!Instance.ServerElement.Equals(value.Instance)))
                    Instance.ServerElement = value.Instance;
            }
        }

        /// <summary>
        /// Called by RiaSession when a property of the instance has changed.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // Only UpdatedMethod is raised here. Validation is not re-run on each property change.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        } 

        /// <summary>
        /// An optional method for executing custom logic when properties of a instance are changed.
        /// </summary>
        public static Action<RiaSession, BlockDiagramReference, string> UpdatedMethod 
        { 
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
      
        /// <summary>Called by RiaSession when an instance should be cleaned up.</summary>
		public override void EntityDeleted()
		{
			if(DeletedMethod != null)
				DeletedMethod(RiaSession, this);
		}

		/// <summary>Set to a method which is executed when an instance is deleted.</summary>
        public static Action<RiaSession, BlockDiagramReference> DeletedMethod 
        { 
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds a function to the validation chain.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, BlockDiagramReference, string> validationMethod)
        {
            // Delegate combination appends, so registering the same method twice makes it run
            // twice. Removing it takes off only the last occurrence.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a function from the validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, BlockDiagramReference, string> validationMethod)
        {
            // Removing a method that is not in the chain leaves the chain unchanged. Removing the
            // last method sets the chain to null, which Validate treats as success.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Adds a method to the updated method chain.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, BlockDiagramReference, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes a function from the updated method chain.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, BlockDiagramReference, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>Called by RiaSession after saving.</summary>
		public override void EntitySaved()
		{
			// SavedMethod is read twice, so the same race described for validation applies here
			// and in the other notification methods.
			if(SavedMethod != null)
				SavedMethod(RiaSession, this);
		}

		/// <summary>Set to a method which can be used to update other files when Instance is persisted.</summary>
        public static Action<RiaSession, BlockDiagramReference> SavedMethod 
        { 
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds a method to the saved method chain.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, BlockDiagramReference> savedMethod)
        {
            SavedMethod += savedMethod;
        }

		/// <summary>
        /// Removes a function from the saved method chain.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, BlockDiagramReference> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Adds a method to the delete method chain.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, BlockDiagramReference> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a function from the delete method chain.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, BlockDiagramReference> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }


        /// <summary>
        /// An optional method invoked when RiaSession calls <see cref="EntityLifecycleUpdated()"/>.
        /// </summary>
        public static Action<RiaSession, BlockDiagramReference> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds a method to the system lifecycle update.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes a function from the system lifecycle update.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Called by RiaSession periodically to give the entity the opportunity to update any associated files.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // The lifecycle chain receives no property name, so its callbacks must work out for
            // themselves what needs updating.
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// Call the method <see cref="UpdatedMethod" /> which is normally only invoked directly via
        /// sending an event. Anything in the method will not be executed when called directly 
        /// unless you call this method.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This has the same effect as EntityUpdated. It lets callers trigger the update chain
            // without a session event, and the null-conditional call makes an empty chain a no-op.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
