namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using EntityRevisions.Services;
    using Entities;
    using RiaFramework.RiaEntityAttributes;
    using RiaFramework.RiaServices;
    using EntityRevisions.Contracts;
    using Objectif.Components.EntityComponent.EntityEnums;
    using NHibernate;
    using RiaFramework.RiaServicesNHibernate;
    using NHibernate.Classic;
    using log4net;

    //-:cnd:noEmit
#if !NH1
	[RevisionedEntityType(typeof(PatternComposition))]
	#endif
    //+:cnd:noEmit
    public partial class PatternCompositionRevision : IDependsRelationshipRevision
    {
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _patternCompositionRevisionPointId;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _patternCompositionId;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long PatternCompositionRevisionPointId
        {
            get { return _patternCompositionRevisionPointId; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long PatternCompositionId
        {
            get { return _patternCompositionId; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: ParentAsPattern

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // ParentAsPattern
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: ParentPattern

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual PatternRevision ParentPattern
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _clientElement, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual PatternRevision GetParentPattern(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _clientElement, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // ParentPattern
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: ChildPattern

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual PatternRevision ChildPattern
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _serverElement, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual PatternRevision GetChildPattern(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _serverElement, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // ChildPattern
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
    }
    //-:cnd:noEmit
#if !NH1
	#endif
    //+:cnd:noEmit
}
