/*
 * Wraps a session and a domain element so the element can be handled as a typed entity. Identity,
 * lifecycle flags, name, stereotype and properties are forwarded to the wrapped element, while
 * reference and parent links come back as typed wrappers only when the linked element's subtype
 * name matches. Hooks for validation, update, save, delete and lifecycle changes are static
 * multicast delegates shared by every instance. The Add and Remove methods attach or detach
 * handlers, and the overrides run whatever handlers are attached at call time, passing this
 * instance's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
	[DomainEntityWrapperAttribute(typeof(IDomainElement))]
	public class ReferencePropertyReference : AbstractDomainEntityWrapper {
		/// <summary>
		/// Passed to every hook, and to each wrapper that the association getters create.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Set only by the constructors, and both of them store a non-null element; several
		/// forwarding members below read it without a null check.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		#region IEntityWrapper-methods
		public override object GetInstance() {
			return Instance;
		}

		public override bool IsEntityTransient {
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent {
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted {
			get { return Instance.IsEntityDeleted; }
		}
		#endregion
		#region Additional IElement-wrapper-methods
		[DomainElementInstancePropertyAttribute]
		public long Id {
			// Returns 0 when no element is wrapped; Version below does the same.
			get {
				if (Instance != null) {
					return Instance.Id;
				}
				return default(long);
			}
		}
		[DomainElementInstancePropertyAttribute]
		public long Version {
			get {
				if (Instance != null) {
					return Instance.Version;
				}
				return default(long);
			}
		}
		#endregion
		#region Validation
		/// <summary>
		/// Runs each attached validator in order and joins the results with line breaks, adding a
		/// break only once the text so far is non-empty; for example, results "", "a" and "b" give
		/// "a", a new line, then "b". With no validators attached it returns an empty string.
		/// </summary>
		public override string Validate() {
			if(ValidationMethod != null) {
				string returnValue = string.Empty;
				foreach(Func<RiaSession, ReferencePropertyReference, string> eachMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ReferencePropertyReference, string>>()) {
					returnValue += (string.IsNullOrEmpty(returnValue) ? "" : Environment.NewLine) + eachMethod(RiaSession, this);
				}
				return returnValue;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Static, so a handler added here applies to every instance of this wrapper.
		/// </summary>
		static Func<RiaSession, ReferencePropertyReference, string> _validationMethod;
		public static Func<RiaSession, ReferencePropertyReference, string> ValidationMethod {
			get { return _validationMethod; }
			// Combining or removing handlers produces a new delegate, so every change replaces the
			// stored reference as a whole.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		#endregion
		#region IElement-properties
		[DomainElementInstancePropertyAttribute]
		public string Name {
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		#endregion
		#region IElement-associations
		[SubsetsAttribute(typeof(IElement), "StereoType")]
		public IStereoType StereoType {
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
		#endregion
		#region IElement-compositions
		[SubsetsAttribute(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties {
			get { return Instance.AllProperties; }
		}

		public void AddItemToAllProperties(IProperty item) {
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item) {
			Instance.RemoveItemFromAllProperties(item);
		}
		#endregion
		/// <summary>
		/// Both arguments are required; the element is unproxied through EntityService before it is
		/// stored, so Instance holds the result of that call.
		/// </summary>
		public ReferencePropertyReference(RiaSession session, IDomainElement instance) {
			if(session == null) {
				throw new System.ArgumentNullException("session");
			}
			if(instance == null) {
				throw new System.ArgumentNullException("instance");
			}
			this.RiaSession = session;
			this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Creates a new element and tags it with this wrapper's subtype name. The association
		/// getters of this class test a linked element's subtype name against strings of this form
		/// before they wrap it.
		/// </summary>
		public ReferencePropertyReference(RiaSession session) {
			if(session == null) {
				throw new System.ArgumentNullException("session");
			}
			this.RiaSession = session;
			this.Instance = new IDomainElement();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference";
		}

		#region Associations
		[SubsetsAttribute(typeof(IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
		public virtual ReferenceProperty ReferenceProperty {
			get {
				if(Instance == null) {
					return null;
				}
				// A new wrapper is built on every read, so two reads return different wrapper
				// objects for the same element. A referenced element with any other subtype name
				// yields null.
				IDomainElement referencedInstance = Instance.GetReferencedElementAs<IDomainElement>();
				if(referencedInstance != null && referencedInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty") {
					return new ReferenceProperty(RiaSession, referencedInstance);
				}
				return null;
			}
			set {
				if(Instance == null) {
					return;
				}
				if(value == null) {
					Instance.ReferencedElement = null;
				} else {
					// The assignment is skipped when the current reference already Equals the new
					// element, so an unchanged value is not written again.
					if(Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance)) {
						Instance.ReferencedElement = value.Instance;
					}
				}
			}
		}
		#endregion
		#region Aggregationsparent
		[SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
		public virtual BlockAggregation BlockAggregation {
			get {
				if(Instance == null) {
					return null;
				}
				// BlockAggregation and BlockAssociation both read and write the same Parent link.
				// Setting one replaces the other, and because the subtype name is compared with
				// two different strings, at most one of the two getters returns a wrapper at a
				// time.
				IDomainDependency parent = Instance.GetParentAs<IDomainDependency>();
				if(parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation") {
					return new BlockAggregation(RiaSession, parent);
				}
				return null;
			}
			set {
				if(Instance == null) {
					return;
				}
				if(value == null) {
					Instance.Parent = null;
				} else {
					if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) {
						Instance.Parent = value.Instance;
					}
				}
			}
		}
		#endregion
		#region Aggregationsparent
		[SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")]
		public virtual BlockAssociation BlockAssociation {
			get {
				if(Instance == null) {
					return null;
				}
				// Shares Parent with BlockAggregation; a parent whose subtype name is not the
				// association string yields null here.
				IDomainDependency parent = Instance.GetParentAs<IDomainDependency>();
				if(parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation") {
					return new BlockAssociation(RiaSession, parent);
				}
				return null;
			}
			set {
				if(Instance == null) {
					return;
				}
				if(value == null) {
					Instance.Parent = null;
				} else {
					if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) {
						Instance.Parent = value.Instance;
					}
				}
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Has the same effect as InvokeUpdatedMethods: the attached update handlers run with the
		/// changed property's name.
		/// </summary>
		public override void EntityUpdated(string propertyName) {
			if(UpdatedMethod != null) {
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		
		static Action<RiaSession, ReferencePropertyReference, string> _updatedMethod;
		public static Action<RiaSession, ReferencePropertyReference, string> UpdatedMethod {
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		public override void EntityDeleted() {
			if(DeletedMethod != null) {
				DeletedMethod(RiaSession, this);
			}
		}
		
		static Action<RiaSession, ReferencePropertyReference> _deletedMethod;
		public static Action<RiaSession, ReferencePropertyReference> DeletedMethod {
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		/// <summary>
		/// Combining with a null delegate returns the added handler alone, so the first call works
		/// when nothing is attached yet. Adding the same handler twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, ReferencePropertyReference, string>validationMethod) {
			ValidationMethod = (Func<RiaSession, ReferencePropertyReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove detaches the last occurrence of the handler; removing the only one
		/// leaves null, which every invoker treats as having no hooks.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, ReferencePropertyReference, string>validationMethod) {
			ValidationMethod = (Func<RiaSession, ReferencePropertyReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, ReferencePropertyReference, string>updatedMethod) {
			UpdatedMethod = (Action<RiaSession, ReferencePropertyReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ReferencePropertyReference, string>updatedMethod) {
			UpdatedMethod = (Action<RiaSession, ReferencePropertyReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved() {
			if(SavedMethod != null) {
				SavedMethod(RiaSession, this);
			}
		}
		
		static Action<RiaSession, ReferencePropertyReference> _savedMethod;
		public static Action<RiaSession, ReferencePropertyReference> SavedMethod {
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		public static void AddSavedMethod(Action<RiaSession, ReferencePropertyReference>savedMethod) {
			SavedMethod = (Action<RiaSession, ReferencePropertyReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ReferencePropertyReference>savedMethod) {
			SavedMethod = (Action<RiaSession, ReferencePropertyReference>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, ReferencePropertyReference>deletedMethod) {
			DeletedMethod = (Action<RiaSession, ReferencePropertyReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ReferencePropertyReference>deletedMethod) {
			DeletedMethod = (Action<RiaSession, ReferencePropertyReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		static Action<RiaSession, ReferencePropertyReference> _entityLifecycleUpdatedMethod;
		public static Action<RiaSession, ReferencePropertyReference> EntityLifecycleUpdatedMethod {
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReferencePropertyReference> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReferencePropertyReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReferencePropertyReference> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReferencePropertyReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Handlers get only the session and this wrapper, with no property name.
		/// </summary>
		public override void EntityLifecycleUpdated() {
			if(EntityLifecycleUpdatedMethod != null) {
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Runs exactly the same handlers that EntityUpdated runs.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName) {
			if(UpdatedMethod != null) {
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		#endregion
	}
}
