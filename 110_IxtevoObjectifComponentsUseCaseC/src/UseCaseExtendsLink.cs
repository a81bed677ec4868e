/*
 * Presents an abstract diagram edge as an extends link in a use case diagram. Each wrapper keeps
 * its session and the edge, and forwards identity, lifecycle state, name, stereotype and
 * properties straight to that edge. The semantic element, parent, source and target are exposed as
 * typed views rebuilt on every read. Validation, update, save, delete and lifecycle hooks are
 * static multicast delegates shared by every instance, so a handler added once fires for all links
 * until it is removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'UseCaseExtendsLink' (the live counterpart of UseCaseExtendsLinkRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class UseCaseExtendsLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Kept so that every hook and every wrapper created by the navigation getters runs against
		/// the session this link was built with.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdge Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public UseCaseExtendsLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The stored edge is whatever EntityService.UnproxyEntity returns for the given
			// instance, and all later reads and writes go to that object.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public UseCaseExtendsLink(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramEdge();
			// These wrappers identify an entity's kind by comparing SubtypeName to a full type
			// name, as the diagram and node getters below do, so a new edge carries this class's
			// name from the start.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink";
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

		/// <summary>
		/// Static, so every UseCaseExtendsLink shares one set of hooks; each field is null while
		/// nothing is registered, otherwise a multicast delegate built by the Add and Remove
		/// methods.
		/// </summary>
		private static Func<RiaSession, UseCaseExtendsLink, string> _validationMethod;
		private static Action<RiaSession, UseCaseExtendsLink, string> _updatedMethod;
		private static Action<RiaSession, UseCaseExtendsLink> _savedMethod;
		private static Action<RiaSession, UseCaseExtendsLink> _deletedMethod;
		private static Action<RiaSession, UseCaseExtendsLink> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, UseCaseExtendsLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Add and Remove never change a delegate in place; they build a new one and this
			// setter swaps it in with Interlocked.Exchange.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, UseCaseExtendsLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, UseCaseExtendsLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, UseCaseExtendsLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, UseCaseExtendsLink> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, UseCaseExtendsLink, string> validationMethod)
		{
			// Delegate.Combine treats a null current value as empty, so the first registration
			// just stores the validator; adding the same validator twice makes it run twice.
			ValidationMethod = (Func<RiaSession, UseCaseExtendsLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, UseCaseExtendsLink, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence and yields null once the list is
			// empty, which the null checks below depend on; removing an unregistered validator
			// changes nothing.
			ValidationMethod = (Func<RiaSession, UseCaseExtendsLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, UseCaseExtendsLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UseCaseExtendsLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, UseCaseExtendsLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UseCaseExtendsLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, UseCaseExtendsLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UseCaseExtendsLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, UseCaseExtendsLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UseCaseExtendsLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, UseCaseExtendsLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UseCaseExtendsLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, UseCaseExtendsLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UseCaseExtendsLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseExtendsLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseExtendsLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseExtendsLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseExtendsLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called on its own because invoking the multicast Func directly
			// would return only the last validator's message.
			foreach (Func<RiaSession, UseCaseExtendsLink, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// The separator is written only once result holds text: validators returning "",
				// "A" and "B" give "A", a line break, then "B".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs the update handlers in registration order with the changed property's name; if
			// one throws, the handlers after it do not run.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Reaches the same handlers with the same arguments as EntityUpdated.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Every hook is null-checked first, so an event with no registered handler is a no-op.
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null) DeletedMethod(RiaSession, this);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		[DomainElementInstancePropertyAttribute]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[SubsetsAttribute(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[SubsetsAttribute(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[SubsetsAttribute(typeof(IDiagramElement), "SemanticElement")]
		public virtual IExtendsRelationship ExtendsRelationship
		{
			// Null when there is no edge; otherwise whatever GetSemanticElementAs yields for
			// IExtendsRelationship.
			get { return Instance == null ? null : Instance.GetSemanticElementAs<IExtendsRelationship>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// Null clears the semantic element; otherwise it is written only when it differs
				// by Equals from the current one, so reassigning the same relationship leaves the
				// edge untouched.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value)) Instance.SemanticElement = value;
			}
		}

		[SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual UseCaseDiagram UseCaseDiagram
		{
			get
			{
				// The parent becomes a UseCaseDiagram only if its SubtypeName matches that
				// wrapper's full name; no parent or another kind of diagram reads as null, and
				// each read returns a new wrapper.
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? new UseCaseDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The parent is replaced only when it differs from the given diagram's underlying
				// entity; null detaches the edge from any diagram.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		public virtual UseCaseNode SourceNode
		{
			get
			{
				IDiagramElement element = Instance == null ? null : Instance.Source;
				if (element == null) return null;
				// A source that already is a diagram node is used directly; otherwise the node is
				// fetched by its Id through EntityService.QueryEntity, so a read may trigger a
				// query.
				IAbstractDiagramNode e = element as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, element.Id);
				// Only nodes tagged with the UseCaseNode subtype name are wrapped; any other node
				// makes the getter return null even though the edge has a source.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode" ? new UseCaseNode(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Source = null; return; }
				if (Instance.Source == null || !Instance.Source.Equals(value.GetInstance())) Instance.Source = value.Instance;
			}
		}

		public virtual UseCaseNode TargetNode
		{
			get
			{
				IDiagramElement element = Instance == null ? null : Instance.Target;
				if (element == null) return null;
				// Resolved exactly like the source: direct cast first, query by Id as fallback,
				// then the UseCaseNode subtype check.
				IAbstractDiagramNode e = element as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, element.Id);
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode" ? new UseCaseNode(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Target = null; return; }
				// Null clears the target; a node equal to the current target leaves it unchanged.
				if (Instance.Target == null || !Instance.Target.Equals(value.GetInstance())) Instance.Target = value.Instance;
			}
		}
	}
}
