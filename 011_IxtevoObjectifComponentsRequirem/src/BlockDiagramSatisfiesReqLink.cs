/*
 * Presents a diagram edge entity as a typed link from a block node to a requirement node inside a
 * block diagram, with a satisfies relationship as its semantic element. Each instance holds one
 * session and one edge, and every property reads or writes that edge directly, so a change made
 * through the wrapper is a change to the entity. Navigation getters return a wrapper only when the
 * related entity's SubtypeName equals the expected full type name, and null otherwise. Validation,
 * update, save, delete and lifecycle callbacks are kept in static multicast delegates shared by
 * all instances, and the override methods call them with the instance's own session.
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

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'BlockDiagramSatisfiesReqLink' (the live counterpart of BlockDiagramSatisfiesReqLinkRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class BlockDiagramSatisfiesReqLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session passed to every callback and to each wrapper or query the navigation properties
		/// create; only the constructors set it.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The edge entity that all properties forward to. Both constructors assign it before
		/// returning, yet several getters below still allow for a null value.
		/// </summary>
		public IAbstractDiagramEdge Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reports 0 instead of throwing when no entity is wrapped.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			// Same null fallback as Id.
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public BlockDiagramSatisfiesReqLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The given entity is passed through EntityService.UnproxyEntity, and Instance keeps
			// what that call returns; the setters of other wrappers later compare against this
			// object.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public BlockDiagramSatisfiesReqLink(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramEdge();
			// Stamps the new edge with this wrapper's full type name. Navigation getters choose a
			// wrapper by comparing SubtypeName with exactly such strings, so this text must match
			// theirs.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink";
		}

		public override object GetInstance()
		{
			// Returns the raw edge; other wrappers' setters compare against it and assign it.
			return Instance;
		}

		public override bool IsEntityTransient
		{
			// The three state flags forward to the entity without a null check.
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
		/// Static, so one registration affects every instance of this wrapper in every session.
		/// Each field holds a multicast delegate, or null while nothing is registered.
		/// </summary>
		private static Func<RiaSession, BlockDiagramSatisfiesReqLink, string> _validationMethod;
		private static Action<RiaSession, BlockDiagramSatisfiesReqLink, string> _updatedMethod;
		private static Action<RiaSession, BlockDiagramSatisfiesReqLink> _savedMethod;
		private static Action<RiaSession, BlockDiagramSatisfiesReqLink> _deletedMethod;
		private static Action<RiaSession, BlockDiagramSatisfiesReqLink> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, BlockDiagramSatisfiesReqLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The write goes through Interlocked.Exchange, so a reader gets either the old chain
			// or the new one as a whole.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramSatisfiesReqLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramSatisfiesReqLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramSatisfiesReqLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramSatisfiesReqLink> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, BlockDiagramSatisfiesReqLink, string> validationMethod)
		{
			// Delegate.Combine returns the other argument when one is null, so the first
			// registration is stored as it is; registering the same method twice makes it run
			// twice.
			ValidationMethod = (Func<RiaSession, BlockDiagramSatisfiesReqLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, BlockDiagramSatisfiesReqLink, string> validationMethod)
		{
			// Delegate.Remove drops the last matching entry and yields null once the chain is
			// empty, which the null checks in the invoking methods expect; removing a method that
			// was never added leaves the chain as it was.
			ValidationMethod = (Func<RiaSession, BlockDiagramSatisfiesReqLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramSatisfiesReqLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramSatisfiesReqLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// With no validators the result is the empty string.
			if (ValidationMethod == null) return result;
			// Validators run one at a time in registration order, so each returned string can be
			// collected.
			foreach (Func<RiaSession, BlockDiagramSatisfiesReqLink, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A separator is added only once something has been collected. Example: results
				// "A", "", "B" give "A" + NewLine + NewLine + "B"; results "", "B" give just "B".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Calls the whole chain in registration order with the changed property's name; an
			// exception from one handler stops the handlers after it.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Makes the same call as EntityUpdated, so both entry points reach the same handlers.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Saved, deleted and lifecycle handlers receive only the session and the wrapper, with
			// no property name.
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

		[DomainElementInstanceProperty]
		public string Name
		{
			// Name and StereoType forward to the entity without a null check.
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

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship")]
		public virtual SatisfiesReqRship SatisfiesReqRship
		{
			get
			{
				// Reads the semantic element as a dependency entity; a missing element or one with
				// another SubtypeName yields null.
				IDomainDependency e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainDependency>();
				// A new wrapper is built on each read, so two reads return distinct objects over
				// the same entity.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship" ? new SatisfiesReqRship(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Null clears the semantic element.
				if (value == null) { Instance.SemanticElement = null; return; }
				// Assigns only when the current element does not equal the value's entity, so
				// setting the same relationship again leaves the entity untouched.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		public virtual RequirementNode RequirementNode
		{
			get
			{
				IDiagramElement ce = Instance == null ? null : Instance.Target;
				if (ce == null) return null;
				// A target that is not already typed as a node is fetched from the session by its
				// Id; if that query returns null, so does this getter.
				IAbstractDiagramNode n = ce as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, ce.Id);
				// Only a node with the requirement node subtype name is wrapped; any other target
				// gives null.
				return n != null && n.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode" ? new RequirementNode(RiaSession, n) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Target = null; return; }
				// Same rule as the semantic element: null clears the target, and an equal target
				// is left in place.
				if (Instance.Target == null || !Instance.Target.Equals(value.GetInstance())) Instance.Target = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual IDomainEntityWrapper BlockDiagram
		{
			get
			{
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				// The owning diagram's wrapper type is reached by name through
				// EntityService.GetWrapperInstance and returned as the general wrapper interface,
				// after the same subtype check as the other getters.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The value's entity is cast with as, so an entity that is not an IElement is
				// stored as null.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.GetInstance() as IElement;
			}
		}

		public virtual IDomainEntityWrapper BlockNode
		{
			get
			{
				IDiagramElement e = Instance == null ? null : Instance.Source;
				// Returns a wrapper only when the edge's source carries the block node subtype
				// name; any other source yields null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Source = null; return; }
				// Cast with as to IDiagramElement; an entity of another kind is stored as null.
				if (Instance.Source == null || !Instance.Source.Equals(value.GetInstance())) Instance.Source = value.GetInstance() as IDiagramElement;
			}
		}
	}
}
