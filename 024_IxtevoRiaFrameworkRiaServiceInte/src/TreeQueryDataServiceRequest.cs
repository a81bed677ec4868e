/*
 * Query request for a tree query that adds a query id, a result depth, an optional context
 * ViewData and a revision point id to QueryRequest. Both constructors reach QueryRequest through
 * its overload that supplies an empty filter. The short one builds a ViewDataId from a type id,
 * with instance id 0 and depth 0.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class TreeQueryDataServiceRequest : QueryRequest
    {
        public TreeQueryDataServiceRequest(string viewDataTypeId, EntityId queryId) : 
            base(new ViewDataId(viewDataTypeId), 0)
        {
            QueryId = queryId;
            ResultViewDataDepth = 0;
        }

        public TreeQueryDataServiceRequest(ViewDataId viewDataId, int depth, long instanceId, EntityId queryId)
            : base(viewDataId, instanceId)
        {
            ResultViewDataDepth = depth;
            QueryId = queryId;
        }

        [DataMember]
        public EntityId QueryId { get; set; }

        [DataMember]
        public int ResultViewDataDepth { get; set; }

        [DataMember]
        public ViewData ContextViewData { get; set; }

        /// <summary>
        /// Neither constructor sets this, so it stays 0 unless assigned.
        /// </summary>
        [DataMember]
        public long RevisionPointId { get; set; }

        public override string ToString()
        {
            return string.Format("TreeQueryDataServiceRequest: QueryId={0}, ResultViewDataDepth={1}, RevisionPointId={2}, {3}",
                                 QueryId,
                                 ResultViewDataDepth,
                                 RevisionPointId,
                                 base.ToString());
        }
    }
}
