/*
 * Data contract for inserting one ViewData and naming the type and depth of the result view data
 * to return, optionally with a list of additional SubTreeRequests. The two shorter constructors
 * chain into the five-argument one, and the shortest also supplies an empty filter.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class InsertRequest : Request
    {
        /// <summary>
        /// AdditionalSubTreeRequests stays null on this path and on the next one, so consumers must
        /// handle null rather than expect an empty list.
        /// </summary>
        public InsertRequest(ViewData viewDataToInsert, string resultViewDataTypeId, int depth)
            : this(viewDataToInsert, resultViewDataTypeId, null, depth, new List<string>())
        {
        }

        public InsertRequest(ViewData viewDataToInsert, string resultViewDataTypeId, int depth, IEnumerable<string> filter)
            : this(viewDataToInsert, resultViewDataTypeId, null, depth, filter)
        {
        }

        public InsertRequest(ViewData viewDataToInsert, string resultViewDataTypeId,
                                List<SubTreeRequest> additionalSubTreeRequests, int depth,
                                IEnumerable<string> filter)
            : base(filter)
        {
            ViewDataToInsert = viewDataToInsert;
            ResultViewDataTypeId = resultViewDataTypeId;
            AdditionalSubTreeRequests = additionalSubTreeRequests;
            ResultViewDataDepth = depth;
        }

        [DataMember]
        public ViewData ViewDataToInsert { get; private set; }

        [DataMember]
        public string ResultViewDataTypeId { get; set; }

        [DataMember]
        public List<SubTreeRequest> AdditionalSubTreeRequests { get; set; }

        [DataMember]
        public int ResultViewDataDepth { get; set; }

        /// <summary>
        /// Reads the type id of the inserted ViewData, so it throws if ViewDataToInsert is null;
        /// base.ToString() also needs a non-null Filter.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "InsertRequest: ViewDataToInsertTypeId={0}, ResultViewDataTypeId={1}, ResultViewDataDepth={2}, {3}",
                ViewDataToInsert.ViewDataId.ViewDataTypeId,
                ResultViewDataTypeId,
                ResultViewDataDepth,
                base.ToString());
        }
    }
}
