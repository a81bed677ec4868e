/*
 * Wraps an IAbstractDiagramEdge entity so it can be used as an activity-diagram object link, with
 * simple properties forwarding straight to the wrapped Instance. The relationship properties read
 * the edge's generic Source, Target, Parent and SemanticElement references and hand back typed
 * wrappers only when the referenced entity's SubtypeName matches the expected wrapper name. One
 * constructor wraps an existing entity (run through EntityService.UnproxyEntity), and the other
 * creates a fresh entity and stamps its SubtypeName. Static delegate slots hold validation,
 * update, save, delete and lifecycle hooks that are shared by every ActivityObjectLink and run
 * with this wrapper's session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers {
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge))]
	public class ActivityObjectLink : AbstractDomainEntityWrapper {
		[DomainElementInstanceProperty]
		public long Id {
			// Returns 0 instead of throwing when no entity is held; Version below follows the same
			// rule.
			get { return (Instance != null) ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version {
			get { return (Instance != null) ? Instance.Version : 0; }
		}

		[DomainElementInstanceProperty]
		public string Name {
			// Unlike Id and Version, reads and writes here go straight to the entity with no null
			// check.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties {
			// The entity's own read-only collection is returned, so changes go through
			// AddItemToAllProperties and RemoveItemFromAllProperties.
			get { return Instance.AllProperties; }
		}

		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
			Instance.RemoveItemFromAllProperties(item);
		}
		/// <summary>
		/// Captured once at construction, then passed to every wrapper built by the relationship
		/// getters and to every static hook.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdge Instance { get; private set; }

		/// <summary>
		/// Hands the raw entity, not the wrapper, to the base class.
		/// </summary>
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

		public ActivityObjectLink(RiaSession session, IAbstractDiagramEdge instance) {
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			this.RiaSession = session;

			// Both arguments are checked before anything is stored, so a wrapper built here always
			// starts with a session and an entity.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		public ActivityObjectLink(RiaSession session) {
			if (session == null) throw new ArgumentNullException("session");
			this.RiaSession = session;

			Instance = new IAbstractDiagramEdge();
			// Relationship getters compare this exact string against SubtypeName to decide whether
			// an entity may be wrapped as a given type, as ActivityDiagram below does for its
			// parent.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink";
		}

		#region Relationships
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityFlow ActivityFlow {
			get {
				if (Instance == null) return null;
				// The semantic element is fetched through GetSemanticElementAs typed as
				// ModelActivityFlow rather than through a SubtypeName check.
				return Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityFlow>();
			}
			set {
				if (Instance == null) return;
				if (value == null) {
					Instance.SemanticElement = null;
					return;
				}
				// Assigns only when the current element is missing or differs by Equals, so
				// setting the same flow again leaves the entity untouched.
				if (Instance.SemanticElement == null || !(Instance.SemanticElement).Equals(value)) {
					Instance.SemanticElement = value;
				}
			}
		}


		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual ActivityDiagram ActivityDiagram {
			get {
				if (Instance == null) return null;
				// The parent is accepted only if it is an IAbstractDiagram whose SubtypeName names
				// ActivityDiagram; any other owner gives null.
				IAbstractDiagram temp = Instance.GetParentAs<IAbstractDiagram>();
				if (temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram") {
					// A new wrapper is built on each read, so two reads return different wrapper
					// objects over the same entity.
					return new ActivityDiagram(this.RiaSession, temp);
				}
				return null;
			}
			set {
				if (Instance == null) return;
				if (value == null) {
					Instance.Parent = null;
					return;
				}
				// Compares against the wrapped entity of the incoming diagram, not the diagram
				// wrapper itself.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) {
					Instance.Parent = value.Instance;
				}
			}
		}


		public virtual ActivityActionNode SourceActionNode {
			get {
				// SourceActionNode and SourceObjectNode both read Instance.Source, and since one
				// SubtypeName can match only one of them, at most one returns a wrapper; for a
				// source whose SubtypeName names ActivityObjectNode, this getter gives null and
				// SourceObjectNode gives a wrapper.
				IDiagramElement temp = (Instance != null) ? Instance.Source : null;
				if (temp == null) return null;
				IAbstractDiagramNode tempCasted = temp as IAbstractDiagramNode;
				// When the source is not already typed as a node, it is looked up again by Id
				// through the session; a failed lookup yields null.
				if (tempCasted == null) tempCasted = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, temp.Id);
				if (tempCasted != null && tempCasted.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode") {
					return new ActivityActionNode(this.RiaSession, tempCasted);
				}
				return null;
			}
			set {
				// This setter and the SourceObjectNode setter write the same Source reference, so
				// assigning one replaces whatever the other had set, and assigning null here
				// clears an object-node source too.
				if (Instance == null) return;
				if (value == null) {
					Instance.Source = null;
					return;
				}
				if (Instance.Source == null || !Instance.Source.Equals(value.Instance)) {
					Instance.Source = value.Instance;
				}
			}
		}


		public virtual ActivityObjectNode SourceObjectNode {
			get {
				IDiagramElement temp = (Instance != null) ? Instance.Source : null;
				if (temp == null) return null;
				IAbstractDiagramNode tempCasted = temp as IAbstractDiagramNode;
				if (tempCasted == null) tempCasted = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, temp.Id);
				if (tempCasted != null && tempCasted.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode") {
					return new ActivityObjectNode(this.RiaSession, tempCasted);
				}
				return null;
			}
			set {
				if (Instance == null) return;
				if (value == null) {
					Instance.Source = null;
					return;
				}
				if (Instance.Source == null || !Instance.Source.Equals(value.Instance)) {
					Instance.Source = value.Instance;
				}
			}
		}


		public virtual ActivityActionNode TargetActionNode {
			get {
				// Same as SourceActionNode, but reading Instance.Target.
				IDiagramElement temp = (Instance != null) ? Instance.Target : null;
				if (temp == null) return null;
				IAbstractDiagramNode tempCasted = temp as IAbstractDiagramNode;
				if (tempCasted == null) tempCasted = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, temp.Id);
				if (tempCasted != null && tempCasted.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode") {
					return new ActivityActionNode(this.RiaSession, tempCasted);
				}
				return null;
			}
			set {
				// The TargetActionNode and TargetObjectNode setters share Instance.Target, so the
				// latest assignment to either wins.
				if (Instance == null) return;
				if (value == null) {
					Instance.Target = null;
					return;
				}
				if (Instance.Target == null || !Instance.Target.Equals(value.Instance)) {
					Instance.Target = value.Instance;
				}
			}
		}


		public virtual ActivityObjectNode TargetObjectNode {
			get {
				// Only a target whose SubtypeName names ActivityObjectNode yields a wrapper here.
				IDiagramElement temp = (Instance != null) ? Instance.Target : null;
				if (temp == null) return null;
				IAbstractDiagramNode tempCasted = temp as IAbstractDiagramNode;
				if (tempCasted == null) tempCasted = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, temp.Id);
				if (tempCasted != null && tempCasted.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode") {
					return new ActivityObjectNode(this.RiaSession, tempCasted);
				}
				return null;
			}
			set {
				if (Instance == null) return;
				if (value == null) {
					Instance.Target = null;
					return;
				}
				if (Instance.Target == null || !Instance.Target.Equals(value.Instance)) {
					Instance.Target = value.Instance;
				}
			}
		}


		#endregion

		public override string Validate() {
			// With no validators registered, the result is an empty string.
			if (ValidationMethod != null) {
				string retVal = string.Empty;
				foreach (Func<RiaSession, ActivityObjectLink, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityObjectLink, string>>()) {
					// Each validator's text is joined with a newline once the result so far is
					// non-empty; validators returning "A" then "B" give "A" + NewLine + "B", and
					// "A" then "" gives "A" followed by a trailing NewLine.
					retVal += (string.IsNullOrEmpty(retVal) ? "" : System.Environment.NewLine) + method(this.RiaSession, this);
				}
				return retVal;
			}
			else {
				return string.Empty;
			}
		}

		/// <summary>
		/// Static, so the hooks are shared by every ActivityObjectLink; the setter swaps the
		/// reference through Interlocked.Exchange.
		/// </summary>
		private static Func<RiaSession, ActivityObjectLink, string> _validationMethod;
		public static Func<RiaSession, ActivityObjectLink, string> ValidationMethod {
			get { return _validationMethod; }
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public override void EntityUpdated(string propertyName) {
			if (UpdatedMethod != null) {
				// The name of the changed property is passed through unchanged to each registered
				// handler.
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Slot for update handlers, filled only through AddUpdatedMethod and RemoveUpdatedMethod.
		/// </summary>
		private static Action<RiaSession, ActivityObjectLink, string> _updatedMethod;
		public static Action<RiaSession, ActivityObjectLink, string> UpdatedMethod {
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public override void EntityDeleted() {
			if (DeletedMethod != null) {
				// Does nothing when no delete handler is registered.
				DeletedMethod(this.RiaSession, this);
			}
		}

		private static Action<RiaSession, ActivityObjectLink> _deletedMethod;
		public static Action<RiaSession, ActivityObjectLink> DeletedMethod {
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, ActivityObjectLink, string> validationMethod) {
			// Delegate.Combine with a null current value returns just the new delegate, so the
			// first registration works on an empty slot.
			ValidationMethod = (Func<RiaSession, ActivityObjectLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ActivityObjectLink, string> validationMethod) {
			// Delegate.Remove leaves the list unchanged if the delegate is absent, and removing
			// the last handler leaves null, which makes Validate return an empty string.
			ValidationMethod = (Func<RiaSession, ActivityObjectLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, ActivityObjectLink, string> updatedMethod) {
			// Registered handlers run in the order they were added.
			UpdatedMethod = (Action<RiaSession, ActivityObjectLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ActivityObjectLink, string> updatedMethod) {
			UpdatedMethod = (Action<RiaSession, ActivityObjectLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved() {
			if (SavedMethod != null) {
				// Invoked with this wrapper's session, the same one used by the relationship
				// getters.
				SavedMethod(this.RiaSession, this);
			}
		}

		private static Action<RiaSession, ActivityObjectLink> _savedMethod;
		public static Action<RiaSession, ActivityObjectLink> SavedMethod {
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, ActivityObjectLink> savedMethod) {
			// Adding the same handler twice makes it run twice per save.
			SavedMethod = (Action<RiaSession, ActivityObjectLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ActivityObjectLink> savedMethod) {
			SavedMethod = (Action<RiaSession, ActivityObjectLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, ActivityObjectLink> deletedMethod) {
			// Registered delete handlers run from EntityDeleted.
			DeletedMethod = (Action<RiaSession, ActivityObjectLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ActivityObjectLink> deletedMethod) {
			DeletedMethod = (Action<RiaSession, ActivityObjectLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<RiaSession, ActivityObjectLink> _entityLifecycleUpdatedMethod;
		public static Action<RiaSession, ActivityObjectLink> EntityLifecycleUpdatedMethod {
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityObjectLink> entityLifecycleUpdatedMethod) {
			// Handlers added here run from EntityLifecycleUpdated, separately from the update
			// handlers.
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityObjectLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityObjectLink> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityObjectLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated() {
			if (EntityLifecycleUpdatedMethod != null) {
				// Does nothing when no lifecycle handler is registered.
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		public override void InvokeUpdatedMethods(string propertyName) {
			// Runs the same update handlers with the same arguments as EntityUpdated.
			if (UpdatedMethod != null) {
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
	}
}
