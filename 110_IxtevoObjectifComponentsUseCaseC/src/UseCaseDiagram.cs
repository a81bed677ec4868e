using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	/// <summary>Represents an Ixtevo.Objectif.Components.EntityComponent.Entities.AbstractDiagram domain entity.</summary>
	[AllowedCopyMoveAction(CopyMoveAction.CopyAndMove, false), DomainEntityWrapper(typeof(IAbstractDiagram))]
	public class UseCaseDiagram : AbstractDomainEntityWrapper
	{
		#region MEMBERS

		/// <summary>This class' validation method</summary>
		private static Func<RiaSession, UseCaseDiagram, string> _validationMethod;

		/// <summary>This class' updated method</summary>
		private static Action<RiaSession, UseCaseDiagram, string> _updatedMethod;

		/// <summary>This class' deleted method</summary>
		private static Action<RiaSession, UseCaseDiagram> _deletedMethod;

		/// <summary>This class' saved method</summary>
		private static Action<RiaSession, UseCaseDiagram> _savedMethod;

		/// <summary>This class' entity lifecycle updated method</summary>
		private static Action<RiaSession, UseCaseDiagram> _entityLifecycleUpdatedMethod;

		#endregion

		#region CONSTRUCTORS

		/// <summary>Instantiates a new instance of this class</summary>
		/// <param name="session">The session responsible for managing this wrapper</param>
		/// <param name="instance">The domain entity instance wrapped by this instance</param>
		/// <exception cref="ArgumentNullException">The session cannot be null.</exception>
		/// <exception cref="ArgumentNullException">The instance cannot be null.</exception>
		public UseCaseDiagram(RiaSession session, IAbstractDiagram instance)
		{
			// Both arguments are checked before anything is assigned, so a failed construction
			// never leaves a wrapper with a session but no entity.
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");

			RiaSession = session;
			// The session's entity service unwraps any proxy, so Instance holds the underlying
			// entity and not whatever proxy the caller passed in.
			Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
		}

		/// <summary>Instantiates a new instance of this class</summary>
		/// <param name="session">The session responsible for managing this wrapper</param>
		/// <exception cref="ArgumentNullException">The session cannot be null.</exception>
		public UseCaseDiagram(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");

			RiaSession = session;
			// A new diagram starts as a blank entity owned by this wrapper. It has no parent,
			// context or child elements until callers set them.
			Instance = new IAbstractDiagram();

			// The subtype name tags the generic diagram entity as this wrapper kind. The
			// child-element lists here select entries by comparing SubtypeName with a full type
			// name string, so this value must match this class's full name exactly, character for
			// character.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram";
		}

		#endregion CONSTRUCTORS

		#region DOMAIN_ELEMENT_INSTANCE_PROPERTIES

		/// <summary>The session responsible for managing this wrapper</summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>The wrapped domain entity instance that this instance wraps</summary>
		public IAbstractDiagram Instance { get; private set; }

		/// <summary>Gets the unique identifier for this element. Do not confuse this with a database table key.</summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// With no wrapped entity the Id reads as 0 instead of throwing, so 0 here means
				// "no entity" as well as any real zero.
				return ((Instance != null)
					? Instance.Id
					: 0);
			}
		}

		/// <summary>Gets the version number for this element. This number gets incremented every time a face/attribute for this element is directly or indirectly modified. Effectively, this number is the modification count for this element.</summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				// As with Id, a missing entity yields a version of 0 instead of an exception.
				return ((Instance != null)
					? Instance.Version
					: 0);
			}
		}

		#endregion DOMAIN_ELEMENT_INSTANCE_PROPERTIES

		#region ROLE

		#region Package

		/// <summary>Gets or sets the package of this instance.</summary>
		/// <value>The package is a reference to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Package" />.</value>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			// Package and ParentAsPattern both read the same Instance.Parent, each asking for it
			// as a different type.
			get { return (Instance == null) ? null : Instance.GetParentAs<IPackage>(); }
			set
			{
				// With no wrapped entity the setter does nothing, so assigning to an empty wrapper
				// is silently ignored.
				if (Instance == null) return;

				if (value == null)
				{
					// Null is always written through, which detaches the diagram from its owner.
					Instance.Parent = null;
				}
				else if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					// Package and ParentAsPattern write to the same Parent, so setting either one
					// replaces whatever the other had set.
					Instance.Parent = value;
				}
			}
		}

		#endregion // Package

		#region UseCaseNode

		/// <summary>Gets the use case nodes of this instance.</summary>
		/// <value>The use case nodes is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")]
		public virtual IList<UseCaseNode> UseCaseNodes
		{
			get
			{
				// Every read builds a new list of new wrappers. Adding to or removing from the
				// returned list does not change the diagram, and two reads never return the same
				// wrapper objects.
				var wrappers = new List<UseCaseNode>();

				// A wrapper without an entity yields an empty list rather than null, so callers
				// can always enumerate the result.
				if (Instance == null) return wrappers;

				// OfType keeps only nodes, so edges with a matching subtype name are skipped. The
				// subtype name must match the full type name exactly, and entries with any other
				// or a null SubtypeName are left out. Order follows ChildDiagramElements.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode"))
				{
					wrappers.Add(new UseCaseNode(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseNode

		#endregion ROLE

		#region DOMAIN_ENTITY_WRAPPER_OVERRIDE_METHODS

		/// <summary>Gets the domain entity instance wrapped by this instance.</summary>
		/// <returns>An instance of an object wrapped by this class.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>Indicates if this entity instance is transient, i.e. newly created and not yet persisted.</summary>
		/// <returns>True if the entity is transient otherwise false.</returns>
		public override bool IsEntityTransient
		{
			// These lifecycle flags read Instance directly, so they require a wrapped entity.
			get { return Instance.IsEntityTransient; }
		}

		/// <summary>Indicates if this entity instance is persistent, i.e. corresponds to a row in the domain storage.</summary>
		/// <returns>True if the entity is persistent otherwise false.</returns>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		/// <summary>Indicates if this entity instance has been deleted.</summary>
		/// <returns>True if the entity has been deleted otherwise false.</returns>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>Validates this entity instance.</summary>
		/// <returns>
		/// <para>The collected validation messages, or an empty string if no validation method is assigned.</para>
		/// </returns>
		public override string Validate()
		{
			// We run this only if a method has been assigned
			if (ValidationMethod != null)
			{
				// Each registered validator is called separately through its own invocation list
				// entry. A multicast Func invoked directly would return only the last delegate's
				// string, which is why the loop is needed.
				string totalMessage = string.Empty;

				// Validators run in the order they were registered. An exception from one stops
				// the loop, and the ones after it are not called.
				foreach (Func<RiaSession, UseCaseDiagram, string> call in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UseCaseDiagram, string>>())
				{
					totalMessage += (string.IsNullOrEmpty(totalMessage) ? "" : Environment.NewLine) + call(RiaSession, this);
				}

				return totalMessage;
			}

			// With no validators registered, validation reports no messages.
			return string.Empty;
		}

		#endregion DOMAIN_ENTITY_WRAPPER_OVERRIDE_METHODS

		#region ACTOR_NODE

		/// <summary>Gets the actor node of this instance.</summary>
		/// <value>The actor nodes is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode")]
		public virtual IList<ActorNode> ActorNodes
		{
			get
			{
				// Actor nodes are collected the same way as the use case nodes: a new list of new
				// wrappers on each read, empty when there is no entity.
				var wrappers = new List<ActorNode>();

				if (Instance == null) return wrappers;

				// Only node elements whose subtype name exactly matches the actor node type name
				// are included.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode"))
				{
					wrappers.Add(new ActorNode(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // ActorNode

		#region DOMAIN_ENTITY_WRAPPER_OVERRIDE_PROPERTIES

		/// <summary>The validation method that this instance will use</summary>
		/// <value>
		/// <para>The validation method that this instance will use.</para>
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// <para>The third argument is a string containing all the validation errors.</para>
		/// </value>
		public static Func<RiaSession, UseCaseDiagram, string> ValidationMethod
		{
			// All validation, update, delete, save and lifecycle callbacks are static. One
			// registration therefore applies to every UseCaseDiagram in every session, and it
			// stays in place until it is removed.
			get { return _validationMethod; }
			private set
			{
				// Interlocked.Exchange makes each store of the delegate reference atomic. Readers
				// always see either the old chain or the new one, never a partial value.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>The updated method that this instance will use</summary>
		/// <value>
		/// <para>The updated method that this instance will use when an entity is updated.</para>
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// <para>The third parameter is the name of the property has been updated on the entity.</para>
		/// </value>
		public static Action<RiaSession, UseCaseDiagram, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>The deleted method that this instance will use</summary>
		/// <value>
		/// <para>The deleted method that this instance will use when an entity is deleted.</para>
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// </value>
		public static Action<RiaSession, UseCaseDiagram> DeletedMethod
		{
			get { return _deletedMethod; }
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		#endregion DOMAIN_ENTITY_WRAPPER_OVERRIDE_PROPERTIES

		#region ATTRIBUTE

		#region Name

		/// <summary>Gets or sets the name of this instance.</summary>
		/// <value>The name is a <see cref="string" />.</value>
		[DomainElementInstanceProperty]
		public string Name
		{
			// Name, StereoType and the property methods pass straight through to Instance without
			// a null check, unlike the role properties above, so they need a wrapped entity.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		#endregion // Name

		#endregion ATTRIBUTE

		#region ROLE

		#region StereoType

		/// <summary>Gets or sets the stereoType of this instance.</summary>
		/// <value>The stereoType is a reference to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.StereoType" />.</value>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		#endregion // StereoType

		#region AllProperties

		/// <summary>Gets or sets the allProperties of this instance.</summary>
		/// <value>The allProperties is a list of references to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Property" />.</value>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>Adds an item specified by the item parameter to the allProperties of this instance.</summary>
		/// <param name="item">The item to add to allProperties.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			// Adding and removing properties goes through the entity, which owns the collection.
			// AllProperties itself is read-only.
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>Removes an item specified by the item parameter from the allProperties of this instance.</summary>
		/// <param name="item">The item to be removed from allProperties.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion // AllProperties

		#endregion ROLE

		#region SEMANTIC_LINK

		#region UseCaseCommunicatesLink

		/// <summary>Gets the use case communicates links of this instance.</summary>
		/// <value>The use case communicates links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink")]
		public virtual IList<UseCaseCommunicatesLink> UseCaseCommunicatesLinks
		{
			get
			{
				var wrappers = new List<UseCaseCommunicatesLink>();

				if (Instance == null) return wrappers;

				// Links are edge elements, so OfType on the edge type excludes any node that
				// carries the same subtype name.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink"))
				{
					wrappers.Add(new UseCaseCommunicatesLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseCommunicatesLink

		#region UseCaseExtendsLink

		/// <summary>Gets the use case extends links of this instance.</summary>
		/// <value>The use case extends links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink")]
		public virtual IList<UseCaseExtendsLink> UseCaseExtendsLinks
		{
			get
			{
				var wrappers = new List<UseCaseExtendsLink>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink"))
				{
					wrappers.Add(new UseCaseExtendsLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseExtendsLink

		#region UseCaseIncludesLink

		/// <summary>Gets the use case includes links of this instance.</summary>
		/// <value>The use case includes links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink")]
		public virtual IList<UseCaseIncludesLink> UseCaseIncludesLinks
		{
			get
			{
				var wrappers = new List<UseCaseIncludesLink>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink"))
				{
					wrappers.Add(new UseCaseIncludesLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseIncludesLink

		#region UseCaseGeneralizationLink

		/// <summary>Gets the use case generalization links of this instance.</summary>
		/// <value>The use case generalization links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink")]
		public virtual IList<UseCaseGeneralizationLink> UseCaseGeneralizationLinks
		{
			get
			{
				var wrappers = new List<UseCaseGeneralizationLink>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink"))
				{
					wrappers.Add(new UseCaseGeneralizationLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseGeneralizationLink

		#region ActorGeneralizationLink

		/// <summary>Gets the actor generalization links of this instance.</summary>
		/// <value>The actor generalization links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink")]
		public virtual IList<ActorGeneralizationLink> ActorGeneralizationLinks
		{
			get
			{
				var wrappers = new List<ActorGeneralizationLink>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink"))
				{
					wrappers.Add(new ActorGeneralizationLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // ActorGeneralizationLink

		#region RequirementUseCaseDiagramNode

		/// <summary>Gets the requirement use case diagram nodes of this instance.</summary>
		/// <value>The requirement use case diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode" />.</value>
		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
		public virtual IList<RequirementUseCaseDiagramNode> ReqUseCaseDiagramNodes
		{
			get
			{
				var wrappers = new List<RequirementUseCaseDiagramNode>();

				if (Instance == null) return wrappers;

				// This list draws on DiagramElements, while ChildReqUseCaseDiagramNodes below
				// filters ChildDiagramElements for the same subtype name. The two can therefore
				// differ.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in Instance.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
				{
					wrappers.Add(new RequirementUseCaseDiagramNode(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // RequirementUseCaseDiagramNode

		#region PersonaNode

		/// <summary>Gets the persona nodes of this instance.</summary>
		/// <value>The persona nodes is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")]
		public virtual IList<PersonaNode> PersonaNodes
		{
			get
			{
				var wrappers = new List<PersonaNode>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode"))
				{
					wrappers.Add(new PersonaNode(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // PersonaNode

		#region RepresentsLink

		/// <summary>Gets the represents links of this instance.</summary>
		/// <value>The represents links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink")]
		public virtual IList<RepresentsLink> RepresentsLinks
		{
			get
			{
				var wrappers = new List<RepresentsLink>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
				{
					wrappers.Add(new RepresentsLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // RepresentsLink

		#region ExplainsLink

		/// <summary>Gets the explains links of this instance.</summary>
		/// <value>The explains links is a list of references to <see cref="Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
		public virtual IList<IDomainEntityWrapper> ExplainsLinks
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				// Reading the collection once into a local, through the null-conditional operator,
				// covers both a missing entity and a null collection with a single check.
				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
				{
					// Link types from other components are built by name through the entity
					// service. The list is typed as IDomainEntityWrapper, and callers must cast to
					// the concrete wrapper.
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", projection));
				}

				return wrappers;
			}
		}

		#endregion // ExplainsLink

		#endregion SEMANTIC_LINK

		#region DERIVED_LINK

		#region NoteNode

		/// <summary>Gets the note nodes of this instance.</summary>
		/// <value>The note nodes is a list of references to <see cref="Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
		public virtual IList<IDomainEntityWrapper> NoteNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
				{
					// The type name passed to the service is the same string as in the filter. If
					// either one is changed, both must change together.
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", projection));
				}

				return wrappers;
			}
		}

		#endregion // NoteNode

		#region PersonaScenarioNode

		/// <summary>Gets the persona scenario nodes of this instance.</summary>
		/// <value>The persona scenario nodes is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode")]
		public virtual IList<PersonaScenarioNode> PersonaScenarioNodes
		{
			get
			{
				var wrappers = new List<PersonaScenarioNode>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode"))
				{
					wrappers.Add(new PersonaScenarioNode(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // PersonaScenarioNode

		#region PersonaScenarioLink

		/// <summary>Gets the persona scenario links of this instance.</summary>
		/// <value>The persona scenario links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink")]
		public virtual IList<PersonaScenarioLink> PersonaScenarioLinks
		{
			get
			{
				var wrappers = new List<PersonaScenarioLink>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink"))
				{
					wrappers.Add(new PersonaScenarioLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // PersonaScenarioLink

		#region PersonaScenSpecializeUseCaseLink

		/// <summary>Gets the persona scen specialize use case links of this instance.</summary>
		/// <value>The persona scen specialize use case links is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink")]
		public virtual IList<PersonaScenSpecializeUseCaseLink> PersonaScenSpecializeUseCaseLinks
		{
			get
			{
				var wrappers = new List<PersonaScenSpecializeUseCaseLink>();

				if (Instance == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink"))
				{
					wrappers.Add(new PersonaScenSpecializeUseCaseLink(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // PersonaScenSpecializeUseCaseLink

		#region UseCaseDiagramReference

		/// <summary>Gets the use case diagram references of this instance.</summary>
		/// <value>The use case diagram references is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference" />.</value>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference")]
		public virtual IList<UseCaseDiagramReference> UseCaseDiagramReferences
		{
			get
			{
				var wrappers = new List<UseCaseDiagramReference>();

				if (Instance == null) return wrappers;

				// Diagram references are taken from the Clients dependencies, keeping only domain
				// dependencies with the exact subtype name.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency projection in Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference"))
				{
					wrappers.Add(new UseCaseDiagramReference(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseDiagramReference

		#region RequirementNode

		/// <summary>Gets the requirement nodes of this instance.</summary>
		/// <value>The requirement nodes is a list of references to <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")]
		public virtual IList<IDomainEntityWrapper> RequirementNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", projection));
				}

				return wrappers;
			}
		}

		#endregion // RequirementNode

		#region UseCaseSatisfiesReqLink

		/// <summary>Gets the use case satisfies req links of this instance.</summary>
		/// <value>The use case satisfies req links is a list of references to <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink")]
		public virtual IList<IDomainEntityWrapper> UseCaseSatisfiesReqLinks
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink", projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseSatisfiesReqLink

		#region UseCaseDerivedReqLink

		/// <summary>Gets the use case derived req links of this instance.</summary>
		/// <value>The use case derived req links is a list of references to <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink")]
		public virtual IList<IDomainEntityWrapper> UseCaseDerivedReqLinks
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink", projection));
				}

				return wrappers;
			}
		}

		#endregion // UseCaseDerivedReqLink

		#region RefinesReqRship

		/// <summary>Gets the refines req rship of this instance.</summary>
		/// <value>The refines req rship is a list of references to <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship" />.</value>
		[Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")]
		public virtual IList<IDomainEntityWrapper> RefinesReqRship
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				// This relationship is read from Servers, the opposite side to the Clients lists
				// used for references and view group items.
				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship> Servers = Instance?.Servers;

				if (Servers == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency projection in Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship", projection));
				}

				return wrappers;
			}
		}

		#endregion // RefinesReqRship

		#endregion DERIVED_LINK

		#region APPLIED_TRANSACTION

		#region ViewGroupReferenceItem

		/// <summary>Gets the view group reference items of this instance.</summary>
		/// <value>The view group reference items is a list of references to <see cref="Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem" />.</value>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				// View group items are taken from Clients, as the use case diagram references are,
				// and only the subtype name tells the two apart.
				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship> Clients = Instance?.Clients;

				if (Clients == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency projection in Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", projection));
				}

				return wrappers;
			}
		}

		#endregion // ViewGroupReferenceItem

		#endregion APPLIED_TRANSACTION

		#region DOMAIN_ENTITY_WRAPPER_EVENT_METHODS

		/// <summary>Adds a validation method that the instance will use
		/// </summary>
		/// <param name="validationMethod">The instance of the validation method that the instance will use.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// <para>The third argument is a string containing all the validation errors.</para></param>
		public static void AddValidationMethod(Func<RiaSession, UseCaseDiagram, string> validationMethod)
		{
			// Delegate.Combine with a null chain returns the added delegate on its own, so the
			// first registration needs no special case. Registering the same delegate twice makes
			// it run twice.
			ValidationMethod = (Func<RiaSession, UseCaseDiagram, string>)Delegate.Combine(
				ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes a validation method that the instance was using
		/// </summary>
		/// <param name="validationMethod">The instance of the validation method that the instance was using.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// <para>The third argument is a string containing all the validation errors.</para></param>
		public static void RemoveValidationMethod(Func<RiaSession, UseCaseDiagram, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration. Removing a delegate that was
			// never added leaves the chain as it is, and removing the only one leaves null.
			ValidationMethod = (Func<RiaSession, UseCaseDiagram, string>)Delegate.Remove(
				ValidationMethod, validationMethod);
		}

		/// <summary>Determines if the entity was updated and files the updated method with the specified information.</summary>
		/// <param name="propertyName"></param>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// A multicast Action runs every registered handler in order. If one throws, the
				// handlers after it do not run.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>Adds an updated method that the instance will use
		/// </summary>
		/// <param name="updatedMethod">The instance of the updated method that the instance will use.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// <para>The third parameter is a string containing the property name that was updated.</para></param>
		public static void AddUpdatedMethod(Action<RiaSession, UseCaseDiagram, string> updatedMethod)
		{
			// The combined chain is computed from the current value and then stored. Registrations
			// made from several threads at once should be coordinated by the caller.
			UpdatedMethod = (Action<RiaSession, UseCaseDiagram, string>)Delegate.Combine(
				UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes a updated method that the instance was using
		/// </summary>
		/// <param name="updatedMethod">The instance of the updated method that the instance was using.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// <para>The third parameter is a string containing the property name that was updated.</para></param>
		public static void RemoveUpdatedMethod(Action<RiaSession, UseCaseDiagram, string> updatedMethod)
		{
			// A handler added twice needs two removals before it stops being called.
			UpdatedMethod = (Action<RiaSession, UseCaseDiagram, string>)Delegate.Remove(
				UpdatedMethod, updatedMethod);
		}

		/// <summary>Determines if the entity was deleted and files the deleted method with the specified information.</summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				// Delete handlers receive this wrapper, with the session it was created in.
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>Adds an deleted method that the instance will use
		/// </summary>
		/// <param name="deletedMethod">The instance of the deleted method that the instance will use.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para></param>
		public static void AddDeletedMethod(Action<RiaSession, UseCaseDiagram> deletedMethod)
		{
			// Combine keeps the registration order, and that order is the order the handlers are
			// invoked in.
			DeletedMethod = (Action<RiaSession, UseCaseDiagram>)Delegate.Combine(
				DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes a deleted method that the instance was using
		/// </summary>
		/// <param name="deletedMethod">The instance of the deleted method that the instance was using.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para></param>
		public static void RemoveDeletedMethod(Action<RiaSession, UseCaseDiagram> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UseCaseDiagram>)Delegate.Remove(
				DeletedMethod, deletedMethod);
		}

		/// <summary>Adds an saved method that the instance will use
		/// </summary>
		/// <param name="savedMethod">The instance of the saved method that the instance will use.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para></param>
		public static void AddSavedMethod(Action<RiaSession, UseCaseDiagram> savedMethod)
		{
			// Saved handlers are shared by all instances, like the other callbacks.
			SavedMethod = (Action<RiaSession, UseCaseDiagram>)Delegate.Combine(
				SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes a saved method that the instance was using
		/// </summary>
		/// <param name="savedMethod">The instance of the saved method that the instance was using.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para></param>
		public static void RemoveSavedMethod(Action<RiaSession, UseCaseDiagram> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UseCaseDiagram>)Delegate.Remove(
				SavedMethod, savedMethod);
		}

		#endregion DOMAIN_ENTITY_WRAPPER_EVENT_METHODS

		#region DOMAIN_ENTITY_WRAPPER_OVERRIDE_EVENTS

		/// <summary>The saved method that this instance will use</summary>
		/// <value>
		/// <para>The saved method that this instance will use when an entity is saved.</para>
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// </value>
		public static Action<RiaSession, UseCaseDiagram> SavedMethod
		{
			get { return _savedMethod; }
			private set
			{
				// An atomic swap, as for the other callback stores.
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>Determines if the entity was saved and files the saved method with the specified information.</summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				// Every registered saved handler runs, in registration order.
				SavedMethod(RiaSession, this);
			}
		}

		#endregion DOMAIN_ENTITY_WRAPPER_OVERRIDE_EVENTS

		#region TestCaseNode

		/// <summary>Gets the test case nodes of this instance.</summary>
		/// <value>The test case nodes is a list of references to <see cref="Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")]
		public virtual IList<IDomainEntityWrapper> TestCaseNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode", projection));
				}

				return wrappers;
			}
		}

		#endregion // TestCaseNode

		#region TestCaseVerifyUseCaseLink

		/// <summary>Gets the test case verify use case links of this instance.</summary>
		/// <value>The test case verify use case links is a list of references to <see cref="Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink")]
		public virtual IList<IDomainEntityWrapper> TestCaseVerifyUseCaseLinks
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink", projection));
				}

				return wrappers;
			}
		}

		#endregion // TestCaseVerifyUseCaseLink

		#region TestCaseVerifyReqLink

		/// <summary>Gets the test case verify req links of this instance.</summary>
		/// <value>The test case verify req links is a list of references to <see cref="Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink")]
		public virtual IList<IDomainEntityWrapper> TestCaseVerifyReqLinks
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink", projection));
				}

				return wrappers;
			}
		}

		#endregion // TestCaseVerifyReqLink

		#region DOMAIN_ENTITY_WRAPPER_EVENT_METHODS

		/// <summary>The entity lifecycle updated method that this instance will use</summary>
		/// <value>
		/// <para>The entity lifecycle updated method that this instance will use when the lifecycle of an entity is updated.</para>
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para>
		/// </value>
		public static Action<RiaSession, UseCaseDiagram> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		/// <summary>Adds an entity lifecycle updated method that the instance will use
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The instance of the entity lifecycle updated method that the instance will use.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para></param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseDiagram> entityLifecycleUpdatedMethod)
		{
			// Lifecycle handlers are registered separately from update handlers. A lifecycle
			// change does not call UpdatedMethod, and an update does not call this chain.
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseDiagram>)Delegate.Combine(
				EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes a entity lifecycle updated method that the instance was using
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The instance of the entity lifecycle updated method that the instance was using.
		/// <para>The first parameter is the instance of the session that is executing this method.</para>
		/// <para>The second parameter is the instance of <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"/>.</para></param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseDiagram> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseDiagram>)Delegate.Remove(
				EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>Calls the entity lifecycle updated method, if one is assigned.</summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Runs the whole lifecycle chain with this wrapper's session.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>Calls the updated method, if one is assigned, with the specified property name.</summary>
		/// <param name="propertyName">The name of the property that was updated.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same as EntityUpdated, reading the chain once through the
			// null-conditional call.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		#endregion DOMAIN_ENTITY_WRAPPER_EVENT_METHODS

		#region PARENT_AS_ROLE_PATTERN

		/// <summary>Gets or sets the parent.</summary>
		/// <value>The parent is a reference to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern" />.</value>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			// This reads the same Parent as Package, seen as a Pattern.
			get { return (Instance == null) ? null : Instance.GetParentAs<Pattern>(); }
			set
			{
				// With no entity the assignment is ignored.
				if (Instance == null) return;

				if (value == null)
				{
					Instance.Parent = null;
				}
				else if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		#endregion // PARENT_AS_ROLE_PATTERN

		#region TestCaseControlLink

		/// <summary>Gets the test case control links of this instance.</summary>
		/// <value>The test case control links is a list of references to <see cref="Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink")]
		public virtual IList<IDomainEntityWrapper> TestCaseControlLinks
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink", projection));
				}

				return wrappers;
			}
		}

		#endregion // TestCaseControlLink

		#region ROLE

		#region DiagramContext

		/// <summary>Gets or sets the diagramContext of this instance.</summary>
		/// <value>The diagramContext is a reference to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element" />.</value>
		[Subsets(typeof(IDiagramElement), "SemanticElement")]
		public virtual IElement DiagramContext
		{
			// The diagram context is the diagram's semantic element, not its owner. It is separate
			// from Package and ParentAsPattern.
			get { return (Instance == null) ? null : Instance.GetSemanticElementAs<IElement>(); }
			set
			{
				// Setting the context on a wrapper without an entity does nothing.
				if (Instance == null) return;

				if (value == null)
				{
					// Null clears the semantic element.
					Instance.SemanticElement = null;
				}
				else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
				{
					Instance.SemanticElement = value;
				}
			}
		}

		#endregion // DiagramContext

		#endregion ROLE

		#region DERIVED_LINK

		#region RequirementDiagramNode

		/// <summary>Gets the child requirement diagram nodes of this instance.</summary>
		/// <value>The child requirement diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				// Requirement diagram nodes come from another component, so they are built by type
				// name through the entity service.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion RequirementDiagramNode

		#region ReqBlockDiagramNode

		/// <summary>Gets the child requirement block diagram nodes of this instance.</summary>
		/// <value>The child requirement block diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion ReqBlockDiagramNode

		#region ReqPackageDiagramNode

		/// <summary>Gets the child requirement package diagram nodes of this instance.</summary>
		/// <value>The child requirement package diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion ReqPackageDiagramNode

		#region ReqClassDiagramNode

		/// <summary>Gets the child requirement class diagram nodes of this instance.</summary>
		/// <value>The child requirement class diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion ReqClassDiagramNode

		#region ReqUseCaseDiagramNode

		/// <summary>Gets the child requirement use case diagram nodes of this instance.</summary>
		/// <value>The child requirement use case diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
		public virtual IList<RequirementUseCaseDiagramNode> ChildReqUseCaseDiagramNodes
		{
			get
			{
				var wrappers = new List<RequirementUseCaseDiagramNode>();

				if (Instance == null) return wrappers;

				// This version filters ChildDiagramElements and builds the wrappers directly,
				// unlike ReqUseCaseDiagramNodes, which reads DiagramElements.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
				{
					wrappers.Add(new RequirementUseCaseDiagramNode(RiaSession, projection));
				}

				return wrappers;
			}
		}

		#endregion ReqUseCaseDiagramNode

		#region ReqInternalBlockDiagramNode

		/// <summary>Gets the child requirement internal block diagram nodes of this instance.</summary>
		/// <value>The child requirement internal block diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion ReqInternalBlockDiagramNode

		#region GoalDiagramNode

		/// <summary>Gets the child goal diagram nodes of this instance.</summary>
		/// <value>The child goal diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion GoalDiagramNode

		#region ActivityDiagramNode

		/// <summary>Gets the child activity diagram nodes of this instance.</summary>
		/// <value>The child activity diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				// Each call makes fresh wrappers through the service, so repeated reads do not
				// share instances.
				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion ActivityDiagramNode

		#region SystemContextDiagramNode

		/// <summary>Gets the child system context diagram nodes of this instance.</summary>
		/// <value>The child system context diagram nodes is a list of references to <see cref="Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode" />.</value>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
		{
			get
			{
				var wrappers = new List<IDomainEntityWrapper>();

				ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> ChildDiagramElements = Instance?.ChildDiagramElements;

				if (ChildDiagramElements == null) return wrappers;

				foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode projection in ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
				{
					wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", projection));
				}

				return wrappers;
			}
		}

		#endregion SystemContextDiagramNode

		#endregion DERIVED_LINK
	}
}
