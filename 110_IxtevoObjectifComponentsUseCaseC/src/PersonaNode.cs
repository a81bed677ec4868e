/*
 * Presents a diagram node entity as a persona's node: the persona is its semantic element, a use
 * case or requirements diagram is its parent, and its simple edges are sorted by subtype into
 * typed link lists. Each relation getter builds new wrapper objects around the related entities on
 * every call and passes along this wrapper's session. Each setter writes straight to the wrapped
 * entity. Static handler chains are shared by all instances, filled through the Add and Remove
 * methods, and run by the lifecycle overrides.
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
	/// Wraps a domain entity of type 'PersonaNode' (the live counterpart of PersonaNodeRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class PersonaNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set only by a constructor. It is handed to handlers and to every wrapper this node
		/// creates for related entities.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The diagram node entity that every property reads and writes.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version return 0 when there is no entity, so callers need no null check for
			// these two.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public PersonaNode(RiaSession session, IAbstractDiagramNode instance)
		{
			// A null session or entity fails at once with ArgumentNullException.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Keeps whatever EntityService.UnproxyEntity returns, which need not be the object
			// passed in. Equality checks in the setters therefore go through Instance and
			// GetInstance().
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public PersonaNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			// A fresh node entity for data that has not come from the server.
			Instance = new IAbstractDiagramNode();
			// The subtype tag must equal this class's full name, because every relation getter
			// here selects entities by exact SubtypeName strings.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode";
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
		/// Static chains: one registration affects all PersonaNode wrappers in every session. A
		/// null field means nothing is registered.
		/// </summary>
		private static Func<RiaSession, PersonaNode, string> _validationMethod;
		private static Action<RiaSession, PersonaNode, string> _updatedMethod;
		private static Action<RiaSession, PersonaNode> _savedMethod;
		private static Action<RiaSession, PersonaNode> _deletedMethod;
		private static Action<RiaSession, PersonaNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, PersonaNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange replaces the whole delegate reference in one step, so readers
			// never see a partly built chain.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, PersonaNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, PersonaNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, PersonaNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, PersonaNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Delegate.Combine treats a null chain as empty and appends at the end. Adding the same
		/// method twice runs it twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, PersonaNode, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PersonaNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence and leaves the chain alone if the
		/// method is absent. Removing the last handler leaves null.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, PersonaNode, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PersonaNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, PersonaNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PersonaNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, PersonaNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PersonaNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, PersonaNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PersonaNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, PersonaNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PersonaNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, PersonaNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PersonaNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, PersonaNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PersonaNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			// Empty text stands for no messages, which is also what an empty chain gives.
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called one by one, because calling the multicast Func directly
			// would keep only the final return value.
			foreach (Func<RiaSession, PersonaNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Inserts a line break only when earlier text is non-empty. For "X", "" and "Y"
				// the result is "X", newline, newline, "Y".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Handlers run in registration order with the changed property's name. An exception in
			// one stops the handlers after it.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Save, delete and lifecycle notifications each run their own chain with only the
			// session and the node.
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
			// Name, StereoType and AllProperties delegate directly to the entity.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement),"StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(IElement),"AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
		public virtual Persona Persona
		{
			get
			{
				// The semantic element is fetched as a general domain element so its subtype can
				// be tested.
				IDomainElement e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainElement>();
				// Wraps only an element tagged exactly as a persona; anything else gives null. A
				// new Persona wrapper is built on every read, so two reads return different
				// wrapper objects over the same entity.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona" ? new Persona(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Null clears the semantic element.
				if (value == null) { Instance.SemanticElement = null; return; }
				// Compares against value.GetInstance() but stores value.Instance. A persona
				// already linked is not written again.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.GetInstance())) Instance.SemanticElement = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual UseCaseDiagram UseCaseDiagram
		{
			get
			{
				// Reads the parent as an abstract diagram so its subtype can be checked.
				IAbstractDiagram e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				// Gives a UseCaseDiagram only when the parent is tagged as one. If the parent is a
				// requirements diagram, this returns null and RequirementsDiagram returns the
				// parent instead, since both read the same Parent.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? new UseCaseDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Writes Parent, the same field RequirementsDiagram uses, so assigning here
				// replaces any requirements diagram parent.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		public virtual IList<NeedsLink> NeedsLinks
		{
			get
			{
				// A new list is built on each read and is empty when there is no entity. Adding to
				// or removing from it does not change the node's edges.
				IList<NeedsLink> result = new List<NeedsLink>();
				if (Instance == null) return result;
				// Keeps only outgoing simple edges tagged exactly as needs links and wraps each
				// one. Edges with other subtypes are skipped.
				foreach (IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink"))
				{
					result.Add(new NeedsLink(RiaSession, item));
				}
				return result;
			}
		}

		public virtual IList<PersonaScenarioLink> PersonaScenarioLinks
		{
			get
			{
				IList<PersonaScenarioLink> result = new List<PersonaScenarioLink>();
				if (Instance == null) return result;
				// Applies the same outgoing-edge filter, matching the persona scenario link
				// subtype.
				foreach (IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink"))
				{
					result.Add(new PersonaScenarioLink(RiaSession, item));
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
				// Unlike the two lists above, this reads incoming edges, so it holds represents
				// links that point at this node.
				foreach (IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
				{
					result.Add(new RepresentsLink(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				// The parent is read as a general diagram element so that a diagram from another
				// component can be recognised by its SubtypeName.
				IDiagramElement e = Instance == null ? null : Instance.GetParentAs<IDiagramElement>();
				// Only a parent tagged exactly as a requirements diagram is wrapped, through
				// EntityService by type name, and returned as IDomainEntityWrapper. Any other
				// parent gives null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Stores the entity from value.GetInstance(). Because of the as cast, one that is
				// not an IElement becomes a null parent.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.GetInstance() as IElement;
			}
		}
	}
}
