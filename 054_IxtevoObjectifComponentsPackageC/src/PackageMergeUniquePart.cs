using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.ObjectModel;
namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	/// <summary>
	/// Classifies an AbstractUniqueEdgePart as a Merge Unique Part
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractUniqueEdgePart))]
	public class PackageMergeUniquePart : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Gets the Riasession
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Gets the domain entity
		/// </summary>
		public IAbstractUniqueEdgePart Instance { get; private set; }

		/// <see cref="IDomainEntityWrapper.GetInstance()"/>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <see cref="IDomainEntityWrapper.IsEntityTransient"/>
		public override bool IsEntityTransient
		{
			// The entity state flags are passed straight through from Instance and are not guarded
			// against null. Because both constructors always assign Instance, this only matters if
			// UnproxyEntity returns null.
			get { return Instance.IsEntityTransient; }
		}

		/// <see cref="IDomainEntityWrapper.IsEntityPersistent"/>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		/// <see cref="IDomainEntityWrapper.IsEntityDeleted"/>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		#region Element
		
		/// <summary>
		/// Gets the unique identifier of the entity instance.
		/// </summary>
		[DomainElementInstanceProperty()]
		public long Id
		{
			// Id and Version read as 0 when Instance is null. Name, StereoType and AllProperties
			// below dereference Instance without a check.
			get { return Instance != null ? Instance.Id : 0; }
		}

		/// <summary>
		/// Gets the version of the entity instance.
		/// </summary>
		[DomainElementInstanceProperty()]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the class <see cref="PackageMergeUniquePart"/> for a <see cref="IAbstractUniqueEdgePart"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="session"/> or <paramref name="instance"/> is null.</exception>
		public PackageMergeUniquePart(RiaSession session, IAbstractUniqueEdgePart instance)
		{
			if(session == null) throw new ArgumentNullException("session");
			if(instance == null) throw new ArgumentNullException("instance");

			this.RiaSession = session;

			// The stored entity is the unproxied one, so the getters below and Equals comparisons
			// work on that object rather than on the argument passed in.
			this.Instance = EntityService.UnproxyEntity<IAbstractUniqueEdgePart>(session, instance);
		}

		/// <summary>
		/// Initializes a new instance of the class <see cref="PackageMergeUniquePart"/> for a new
		/// <see cref="IAbstractUniqueEdgePart"/> which is not yet persisted in the session.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
		public PackageMergeUniquePart(RiaSession session)
		{
			if(session == null) throw new ArgumentNullException("session");

			this.RiaSession = session;

			// A new entity is created here and tagged with this wrapper's full type name. The
			// typed getters of other wrappers check SubtypeName against this string, so it must
			// match the class name exactly.
			this.Instance = new IAbstractUniqueEdgePart();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart";
		}
		
		#region Properties
		
		
		/// <summary>
		/// Gets or sets the PackageMerge of this part.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge")]
		public virtual PackageMerge PackageMerge
		{
			get
			{
				if (Instance == null) return null;
				IDomainDependency entity = Instance.GetSemanticElementAs<IDomainDependency>();
				// A semantic element that exists but carries another SubtypeName reads as null, so
				// a caller cannot tell "no merge" apart from "not a merge" here.
				if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge")
					return new PackageMerge(this.RiaSession, entity);
				return null;				
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					// Clearing the merge sets SemanticElement to null without checking whether it
					// currently points to a merge or to some other semantic element.
					Instance.SemanticElement = null;
				}
				else
				{
					// Assigning only when the target differs avoids a write, and whatever change
					// handling the entity runs for it, when the same merge is set again. The same
					// rule holds for the shared part and the package node setters.
					if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
						Instance.SemanticElement = value.Instance;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the PackageMergeSharedPart of this part.
		/// </summary>
		[Subsets(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")]
		public virtual PackageMergeSharedPart PreviousMergeSharedPart
		{
			get
			{
				// Instance may be null here, so a null Instance yields null rather than throwing.
				// Only a shared part whose SubtypeName is exactly the PackageMergeSharedPart name
				// is wrapped; any other subtype reads as null.
				var element = Instance?.PreviousSharedPart;
				if (element == null) return null;

				var entity = element;
				// element is already known to be non-null at this point, so this lookup by Id is
				// never reached as the code stands.
				if (entity == null)
					entity = EntityService.QueryEntity<IAbstractSharedEdgePart>(this.RiaSession, element.Id);
				if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")
					return new PackageMergeSharedPart(this.RiaSession, entity);
				return null;				
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.PreviousSharedPart = null;
				}
				else
				{
					if (Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance))
						Instance.PreviousSharedPart = value.Instance;
				}
			}
		}
		/// <summary>
		/// Gets or sets the PackageNode for the unique part. 
		/// This should be a PackageNode if the AbstractUniqueEdgePart has a subtype of <see cref="PackageMergeUniquePart"/>.
		/// </summary>
		public virtual PackageNode UniquePackageNode
		{
			get
			{
				var element = Instance?.UniqueElement;
				if (element == null) return null;

				// UniqueElement is cast to a diagram node first; only when the cast fails is the
				// node looked up in the session by the element's Id. The result is wrapped only if
				// its SubtypeName matches the PackageNode name, otherwise null is returned.
				var entity = element as IAbstractDiagramNode;
				if (entity == null)
					entity = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, element.Id);
				if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
					return new PackageNode(this.RiaSession, entity);
				return null;				
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.UniqueElement = null;
				}
				else
				{
					if (Instance.UniqueElement == null || !Instance.UniqueElement.Equals(value.Instance))
						Instance.UniqueElement = value.Instance;
				}
			}
		}

		[DomainElementInstanceProperty()]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		
		/// <summary>
		/// Gets or sets the Stereotype.
		/// </summary>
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

        public void AddItemToAllProperties(IProperty item)
        {
            // Adding and removing properties is delegated to the entity; AllProperties then
            // exposes only a read-only view of its collection.
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        #endregion

		#region DomainEntityWrapperMethods

		/// <see cref="IDomainEntityWrapper.Validate()"/>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				String result = String.Empty;

				// Every registered validator runs in the order it was added, and results are
				// joined with Environment.NewLine. The separator is skipped while the text so far
				// is empty, so an empty first result drops the newline before the second. For
				// example, results "A", "", "B" give "A", newline, then "B" with a trailing
				// newline ahead of it, because the empty one still adds its separator.
				foreach (Func<RiaSession, PackageMergeUniquePart, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageMergeUniquePart, string>>())
					result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(this.RiaSession, this);

				// With validators registered, the result can still be empty when each of them
				// returns empty text, which callers are expected to read as valid.
				return result;
			}

			return String.Empty;
		}
		/// <summary>
		/// Gets or sets the validation method that are called when Validate method is called.
		/// </summary>
		public static Func<RiaSession, PackageMergeUniquePart, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The handler slots are static, so every wrapper instance in the process shares
				// them. Interlocked.Exchange publishes the new delegate atomically, but a
				// read-combine-write in the Add and Remove methods can still lose a concurrent
				// change.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		private static Func<RiaSession, PackageMergeUniquePart, string> _validationMethod;

		/// <see cref="IDomainEntityWrapper.EntityUpdated(string)"/>
		public override void EntityUpdated(string propertyName)
		{
			// UpdatedMethod is read twice, so another thread clearing it between the check and the
			// call can cause a NullReferenceException. The same pattern is used for the other
			// callbacks.
			if (UpdatedMethod != null)
				UpdatedMethod(this.RiaSession, this, propertyName);
		}

		/// <summary>
		/// Gets or sets the method that is called when the wrapper or the underlying domain entity instance is updated.
		/// </summary>
		public static Action<RiaSession, PackageMergeUniquePart, string> UpdatedMethod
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
		private static Action<RiaSession, PackageMergeUniquePart, string> _updatedMethod;

		/// <see cref="IDomainEntityWrapper.EntityDeleted()"/>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
				DeletedMethod(this.RiaSession, this);
		}

		/// <summary>
		/// Gets or sets the method that is called when the underlying domain entity instance is deleted.
		/// </summary>
		public static Action<RiaSession, PackageMergeUniquePart> DeletedMethod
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
		private static Action<RiaSession, PackageMergeUniquePart> _deletedMethod;

		#endregion

		#region ValidationMethod

		/// <summary>
		/// Add a validation method that are called when Validate method are called.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, PackageMergeUniquePart, string> validationMethod)
		{
			// Delegate.Combine with a null current value returns the added delegate alone. Adding
			// the same delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, PackageMergeUniquePart, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Remove a validation method.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, PackageMergeUniquePart, string> validationMethod)
		{
			// Delegate.Remove takes out the last occurrence of the given delegate; removing one
			// that is not registered leaves the list unchanged. Removing the only entry sets the
			// slot back to null.
			ValidationMethod = (Func<RiaSession, PackageMergeUniquePart, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		#endregion

		#region UpdatedMethod

		/// <summary>
		/// Adds a method that is called when the wrapper or the underlying domain entity instance is updated.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, PackageMergeUniquePart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageMergeUniquePart, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes a method that is called when the wrapper or the underlying domain entity instance is updated.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, PackageMergeUniquePart, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageMergeUniquePart, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#endregion

		#region SavedMethod

		/// <see cref="IDomainEntityWrapper.EntitySaved()"/>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
				SavedMethod(this.RiaSession, this);
		}

		/// <summary>
		/// Gets or sets the method that is called when the wrapper or the underlying domain entity instance is saved.
		/// </summary>
		public static Action<RiaSession, PackageMergeUniquePart> SavedMethod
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
		private static Action<RiaSession, PackageMergeUniquePart> _savedMethod;

		/// <summary>
		/// Adds a method that is called when the wrapper or the underlying domain entity instance is saved.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, PackageMergeUniquePart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageMergeUniquePart>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes a method that is called when the wrapper or the underlying domain entity instance is saved.
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, PackageMergeUniquePart> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageMergeUniquePart>)Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion

		#region DeletedMethod

		/// <summary>
		/// Add a method that is called when the underlying domain entity instance is deleted.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, PackageMergeUniquePart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageMergeUniquePart>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Remove a method that is called when the underlying domain entity instance is deleted.
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, PackageMergeUniquePart> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageMergeUniquePart>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion

		#region EntityLifecycleUpdatedMethod

		/// <summary>
		/// Gets or sets the method that is called when the wrapper or the underlying domain entity instance is updated
		/// due to a change of the entity's lifecycle state.
		/// </summary>
		public static Action<RiaSession, PackageMergeUniquePart> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
        private static Action<RiaSession, PackageMergeUniquePart> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Adds a method that is called when the wrapper or the underlying domain entity instance is updated
		/// due to a change of the entity's lifecycle state.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageMergeUniquePart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageMergeUniquePart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes a method that is called when the wrapper or the underlying domain entity instance is updated
		/// due to a change of the entity's lifecycle state.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageMergeUniquePart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageMergeUniquePart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

        /// <see cref="IDomainEntityWrapper.EntityLifecycleUpdated()"/>
        public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
		}
		#endregion
		#region Method InvokeUpdatedMethods
		
		/// <see cref="IDomainEntityWrapper.InvokeUpdatedMethods(String)"/>
		public override void InvokeUpdatedMethods(String propertyName)
		{
			// This raises the same UpdatedMethod callbacks as EntityUpdated with the given
			// property name.
			if (UpdatedMethod != null)
				UpdatedMethod(this.RiaSession, this, propertyName);
		}
		#endregion
	}
}
