/*
 * Query request for view data down to a given depth. The overloads default the instance id to 0
 * and the filter to an empty list. All of them end in the four-argument constructor, which hands
 * the id, instance and filter to QueryRequest and then stores the depth.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class ViewDataServiceRequest : QueryRequest
    {
        public ViewDataServiceRequest(ViewDataId viewDataId, int depth) : this(viewDataId, depth, 0,  new List<string>())
        {
        }

        public ViewDataServiceRequest(ViewDataId viewDataId, int depth, IEnumerable<string> filter) : this(viewDataId, depth, 0, filter)
        {
        }

        public ViewDataServiceRequest(ViewDataId viewDataId, int depth, long instanceId) : this(viewDataId, depth, instanceId,  new List<string>())
        {
        }

        public ViewDataServiceRequest(ViewDataId viewDataId, int depth, long instanceId, IEnumerable<string> filter) : base(viewDataId, instanceId, filter)
        {
            ResultViewDataDepth = depth;
        }

        [DataMember]
        public int ResultViewDataDepth { get; set; }

        /// <summary>
        /// Includes the ViewDataId and depth, and through the base class the instance id and filter
        /// count.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ViewDataServiceRequest: ViewDataId={0}, ResultViewDataDepth={1}, {2}",
                                 ViewDataId,
                                 ResultViewDataDepth,
                                 base.ToString());
        }
    }
}
