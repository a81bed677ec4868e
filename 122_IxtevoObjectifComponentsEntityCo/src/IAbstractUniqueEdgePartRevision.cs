/*
 * Holds one stored revision of an edge part's layout data (waypoints text, label visibility, label
 * position and anchor) and resolves its links to other revisions on demand. Nothing in this class
 * assigns the fields; they are read through getter-only properties. Both links are kept as raw
 * ids: the unique element in its own field, and the previous shared part through the inherited
 * _owner id. Each link is resolved by RevisionQueryService with the inherited session at a
 * revision point. That point defaults to ContextRevisionPointId, can be passed per call, or can be
 * answered from a revision cache.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// RevisionStub fuer Entitaet "IAbstractUniqueEdgePart" der Content Domain 
	/// </summary>
	[RevisionedEntityTypeAttribute(typeof (IAbstractUniqueEdgePart))]
	public class IAbstractUniqueEdgePartRevision : IDiagramElementRevision
	{
		private long _iAbstractUniqueEdgePartRevisionPointId;

		private long _iAbstractUniqueEdgePartId;

		private string _waypointsAsString;

		private bool _isLabelVisible;

		private double _labelX;

		private double _labelY;

		private LabelAnchorKind _labelAnchor;

		/// <summary>
		/// Raw id of the linked diagram element, not a revision; UniqueElement and its Get
		/// overloads turn it into an IDiagramElementRevision at a chosen revision point.
		/// </summary>
		protected long _uniqueElement;
		public virtual long IAbstractUniqueEdgePartRevisionPointId {
			get { return _iAbstractUniqueEdgePartRevisionPointId; }
		}
		
		public virtual long IAbstractUniqueEdgePartId {
			get { return _iAbstractUniqueEdgePartId; }
		}
		
		public virtual string WaypointsAsString {
			get { return _waypointsAsString; }
		}
		
		public virtual bool IsLabelVisible {
			get { return _isLabelVisible; }
		}
		
		public virtual double LabelX {
			get { return _labelX; }
		}
		
		public virtual double LabelY {
			get { return _labelY; }
		}
		
		public virtual LabelAnchorKind LabelAnchor {
			get { return _labelAnchor; }
		}
		/// <summary>
		/// Runs a query on every read and caches nothing here, so changing ContextRevisionPointId
		/// between two reads can return different revisions of the same element.
		/// </summary>
		public virtual IDiagramElementRevision UniqueElement {
			get { return RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(_session, "IElementRevision", "IDiagramElementRevision", "IDiagramElementId", "IDiagramElementRevisionPointId", _uniqueElement, ContextRevisionPointId); }
		}

		protected long _previousSharedPart;

		/// <summary>
		/// Resolved from the inherited _owner id through the mapping variant of the query, which
		/// takes one type name where the element lookup passes two.
		/// </summary>
		[Subsets(typeof (IElementRevision), "Owner")]
		public virtual IAbstractSharedEdgePartRevision PreviousSharedPart {
			get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractSharedEdgePartRevision>(_session, "IAbstractSharedEdgePartRevision", "IAbstractSharedEdgePartId", "IAbstractSharedEdgePartRevisionPointId", _owner, ContextRevisionPointId); }
		}
		public virtual IDiagramElementRevision GetUniqueElement(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(_session, "IElementRevision", "IDiagramElementRevision", "IDiagramElementId", "IDiagramElementRevisionPointId", _uniqueElement, contextRevisionPointId);
        }
		public virtual IAbstractSharedEdgePartRevision GetPreviousSharedPart(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IAbstractSharedEdgePartRevision>(_session, "IAbstractSharedEdgePartRevision", "IAbstractSharedEdgePartId", "IAbstractSharedEdgePartRevisionPointId", _owner, contextRevisionPointId);
        }
		/// <summary>
		/// Returns the stored id without touching the session; the long field converts implicitly,
		/// so the result is never null.
		/// </summary>
		public virtual long? GetUniqueElementId()
		{ return _uniqueElement; }

		/// <summary>
		/// Still queries at the current ContextRevisionPointId; the supplied cache only changes
		/// where the lookup may be answered from.
		/// </summary>
		public virtual IDiagramElementRevision GetUniqueElement(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(_session, "IElementRevision", "IDiagramElementRevision", "IDiagramElementId", "IDiagramElementRevisionPointId", _uniqueElement, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
