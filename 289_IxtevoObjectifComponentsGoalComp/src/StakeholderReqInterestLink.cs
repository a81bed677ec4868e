/*
 * Gives typed access to a diagram edge entity whose SubtypeName marks it as a stakeholder-interest
 * link. Its source end is a stakeholder node, its semantic element is the interest relationship,
 * and its owner is a requirements diagram. Reads go through the held IAbstractDiagramEdge and
 * return new wrappers only when the related entity carries the expected subtype name, otherwise
 * null. Static delegate chains, shared by every link, hold the handlers that the Entity...
 * overrides invoke with this link's session. The relationship wrapper finds its links by the
 * subtype name that the new-entity constructor sets.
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

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	/// <summary>
	/// Wraps a domain entity of type 'StakeholderReqInterestLink', the edge on a requirements diagram from a stakeholder node
	/// for the stakeholder's interest in a requirement (the live counterpart of StakeholderReqInterestLinkRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class StakeholderReqInterestLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Every wrapper created by the relation getters gets this same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdge Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Without an instance, Id and Version read as 0. Name, StereoType, AllProperties and
			// the IsEntity... flags dereference Instance directly.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public StakeholderReqInterestLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// EntityService.UnproxyEntity decides which object is kept, so Instance may not be the
			// argument itself.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public StakeholderReqInterestLink(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramEdge();
			// StakeholderReqInterestRelationship.StakeholderReqInterestLinks filters diagram
			// elements on exactly this string, so the two strings must stay equal for a new link
			// to be found.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink";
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
		/// These chains are static, so a handler added for one link runs for every
		/// StakeholderReqInterestLink.
		/// </summary>
		private static Func<RiaSession, StakeholderReqInterestLink, string> _validationMethod;
		private static Action<RiaSession, StakeholderReqInterestLink, string> _updatedMethod;
		private static Action<RiaSession, StakeholderReqInterestLink> _savedMethod;
		private static Action<RiaSession, StakeholderReqInterestLink> _deletedMethod;
		private static Action<RiaSession, StakeholderReqInterestLink> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, StakeholderReqInterestLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange replaces the stored chain reference in one step.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestLink> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, StakeholderReqInterestLink, string> validationMethod)
		{
			// Combining with a null chain just stores the new handler. Each further Add extends
			// the invocation order.
			ValidationMethod = (Func<RiaSession, StakeholderReqInterestLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, StakeholderReqInterestLink, string> validationMethod)
		{
			// Removing a handler that was never added leaves the chain as it was.
			ValidationMethod = (Func<RiaSession, StakeholderReqInterestLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, StakeholderReqInterestLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StakeholderReqInterestLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, StakeholderReqInterestLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StakeholderReqInterestLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, StakeholderReqInterestLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StakeholderReqInterestLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, StakeholderReqInterestLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StakeholderReqInterestLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, StakeholderReqInterestLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StakeholderReqInterestLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, StakeholderReqInterestLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StakeholderReqInterestLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StakeholderReqInterestLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StakeholderReqInterestLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StakeholderReqInterestLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StakeholderReqInterestLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is invoked separately, because calling the multicast Func would keep
			// only the last message.
			foreach (Func<RiaSession, StakeholderReqInterestLink, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// For validators returning "x", "" and "y", the result is "x" followed by two line
				// breaks and then "y". The empty message still adds a separator, because result is
				// no longer empty when it is appended.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// The property name passes through unchanged to every update handler in the chain.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// With no save handlers registered, the null check skips the call.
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
			// The instance's collection is handed out directly, and its read-only type keeps
			// callers from adding or removing through it.
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship")]
		public virtual StakeholderReqInterestRelationship StakeholderReqInterestRelationship
		{
			get
			{
				// Only a semantic element whose subtype name matches the relationship wrapper
				// becomes a StakeholderReqInterestRelationship.
				IDomainDependency e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainDependency>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship" ? new StakeholderReqInterestRelationship(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// The value's Instance is assigned only when it differs from the current semantic
				// element, so reassigning the same relationship leaves the edge untouched.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		public virtual StakeholderNode StakeholderNode
		{
			get
			{
				// A link with no source end reads as null here.
				IDiagramElement element = Instance == null ? null : Instance.Source;
				if (element == null) return null;
				// The source may arrive typed only as IDiagramElement. When it is not already an
				// IAbstractDiagramNode, the node is queried again by its Id through EntityService
				// before the subtype check.
				IAbstractDiagramNode e = element as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, element.Id);
				// A source of another subtype, or one the query does not return, reads as null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode" ? new StakeholderNode(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Source = null; return; }
				// Null detaches the source end. A node is written only when its instance differs
				// from the current source.
				if (Instance.Source == null || !Instance.Source.Equals(value.GetInstance())) Instance.Source = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				// The owner counts as a requirements diagram only when its subtype name matches
				// the requirement component's diagram wrapper.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The as cast turns a wrapper whose instance is not an IElement into null, which
				// clears the owner.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.GetInstance() as IElement;
			}
		}
	}
}
