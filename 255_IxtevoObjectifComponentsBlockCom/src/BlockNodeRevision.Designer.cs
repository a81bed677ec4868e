namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    
    
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(BlockNode))]
    public class BlockNodeRevision: AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                return (this.Instance != null ? this.Instance.Id : 0);
            }
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                return (this.Instance != null ? this.Instance.Version : 0);
            }
        }

        public override object GetInstance()
        {
            return Instance;
        }        
        #pragma warning disable 0109
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return (( IElementRevision)Instance).Name;
            }
        }
        #pragma warning restore 0109
        
        #pragma warning disable 0109
        [Subsets(typeof( IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return (( IElementRevision)Instance).StereoType;
            }
        }
        #pragma warning restore 0109
        
        #pragma warning disable 0109
        [Subsets(typeof( IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return (( IElementRevision)Instance).AllProperties;
            }
        }
        #pragma warning restore 0109

        public BlockNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            Instance = instance;
        }


        [Subsets(typeof( IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
        public virtual BlockRevision Block // Navigate->
        {
            get
            {
                IElementRevision abstractElementRevision = (( IDiagramElementRevision)Instance)?.SemanticElement;
                if (abstractElementRevision == null)
                {
                    return null;
                }
                IDomainElementRevision element = abstractElementRevision as IDomainElementRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, abstractElementRevision.Id, abstractElementRevision.ContextRevisionPointId);
                }
                if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new BlockRevision(RiaSession, element);
                }
                return null;
            }
        }


        [Subsets(typeof( IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortNodeRevision")]
        public virtual IList<StandardPortNodeRevision> StandardPortNodes // <-Navigate
        {
            get
            {
                IList<StandardPortNodeRevision> wrapperInstances = new List<StandardPortNodeRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = (( IElementRevision)Instance).ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode");
                foreach (IAbstractDiagramNodeRevision entity in entities)
                {
                    wrapperInstances.Add(new StandardPortNodeRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        [Subsets(typeof( IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortNodeRevision")]
        public virtual IList<FlowPortNodeRevision> FlowPortNodes // <-Navigate
        {
            get
            {
                IList<FlowPortNodeRevision> wrapperInstances = new List<FlowPortNodeRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = (( IElementRevision)Instance).ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode");
                foreach (IAbstractDiagramNodeRevision entity in entities)
                {
                    wrapperInstances.Add(new FlowPortNodeRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        [Subsets(typeof( IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationSetNodeRevision")]
        public virtual IList<GeneralisationSetNodeRevision> GeneralisationSetNodes // <-Navigate
        {
            get
            {
                IList<GeneralisationSetNodeRevision> wrapperInstances = new List<GeneralisationSetNodeRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = (( IElementRevision)Instance).ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode");
                foreach (IAbstractDiagramNodeRevision entity in entities)
                {
                    wrapperInstances.Add(new GeneralisationSetNodeRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        [Subsets(typeof( IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual BlockDiagramRevision BlockDiagram // Navigate->
        {
            get
            {
                IElementRevision abstractElementRevision = (( IDiagramElementRevision)Instance)?.Parent;
                if (abstractElementRevision == null)
                {
                    return null;
                }
                IAbstractDiagramRevision element = abstractElementRevision as IAbstractDiagramRevision;
                if (element == null)
                {
                    element = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, abstractElementRevision.Id, abstractElementRevision.ContextRevisionPointId);
                }
                if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return new BlockDiagramRevision(RiaSession, element);
                }
                return null;
            }
        }


        public virtual IList<BlockAggregationLinkRevision> OutgoingBlockAggregationLinks // <-Navigate
        {
            get
            {
                IList<BlockAggregationLinkRevision> wrapperInstances = new List<BlockAggregationLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).OutgoingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new BlockAggregationLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<GeneralisationRelationshipLinkRevision> IncomingGeneralisationRelationshipLinks // <-Navigate
        {
            get
            {
                IList<GeneralisationRelationshipLinkRevision> wrapperInstances = new List<GeneralisationRelationshipLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).OutgoingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new GeneralisationRelationshipLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<BlockAggregationLinkRevision> IncomingBlockAggregationLinks // <-Navigate
        {
            get
            {
                IList<BlockAggregationLinkRevision> wrapperInstances = new List<BlockAggregationLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).IncomingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new BlockAggregationLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<GeneralisationRelationshipLinkRevision> OutgoingGeneralisationRelationshipLinks // <-Navigate
        {
            get
            {
                IList<GeneralisationRelationshipLinkRevision> wrapperInstances = new List<GeneralisationRelationshipLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).IncomingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new GeneralisationRelationshipLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<IDomainEntityWrapper> BlockDiagramSatisfiesReqLinks // <-Navigate
        {
            get
            {
                IList<IDomainEntityWrapper> wrapperInstances = new List<IDomainEntityWrapper>();
				var outgoingEdges = (Instance as IDiagramElementRevision)?.OutgoingSimpleEdges;
                if (outgoingEdges == null)
                {
                    return wrapperInstances;
                }
                var entities = outgoingEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
            	    wrapperInstances.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.BlockDiagramSatisfiesReqLinkRevision", (object)entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<BlockAssociationLinkRevision> OutgoingBlockAssociationLinks // <-Navigate
        {
            get
            {
                IList<BlockAssociationLinkRevision> wrapperInstances = new List<BlockAssociationLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).OutgoingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new BlockAssociationLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<BlockAssociationLinkRevision> IncomingBlockAssociationLinks // <-Navigate
        {
            get
            {
                IList<BlockAssociationLinkRevision> wrapperInstances = new List<BlockAssociationLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).IncomingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new BlockAssociationLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        [Subsets(typeof( IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortNodeRevision")]
        public virtual IList<PortNodeRevision> PortNodes // <-Navigate
        {
            get
            {
                IList<PortNodeRevision> wrapperInstances = new List<PortNodeRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = (( IElementRevision)Instance).ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode");
                foreach (IAbstractDiagramNodeRevision entity in entities)
                {
                    wrapperInstances.Add(new PortNodeRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<ItemFlowRelationshipLinkRevision> OutgoingItemFlowRelationshipLinks // <-Navigate
        {
            get
            {
                IList<ItemFlowRelationshipLinkRevision> wrapperInstances = new List<ItemFlowRelationshipLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).OutgoingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new ItemFlowRelationshipLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<ItemFlowRelationshipLinkRevision> IncomingItemFlowRelationshipLinks // <-Navigate
        {
            get
            {
                IList<ItemFlowRelationshipLinkRevision> wrapperInstances = new List<ItemFlowRelationshipLinkRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).IncomingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink");
                foreach (IAbstractDiagramEdgeRevision entity in entities)
                {
                    wrapperInstances.Add(new ItemFlowRelationshipLinkRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }


        public virtual IList<BlockDiagramLaneNodeReferenceRevision> BlockDiagramLaneNodeReferences // <-Navigate
        {
            get
            {
                IList<BlockDiagramLaneNodeReferenceRevision> wrapperInstances = new List<BlockDiagramLaneNodeReferenceRevision>();
                if (Instance == null)
                {
                    return wrapperInstances;
                }
                var entities = ( Instance).LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference");
                foreach (IAbstractDiagramLaneNodeReferenceRevision entity in entities)
                {
                    wrapperInstances.Add(new BlockDiagramLaneNodeReferenceRevision(RiaSession, entity));
                }
                return wrapperInstances;
            }
        }
    }
}
