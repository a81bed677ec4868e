using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
	/// <summary>
	/// Entity wrapper class for ActivityDiagramNode.
	/// Since this class inherits from AbstractDomainEntityWrapper, it
	/// 1) must not be declared inside a namespace (except for automatically generated wrappers), and
	/// 2) all of its entity instance properties must have the attribute DomainElementInstanceProperty.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class ActivityDiagramNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Gets the RiaSession instance of this entity wrapper.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Gets the domain entity that corresponds to this entity wrapper.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }


		/// <summary>
		/// Gets the object which is wrapped by this object.
		/// </summary>
		/// <returns>Instance of the class that this object wraps.</returns>
		public override object GetInstance()
		{
			return this.Instance;
		}

		/// <summary>
		/// Determines whether the entity wrapper is transient.
		/// </summary>
		public override bool IsEntityTransient
		{
			get
			{
				// Unlike Id and Version, the state flags and Name, StereoType and AllProperties
				// read Instance with no null check; the constructors never leave it null, so only
				// a derived class changing it could cause a failure here.
				return this.Instance.IsEntityTransient;
			}
		}

		/// <summary>
		/// Determines whether the entity wrapper is persistent.
		/// </summary>
		public override bool IsEntityPersistent
		{
			get
			{
				return this.Instance.IsEntityPersistent;
			}
		}

		/// <summary>
		/// Determines whether the entity wrapper is deleted.
		/// </summary>
		public override bool IsEntityDeleted
		{
			get
			{
				return this.Instance.IsEntityDeleted;
			}
		}

		#region Entity instance properties

		/// <summary>
		/// The identity of the entity instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Id and Version return 0 when no instance is attached, so a zero id cannot tell
				// "no instance" apart from an instance whose own Id is 0.
				if (this.Instance == null)
				{
					return 0;
				}

				return this.Instance.Id;
			}
		}

		/// <summary>
		/// The version of the entity instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (this.Instance == null)
				{
					return 0;
				}

				return this.Instance.Version;
			}
		}

		#endregion

		#region Entity validation

		/// <summary>
		/// Validates the state of this entity wrapper instance.
		/// </summary>
		/// <returns>The validation errors in a string, if any; otherwise, an empty string.</returns>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string errorString = String.Empty;
				// Each registered validator is invoked separately through the invocation list,
				// because invoking the combined delegate would return only the last validator's
				// result. For example, with three validators returning "A", "" and "B", the result
				// is "A", a newline, then "B".
				foreach (Func<RiaSession, ActivityDiagramNode, string> func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityDiagramNode, string>>())
				{
					string error = func(RiaSession, this);
					// Null or empty results count as "no error" and add neither text nor a
					// separator, so a lone failing validator yields its message with no leading
					// newline.
					if (String.IsNullOrEmpty(error))
					{
						continue;
					}

					errorString +=
						(String.IsNullOrEmpty(errorString) ? "" : Environment.NewLine) + error;
				}

				return errorString;
			}

			return String.Empty;
		}

		/// <summary>
		/// The handler registries are static, so a registration applies to every
		/// ActivityDiagramNode in every session, and the session is handed to each handler as an
		/// argument instead.
		/// </summary>
		private static Func<RiaSession, ActivityDiagramNode, string> _validationMethod;

		/// <summary>
		/// Gets the entity wrapper validation method.
		/// </summary>
		public static Func<RiaSession, ActivityDiagramNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new delegate atomically, but the Combine in the
			// Add and Remove methods reads the old value first, so two registrations racing on
			// different threads can still lose one of them.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds a validation method to the registry.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void AddValidationMethod(Func<RiaSession, ActivityDiagramNode, string> validationMethod)
		{
			// Delegate.Combine returns the other argument when one is null, so the first
			// registration works with no prior handler, and adding the same method twice makes it
			// run twice.
			ValidationMethod = (Func<RiaSession, ActivityDiagramNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes the specified validation method from the registry.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void RemoveValidationMethod(Func<RiaSession, ActivityDiagramNode, string> validationMethod)
		{
			// Delegate.Remove drops only the last occurrence of the method and leaves the registry
			// unchanged when the method is absent; removing the final handler sets the registry
			// back to null.
			ValidationMethod = (Func<RiaSession, ActivityDiagramNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		#endregion

		#region Entity updated

		/// <summary>
		/// Invokes the updated methods.
		/// </summary>
		/// <param name="propertyName">The name of the property that was updated.</param>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// The property read is repeated here, so a handler removed on another thread
				// between the null check and the call can still see the old value or, if the
				// registry became null, cause a null reference; InvokeUpdatedMethods below reads
				// it once with ?.Invoke.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		private static Action<RiaSession, ActivityDiagramNode, string> _updatedMethod;

		/// <summary>
		/// Gets the entity wrapper updated method.
		/// </summary>
		public static Action<RiaSession, ActivityDiagramNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Invokes the updated methods.
		/// </summary>
		/// <param name="propertyName">The name of the property that was updated.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same work as EntityUpdated, but the null-conditional call reads the
			// registry only once.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		/// <summary>
		/// Adds an updated method to the registry.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void AddUpdatedMethod(Action<RiaSession, ActivityDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityDiagramNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the specified updated method from the registry.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, ActivityDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityDiagramNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

        #endregion

        #region Entity saved

		/// <summary>
		/// Invokes the saved methods.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, ActivityDiagramNode> _savedMethod;

		/// <summary>
		/// Gets the entity wrapper saved method.
		/// </summary>
		public static Action<RiaSession, ActivityDiagramNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Adds a saved method to the registry.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void AddSavedMethod(Action<RiaSession, ActivityDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityDiagramNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the specified saved method from the registry.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void RemoveSavedMethod(Action<RiaSession, ActivityDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityDiagramNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion

		#region Entity deleted

		/// <summary>
		/// Invokes the deleted methods.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, ActivityDiagramNode> _deletedMethod;

		/// <summary>
		/// Gets the entity wrapper deleted method.
		/// </summary>
		public static Action<RiaSession, ActivityDiagramNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Adds a deleted method to the registry.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void AddDeletedMethod(Action<RiaSession, ActivityDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActivityDiagramNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the specified deleted method from the registry.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, ActivityDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActivityDiagramNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion

		#region Entity lifecycle updated

		private static Action<RiaSession, ActivityDiagramNode> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Gets the entity lifecycle updated method.
		/// </summary>
		public static Action<RiaSession, ActivityDiagramNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Adds an entity lifecycle updated method to the registry.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityDiagramNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityDiagramNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes the specified entity lifecycle updated method from the registry.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityDiagramNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityDiagramNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Invokes the entity lifecycle updated method.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		#endregion

		#region Entity properties

		/// <summary>
		/// Gets or sets the Name.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}

				/// <summary>
        		/// Gets or sets the StereoType.
        		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
			get
			{
				return this.Instance.StereoType;
			}
			set
			{
				this.Instance.StereoType = value;
			}
		}

				/// <summary>
        		/// Gets the AllProperties.
        		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
			get
			{
				return this.Instance.AllProperties;
			}
		}

		/// <summary>
		/// Adds the specified item to the AllProperties collection.
		/// </summary>
		/// <param name="item">The element to add to the AllProperties collection.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes the specified item from the AllProperties collection.
		/// </summary>
		/// <param name="item">The element to remove from the AllProperties collection.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityDiagramNode" /> class.
        /// </summary>
        /// <param name="session">A RiaSession instance.</param>
        public ActivityDiagramNode(RiaSession session)
        {
            // The session is required because every handler and every wrapped related entity is
            // bound to it.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

			this.RiaSession = session;

			// A new wrapper always creates its own fresh domain instance, which is transient until
			// it is persisted elsewhere.
			this.Instance = new IAbstractDiagramNode();
			// SubtypeName is the discriminator other wrappers compare against when they decide
			// whether a generic diagram node is one of these, so this string must stay equal to
			// this class's full type name.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode";
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ActivityDiagramNode" /> class with a new instance of the entity
		/// within the domain model.
		/// </summary>
		/// <param name="session">A RiaSession instance.</param>
		/// <param name="instance">The entity instance to associate with this wrapper.</param>
		public ActivityDiagramNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			this.RiaSession = session;
			// The stored instance is unproxied through EntityService, so Instance may differ from
			// the object passed in; callers comparing references should compare against Instance.
			this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		#endregion
		#region Wrappers for single property entity sets

		#region Single valued properties

		/// <summary>
		/// Gets or sets the ActivityDiagram.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual ActivityDiagram ActivityDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IAbstractDiagram instance = this.Instance.GetSemanticElementAs<IAbstractDiagram>();

				// Only a semantic element whose SubtypeName equals this exact string is wrapped;
				// any other semantic element makes the getter return null even though
				// SemanticElement is set. The string must match the full type name of
				// ActivityDiagram, so renaming or moving that class breaks this lookup silently.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
				{
					return new ActivityDiagram(this.RiaSession, instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					// Assigning null clears the semantic element whatever kind of element it was,
					// not only an ActivityDiagram.
					this.Instance.SemanticElement = null;

					return;
				}

				// The Equals check skips the assignment when the same element is already set, so
				// setting the current value again does not touch the domain entity.
				if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value.Instance))
				{
					this.Instance.SemanticElement = value.Instance;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentActivityDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual ActivityDiagram ParentActivityDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IAbstractDiagram instance = this.Instance.GetParentAs<IAbstractDiagram>();

				// An owner of any other subtype makes this return null, so at most one of the
				// Parent... getters is non-null at any time.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
				{
					return new ActivityDiagram(this.RiaSession, instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					// All the Parent... setters write the same Parent field, so setting one of
					// them replaces any parent set through another, and setting any one of them to
					// null clears the parent whatever its type.
					this.Instance.Parent = null;

					return;
				}

				// When the parent is already this diagram's instance, the assignment is skipped so
				// no change reaches the domain entity.
				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
				{
					this.Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentBlockDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual IDomainEntityWrapper ParentBlockDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					// Diagram types from other components are resolved by name through
					// EntityService, so this class needs no compile-time reference to their
					// wrapper types; the string passed must match the SubtypeName that was
					// checked.
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				// A value whose instance is not an IDiagramElement turns into null by the as cast,
				// and the line below then clears Parent instead of throwing.
				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentClassDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
		public virtual IDomainEntityWrapper ParentClassDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
				{
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentGoalDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
		public virtual IDomainEntityWrapper ParentGoalDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
				{
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentInternalBlockDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual IDomainEntityWrapper ParentInternalBlockDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentPackageDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
		public virtual IDomainEntityWrapper ParentPackageDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
				{
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentRequirementsDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual IDomainEntityWrapper ParentRequirementsDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentSystemContextDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual IDomainEntityWrapper ParentSystemContextDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
				{
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ParentUseCaseDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual IDomainEntityWrapper ParentUseCaseDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}

				IDiagramElement instance = this.Instance.GetParentAs<IDiagramElement>();

				if (instance?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
				{
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", instance);
				}

				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				if (value == null)
				{
					this.Instance.Parent = null;

					return;
				}

				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
				{
					this.Instance.Parent = value.GetInstance() as IDiagramElement;
				}
			}
		}
		#endregion

		#endregion
	}
}
