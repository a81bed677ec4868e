/*
 * Presents a diagram node entity as the node of a persona scenario on a use case diagram: the
 * scenario is its semantic element and the diagram is its parent. Each getter wraps the related
 * entity in a new wrapper that shares this node's session, only after checking the entity's
 * SubtypeName against an exact type name. Setters write directly to the wrapped entity and skip
 * the write when the same entity is already linked. Static handler chains are shared by every
 * instance, registered through the Add and Remove methods, and invoked by the lifecycle overrides.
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
	/// Wraps a domain entity of type 'PersonaScenarioNode' (the live counterpart of PersonaScenarioNodeRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class PersonaScenarioNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Assigned once in a constructor and passed to handlers and to the wrappers created for
		/// related entities.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The diagram node entity that every domain property reads and writes.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version give 0 when there is no entity.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public PersonaScenarioNode(RiaSession session, IAbstractDiagramNode instance)
		{
			// Fails fast on a null session or entity, before any state is stored.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Stores the result of EntityService.UnproxyEntity, which need not be the passed
			// object. Comparisons use Instance and GetInstance().
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public PersonaScenarioNode(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			// Creates a new node for data that has not been loaded from the server.
			Instance = new IAbstractDiagramNode();
			// The full class name becomes the subtype tag that exact-string SubtypeName checks
			// compare against, so it must match this class's name and namespace.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode";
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
		/// Static chains, so a handler registered once runs for every PersonaScenarioNode in every
		/// session. Null means no handlers.
		/// </summary>
		private static Func<RiaSession, PersonaScenarioNode, string> _validationMethod;
		private static Action<RiaSession, PersonaScenarioNode, string> _updatedMethod;
		private static Action<RiaSession, PersonaScenarioNode> _savedMethod;
		private static Action<RiaSession, PersonaScenarioNode> _deletedMethod;
		private static Action<RiaSession, PersonaScenarioNode> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, PersonaScenarioNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Swaps the whole delegate in one step with Interlocked.Exchange, so a reader never
			// sees a half-updated chain.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, PersonaScenarioNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, PersonaScenarioNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, PersonaScenarioNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, PersonaScenarioNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Delegate.Combine appends at the end and treats null as an empty chain. A duplicate
		/// registration runs twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, PersonaScenarioNode, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PersonaScenarioNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last match and ignores methods that are not registered.
		/// Removing the final one leaves null.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, PersonaScenarioNode, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, PersonaScenarioNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, PersonaScenarioNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PersonaScenarioNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, PersonaScenarioNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PersonaScenarioNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, PersonaScenarioNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PersonaScenarioNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, PersonaScenarioNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PersonaScenarioNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, PersonaScenarioNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PersonaScenarioNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, PersonaScenarioNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PersonaScenarioNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenarioNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenarioNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenarioNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenarioNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			// Empty text means no messages, and it is returned at once when no validator exists.
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Calls each validator separately, because invoking the multicast Func would return
			// only the last message.
			foreach (Func<RiaSession, PersonaScenarioNode, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A newline is put in front of each message only when earlier text exists. For "A"
				// then "B" the result is "A", newline, "B".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs handlers in registration order with the property name. An exception in one
			// prevents the later ones from running.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Save, delete and lifecycle hooks each invoke their own chain with the session and
			// this node.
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
		public System.String Name
		{
			// Name, StereoType and AllProperties pass through to the entity unchanged.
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
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
		public virtual PersonaScenario PersonaScenario
		{
			get
			{
				// The semantic element is read as a general domain element so its subtype can be
				// tested first.
				IDomainElement e = Instance == null ? null : Instance.GetSemanticElementAs<IDomainElement>();
				// Only an element tagged exactly as a persona scenario is wrapped, in a new
				// wrapper on every read. Any other element gives null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario" ? new PersonaScenario(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Assigning null unlinks the semantic element.
				if (value == null) { Instance.SemanticElement = null; return; }
				// Compares with value.GetInstance() and stores value.Instance, writing only when a
				// different scenario is assigned.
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
				// Returns a wrapper only when the parent is tagged as a use case diagram; a parent
				// of any other subtype gives null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? new UseCaseDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Assigning null removes the node from its diagram.
				if (value == null) { Instance.Parent = null; return; }
				// Writes Parent only when it differs from the diagram's entity, so assigning the
				// current diagram again leaves the entity untouched.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}
	}
}
