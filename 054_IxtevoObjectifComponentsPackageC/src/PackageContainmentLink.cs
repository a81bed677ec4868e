/*
 * Wraps one diagram edge entity as a package containment link, giving typed access to its name,
 * stereotype, properties, owning package diagram or element, and the package nodes at its two
 * ends. Every property reads and writes through the wrapped Instance. The navigation getters wrap
 * a related entity only when its SubtypeName equals the full type name of the expected wrapper.
 * Lifecycle hooks are static delegate chains shared by all instances: callers register handlers
 * with the Add and Remove methods, and the overrides such as Validate, EntityUpdated and
 * EntitySaved invoke those chains with the session and this wrapper.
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

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'PackageContainmentLink' (the live counterpart of PackageContainmentLinkRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class PackageContainmentLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The session passed to every registered handler and used by SourceNode and TargetNode to
		/// query nodes.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramEdge Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Returns 0 instead of throwing when Instance is null; Version below follows the same
			// rule.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public PackageContainmentLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Instance keeps what EntityService.UnproxyEntity returns for the edge, not
			// necessarily the argument itself, and every member below works on it.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public PackageContainmentLink(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramEdge();
			// Tags the new edge with this wrapper's full type name, the same kind of match the
			// PackageDiagram, SourceNode and TargetNode getters apply to related entities before
			// wrapping them.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink";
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
		/// Static, so a handler registered here runs for every PackageContainmentLink in every
		/// session; each field holds a multicast chain, or null when nothing is registered.
		/// </summary>
		private static Func<RiaSession, PackageContainmentLink, string> _validationMethod;
		private static Action<RiaSession, PackageContainmentLink, string> _updatedMethod;
		private static Action<RiaSession, PackageContainmentLink> _savedMethod;
		private static Action<RiaSession, PackageContainmentLink> _deletedMethod;
		private static Action<RiaSession, PackageContainmentLink> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, PackageContainmentLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange swaps in the whole new chain in one step; the Add and Remove
			// methods compute that chain from the current one first.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, PackageContainmentLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, PackageContainmentLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, PackageContainmentLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, PackageContainmentLink> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, PackageContainmentLink, string> validationMethod)
		{
			// Delegate.Combine with a null chain yields the new handler alone; adding the same
			// handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, PackageContainmentLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, PackageContainmentLink, string> validationMethod)
		{
			// Delegate.Remove drops the last occurrence of the handler, leaves the chain unchanged
			// if the handler is absent, and yields null once the chain is empty, which the invoke
			// methods check for.
			ValidationMethod = (Func<RiaSession, PackageContainmentLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, PackageContainmentLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageContainmentLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, PackageContainmentLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PackageContainmentLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, PackageContainmentLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageContainmentLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, PackageContainmentLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PackageContainmentLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, PackageContainmentLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageContainmentLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, PackageContainmentLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PackageContainmentLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageContainmentLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageContainmentLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageContainmentLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PackageContainmentLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called on its own, because invoking the chain directly would
			// return only the last message. Example: validators returning "A" then "B" give "A",
			// newline, "B"; if the first returns an empty string, no newline is added and the
			// result is just "B".
			foreach (Func<RiaSession, PackageContainmentLink, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Passes the changed property's name to every updated handler; InvokeUpdatedMethods
			// runs the same chain with the same arguments.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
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
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
		public virtual PackageDiagram PackageDiagram
		{
			get
			{
				// Builds a new wrapper on each read, so two reads are not the same object. A
				// parent that is not an IAbstractDiagram, or that has another subtype, gives null.
				IAbstractDiagram parent = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
				if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
				{
					return new PackageDiagram(RiaSession, parent);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Null clears the parent. Otherwise Parent is written only when it differs from
				// the new diagram's instance, so assigning the current diagram does not write.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) Instance.Parent = value.Instance;
			}
		}

		/// <summary>
		/// The owning element of a link that is not placed on a package diagram.
		/// </summary>
		public virtual IElement Parent
		{
			get { return Instance == null ? null : Instance.Parent; }
			set
			{
				if (Instance == null) return;
				// Writes the same Instance.Parent that PackageDiagram uses, so setting either
				// property replaces the other; unlike PackageDiagram, it writes even when the
				// value is unchanged.
				Instance.Parent = value;
			}
		}

		public virtual PackageNode SourceNode
		{
			get
			{
				IDiagramElement element = Instance == null ? null : Instance.Source;
				if (element == null) return null;
				// A Source that is not already an IAbstractDiagramNode is looked up by its Id
				// through the session. For example, an element with Id 42 becomes
				// QueryEntity<IAbstractDiagramNode>(session, 42), and the result is wrapped only
				// if its SubtypeName names PackageNode.
				IAbstractDiagramNode node = element as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, element.Id);
				if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
				{
					return new PackageNode(RiaSession, node);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Source = null; return; }
				if (Instance.Source == null || !Instance.Source.Equals(value.Instance)) Instance.Source = value.Instance;
			}
		}

		public virtual PackageNode TargetNode
		{
			get
			{
				IDiagramElement element = Instance == null ? null : Instance.Target;
				if (element == null) return null;
				// Resolves the Target end the same way SourceNode resolves the Source end.
				IAbstractDiagramNode node = element as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, element.Id);
				if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
				{
					return new PackageNode(RiaSession, node);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Target = null; return; }
				// As with SourceNode, null clears this end, and an equal instance is not written
				// again.
				if (Instance.Target == null || !Instance.Target.Equals(value.Instance)) Instance.Target = value.Instance;
			}
		}
	}
}
