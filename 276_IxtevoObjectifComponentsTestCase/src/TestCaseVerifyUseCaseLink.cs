using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	/// <summary>
	/// Wraps one diagram edge whose Source is a test case node and whose Target is a use case node;
	/// hook delegates are static, so every hook added applies to all instances of this wrapper.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class TestCaseVerifyUseCaseLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Each hook field holds a multicast delegate; null means no hook has been added.
		/// </summary>
		private static Func<RiaSession, TestCaseVerifyUseCaseLink, String> _validationMethod;
		private static Action<RiaSession, TestCaseVerifyUseCaseLink, String> _updatedMethod;
		private static Action<RiaSession, TestCaseVerifyUseCaseLink> _savedMethod;
		private static Action<RiaSession, TestCaseVerifyUseCaseLink> _deletedMethod;
		private static Action<RiaSession, TestCaseVerifyUseCaseLink> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Set once in a constructor, which never lets it be null.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramEdge Instance { get; private set; }

		/// <summary>
		/// Returns the wrapped edge so framework code can reach the entity behind the wrapper.
		/// </summary>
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

		/// <summary>
		/// [MODEL: Domain - Basic Attribute - TestCaseVerifyUseCaseLink.IElement.Id]
		/// Unique identifier of each wrapper's "Id" property and has "Long" type.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Returns 0 when there is no wrapped edge, so callers can read it without a null
			// check.
			get 
			{ 
				if (Instance != null) 
					return Instance.Id; 
				else 
					return 0; 
			}
		}

		/// <summary>
		/// [MODEL: Domain - Basic Attribute - TestCaseVerifyUseCaseLink.IElement.Version]
		/// Unique identifier of each wrapper's "Version" property and has "Long" type.
		/// </summary>
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			// Returns 0 when there is no wrapped edge, matching Id.
			get 
			{ 
				if (Instance != null) 
					return Instance.Version; 
				else 
					return 0; 
			}
		}

		/// <summary>
		/// [MODEL: Domain - Validation Method - TestCaseVerifyUseCaseLink]
		/// Validates the .NET instance of an entity when any property is updated, providing an error string if problems are detected.
		/// </summary>
		/// <returns>Error string indicating reasons why entity is invalid</returns>
		public override String Validate()
		{
			// The getter result is read again inside the block, so a hook removed on another
			// thread in between can make the loop see null.
			if (ValidationMethod != null)
			{
				string result = string.Empty;

				// Each validator is called separately so every message is kept; invoking the
				// combined delegate directly would return only the last validator's result.
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TestCaseVerifyUseCaseLink, String>>())
				{
					// Messages are joined with a newline, but only once something is already
					// collected. For example, results "" then "A" then "B" give "A" followed by a
					// newline and "B". An empty result is appended with nothing before it.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}

				return result;
			}

			return String.Empty;
		}

		public static Func<RiaSession, TestCaseVerifyUseCaseLink, String> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange makes the store atomic, but Add and Remove read the old value
			// first, so two calls at once can lose one of the changes.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// [MODEL: Domain - Validation Method - TestCaseVerifyUseCaseLink]
		/// Validates the .NET instance of an entity when any property is updated, providing an error string if problems are detected.
		/// </summary>
		/// <param name="validationMethod">Method to supply error string indicating reasons why entity is invalid</param>
		public static void AddValidationMethod(Func<RiaSession, TestCaseVerifyUseCaseLink, String> validationMethod)
		{
			// Delegate.Combine treats a null current value as empty, so the first add just stores
			// the given delegate. Adding the same delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, TestCaseVerifyUseCaseLink, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Validation Method - TestCaseVerifyUseCaseLink]
		/// Validates the .NET instance of an entity when any property is updated, providing an error string if problems are detected.
		/// </summary>
		/// <param name="validationMethod">Method to supply error string indicating reasons why entity is invalid</param>
		public static void RemoveValidationMethod(Func<RiaSession, TestCaseVerifyUseCaseLink, String> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence and gives null once the list
			// is empty; removing a delegate that was never added changes nothing.
			ValidationMethod = (Func<RiaSession, TestCaseVerifyUseCaseLink, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Updated Method - TestCaseVerifyUseCaseLink]
		/// Method called after update is done on a property of the .NET instance of an entity.
		/// </summary>
		/// <param name="propertyName">String value indicating which property was updated</param>
		public override void EntityUpdated(String propertyName)
		{
			// With no hooks added, a property update does nothing here.
			if (UpdatedMethod != null)
			{
				// Hooks run in the order they were added; an exception from one stops the ones
				// after it.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, TestCaseVerifyUseCaseLink, String> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// [MODEL: Domain - Updated Method - TestCaseVerifyUseCaseLink]
		/// Method called after update is done on a property of the .NET instance of an entity.
		/// </summary>
		/// <param name="updatedMethod">Method to execute when a property is updated</param>
		public static void AddUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink, String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Updated Method - TestCaseVerifyUseCaseLink]
		/// Method called after update is done on a property of the .NET instance of an entity.
		/// </summary>
		/// <param name="updatedMethod">Method to execute when a property is updated</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink, String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Saved Method - TestCaseVerifyUseCaseLink]
		/// Method called after saving has been made for the .NET instance of an entity.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, TestCaseVerifyUseCaseLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// [MODEL: Domain - Saved Method - TestCaseVerifyUseCaseLink]
		/// Method called after saving has been made for the .NET instance of an entity.
		/// </summary>
		/// <param name="savedMethod">Method to execute when an entity is saved</param>
		public static void AddSavedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Saved Method - TestCaseVerifyUseCaseLink]
		/// Method called after saving has been made for the .NET instance of an entity.
		/// </summary>
		/// <param name="savedMethod">Method to execute when an entity is saved</param>
		public static void RemoveSavedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Deleted Method - TestCaseVerifyUseCaseLink]
		/// Method called after deleting has been made for the .NET instance of an entity.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, TestCaseVerifyUseCaseLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// [MODEL: Domain - Deleted Method - TestCaseVerifyUseCaseLink]
		/// Method called after deleting has been made for the .NET instance of an entity.
		/// </summary>
		/// <param name="deletedMethod">Method to execute when an entity is deleted</param>
		public static void AddDeletedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Deleted Method - TestCaseVerifyUseCaseLink]
		/// Method called after deleting has been made for the .NET instance of an entity.
		/// </summary>
		/// <param name="deletedMethod">Method to execute when an entity is deleted</param>
		public static void RemoveDeletedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// [MODEL: Domain - Delegator Basic Attribute - TestCaseVerifyUseCaseLink.IElement.Name]
		/// Instance property String Name -  Gets or sets the Name.
		/// </summary>
		[DomainElementInstanceProperty]
		public String Name
		{
			// Name, StereoType and the property list have no null check and throw if Instance is
			// null.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		/// <summary>
		/// [MODEL: Domain - Delegator Reference Subsets - TestCaseVerifyUseCaseLink.IElement.StereoType]
		/// Instance one-to-one reference - Gets or sets the StereoType.
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }

			set { Instance.StereoType = value; }
		}

		/// <summary>
		/// [MODEL: Domain - Delegator Basic Attribute - TestCaseVerifyUseCaseLink.IElement.AllProperties]
		/// Instance property ReadOnlyCollection{IProperty} AllProperties -  Gets the AllProperties.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// [MODEL: Domain - Delegator Operation Method- TestCaseVerifyUseCaseLink.IElement.AddAllPropertiesItem]
		/// Instance operation method to add an element to reference type IEnumerable property.
		/// </summary>
		/// <param name="item">Value to add to the list</param>
		public void AddItemToAllProperties(IProperty item)
		{
			// The list is changed only through the wrapped edge; AllProperties gives back a
			// read-only view.
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// [MODEL: Domain - Delegator Operation Method- TestCaseVerifyUseCaseLink.IElement.RemoveAllPropertiesItem]
		/// Instance operation method to remove an element from reference type IEnumerable property.
		/// </summary>
		/// <param name="item">Value to remove from the list</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}


		/// <summary>
		/// Builds a new edge and tags it with this wrapper's full type name. The getters and
		/// filters that recognise this kind of edge compare against that exact string.
		/// </summary>
		public TestCaseVerifyUseCaseLink(RiaSession session)
		{
			// Both constructors refuse a null session, since every hook and lookup is given it.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;

			Instance = new IAbstractDiagramEdge();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink";
		}

		/// <summary>
		/// Wraps an existing edge. It is first passed through UnproxyEntity, so Instance holds the
		/// object that call returns rather than the argument.
		/// </summary>
		public TestCaseVerifyUseCaseLink(RiaSession session, IAbstractDiagramEdge instance)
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

			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// [MODEL: Domain - Subsets Indexer - TestCaseVerifyUseCaseLink.IElement.SemanticElement.TestCaseVerifyUseCaseRshp]
		/// Instance indexer SemanticElement -  Gets or sets the TestCaseVerifyUseCaseRshp element.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp")]
		public virtual TestCaseVerifyUseCaseRshp TestCaseVerifyUseCaseRshp
		{
			get{ 
				if (Instance == null) {
					return null; 
				}

				// Reads the semantic element as an IDomainDependency and gives back a wrapper only
				// when its subtype name is exactly the relationship type; anything else reads as
				// null.
				var iDomainDependency = Instance.GetSemanticElementAs<IDomainDependency>();
				
				if (iDomainDependency != null && iDomainDependency.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp") {
					// A new wrapper is made on every read, so two reads give different wrapper
					// objects over the same entity.
					return new TestCaseVerifyUseCaseRshp(RiaSession, iDomainDependency);
				} else {
					return null;
				}
			}

			set {
				if (Instance == null) return;
				
				if (value == null) {
					Instance.SemanticElement = null;
				} else {
					// Assigns only when the value differs, so writing the current value triggers
					// no change on the entity.
					if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance)) {
						Instance.SemanticElement = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// [MODEL: Domain - Subsets Indexer - TestCaseVerifyUseCaseLink.IElement.Parent.UseCaseDiagram]
		/// Instance indexer Parent -  Gets or sets the UseCaseDiagram element.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual IDomainEntityWrapper UseCaseDiagram
		{
			get{ 
				if (Instance == null) {
					return null; 
				}

				var iDiagramElement = Instance.GetParentAs<IDiagramElement>();
				
				// Gives a wrapper only when the parent's subtype name matches the use case diagram
				// type. The wrapper comes from GetWrapperInstance by name because its type is not
				// referenced here.
				if (iDiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram") {
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", iDiagramElement);
				} else {
					return null;
				}
			}

			set {
				if (Instance == null) return;
				
				if (value == null) {
					Instance.Parent = null;
				} else {
					// A value whose instance is not an IDiagramElement casts to null, so Equals is
					// false and Parent is set to null.
					if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as IDiagramElement)) {
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// [MODEL: Domain - Subsets Connector - TestCaseVerifyUseCaseLink.IDiagramEdge.Source.TestCaseNode]
		/// Instance connector Source -  Gets or sets the TestCaseNode element.
		/// </summary>
		public virtual TestCaseNode TestCaseNode
		{
			get {
				IDiagramElement value = Instance?.Source;
				if (value == null) {
					return null; 
				}
				
				// Uses Source directly when it already is a node; otherwise it looks the node up
				// again by Id in this session.
				var idiagramElement = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, value.Id);
				if (idiagramElement != null && idiagramElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode") {
					return new TestCaseNode(RiaSession, idiagramElement);
				} else {
					return null;
				}
			}

			set {
				if (Instance == null) return;
				
				if (value == null) {
					Instance.Source = null;
				} else {
					if (Instance.Source == null || !Instance.Source.Equals(value.Instance)) {
						Instance.Source = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// [MODEL: Domain - Subsets Connector - TestCaseVerifyUseCaseLink.IDiagramEdge.Target.UseCaseNode]
		/// Instance connector Target -  Gets or sets the UseCaseNode element.
		/// </summary>
		public virtual IDomainEntityWrapper UseCaseNode
		{
			get {
				IDiagramElement value = Instance?.Target;
				if (value == null) {
					return null; 
				}
				
				// Target is already declared as IDiagramElement, so the cast always succeeds when
				// Target is not null and the query after ?? does not run.
				var idiagramElement = value ?? EntityService.QueryEntity<IDiagramElement>(RiaSession, value.Id);
				if (idiagramElement?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode") {
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode", idiagramElement);
				} else {
					return null;
				}
			}

			set {
				if (Instance == null) return;
				
				if (value == null) {
					Instance.Target = null;
				} else {
					// As with UseCaseDiagram, a wrapper whose instance is not an IDiagramElement
					// sets Target to null.
					if (Instance.Target == null || !Instance.Target.Equals(value.GetInstance() as IDiagramElement)) {
						Instance.Target = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

        /// <summary>
		/// [MODEL: Domain - entity lifecycle Method - TestCaseVerifyUseCaseLink]
		/// Method called after an entity has changed its lifecycle state
		/// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        public static Action<RiaSession, TestCaseVerifyUseCaseLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

		/// <summary>
		/// [MODEL: Domain - entity lifecycle Method - TestCaseVerifyUseCaseLink]
		/// Method called after an entity has changed its lifecycle state
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Method to execute when the entity has changed its lifecycle state</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

		/// <summary>
		/// [MODEL: Domain - entity lifecycle Method - TestCaseVerifyUseCaseLink]
		/// Method called after an entity has changed its lifecycle state
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Method to execute when the entity has changed its lifecycle state</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

		/// <summary>
		/// [MODEL: Domain - update wrapper timestamp Method - TestCaseVerifyUseCaseLink]
		/// This will ensure the wrapper's timestamp is modified and its "Changed" event is raised
		/// </summary>
		/// <param name="propertyName">String value indicating which property was updated</param>
		public override void InvokeUpdatedMethods(String propertyName)
		{
			// Runs the same UpdatedMethod hooks as EntityUpdated, so registered handlers also fire
			// when this is called.
			if(UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
    }
}
