/*
 * Wraps one diagram node revision as a QuantityKind node, giving read-only access within a
 * RiaSession. The constructor fixes the session and node, and each property reads them again on
 * every access. QuantityKind and BlockDiagram follow the node's semantic element or parent, fall
 * back to an EntityService.QueryEntity lookup when the object is not of the needed revision
 * interface, and wrap it only on an exact SubtypeName match. BlockDiagramLaneNodeReferences wraps
 * the matching lane references.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(QuantityKindNode))]
	public class QuantityKindNodeRevision : AbstractDomainEntityWrapperRevision
	{
		#region Properties & Fields
		/// <summary>
		/// Shared with every wrapper and lookup this class creates, keeping related revisions in
		/// one session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Assigned only in the constructor after a null check, so the getters below can
		/// dereference it directly.
		/// </summary>
		public IAbstractDiagramNodeRevision Instance { get; private set; }
   		
		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance == null ? 0 : Instance.Id; }
		}
		
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}
		
		public override object GetInstance() { return Instance; }
		
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
		}
		
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}
		
		
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		
		#endregion
		#region Ctor
		/// <summary>
		/// Rejects a null session or node with ArgumentNullException before either field is set.
		/// </summary>
		public QuantityKindNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			this.RiaSession = session;
			this.Instance = instance;
		}
		#endregion
		
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindRevision")]
        public virtual QuantityKindRevision QuantityKind
        {
            get
            {
                // The cast throws if the node is not an IDiagramElementRevision; ?. only guards
                // against a null Instance.
                IElementRevision elementRevision = ((IDiagramElementRevision)Instance)?.SemanticElement;
                if (elementRevision == null)
                {
                    return null;
                }
                IDomainElementRevision entityRevision = elementRevision as IDomainElementRevision;
                // An element that is already an IDomainElementRevision is used as is; otherwise it
                // is fetched again by Id at its own ContextRevisionPointId.
                if (entityRevision == null)
                {
                    entityRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, elementRevision.Id, elementRevision.ContextRevisionPointId);
                }
                // A null lookup result or any other SubtypeName yields null. The match is exact
                // and case-sensitive, so a Unit element is not wrapped here.
                if (entityRevision != null
                    && entityRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")
                {
                    return new QuantityKindRevision(RiaSession, entityRevision);
                }
                return null;
            }
        }
        
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual BlockDiagramRevision BlockDiagram
        {
            get
            {
                // Resolved like QuantityKind, but starting from Parent and requiring an
                // IAbstractDiagramRevision of the BlockDiagram subtype.
                IElementRevision elementRevision = ((IDiagramElementRevision)Instance)?.Parent;
                if (elementRevision == null)
                {
                    return null;
                }
                IAbstractDiagramRevision entityRevision = elementRevision as IAbstractDiagramRevision;
                if (entityRevision == null)
                {
                    entityRevision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, elementRevision.Id, elementRevision.ContextRevisionPointId);
                }
                if (entityRevision != null
                    && entityRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return new BlockDiagramRevision(RiaSession, entityRevision);
                }
                return null;
            }
        }

        public virtual IList<BlockDiagramLaneNodeReferenceRevision> BlockDiagramLaneNodeReferences
        {
            get
            {
                // Returned fresh on each read and never stored, so callers may modify it freely.
                IList<BlockDiagramLaneNodeReferenceRevision> result = new List<BlockDiagramLaneNodeReferenceRevision>();
                if (Instance == null)
                {
                    return result;
                }
				// OfType removes null and non-matching lane references, then only the
				// BlockDiagramLaneNodeReference subtype is kept, in source order.
				foreach (IAbstractDiagramLaneNodeReferenceRevision item in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))
                {
                    result.Add(new BlockDiagramLaneNodeReferenceRevision(RiaSession, item));
                }
                return result;
            }
        }
    }
}
