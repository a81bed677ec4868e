/*
 * Base data contract for view-data queries that adds a view data id, an instance id and an
 * optional SubTreeRequest to Request's filter. The KnownType attribute points the
 * DataContractSerializer at GetKnownTypes, so the subclasses listed there can be sent where a
 * QueryRequest is declared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    [KnownType("GetKnownTypes")]
    public class QueryRequest : Request
    {
        public QueryRequest(ViewDataId viewDataId, long instanceId) : this(viewDataId, instanceId, new List<string>())
        {
        }

        public QueryRequest(ViewDataId viewDataId, long instanceId, IEnumerable<string> filter)
            : base(filter)
        {
            ViewDataId = viewDataId;
            InstanceId = instanceId;
        }

        [DataMember]
        public long InstanceId { get; set; }

        [DataMember]
        public ViewDataId ViewDataId { get; set; }

        [DataMember]
        public SubTreeRequest SubTreeRequest { get; set; }

        /// <summary>
        /// A subclass that must travel as a QueryRequest has to be listed here, or the serializer
        /// rejects it.
        /// </summary>
        public static IEnumerable<Type> GetKnownTypes()
        {
            return new[] {typeof (ViewDataServiceRequest), typeof (QueryDataServiceRequest), typeof (TreeQueryDataServiceRequest)};
        }

        public override string ToString()
        {
            return string.Format("InstanceId={0}, {1}", InstanceId, base.ToString());
        }
    }
}
