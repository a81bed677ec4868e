using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	/// <summary>
	/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	[AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
	public class EarnedValueChartInstance : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static hooks are shared by every EarnedValueChartInstance in the process. Each one is a
		/// multicast delegate that is built up and torn down through the Add/Remove methods below.
		/// </summary>
		private static Func<RiaSession, EarnedValueChartInstance, string> _validationMethod;
		
		private static Action<RiaSession, EarnedValueChartInstance, string> _updatedMethod;
		
		private static Action<RiaSession, EarnedValueChartInstance> _deletedMethod;
		
		private static Action<RiaSession, EarnedValueChartInstance> _savedMethod;
		
		private static Action<RiaSession, EarnedValueChartInstance> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// <para>Gets the RiaSession of the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// <para>Gets the inner IDomainElement instance of the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public IDomainElement Instance { get; private set; }

		/// <summary>
		/// <para>Returns the Instance of this EarnedValueChartInstance wrapper.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public override object GetInstance()
		{
			// Returns the unproxied element the wrapper was built on, not the wrapper itself.
			return this.Instance;
		}

		/// <summary>
		/// <para>Gets a value indicating whether the EarnedValueChartInstance is transient.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <returns>A true/false value indicating whether the EarnedValueChartInstance is transient.</returns>
		public override bool IsEntityTransient
		{
			get
			{
				return this.Instance.IsEntityTransient;
			}
		}

		/// <summary>
		/// <para>Gets a value indicating whether the EarnedValueChartInstance is persistent.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <returns>A true/false value indicating whether the EarnedValueChartInstance is persistent.</returns>
		public override bool IsEntityPersistent
		{
			get
			{
				return this.Instance.IsEntityPersistent;
			}
		}

		/// <summary>
		/// <para>Gets a value indicating whether the EarnedValueChartInstance is deleted.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <returns>A true/false value indicating whether the EarnedValueChartInstance is deleted.</returns>
		public override bool IsEntityDeleted
		{
			get
			{
				return this.Instance.IsEntityDeleted;
			}
		}
		
		/// <summary>
		/// <para>The id of the underlying element.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <returns>The id.</returns>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// The constructors never leave Instance null, but Id and Version still guard
				// against it and report 0 in that case.
				if (Instance != null)
				{
					return Instance.Id;
				}
				return 0;
			}
		}

		/// <summary>
		/// <para>The version of the underlying element.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <returns>The version.</returns>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (Instance != null)
				{
					return Instance.Version;
				}
				return 0;
			}
		}
		
		/// <summary>
		/// <para>Validates the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <returns>The return value. Anything but empty string or null value is an error.</returns>
		public override string Validate()
		{
			// If no validator is registered, the chart counts as valid and an empty string is
			// returned.
			if (ValidationMethod != null)
			{
				var returnValue = string.Empty;
				// Each registered validator is called in registration order so every message is
				// collected, not only the last one. Invoking the multicast delegate directly would
				// return only the last result.
				foreach (Func<RiaSession, EarnedValueChartInstance, string> del in ValidationMethod.GetInvocationList())
				{
					// A newline is placed before a message only once something has already been
					// collected. For example, results "", "A" and "B" give "A\nB". Results "A" and
					// "" give "A\n", which is still non-empty and so counts as an error.
					returnValue += (string.IsNullOrEmpty(returnValue) ? "" : Environment.NewLine) + del(RiaSession, this);
				}
				return returnValue;
			}
			return string.Empty;
		}

		/// <summary>
		/// <para>Gets or sets the method that is invoked to validate the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public static Func<RiaSession, EarnedValueChartInstance, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The reference swap is atomic, so readers see either the old or the new delegate
				// list, never a torn one.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}		
		
		/// <summary>
		/// <para>
		/// The name of the underlying element.
		/// </para>
		/// </summary>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// Name lives on the wrapped element; the wrapper keeps no copy of it.
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}
		
		/// <summary>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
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
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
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
		/// <para>Adds the item to AllProperties</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="item">The item to add to AllProperties.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// <para>Removes the item from AllProperties</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="item">The item to remove from AllProperties.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}
		
		/// <summary>
		/// <para>
		/// Initializes a new instance of the EarnedValueChartInstance class.
		/// </para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="session">The RiaSession that is responsible for the IDomainElement.</param>
		/// <param name="instance">The domain element instance to open.</param>
		///<exception cref="ArgumentNullException">Thrown if the session or instance is null.</exception>
		public EarnedValueChartInstance(RiaSession session, IDomainElement instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			// The instance is unproxied before it is stored. Later reads such as
			// DomainElementProperties and the Parent and ReferencedElement comparisons then work
			// on the real entity rather than on a lazy-loading proxy.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}
		
		/// <summary>
		/// <para>Initializes a new instance of the EarnedValueChartInstance class.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="session">The RiaSession that is responsible for the IDomainElement.</param>
		///<exception cref="ArgumentNullException">Thrown if the session is null.</exception>
		public EarnedValueChartInstance(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			// A new chart starts as a fresh element with no properties. Until the setters run,
			// PlanningRevisionPoint and EarnedValueCalculationMode read as 0.
			Instance = new IDomainElement();
			// The subtype name marks the generic element as this stereotype. Other code filters on
			// this exact string, as ViewGroupReferenceItems does for its own subtype, so it must
			// match the full type name.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance";
		}
		
		///	<summary>
		/// <para>Gets or sets the PlanningRevisionPoint value.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		///	</summary>
		///	<returns>
		///	<para>The value of the PlanningRevisionPoint property.</para>
		///	<para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		///	</returns>
		[DomainElementProperty]
		public long PlanningRevisionPoint
		{
			get
			{
				var returnValue = (long) 0;
				// The value is stored as a named property row on the element. When the row is
				// missing, or its ValueAsLong is null, the getter returns 0, so a stored 0 cannot
				// be told apart from an unset value.
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlanningRevisionPoint");
				if (domainElementProperty != null)
				{
					if (domainElementProperty.ValueAsLong.HasValue)
					{
						returnValue = domainElementProperty.ValueAsLong.Value;
					}
				}
				return returnValue;
			}
			
			set
			{
				// The lookup uses the same key as the getter. Renaming the string on only one side
				// would make reads return 0.
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlanningRevisionPoint");
				if (domainElementProperty == null)
				{
					// When no row exists yet, one is created for this element. The update hooks
					// and Touch are always run, even when the value is 0.
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "PlanningRevisionPoint";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsLong = value;
					EntityUpdated("PlanningRevisionPoint");
					this.Instance.Touch();
					return; 
				}
				// ValueAsLong is a nullable long, so comparing it with the non-nullable value
				// treats a null stored value as different. Setting any value then writes it and
				// raises the update.
				if (!(domainElementProperty.ValueAsLong == value))
				{
					// The hooks and Touch run only on a real change, so assigning the same value
					// again does not mark the element changed.
					domainElementProperty.ValueAsLong = value;
					EntityUpdated("PlanningRevisionPoint");
					this.Instance.Touch();
				}
			}
		}
		
		///	<summary>
		/// <para>Gets or sets the EarnedValueCalculationMode value.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		///	</summary>
		///	<returns>
		///	<para>The value of the EarnedValueCalculationMode property.</para>
		///	<para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		///	</returns>
		[DomainElementProperty]
		public long EarnedValueCalculationMode
		{
			get
			{
				// This property follows the same rules as PlanningRevisionPoint: a missing row or
				// a null ValueAsLong reads as 0.
				var returnValue = (long) 0;
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueCalculationMode");
				if (domainElementProperty != null)
				{
					if (domainElementProperty.ValueAsLong.HasValue)
					{
						returnValue = domainElementProperty.ValueAsLong.Value;
					}
				}
				return returnValue;
			}
			
			set
			{
				// The key string must match the one used in the getter.
				var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueCalculationMode");
				if (domainElementProperty == null)
				{
					// A missing row is created, and the update hooks and Touch then always run,
					// whatever the value.
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "EarnedValueCalculationMode";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsLong = value;
					EntityUpdated("EarnedValueCalculationMode");
					this.Instance.Touch();
					return; 
				}
				// The write is skipped when the value is unchanged, so no update hook fires and
				// the element is not touched.
				if (!(domainElementProperty.ValueAsLong == value))
				{
					domainElementProperty.ValueAsLong = value;
					EntityUpdated("EarnedValueCalculationMode");
					this.Instance.Touch();
				}
			}
		}
		
		/// <summary>
		/// <para>Gets or sets Package.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				// The package is the element's parent. The value comes from GetParentAs, so a
				// parent of another type is returned in that method's own way.
				return this.Instance.GetParentAs<IPackage>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					// Assigning null detaches the chart from its package.
					this.Instance.Parent = null;
					return;
				}
				// The parent is assigned only when it differs, so repeating the same package
				// leaves the element untouched.
				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
				{
					this.Instance.Parent = value;
				}
			}
		}
		
		/// <summary>
		/// <para>Gets the ViewGroupReferenceItems among the Clients.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				var returnValue = new List<IDomainEntityWrapper>();
				// When Instance or Clients is null, the result is an empty list and never null.
				var parentSubsetValue = Instance?.Clients;
				if (parentSubsetValue == null)
				{
					return returnValue;
				}
				// Only dependencies whose subtype name marks them as view group reference items
				// are kept. Other clients are ignored.
				foreach (var item in parentSubsetValue.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
				{
					// A new list of wrappers is built on every read. Adding to or removing from
					// the returned list does not change Clients.
					returnValue.Add((EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", item)));
				}
				return returnValue;
			}
		}
		
		
		/// <summary>
		/// <para>Invokes the update method with the name of the property that has been updated.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="propertyName">The name of the property that was changed.</param>
		public override void EntityUpdated(string propertyName)
		{
			// Only UpdatedMethod hooks run here. Validation is not triggered by an update.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// <para>Gets or sets the method that is invoked when the EarnedValueChartInstance is updated.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public static Action<RiaSession, EarnedValueChartInstance, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// <para>Invokes the deleted method of the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// <para>Gets or sets the method that is invoked when the EarnedValueChartInstance is deleted.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public static Action<RiaSession, EarnedValueChartInstance> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		/// <summary>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		[Subsets(typeof(IElement), "ReferencedElement")]
		public virtual Activity ContextActivity
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				// The context activity is stored as the element's referenced element.
				return this.Instance.GetReferencedElementAs<Activity>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					// Assigning null clears the reference.
					this.Instance.ReferencedElement = null;
					return;
				}
				// The reference is written only when it changes.
				if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value))
				{
					this.Instance.ReferencedElement = value;
				}
			}
		}

		/// <summary>
		/// <para>Adds a validation method for the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="validationMethod">The validation method to add.</param>
		public static void AddValidationMethod(Func<RiaSession, EarnedValueChartInstance, string> validationMethod)
		{
			// Delegate.Combine appends to the existing list, so adding the same method twice makes
			// it run twice. Combining with a null list simply gives the new method.
			ValidationMethod = (Func<RiaSession, EarnedValueChartInstance, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// <para>Removes a validation method for the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="validationMethod">The validation method to remove.</param>
		public static void RemoveValidationMethod(Func<RiaSession, EarnedValueChartInstance, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence. Removing the only method sets
			// the hook back to null, and removing a method that is absent leaves the list as it
			// was.
			ValidationMethod = (Func<RiaSession, EarnedValueChartInstance, string>) Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// <para>Adds an update method for the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="updatedMethod">The update method to add.</param>
		public static void AddUpdatedMethod(Action<RiaSession, EarnedValueChartInstance, string> updatedMethod)
		{
			// Like the validators, update hooks run in the order they were added.
			UpdatedMethod = (Action<RiaSession, EarnedValueChartInstance, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// <para>Removes an update method for the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="updatedMethod">The update method to remove.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, EarnedValueChartInstance, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, EarnedValueChartInstance, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// <para>Gets or sets the method that is invoked when the EarnedValueChartInstance is saved.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public static Action<RiaSession, EarnedValueChartInstance> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// <para>Invokes the saved method of the EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// <para>Adds a saved method for EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="savedMethod">The saved method to add.</param>
		public static void AddSavedMethod(Action<RiaSession, EarnedValueChartInstance> savedMethod)
		{
			// Save hooks are run by EntitySaved in the order they were added.
			SavedMethod = (Action<RiaSession, EarnedValueChartInstance>) Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// <para>Removes a saved method for EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="savedMethod">The saved method to remove.</param>
		public static void RemoveSavedMethod(Action<RiaSession, EarnedValueChartInstance> savedMethod)
		{
			SavedMethod = (Action<RiaSession, EarnedValueChartInstance>) Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// <para>Adds a deleted method for EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="deletedMethod">The deleted method to add.</param>
		public static void AddDeletedMethod(Action<RiaSession, EarnedValueChartInstance> deletedMethod)
		{
			// Delete hooks are run by EntityDeleted in the order they were added.
			DeletedMethod = (Action<RiaSession, EarnedValueChartInstance>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// <para>Removes a deleted method for EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="deletedMethod">The deleted method to remove.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, EarnedValueChartInstance> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, EarnedValueChartInstance>) Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// <para>Gets or sets the method that is invoked when the lifecycle of an EarnedValueChartInstance is updated.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public static Action<RiaSession, EarnedValueChartInstance> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		/// <summary>
		/// <para>Adds an entityLifecycleUpdated method for EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entityLifecycleUpdated method to add.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, EarnedValueChartInstance> entityLifecycleUpdatedMethod)
		{
			// Lifecycle hooks are run by EntityLifecycleUpdated in the order they were added.
			EntityLifecycleUpdatedMethod = (Action<RiaSession, EarnedValueChartInstance>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// <para>Removes an entityLifecycleUpdated method for EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entityLifecycleUpdated method to remove.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, EarnedValueChartInstance> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, EarnedValueChartInstance>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// <para>Notifies whenever the lifecycle of the EarnedValueChartInstance is updated.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// <para>Invokes the update methods of this EarnedValueChartInstance.</para>
		/// <para><b>Stereotípus: </b>EarnedValueChartInstance</para>
		/// </summary>
		/// <param name="propertyName">The name of the property that has been updated.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same thing as EntityUpdated: it calls the update hooks with the
			// property name, and does nothing when no hook is registered.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
