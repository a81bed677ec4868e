/*
 * Wraps a dependency entity whose server end is a package diagram. It exposes the entity's name,
 * stereotype and properties, plus its parent package, client package and server diagram, as typed
 * members that read and write straight through to the wrapped IDomainDependency. A wrapper is
 * built either around an existing entity, which is first unproxied for the session, or around a
 * new entity stamped with this class's full name as its SubtypeName. Validation, update, save,
 * delete and lifecycle callbacks live in static delegates shared by every instance. The static Add
 * and Remove methods combine handlers into them, and the overridden entity hooks invoke them with
 * the stored session and this wrapper.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using Ixtevo.Objectif;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	/// <summary>
	/// EntityWrapper for DependsRelationships whose ServerElement is a PackageDiagram.
	/// </summary>
	[AllowedCopyMoveAction(CopyMoveAction.None | CopyMoveAction.Copy)]
	[DomainEntityWrapper(typeof(EntityComponent.Entities.IDomainDependency))]
	[IsReferenceOfElement(typeof(PackageDiagram))]
	public class PackageDiagramReference : AbstractDomainEntityWrapper
	{
		#region Protected Properties

		/// <summary>
		/// Session given to the constructor; it is handed to every callback and to the
		/// PackageDiagram wrapper built by the server navigation getter.
		/// </summary>
		protected RiaSession RiaSession
		{
			get;
			private set;
		}

        #endregion

		#region Public Where-Instance Properties

		public EntityComponent.Entities.IDomainDependency Instance
		{
			get;
			private set;
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version fall back to 0 when no entity is held, while Name, StereoType and the
			// property list forward to Instance with no such check.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public override string Validate()
		{
		    // With no handler registered, validation yields an empty string.
		    if (ValidationMethod == null) return string.Empty;

		    var strError = string.Empty;
		    // Each registered handler runs in registration order; the cast is needed because
		    // GetInvocationList returns plain Delegate objects.
		    foreach (var handler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageDiagramReference, string>>())
		        strError += ((string.IsNullOrEmpty(strError)) ? "" : Environment.NewLine) + handler(RiaSession, this);
		    return strError;
		}

		public static Func<RiaSession, PackageDiagramReference, string> ValidationMethod
		{
		    get { return _validationMethod; }
		    // The setter is private, so handlers change only through AddValidationMethod and
		    // RemoveValidationMethod; each new delegate chain is stored with Interlocked.Exchange.
		    private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		private static Func<RiaSession, PackageDiagramReference, string> _validationMethod;

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(EntityComponent.Entities.IElement), "StereoType")]
		public EntityComponent.Entities.IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<EntityComponent.Entities.IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		public void AddItemToAllProperties(EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		public PackageDiagramReference(RiaSession session, EntityComponent.Entities.IDomainDependency instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");

			RiaSession = session;
			// The stored entity is whatever EntityService.UnproxyEntity returns for this session,
			// not necessarily the object passed in.
			Instance = EntityService.UnproxyEntity<EntityComponent.Entities.IDomainDependency>(session, instance);
                   
		}

		public PackageDiagramReference(RiaSession session) 
		{
			if (session == null)
				throw new ArgumentNullException("session");

			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
			// The SubtypeName set here is the full name of this wrapper class, the same kind of
			// tag the PackageDiagram getter checks on diagrams to decide which wrapper fits an
			// entity.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference";
		}
		#endregion

		#region Navigation properties

		/// <summary>
        /// Gets or sets the owning of ParentPackage.
		/// </summary>
		[Subsets(typeof(EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ParentPackage
		{
			get
			{
				if (Instance == null)
					return null;
				// The parent is read typed as IPackage through GetParentAs, while the setter below
				// writes the untyped Parent directly.
				return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
			}
			set
			{
                if (Instance == null)
				    return;

				if (value == null)
				{
					// Clear the navigation property reference
					Instance.Parent = null;
				}
				else
				{
				    // Writes only when the current parent is null or not Equal to the new one, so
				    // assigning the same package again leaves the entity untouched; the
				    // ClientPackage and PackageDiagram setters follow the same pattern.
				    if (Instance.Parent == null || !Instance.Parent.Equals(value))
				    {
				        // Update the navigation property reference
				        Instance.Parent = value;
				    }
				}
            }
		}

		/// <summary>
        /// Gets or sets the Client of ClientPackage.
		/// </summary>
		[Subsets(typeof(EntityComponent.Entities.IDependsRelationship), "ClientElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ClientPackage
		{
			get
			{
				if (Instance == null)
					return null;
				// Same shape as ParentPackage, but on the dependency's client end.
				return Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
			}
			set
			{
                if (Instance == null)
				    return;

				if (value == null)
				{
					// Clear the navigation property reference
					Instance.ClientElement = null;
				}
				else
				{
				    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
				    {
				        // Update the navigation property reference
				        Instance.ClientElement = value;
				    }
				}
            }
		}

		/// <summary>
        /// Gets or sets the Server of PackageDiagram.
        /// This property is a downcast of the generic Server navigation property.
		/// </summary>
		[Subsets(typeof(EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
		public virtual PackageDiagram PackageDiagram
		{
			get
			{
				if (Instance == null)
					return null;
                // The server end is fetched as an abstract diagram first; only its SubtypeName
                // tells whether it is a package diagram.
                var nra = Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
                // A server element with any other SubtypeName, or none, yields null; a match
                // yields a new PackageDiagram on every read, so two reads give two wrapper objects
                // over the same entity.
                return (nra != null) && nra.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"
                    ? new PackageDiagram(RiaSession, nra)
                    : null;
			}
			set
			{
                if (Instance == null)
				    return;

				if (value == null)
				{
					// Clear the navigation property reference
					Instance.ServerElement = null;
				}
				else
				{
				    // The wrapper itself is not stored: comparison and assignment use its
				    // underlying Instance, so the server end points at the diagram entity.
				    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
				    {
				        // Update the navigation property reference
				        Instance.ServerElement = value.Instance;
				    }
				}
            }
		}
		#endregion

        #region EntityWrapperExtension

        /// <summary>
        /// Receives the name of the changed property; it and InvokeUpdatedMethods run the same
        /// UpdatedMethod chain, and nothing happens when no handler is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Like the other hook delegates here, this one is static, so a handler added once is
        /// called for updates on every PackageDiagramReference, not just one instance.
        /// </summary>
        public static Action<RiaSession, PackageDiagramReference, string> UpdatedMethod
        {
		    get { return _updatedMethod; }
		    private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

        private static Action<RiaSession, PackageDiagramReference, string> _updatedMethod;

        public override void EntityDeleted()
        {
            DeletedMethod?.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, PackageDiagramReference> DeletedMethod
		{
		    get { return _deletedMethod; }
		    private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        private static Action<RiaSession, PackageDiagramReference> _deletedMethod;

        /// <summary>
        /// The += reads through the public getter and writes through the private Exchange setter;
        /// adding the same delegate twice makes it run twice, and -= removes its last occurrence.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, PackageDiagramReference, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, PackageDiagramReference, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        public static void AddUpdatedMethod(Action<RiaSession, PackageDiagramReference, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, PackageDiagramReference, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        public override void EntitySaved()
        {
            SavedMethod?.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, PackageDiagramReference> SavedMethod
		{
		    get { return _savedMethod; }
		    private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        private static Action<RiaSession, PackageDiagramReference> _savedMethod;

        public static void AddSavedMethod(Action<RiaSession, PackageDiagramReference> savedMethod)
        {
            SavedMethod +=  savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, PackageDiagramReference> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        public static void AddDeletedMethod(Action<RiaSession, PackageDiagramReference> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, PackageDiagramReference> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        public static Action<RiaSession, PackageDiagramReference> EntityLifecycleUpdatedMethod
		{
		    get { return _entityLifecycleUpdatedMethod; }
		    private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        private static Action<RiaSession, PackageDiagramReference> _entityLifecycleUpdatedMethod;

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Runs the lifecycle handlers with the stored session; unlike UpdatedMethod, no property
        /// name is passed.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            EntityLifecycleUpdatedMethod?.Invoke(RiaSession, this);
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        #endregion
	}
}
