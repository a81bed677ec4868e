/*
 * Presents one stored dependency revision as a read-only generalisation relationship between a
 * more specific element and a more general one. Simple values come straight from the wrapped
 * revision or from its named dependency properties. Each navigation property follows the same
 * path. It casts the revision to IDependsRelationshipRevision and reads one reference: the parent,
 * the client end or the server end. It turns that reference into a domain element revision,
 * loading it from EntityService when needed, and wraps it only if its subtype name matches the
 * wrapper the property returns. The session and the revision are set once in the constructor, and
 * every wrapper built here receives the same session.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	/// <summary>
	/// The attributes tie this wrapper to IDomainDependencyRevision records and mark it as the
	/// revision form of GeneralisationRelationship, so a record is seen through this class only by
	/// way of that mapping.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(GeneralisationRelationship))]
	public class GeneralisationRelationshipRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Passed unchanged to every wrapper created here and to every EntityService query, so all
		/// navigation stays within the session this object was built with.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set only by the constructor, which rejects null, so after construction it is never null
		/// through the shown code paths.
		/// </summary>
		public IDomainDependencyRevision Instance { get; private set; }

		/// <summary>
		/// Falls back to 0 when there is no instance; since the constructor rejects null, a real
		/// instance normally supplies the id.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return Instance == null ? 0 : Instance.Id; } }

		[DomainElementInstanceProperty]
		public long Version { get { return Instance == null ? 0 : Instance.Version; } }

		/// <summary>
		/// Returns the wrapped revision itself, typed as object, rather than a copy or another
		/// wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Unlike Id and Version, this getter reads Instance without a null check.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return Instance.Name;
			}
		}

		/// <summary>
		/// The Subsets attribute declares that this member fills the StereoType role of
		/// IElementRevision; the value is taken directly from the wrapped revision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}

		/// <summary>
		/// Exposes the revision's own read-only property collection as is, under the AllProperties
		/// role of IElementRevision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Both arguments are required, and null for either throws ArgumentNullException before any
		/// state is assigned.
		/// </summary>
		public GeneralisationRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}

		/// <summary>
		/// Derived from the stored properties, not from a dedicated field on the revision.
		/// </summary>
		[DomainElementProperty]
		public bool IsInvalid
		{
			get
			{
				bool result = false;
				// Only the first property named IsInvalid counts. With no such property the result
				// stays false; a property whose ValueAsBool is null also gives false; ValueAsBool
				// true gives true.
				IDomainDependencyPropertyRevision prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "IsInvalid");
				if (prop != null)
				{
					if (prop.ValueAsBool.HasValue) result = prop.ValueAsBool.Value;
				}
				return result;
			}
		}

		/// <summary>
		/// Builds a fresh list and fresh wrappers on every read, so callers never share the list
		/// between calls, and changes to it are not stored anywhere.
		/// </summary>
		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipLinkRevision")]
		public virtual IList<GeneralisationRelationshipLinkRevision> GeneralisationRelationshipLinks
		{
			get
			{
				IList<GeneralisationRelationshipLinkRevision> result = new List<GeneralisationRelationshipLinkRevision>();
				if (Instance == null)
					return result;
				// Only diagram edges whose SubtypeName exactly equals the full
				// GeneralisationRelationshipLink type string are kept. Other edge types, and
				// elements that are not edges, are skipped, so a relationship drawn nowhere gives
				// an empty list.
				foreach (IAbstractDiagramEdgeRevision c in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
				{
					result.Add(new GeneralisationRelationshipLinkRevision(RiaSession, c));
				}
				return result;
			}
		}

		/// <summary>
		/// This is the parent-navigation pattern shared by all Parent*, Sub* and Super* properties;
		/// they differ only in which reference they read and which subtype name they accept.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision ParentBlock
		{
			get
			{
				// The explicit cast throws if the revision does not implement
				// IDependsRelationshipRevision; the ?. only covers a null instance, and a missing
				// parent yields null.
				var entrefId = ((IDependsRelationshipRevision)Instance)?.Parent;
				if (entrefId == null)
					return null;
				// If the reference already is a loaded domain element revision it is used
				// directly, avoiding a query.
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					// Otherwise the element is looked up by its id together with its context
					// revision point, so the result comes from the same revision context as the
					// reference. This happens again on every read.
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				// The exact subtype string decides the result. If the parent is, for example, a
				// Signal, this returns null while ParentSignal returns a wrapper, so at most one
				// Parent* property is non-null for a given parent.
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new BlockRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Same resolution as ParentBlock, accepting only a parent whose subtype is BlockValueType.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision")]
		public virtual BlockValueTypeRevision ParentBlockValueType
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.Parent;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType") return new BlockValueTypeRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Same resolution as ParentBlock, accepting only a BlockInterface parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceRevision")]
		public virtual BlockInterfaceRevision ParentBlockInterface
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.Parent;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface") return new BlockInterfaceRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Same resolution as ParentBlock, accepting only a FlowSpecification parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationRevision")]
		public virtual FlowSpecificationRevision ParentFlowSpecification
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.Parent;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification") return new FlowSpecificationRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Same resolution as ParentBlock, accepting only a Signal parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalRevision")]
		public virtual SignalRevision ParentSignal
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.Parent;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal") return new SignalRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// The Sub* properties resolve the ClientElement end of the dependency instead of the
		/// parent, and this one accepts only a Block.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision SubBlock
		{
			get
			{
				// A missing client element gives null without any query.
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ClientElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new BlockRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Client end resolved as in SubBlock, but only a BlockValueType subtype is wrapped.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision")]
		public virtual BlockValueTypeRevision SubBlockValueType
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ClientElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType") return new BlockValueTypeRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Client end resolved as in SubBlock, but only a BlockInterface subtype is wrapped.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceRevision")]
		public virtual BlockInterfaceRevision SubBlockInterface
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ClientElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface") return new BlockInterfaceRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Client end resolved as in SubBlock, but only a FlowSpecification subtype is wrapped.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationRevision")]
		public virtual FlowSpecificationRevision SubFlowSpecification
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ClientElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification") return new FlowSpecificationRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Client end resolved as in SubBlock, but only a Signal subtype is wrapped.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalRevision")]
		public virtual SignalRevision SubSignal
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ClientElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal") return new SignalRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// The Super* properties resolve the ServerElement end, and this one accepts only a Block.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision SuperBlock
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ServerElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new BlockRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Server end resolved as in SuperBlock, wrapped only when its subtype is BlockValueType.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision")]
		public virtual BlockValueTypeRevision SuperBlockValueType
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ServerElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType") return new BlockValueTypeRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Server end resolved as in SuperBlock, wrapped only when its subtype is BlockInterface.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceRevision")]
		public virtual BlockInterfaceRevision SuperBlockInterface
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ServerElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface") return new BlockInterfaceRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Server end resolved as in SuperBlock, wrapped only when its subtype is
		/// FlowSpecification.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationRevision")]
		public virtual FlowSpecificationRevision SuperFlowSpecification
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ServerElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification") return new FlowSpecificationRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// Server end resolved as in SuperBlock, wrapped only when its subtype is Signal.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalRevision")]
		public virtual SignalRevision SuperSignal
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ServerElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal") return new SignalRevision(RiaSession, res);
				return null;
			}
		}

		/// <summary>
		/// The server end may also be a GeneralisationSet, a case with no matching Sub* or Parent*
		/// property here.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationSetRevision")]
		public virtual GeneralisationSetRevision SuperGeneralisationSet
		{
			get
			{
				var entrefId = ((IDependsRelationshipRevision)Instance)?.ServerElement;
				if (entrefId == null)
					return null;
				var res = entrefId as IDomainElementRevision;
				if (res == null)
				{
					res = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entrefId.Id, entrefId.ContextRevisionPointId);
				}
				if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet") return new GeneralisationSetRevision(RiaSession, res);
				return null;
			}
		}


		/// <summary>
		/// The LargeTextFormat attribute marks the value as RTF text.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				string result = "";
				// Only the first property named Description is read. If it is absent, or its RTF
				// value is null, the getter returns an empty string rather than null.
				IDomainDependencyPropertyRevision prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
		}

	}
}
