/*
 * Wraps a generic IDomainElement as a typed test-set execution settings entity. The wrapper
 * forwards its identity, state flags, name, stereotype, property list and parent Project to the
 * wrapped element, and keeps three string attributes as named IDomainElementProperty rows in the
 * element's DomainElementProperties. Validation, update, save, delete and lifecycle hooks are
 * static delegate chains shared by every wrapper instance. Each chain is changed through its
 * Add/Remove pair and called with the instance's own RiaSession. A Project extension method finds
 * the elements tagged with this wrapper's SubtypeName and wraps each one.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	using System;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System.Collections.ObjectModel;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;

	[QueryAccessRestrictionAttribute( RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess )]
	[DomainEntityWrapperAttribute( typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement ) )]
	public class TestSetExecutionSettings : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set once by either constructor and never null there; it is the session handed to every
		/// static callback.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Both constructors assign a non-null element, yet only Id, Version and Project guard
		/// against null; the other members dereference it directly.
		/// </summary>
		public IDomainElement Instance { get; private set; }
		public override object GetInstance()
		{
			return this.Instance;
		}

		public override bool IsEntityTransient 
		{
			get
			{
				return this.Instance.IsEntityTransient;
			}
		}

		public override bool IsEntityPersistent 
		{
			get
			{
				return this.Instance.IsEntityPersistent;
			}
		}

		public override bool IsEntityDeleted 
		{
			get
			{
				return this.Instance.IsEntityDeleted;
			}
		}

		[DomainElementInstancePropertyAttribute]
		public long Id
		{
			get
			{
				// A wrapper without an element reports Id 0 instead of throwing.
				if (this.Instance != null)
				{
					return this.Instance.Id;
				}
				return 0L;
			}
		}

		[DomainElementInstancePropertyAttribute]
		public long Version
		{
			get
			{
				if (this.Instance != null)
				{
					return this.Instance.Version;
				}
				return 0L;
			}
		}

		// Entity Validation
		public override string Validate()
		{
			// Each delegate in the chain is called separately, because calling a multicast Func
			// directly would return only the last handler's message.
			if (ValidationMethod != null)
			{
				string resultOfEntityValidation = string.Empty;
				// The cast is safe because the chain is only ever built from delegates of this
				// exact Func type.
				foreach (Func<RiaSession, TestSetExecutionSettings, string> del in ValidationMethod.GetInvocationList())
				{
					// The messages are joined with a line break between them.
					resultOfEntityValidation += (string.IsNullOrEmpty(resultOfEntityValidation) ? "" : System.Environment.NewLine) + del(RiaSession, this);
				}
				return resultOfEntityValidation;
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Static, so the validators apply to every TestSetExecutionSettings instance; null means
		/// none are registered and Validate returns an empty string.
		/// </summary>
		private static Func<RiaSession, TestSetExecutionSettings, string> _validationMethod = null;
		public static Func<RiaSession, TestSetExecutionSettings, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				// The new chain is stored through an atomic exchange; callers never assign it
				// directly because the setter is private.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, TestSetExecutionSettings, string> validationMethod)
		{
			// Delegate.Combine with a null chain returns just the new handler; registering the
			// same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, TestSetExecutionSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, TestSetExecutionSettings, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence; removing the only handler leaves
			// null.
			ValidationMethod = (Func<RiaSession, TestSetExecutionSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		// Entity Updated
		public override void EntityUpdated(string propertyName)
		{
			// All registered update handlers run in registration order through the single
			// multicast call; with none registered nothing happens.
			if (UpdatedMethod != null)
			{
				UpdatedMethod.Invoke(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Shared by all instances, like the validation chain, and changed only through
		/// AddUpdatedMethod and RemoveUpdatedMethod.
		/// </summary>
		private static Action<RiaSession, TestSetExecutionSettings, string> _updatedMethod = null;
		public static Action<RiaSession, TestSetExecutionSettings, string> UpdatedMethod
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

		public static void AddUpdatedMethod(Action<RiaSession, TestSetExecutionSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestSetExecutionSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, TestSetExecutionSettings, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestSetExecutionSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		// Entity Saved
		public override void EntitySaved()
		{
			// Runs every registered save handler in order, or does nothing when the chain is null.
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, TestSetExecutionSettings> _savedMethod = null;
		public static Action<RiaSession, TestSetExecutionSettings> SavedMethod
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

		public static void AddSavedMethod(Action<RiaSession, TestSetExecutionSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestSetExecutionSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, TestSetExecutionSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestSetExecutionSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}

		// Entity Deleted
		public override void EntityDeleted()
		{
			// Runs every registered delete handler in order, or does nothing when the chain is
			// null.
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, TestSetExecutionSettings> _deletedMethod = null;
		public static Action<RiaSession, TestSetExecutionSettings> DeletedMethod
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

		public static void AddDeletedMethod(Action<RiaSession, TestSetExecutionSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestSetExecutionSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, TestSetExecutionSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestSetExecutionSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		// Entity Lifecycle Updated
		private static Action<RiaSession, TestSetExecutionSettings> _entityLifecycleUpdatedMethod = null;
		/// <summary>
		/// Shared lifecycle chain read by EntityLifecycleUpdated below.
		/// </summary>
		public static Action<RiaSession, TestSetExecutionSettings> EntityLifecycleUpdatedMethod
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

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestSetExecutionSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TestSetExecutionSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestSetExecutionSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TestSetExecutionSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}		

		[DomainElementInstancePropertyAttribute]
		public String Name 
		{ 
			get 
			{ 
				// Name is stored directly on the element, not as a named property row.
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}
		
		/// <summary>
		/// Stereotype route description: StereoType
		/// </summary>
		[Subsets(typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType 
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
		/// Properties route description: AllProperties
		/// </summary>
		[Subsets(typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{ 
			get 
			{ 
				return this.Instance.AllProperties;
			}
		}
		public void AddItemToAllProperties( Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item ) 
		{
			// Both list operations forward to the element; AllProperties itself is read-only, so
			// changes go through these methods.
			this.Instance.AddItemToAllProperties( item );
		}
		public void RemoveItemFromAllProperties( Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item ) 
		{
			this.Instance.RemoveItemFromAllProperties( item );
		}

		public TestSetExecutionSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			this.RiaSession = session;
			// A new wrapper creates a fresh element of its own.
			this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			// This exact string is what GetTestSetExecutionSettings filters on, so the two must
			// stay identical or new settings will not be found.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestSetExecutionSettings";
		}

		public TestSetExecutionSettings( RiaSession session, IDomainElement instance )
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new System.ArgumentNullException("instance");
			}
			this.RiaSession = session;
			// The wrapper keeps the result of UnproxyEntity rather than the passed reference.
			this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Attribute for entity wrapper.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string TestSetExecutionUuid
		{
			get
			{
				var resStr = "";

				// Uses the first row with this name; a missing row or a null value both read as an
				// empty string.
				var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestSetExecutionUuid");
				if ( val != null && val.ValueAsString != null )
				{
					resStr = val.ValueAsString;
				}

				return resStr;
			}

			set
			{
				var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestSetExecutionUuid");

				if ( val == null )
				{
					// With no existing row, a new one is created and tied to the element through
					// DomainElement. Notification and Touch run here whatever the value, even
					// null.
					val = new IDomainElementProperty();
					val.PropertyName = "TestSetExecutionUuid";
					val.DomainElement = this.Instance;
					val.ValueAsString = value;
					EntityUpdated("TestSetExecutionUuid");
					this.Instance.Touch();
				}
				else
				{
					// An existing row is changed only when the string differs, so setting "abc"
					// over "abc" fires no update handler and does not touch the element.
					if ( val.ValueAsString != value )
					{
						val.ValueAsString = value;
						EntityUpdated("TestSetExecutionUuid");
						this.Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Attribute for entity wrapper.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string SourceElementsUuids
		{
			get
			{
				var resStr = "";

				// Same lookup rule as TestSetExecutionUuid: first row named SourceElementsUuids,
				// else an empty string.
				var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceElementsUuids");
				if ( val != null && val.ValueAsString != null )
				{
					resStr = val.ValueAsString;
				}

				return resStr;
			}

			set
			{
				// Same create-or-update rule as TestSetExecutionUuid, keyed by
				// SourceElementsUuids.
				var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceElementsUuids");

				if ( val == null )
				{
					val = new IDomainElementProperty();
					val.PropertyName = "SourceElementsUuids";
					val.DomainElement = this.Instance;
					val.ValueAsString = value;
					EntityUpdated("SourceElementsUuids");
					this.Instance.Touch();
				}
				else
				{
					if ( val.ValueAsString != value )
					{
						val.ValueAsString = value;
						EntityUpdated("SourceElementsUuids");
						this.Instance.Touch();
					}
				}
			}
		}
		/// <summary>
		/// Project route description: Owner
		/// </summary>
		[Subsets(typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}
				// The owning Project is the element's parent read through GetParentAs; with no
				// element the result is null.
				return this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>();
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}

				// Null detaches the element from its parent; a different project is assigned only
				// when Equals reports a change, so setting the current project again does nothing.
				if (value == null)
				{
					this.Instance.Parent = null;
				}
				else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
				{
					this.Instance.Parent = value;
				}
			}
		}
		/// <summary>
		/// Attribute for entity wrapper.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string SourceStateNames
		{
			get
			{
				var resStr = "";

				// Same lookup rule as the other string attributes, keyed by SourceStateNames.
				var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceStateNames");
				if ( val != null && val.ValueAsString != null )
				{
					resStr = val.ValueAsString;
				}

				return resStr;
			}

			set
			{
				// Same create-or-update rule, keyed by SourceStateNames; the name string must
				// match the getter's exactly.
				var val = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceStateNames");

				if ( val == null )
				{
					val = new IDomainElementProperty();
					val.PropertyName = "SourceStateNames";
					val.DomainElement = this.Instance;
					val.ValueAsString = value;
					EntityUpdated("SourceStateNames");
					this.Instance.Touch();
				}
				else
				{
					if ( val.ValueAsString != value )
					{
						val.ValueAsString = value;
						EntityUpdated("SourceStateNames");
						this.Instance.Touch();
					}
				}
			}
		}
	
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Has the same effect as EntityUpdated, written with a null-conditional call instead
			// of an explicit check.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}

	[EntityWrapperExtensionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Project))]
	public static class TestCaseEntityWrapperProjectExt
	{
		[ExtensionMethodWrapperTypeAttribute(typeof(TestSetExecutionSettings))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
		public static System.Collections.Generic.IList<TestSetExecutionSettings> GetTestSetExecutionSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.Project project, RiaSession session)
		{
			System.Collections.Generic.IList<TestSetExecutionSettings> obj = new System.Collections.Generic.List<TestSetExecutionSettings>();
			// Matching is an exact comparison with the SubtypeName set by the one-argument
			// constructor. A new wrapper is built for each match on every call, and an empty list
			// comes back when none match.
			foreach (IDomainElement domainElement in project.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestSetExecutionSettings"))
			{
				obj.Add(new TestSetExecutionSettings(session, domainElement));
			}
			return obj;
		}
	}
}
