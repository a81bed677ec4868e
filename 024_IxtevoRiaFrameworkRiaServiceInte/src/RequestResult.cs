/*
 * Data contracts for request results. Every result carries message strings, and a query result
 * adds the result ViewData and the instance ids moved or removed from the request context. Each
 * property stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class RequestResult
    {
        [DataMember]
        public IList<string> Messages { get; set; }
    }

    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class QueryRequestResult : RequestResult
    {
        [DataMember]
        public ViewData ResultViewData { get; set; }

        [DataMember]
        public IList<ViewDataInstanceId> MovedAndRemovedViewDataIdsFromRequestContext { get; set; }
    }
}
