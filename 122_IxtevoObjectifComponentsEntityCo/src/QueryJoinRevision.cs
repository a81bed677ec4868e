using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{   
    [RevisionedEntityType(typeof(QueryJoin))]
    public partial class QueryJoinRevision : IElementRevision
    {
        private long _queryJoinRevisionPointId;
        private long _queryJoinId;
        private string _navigationProperty;
        private string _targetElementFullName;
        protected long? _contextStereoType;
      
        public virtual long QueryJoinRevisionPointId
        { 
            get { return _queryJoinRevisionPointId;  }
        }

        public virtual long QueryJoinId
        { 
            get { return _queryJoinId;  }
        }

        public virtual string NavigationProperty
        { 
            get { return _navigationProperty;  }
        }

        public virtual string TargetElementFullName
        { 
            get { return _targetElementFullName;  }
        }



        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<QueryJoinRevision> QueryJoins
        {
            get
            {
                IList<QueryJoinRevision> queryJoins = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryJoinRevision>(_session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", "Owner", _queryJoinId, ContextRevisionPointId);
                IList<QueryJoinRevision> queryJoinsResult = new List<QueryJoinRevision>();
                foreach (QueryJoinRevision queryJoin in queryJoins.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    queryJoin.ContextRevisionPointId = ContextRevisionPointId;
                    queryJoinsResult.Add(queryJoin);
                }
                return new ReadOnlyCollection<QueryJoinRevision>(queryJoinsResult);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual QueryJoinRevision Parent
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryJoinRevision>(_session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual QueryTypeRevision QueryType
        {
            get
            {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryTypeRevision>(_session, "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", _owner, ContextRevisionPointId);
            }
        }


        public virtual ReadOnlyCollection<QueryJoinRevision> GetQueryJoins(long contextRevisionPointId)
        {
            IList<QueryJoinRevision> queryJoins = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryJoinRevision>(_session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", "Owner", _queryJoinId, contextRevisionPointId);
            IList<QueryJoinRevision> queryJoinsResult = new List<QueryJoinRevision>();
            foreach (QueryJoinRevision queryJoin in queryJoins.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                queryJoin.ContextRevisionPointId = contextRevisionPointId;
                queryJoinsResult.Add(queryJoin);
            }
            return new ReadOnlyCollection<QueryJoinRevision>(queryJoinsResult);
        }

        public virtual QueryJoinRevision GetParent(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryJoinRevision>(_session, "QueryJoinRevision", "QueryJoinId", "QueryJoinRevisionPointId", _owner, contextRevisionPointId);
        }

        public virtual QueryTypeRevision GetQueryType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryTypeRevision>(_session, "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", _owner, contextRevisionPointId);
        }
        public virtual IStereoTypeRevision ContextStereoType 
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId); } 
        }

        public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, contextRevisionPointId);
        } 

        public virtual long? GetContextStereoTypeId()
        { 
            return  _contextStereoType;
        }

        public virtual IStereoTypeRevision GetContextStereoType(IEntityRevisionCache entityRevisionCache)
        { 
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _contextStereoType, ContextRevisionPointId, entityRevisionCache);
        }

       
    }
}
