/*
 * Wraps one diagram-node revision for read-only access. It exposes the node's identity, name,
 * stereotype and properties, and turns related elements into typed wrapper revisions. The
 * constructor needs a non-null session and node, and that session is handed to every wrapper and
 * server query made here. Each list property filters the node's children or edges by exact
 * SubtypeName string and builds a new list on every read, so nothing is cached between calls. The
 * two single-reference properties first cast the already-loaded element, query EntityService only
 * if the cast fails, and return null unless the final subtype name matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	[RevisionOfDomainEntityWrapper(typeof(PartNode))]
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	public class PartNodeRevision : AbstractDomainEntityWrapperRevision
	{
		#region default IDomainEntityWrapper implementations
		/// <summary>
		/// Assigned only by the constructor; later passed to each child wrapper and to
		/// EntityService lookups so they run in the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set only by the constructor, which rejects null; every property below reads through it.
		/// </summary>
		public IAbstractDiagramNodeRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Yields 0 instead of throwing when Instance is null; Version below follows the
				// same rule.
				return Instance == null ? 0 : Instance.Id;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return Instance == null ? 0 : Instance.Version;
			}
		}

		/// <summary>
		/// Hands back the raw node revision rather than this wrapper.
		/// </summary>
		public override object GetInstance() { return Instance; }

		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// Unlike Id and Version, this dereferences Instance with no null fallback.
				return Instance.Name;
			}
		}

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				// Returned as the underlying stereotype revision, not wrapped.
				return Instance.StereoType;
			}
		}

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		public PartNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Fields are assigned only after both checks pass, so a failed construction leaves
			// nothing half set.
			this.RiaSession = session;
			this.Instance = instance;
		}
		#endregion
    
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
		public virtual BlockAggregationRevision BlockAggregation
		{
			get
			{
				// The semantic element is the model element this diagram node represents; null
				// stops the lookup early.
				IElementRevision semanticElementRevision = Instance == null ? null : Instance.SemanticElement;
				if (semanticElementRevision == null)
				{
					return null; // nothing to query, or client lacks permission
				}

				// Trying a cast first avoids a server round trip when the loaded revision already
				// has the dependency interface.
				IDomainDependencyRevision result = semanticElementRevision as IDomainDependencyRevision;
				if (result == null) // consult server...
				{
					// do not trace getter property
					result = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, semanticElementRevision.Id, semanticElementRevision.ContextRevisionPointId);
				}
            
				// do not wrap result if it lacks the current type
				if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
				{
					// Only aggregation-subtype dependencies are wrapped; a dependency of any other
					// subtype yields null even though the query succeeded.
					return new BlockAggregationRevision(this.RiaSession, result);
				}
				return null; // query returned nothing, or client lacks permission
			}
		}
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision")]
		public virtual IList<StandardPortPartNodeRevision> StandardPortPartNodes
		{
			get
			{
				// A new list per read, so callers may change it without touching the node.
				IList<StandardPortPartNodeRevision> result  = new List<StandardPortPartNodeRevision>();
				if(Instance == null)
				{
					return result;
				}

				// OfType drops child elements that are not nodes, and the SubtypeName test is
				// exact string equality. Example: among children of subtypes StandardPortPartNode,
				// FlowPortPartNode and PortPartNode, only the first kind is wrapped here.
				foreach(var item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode"))
				{
					result.Add(new StandardPortPartNodeRevision(this.RiaSession, item));
				}
				return result;
			}
		}
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartNodeRevision")]
		public virtual IList<FlowPortPartNodeRevision> FlowPortPartNodes
		{
			get
			{
				IList<FlowPortPartNodeRevision> result  = new List<FlowPortPartNodeRevision>();
				if(Instance == null)
				{
					return result;
				}

				// Same filter as above, but matching flow-port part nodes.
				foreach(var item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode"))
				{
					result.Add(new FlowPortPartNodeRevision(this.RiaSession, item));
				}
				return result;
			}
		}
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual InternalBlockDiagramRevision InternalBlockDiagram
		{
			get
			{
				// The parent is resolved like the semantic element: cast first, server query as
				// fallback, then a subtype check.
				IElementRevision parentRevision = Instance == null ? null : Instance.Parent;
				if (parentRevision == null)
				{
					return null; // nothing to query, or client lacks permission
				}

				IAbstractDiagramRevision result = parentRevision as IAbstractDiagramRevision;
				if (result == null) // consult server...
				{
					// do not trace getter property
					result = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
				}
            
				// do not wrap result if it lacks the current type
				if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
					// Parents that are diagrams of any other subtype return null.
					return new InternalBlockDiagramRevision(this.RiaSession, result);
				}
				return null; // query returned nothing, or client lacks permission
			}
		}
		public virtual IList<ConnectorRelationshipLinkRevision> OutgoingConnectorRelationshipLinks
		{
			get
			{
				IList<ConnectorRelationshipLinkRevision> result  = new List<ConnectorRelationshipLinkRevision>();
				if(Instance == null)
				{
					return result;
				}

				// Outgoing edges are filtered by connector subtype and wrapped directly, with no
				// server query.
				foreach(var item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
					result.Add(new ConnectorRelationshipLinkRevision(this.RiaSession, item));
				}
				return result;
			}
		}
		public virtual IList<ConnectorRelationshipLinkRevision> IncomingConnectorRelationshipLinks
		{
			get
			{
				IList<ConnectorRelationshipLinkRevision> result  = new List<ConnectorRelationshipLinkRevision>();
				if(Instance == null)
				{
					return result;
				}

				// Mirrors the outgoing version, reading the incoming edge collection instead.
				foreach(var item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
					result.Add(new ConnectorRelationshipLinkRevision(this.RiaSession, item));
				}
				return result;
			}
		}
		public virtual IList<IDomainEntityWrapper> InternalBlockDiagramSatisfiesReqLinks
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();

				// The null-conditional returns an empty list when either Instance or its outgoing
				// edge collection is null.
				var links = this.Instance?.OutgoingSimpleEdges;
				if (links == null)
				{
					return result;
				}

				foreach (var link in links.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink"))
				{
					// Built by wrapper type name through EntityService, so each item is typed only
					// as IDomainEntityWrapper and callers must cast to use it.
					result.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.InternalBlockDiagramSatisfiesReqLinkRevision", link));
				}
				return result;
			}
		}
		[Subsets(typeof(IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortPartNodeRevision")]
		public virtual IList<PortPartNodeRevision> PortPartNodes
		{
			get
			{
				IList<PortPartNodeRevision> result  = new List<PortPartNodeRevision>();
				if(Instance == null)
				{
					return result;
				}

				// Exact matching means children of the StandardPortPartNode or FlowPortPartNode
				// subtypes are not included here, even though those have their own properties
				// above.
				foreach(var item in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode"))
				{
					result.Add(new PortPartNodeRevision(this.RiaSession, item));
				}
				return result;
			}
		}
		public virtual IList<ItemFlowRelationshipLinkRevision> OutgoingItemFlowRelationshipLinks
		{
			get
			{
				IList<ItemFlowRelationshipLinkRevision> result  = new List<ItemFlowRelationshipLinkRevision>();
				if(Instance == null)
				{
					return result;
				}

				// Outgoing edges whose subtype is item-flow are wrapped; edges of other subtypes
				// are skipped.
				foreach(var item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
					result.Add(new ItemFlowRelationshipLinkRevision(this.RiaSession, item));
				}
				return result;
			}
		}
		public virtual IList<ItemFlowRelationshipLinkRevision> IncomingItemFlowRelationshipLinks
		{
			get
			{
				IList<ItemFlowRelationshipLinkRevision> result  = new List<ItemFlowRelationshipLinkRevision>();
				if(Instance == null)
				{
					return result;
				}

				// Incoming counterpart of the item-flow list, filtered by the same subtype string.
				foreach(var item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
					result.Add(new ItemFlowRelationshipLinkRevision(this.RiaSession, item));
				}
				return result;
			}
		}

	}
}
