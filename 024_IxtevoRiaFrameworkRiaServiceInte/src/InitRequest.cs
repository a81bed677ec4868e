/*
 * Data contract asking for view data to be initialised for an owning entity. It names the result
 * view data type and depth and carries the filter inherited from Request. The three-argument
 * constructor supplies an empty filter list so that Filter is not null on that path, and ToString
 * appends the base filter count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class InitRequest : Request
    {
        /// <summary>
        /// The viewDataTypeId given here is stored as ResultViewDataTypeId.
        /// </summary>
        public InitRequest(string viewDataTypeId, EntityId ownerEntityId, int depth) 
            : this(viewDataTypeId, ownerEntityId, depth, new List<string>())
        {
        }

        public InitRequest(string resultViewDataTypeId, EntityId ownerEntityId, int depth, IEnumerable<string> filter)
            : base(filter)
        {
            OwnerEntityId = ownerEntityId;
            ResultViewDataTypeId = resultViewDataTypeId; 
            ResultViewDataDepth = depth;
        }

        [DataMember]
        public EntityId OwnerEntityId { get; private set; }

        [DataMember]
        public string ResultViewDataTypeId { get; set; }

        [DataMember]
        public int ResultViewDataDepth { get; set; }

        public override string ToString()
        {
            return String.Format("InitRequest: ViewDataTypeId={0}, OwnerEntityId={1}, ResultViewDataDepth={2}, {3}",
                                 ResultViewDataTypeId,
                                 OwnerEntityId,
                                 ResultViewDataDepth,
                                 base.ToString());
        }
    }
}
