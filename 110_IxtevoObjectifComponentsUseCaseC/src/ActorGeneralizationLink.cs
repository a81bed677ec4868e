/*
 * Wraps an IAbstractDiagramEdge whose SubtypeName marks it as an actor generalization link. Name,
 * stereotype and properties pass straight through to the edge, and typed properties give its
 * semantic element, its owning UseCaseDiagram and its ActorNode source and target. Each related
 * node or diagram is wrapped anew on every read, and only when its SubtypeName string matches.
 * Static delegate chains, shared by every instance of the class, let other code hook validation,
 * update, save, delete and lifecycle events, and the overridden event methods call those chains
 * with this instance's session.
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
	/// Wraps a domain entity of type 'ActorGeneralizationLink' (the live counterpart of ActorGeneralizationLinkRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class ActorGeneralizationLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// This session is handed to every hook and to every wrapper this class creates.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdge Instance { get; private set; }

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

		public ActorGeneralizationLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			// The session is checked first, so when both arguments are null the exception names
			// session.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The stored instance is whatever EntityService.UnproxyEntity returns for the one
			// given, which need not be the same object that was passed.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public ActorGeneralizationLink(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramEdge();
			// SubtypeName is set so that code filtering edges by this string, such as ActorNode's
			// link lists, recognizes the new edge.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink";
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
		/// Static fields, so there is one chain per event for the whole type, shared across all
		/// sessions and instances.
		/// </summary>
		private static Func<RiaSession, ActorGeneralizationLink, string> _validationMethod;
		private static Action<RiaSession, ActorGeneralizationLink, string> _updatedMethod;
		private static Action<RiaSession, ActorGeneralizationLink> _savedMethod;
		private static Action<RiaSession, ActorGeneralizationLink> _deletedMethod;
		private static Action<RiaSession, ActorGeneralizationLink> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, ActorGeneralizationLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Writes go through Interlocked.Exchange. Outside code can change a chain only through
			// the Add and Remove methods below.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, ActorGeneralizationLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, ActorGeneralizationLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, ActorGeneralizationLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, ActorGeneralizationLink> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, ActorGeneralizationLink, string> validationMethod)
		{
			// Delegate.Combine with a null chain returns the new delegate alone. Adding the same
			// method twice makes it run twice.
			ValidationMethod = (Func<RiaSession, ActorGeneralizationLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ActorGeneralizationLink, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence. Removing the only method leaves
			// null, which the event methods treat as having no hooks.
			ValidationMethod = (Func<RiaSession, ActorGeneralizationLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, ActorGeneralizationLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActorGeneralizationLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ActorGeneralizationLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActorGeneralizationLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, ActorGeneralizationLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActorGeneralizationLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ActorGeneralizationLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActorGeneralizationLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, ActorGeneralizationLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActorGeneralizationLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ActorGeneralizationLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActorGeneralizationLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActorGeneralizationLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActorGeneralizationLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActorGeneralizationLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActorGeneralizationLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// With no validators registered, the result is an empty string.
			if (ValidationMethod == null) return result;
			// GetInvocationList calls each validator on its own so that every message is kept,
			// whereas invoking the chain directly would return only the last validator's message.
			foreach (Func<RiaSession, ActorGeneralizationLink, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Example: "A" then "B" gives "A", a line break, then "B". An empty first message
				// adds no separator, so "" then "B" gives "B".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// The chain runs as one multicast call, in registration order.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the same update chain, with the same arguments, as EntityUpdated.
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
		public virtual IActorGeneralization ActorGeneralization
		{
			get { return Instance == null ? null : Instance.GetSemanticElementAs<IActorGeneralization>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// Assigns only when the element differs, so setting the current element again
				// leaves the instance untouched. Null clears it.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value)) Instance.SemanticElement = value;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual UseCaseDiagram UseCaseDiagram
		{
			get
			{
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				// A wrapper is returned only when the parent's SubtypeName names UseCaseDiagram,
				// so any other parent reads as null. Each read creates a new wrapper.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? new UseCaseDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The comparison uses value.GetInstance(), while the assignment uses
				// value.Instance.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		public virtual ActorNode SourceNode
		{
			get
			{
				IDiagramElement element = Instance == null ? null : Instance.Source;
				if (element == null) return null;
				// If the source is not already an IAbstractDiagramNode, it is loaded by its Id
				// through EntityService.QueryEntity.
				IAbstractDiagramNode e = element as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, element.Id);
				// A source of another node type reads as null. Two reads give two different
				// ActorNode objects for the same node.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode" ? new ActorNode(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Source = null; return; }
				// Null clears Source. An unchanged node leaves Source alone.
				if (Instance.Source == null || !Instance.Source.Equals(value.GetInstance())) Instance.Source = value.Instance;
			}
		}

		public virtual ActorNode TargetNode
		{
			get
			{
				IDiagramElement element = Instance == null ? null : Instance.Target;
				if (element == null) return null;
				// Works like SourceNode: a target that is not already a node is loaded by Id, and
				// one whose SubtypeName differs reads as null.
				IAbstractDiagramNode e = element as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, element.Id);
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode" ? new ActorNode(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Target = null; return; }
				// Null clears Target. An unchanged node leaves Target alone.
				if (Instance.Target == null || !Instance.Target.Equals(value.GetInstance())) Instance.Target = value.Instance;
			}
		}
	}
}
