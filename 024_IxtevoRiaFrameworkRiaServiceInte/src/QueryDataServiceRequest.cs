/*
 * Query request that adds a query id, two context entity ids and a result depth to QueryRequest's
 * view data id, instance id and filter. The constructors chain toward the filter constructor. The
 * depth overloads supply an empty filter and set ResultViewDataDepth afterwards, while the filter
 * constructor leaves the depth at 0.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class QueryDataServiceRequest : QueryRequest
    {
        public QueryDataServiceRequest(ViewDataId viewDataId, long instanceId, EntityId queryId,
                                        EntityId dynamicQueryContextEntityId, EntityId contextEntityId,
                                        IEnumerable<string> filter)
            : base(viewDataId, instanceId, filter)
        {
            DynamicQueryContextEntityId = dynamicQueryContextEntityId;
            QueryId = queryId;
            ContextEntityId = contextEntityId;
        }

        /// <summary>
        /// Forwards a depth of 0; the int literal 0 binds to the int depth overload rather than the
        /// filter overload, and that overload supplies an empty filter.
        /// </summary>
        public QueryDataServiceRequest(ViewDataId viewDataId, long instanceId, EntityId queryId,
                                        EntityId dynamicQueryContextEntityId, EntityId contextEntityId)
            : this(viewDataId, instanceId, queryId, dynamicQueryContextEntityId, contextEntityId, 0)
        {
        }

        public QueryDataServiceRequest(ViewDataId viewDataId, long instanceId, EntityId queryId,
                                        EntityId dynamicQueryContextEntityId, EntityId contextEntityId,
                                        int depth)
            : this(viewDataId, instanceId, queryId, dynamicQueryContextEntityId, contextEntityId, new List<string>())
        {
            // Set after the chained constructor returns, because the filter constructor it
            // delegates to takes no depth.
            ResultViewDataDepth = depth;
        }

        [DataMember]
        public EntityId QueryId { get; set; }

        [DataMember]
        public EntityId DynamicQueryContextEntityId { get; set; }

        [DataMember]
        public EntityId ContextEntityId { get; set; }

        [DataMember]
        public int ResultViewDataDepth { get; set; }

        public override string ToString()
        {
            // Shows a null DynamicQueryContextEntityId as empty text; ResultViewDataDepth is not
            // part of the output.
            object dynamicQueryContextEntityId = (object)DynamicQueryContextEntityId ?? string.Empty;
            return string.Format("QueryDataServiceRequest: QueryId={0}, DynamicQueryContextEntityId={1}, ContextEntityId={2}, {3}",
                                 QueryId,
                                 dynamicQueryContextEntityId,
                                 ContextEntityId,
                                 base.ToString());
        }
    }
}
