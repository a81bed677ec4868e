/*
 * Wraps an IAbstractDiagramNode whose SubtypeName marks it as an actor node. Name, stereotype and
 * properties pass straight through, and typed properties give its semantic actor, its owning
 * diagram and the edges around it. Each edge list is built fresh on every read by filtering the
 * node's outgoing or incoming simple edges on their SubtypeName, so one generalization edge
 * appears both in its source's outgoing list and in its target's incoming list. The owner can be a
 * UseCaseDiagram or a SystemContextDiagram found by name through EntityService, and both setters
 * write the same Parent. Static delegate chains, shared by all instances, carry the validation,
 * update, save, delete and lifecycle hooks.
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
	/// Wraps a domain entity of type 'ActorNode' (the live counterpart of ActorNodeRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class ActorNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// This session is passed to every hook and to every wrapper this node creates.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Zero stands in for a missing instance.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public ActorNode(RiaSession session, IAbstractDiagramNode instance)
		{
			// The session is checked first, so when both arguments are null the exception names
			// session.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Keeps whatever EntityService.UnproxyEntity returns for the given instance.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public ActorNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramNode();
			// The SubtypeName string is what other wrappers compare against to recognize this node
			// as an ActorNode.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode";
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
		/// One chain per event for the whole type, shared by every ActorNode in every session.
		/// </summary>
		private static Func<RiaSession, ActorNode, string> _validationMethod;
		private static Action<RiaSession, ActorNode, string> _updatedMethod;
		private static Action<RiaSession, ActorNode> _savedMethod;
		private static Action<RiaSession, ActorNode> _deletedMethod;
		private static Action<RiaSession, ActorNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, ActorNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, ActorNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, ActorNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, ActorNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, ActorNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, ActorNode, string> validationMethod)
		{
			// Combining with a null chain yields just the new method. A method added twice runs
			// twice.
			ValidationMethod = (Func<RiaSession, ActorNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ActorNode, string> validationMethod)
		{
			// Removes the last matching occurrence. When the chain becomes empty it is null, and
			// the event methods then do nothing.
			ValidationMethod = (Func<RiaSession, ActorNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, ActorNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActorNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ActorNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActorNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, ActorNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActorNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ActorNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActorNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, ActorNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActorNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ActorNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActorNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActorNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActorNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActorNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActorNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// With no validators registered, the result is an empty string.
			if (ValidationMethod == null) return result;
			// Each validator is called separately so that all messages are collected, not only the
			// last return value of the chain.
			foreach (Func<RiaSession, ActorNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Example: messages "X" and "Y" give "X", a line break, then "Y". A leading empty
				// message adds no separator.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the same update chain as EntityUpdated.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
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
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IDiagramElement), "SemanticElement")]
		public virtual IActor Actor
		{
			get { return Instance == null ? null : Instance.GetSemanticElementAs<IActor>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// Assigns only when the actor differs, and null clears the semantic element.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value)) Instance.SemanticElement = value;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual UseCaseDiagram UseCaseDiagram
		{
			get
			{
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				// Only a parent whose SubtypeName names UseCaseDiagram is wrapped, so a
				// SystemContextDiagram owner reads as null here.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? new UseCaseDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// This setter and the SystemContextDiagram setter both write Parent, so setting
				// one replaces the other.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		public virtual IList<UseCaseCommunicatesLink> UseCaseCommunicatesLinks
		{
			get
			{
				// A new list is built on each read, so adding to it changes nothing on the node. A
				// missing instance gives an empty list, not null.
				IList<UseCaseCommunicatesLink> result = new List<UseCaseCommunicatesLink>();
				if (Instance == null) return result;
				// OfType drops edges that are not IAbstractDiagramEdge, then the SubtypeName
				// filter keeps only communicates links.
				foreach (IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink"))
				{
					result.Add(new UseCaseCommunicatesLink(RiaSession, item));
				}
				return result;
			}
		}

		public virtual IList<ActorGeneralizationLink> OutgoingGeneralizationLinks
		{
			get
			{
				IList<ActorGeneralizationLink> result = new List<ActorGeneralizationLink>();
				if (Instance == null) return result;
				// Outgoing edges are the ones where this node is the source.
				foreach (IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink"))
				{
					result.Add(new ActorGeneralizationLink(RiaSession, item));
				}
				return result;
			}
		}

		public virtual IList<RepresentsLink> RepresentsLinks
		{
			get
			{
				IList<RepresentsLink> result = new List<RepresentsLink>();
				if (Instance == null) return result;
				// Only outgoing edges whose SubtypeName names RepresentsLink are wrapped.
				foreach (IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
				{
					result.Add(new RepresentsLink(RiaSession, item));
				}
				return result;
			}
		}

		public virtual IList<ContextActorLink> ContextActorLinks
		{
			get
			{
				IList<ContextActorLink> result = new List<ContextActorLink>();
				if (Instance == null) return result;
				// Only outgoing edges whose SubtypeName names ContextActorLink are wrapped.
				foreach (IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
				{
					result.Add(new ContextActorLink(RiaSession, item));
				}
				return result;
			}
		}

		public virtual IList<ActorGeneralizationLink> IncomingGeneralizationLinks
		{
			get
			{
				IList<ActorGeneralizationLink> result = new List<ActorGeneralizationLink>();
				if (Instance == null) return result;
				// Incoming edges are the ones where this node is the target. Example: a
				// generalization from node A to node B shows in A's OutgoingGeneralizationLinks
				// and in B's IncomingGeneralizationLinks.
				foreach (IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink"))
				{
					result.Add(new ActorGeneralizationLink(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual IDomainEntityWrapper SystemContextDiagram
		{
			get
			{
				// Reads the parent as IDiagramElement, whereas the UseCaseDiagram property asks
				// for IAbstractDiagram.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				// The wrapper type is looked up by its name through
				// EntityService.GetWrapperInstance, which is why the property is typed only as
				// IDomainEntityWrapper.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The as cast yields null when the wrapped instance is not an IElement, and that
				// null then clears Parent.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.GetInstance() as IElement;
			}
		}
	}
}
