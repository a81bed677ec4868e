/*
 * Wraps a generic diagram node entity so it can be handled as a requirement node. The constructors
 * either unproxy an existing IAbstractDiagramNode through EntityService or create a new one
 * stamped with this wrapper's subtype name. Typed properties then read and write the wrapped
 * entity's SemanticElement, Parent and simple edges, keeping only those whose SubtypeName string
 * names the target wrapper type, and they build a fresh wrapper or list on every read. The owner
 * properties for requirement, class, block, internal block, use case and goal diagrams all share
 * the entity's single Parent slot, so setting one replaces whatever another set. Wrappers from
 * other components are resolved by type name through EntityService.GetWrapperInstance and returned
 * as IDomainEntityWrapper, while requirement-component wrappers are constructed directly with the
 * same session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	[DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
	public partial class RequirementNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session passed to every wrapper this node creates in its getters, so related wrappers
		/// share this node's session; it is assigned once, in a constructor.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped diagram node that every property reads and writes through; only the
		/// constructors assign it.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance { get; private set; }

		/// <summary>
		/// Exposes the wrapped entity as object through the base wrapper contract; the
		/// diagram-owner setters below call GetInstance on other wrappers in the same way to reach
		/// their entities.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// The three lifecycle flags pass straight through to the wrapped entity's own flags.
		/// </summary>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		/// <summary>
		/// When Instance is null, Id falls back to default(long), which is 0, instead of throwing.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Id { get { return Instance != null ? Instance.Id : default(long); } }

		/// <summary>
		/// Version follows the same rule as Id and yields 0 when there is no wrapped entity.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Version { get { return Instance != null ? Instance.Version : default(long); } }

		/// <summary>
		/// Wraps an existing entity; both arguments are required.
		/// </summary>
		public RequirementNode(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
		{
			// Each null argument throws ArgumentNullException naming that parameter before any
			// state is set, so a half-built wrapper is never left behind.
			if (session == null) { throw new System.ArgumentNullException("session"); }
			if (instance == null) { throw new System.ArgumentNullException("instance"); }
			this.RiaSession = session;
			// Instance holds the result of UnproxyEntity for this session, which is not
			// necessarily the reference that was passed in.
			this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
		}



		/// <summary>
		/// Creates a wrapper around a brand-new node entity; only the session is required.
		/// </summary>
		public RequirementNode(RiaSession session)
		{
			if (session == null) { throw new System.ArgumentNullException("session"); }
			this.RiaSession = session;
			// The new entity starts with no parent, semantic element or edges, so every relation
			// getter returns null or an empty list until something is assigned.
			this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();

			// Stamping SubtypeName with this wrapper's full type name lets SubtypeName filters,
			// like the ones this class applies to its own relations, recognise the node; a new
			// entity without the stamp would match none of them.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode";
		}

		/// <summary>
		/// Typed view of the node's SemanticElement; the attribute names
		/// IDiagramElement.SemanticElement and the Requirement subtype, the same string the getter
		/// filters on.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement Requirement
		{
			get
			{
				// With no wrapped entity, the getter returns null instead of throwing.
				if (Instance == null) { return null; }
				// The semantic element is fetched as IDomainElement and accepted only if its
				// SubtypeName equals the Requirement wrapper's name; a missing element or any
				// other subtype yields null.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement element =  Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
				{
					// A new Requirement wrapper is built on every read, so two reads return
					// distinct wrapper objects over the same entity.
					return new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement(RiaSession, element);
				}
				return null;
			}
			set
			{
				// With no wrapped entity, assignment is silently ignored.
				if (Instance == null) { return; }
				// Assigning null clears the semantic element.
				if (value == null) { Instance.SemanticElement = null; }
				else
				{
					// The entity is written only when the current semantic element is null or
					// differs from the new one by Equals, so assigning the same requirement again
					// leaves the entity untouched.
					if(Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
					{
						Instance.SemanticElement = value.Instance;
					}
				}
			}
		}
		/// <summary>
		/// Typed view of the node's Parent when that parent is a RequirementsDiagram; it shares the
		/// Parent slot with the class, block, internal block, use case and goal diagram properties
		/// below.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram RequirementsDiagram
		{
			get
			{
				if (Instance == null) { return null; }
				// Parent is read as IAbstractDiagram and accepted only when its SubtypeName names
				// RequirementsDiagram, so a node placed on, for example, a class diagram returns
				// null here and non-null from ClassDiagram instead.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram element =  Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
				if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					// The wrapper is built directly with this node's session, and a new one is
					// built on each read.
					return new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram(RiaSession, element);
				}
				return null;
			}
			set
			{
				if (Instance == null) { return; }
				// Null clears Parent, so every other diagram-owner getter also returns null
				// afterwards.
				if (value == null) { Instance.Parent = null; }
				else
				{
					// The write is skipped when Parent already equals the target diagram's entity,
					// so assigning the same diagram again changes nothing.
					if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// Each read builds a new list from the node's OutgoingSimpleEdges, keeping edges whose
		/// SubtypeName names RequirementDerivedLink. The list is empty when Instance is null or
		/// nothing matches, and editing it does not change the model.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink> IncomingDerivedLink
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink>();
				if (Instance == null) { return res; }
				// This property draws on OutgoingSimpleEdges, while OutgoingDerivedLink below
				// draws on IncomingSimpleEdges with the same subtype filter.
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink"))
				{
					// Each matching edge gets its own new wrapper bound to this node's session.
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Counterpart of IncomingDerivedLink that reads IncomingSimpleEdges, with the same subtype
		/// filter and fresh-list behaviour.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink> OutgoingDerivedLink
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Name, StereoType and the property collection forward directly to the wrapped entity
		/// without any filtering.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public string Name { get { return Instance.Name; } set { Instance.Name = value;  } }

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType { get { return Instance.StereoType; } set { Instance.StereoType = value;  } }

		/// <summary>
		/// AllProperties returns the entity's read-only collection; changes go through
		/// AddItemToAllProperties and RemoveItemFromAllProperties, which forward to the entity.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties { get { return Instance.AllProperties; } }

		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Refines links are collected only from IncomingSimpleEdges, and this class offers no
		/// property reading them from the other direction.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink> OutgoingRefinesLink
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Like the derived links, the Incoming contains-link property reads OutgoingSimpleEdges
		/// and its Outgoing counterpart reads IncomingSimpleEdges.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink> IncomingContainsLink
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Reads IncomingSimpleEdges filtered to RequirementContainsLink, wrapping each match in a
		/// new list.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink> OutgoingContainsLink
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Each satisfies-link list selects IncomingSimpleEdges by its own distinct subtype name,
		/// so a class, block, internal block or use case satisfies edge appears in exactly one of
		/// these four lists.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink> OutgoingSatisfiesReqLinks
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Same pattern as OutgoingSatisfiesReqLinks, keeping only BlockDiagramSatisfiesReqLink
		/// edges.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink> BlockDiagramSatisfiesReqLinks
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Same pattern, keeping only InternalBlockDiagramSatisfiesReqLink edges.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink> InternalBlockDiagramSatisfiesReqLinks
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Same pattern, keeping only UseCaseSatisfiesReqLink edges.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink> UseCaseSatisfiesReqLinks
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Goal-derived links, like the use-case derived links below, are taken from
		/// OutgoingSimpleEdges rather than from IncomingSimpleEdges, as the satisfies links are.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink> GoalDeriveReqLinks
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Reads OutgoingSimpleEdges filtered to UseCaseDerivedReqLink; an empty list means no such
		/// edge or no wrapped entity.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink> UseCaseDerivedReqLink
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Owner property for a class diagram from another component. The getter resolves the
		/// wrapper by type name through EntityService, so it is typed only as IDomainEntityWrapper.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ClassDiagram
		{
			get
			{
				if (Instance == null) { return null; }
				// Parent is read as IDiagramElement; the null-conditional makes a missing parent
				// compare unequal, so the getter falls through to null.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement element = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (element?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
				{
					// GetWrapperInstance receives the subtype name and the parent entity and
					// supplies the wrapper object to return.
					return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", element);
				}
				else { return null; }
			}
			set
			{
				if (Instance == null) { return; }
				if (value == null) { Instance.Parent = null; }
				else
				{
					// Any wrapper whose instance is an IDiagramElement is accepted as parent,
					// whatever its subtype. If GetInstance returns something else, the as cast
					// gives null and Parent ends up null.
					if(Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern as ClassDiagram, for BlockDiagram parents. Setting it replaces any other
		/// owner, because all owner properties share Parent.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper BlockDiagram
		{
			get
			{
				if (Instance == null) { return null; }
				Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement element = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (element?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", element);
				}
				else { return null; }
			}
			set
			{
				if (Instance == null) { return; }
				if (value == null) { Instance.Parent = null; }
				else
				{
					if(Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern as ClassDiagram, for InternalBlockDiagram parents, writing the same shared
		/// Parent slot.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper InternalBlockDiagram
		{
			get
			{
				if (Instance == null) { return null; }
				Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement element = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (element?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
					return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", element);
				}
				else { return null; }
			}
			set
			{
				if (Instance == null) { return; }
				if (value == null) { Instance.Parent = null; }
				else
				{
					if(Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern as ClassDiagram, for UseCaseDiagram parents; only one owner getter can be
		/// non-null at a time, since each tests a different SubtypeName.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper UseCaseDiagram
		{
			get
			{
				if (Instance == null) { return null; }
				Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement element = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (element?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
				{
					return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", element);
				}
				else { return null; }
			}
			set
			{
				if (Instance == null) { return; }
				if (value == null) { Instance.Parent = null; }
				else
				{
					if(Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern as ClassDiagram, for GoalDiagram parents in the goal component.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper GoalDiagram
		{
			get
			{
				if (Instance == null) { return null; }
				Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement element = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (element?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
				{
					return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", element);
				}
				else { return null; }
			}
			set
			{
				if (Instance == null) { return; }
				if (value == null) { Instance.Parent = null; }
				else
				{
					if(Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// Collects use-case NeedsLink edges from IncomingSimpleEdges and wraps each one by name
		/// through EntityService.
		/// </summary>
		public virtual System.Collections.Generic.IList<IDomainEntityWrapper> NeedsLinks
		{
			get
			{
				System.Collections.Generic.IList<IDomainEntityWrapper> res =
 new System.Collections.Generic.List<IDomainEntityWrapper>();
				// Instance?. returns null both when Instance is null and when its edge collection
				// is null, and either case yields the empty list.
				var from = Instance?.IncomingSimpleEdges;
				if (from == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in from.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink"))
				{
					res.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink", item));
				}
				return res;
			}
		}

		/// <summary>
		/// Same pattern as NeedsLinks, for goal-component StakeholderReqInterestLink edges.
		/// </summary>
		public virtual System.Collections.Generic.IList<IDomainEntityWrapper> StakeholderReqInterestLinks
		{
			get
			{
				System.Collections.Generic.IList<IDomainEntityWrapper> res =
 new System.Collections.Generic.List<IDomainEntityWrapper>();
				var from = Instance?.IncomingSimpleEdges;
				if (from == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in from.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink"))
				{
					res.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink", item));
				}
				return res;
			}
		}

		/// <summary>
		/// Same pattern as NeedsLinks, for test-case TestCaseVerifyReqLink edges.
		/// </summary>
		public virtual System.Collections.Generic.IList<IDomainEntityWrapper> TestCaseVerifyReqLinks
		{
			get
			{
				System.Collections.Generic.IList<IDomainEntityWrapper> res =
 new System.Collections.Generic.List<IDomainEntityWrapper>();
				var from = Instance?.IncomingSimpleEdges;
				if (from == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in from.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink"))
				{
					res.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink", item));
				}
				return res;
			}
		}

		/// <summary>
		/// Incoming depends links read OutgoingSimpleEdges, matching the pairing used by the
		/// derived and contains links.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink> IncomingRequirementDependsLinks
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink(RiaSession, item));
				}
				return res;
			}
		}

		/// <summary>
		/// Reads IncomingSimpleEdges filtered to RequirementDependsLink, returning a new list on
		/// each read.
		/// </summary>
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink> OutgoingRequirementDependsLinks
		{
			get
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink> res = new System.Collections.Generic.List<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink>();
				if (Instance == null) { return res; }
				foreach ( Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink"))
				{
					res.Add(new Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink(RiaSession, item));
				}
				return res;
			}
		}
	}
}	
