/*
 * Data contract for one node of a tree of refresh requests. Each node names a view data instance
 * and its parent, the version and lazy-load state it was seen with, the observed entity ids, and
 * child SubTreeSubRequests. The validating constructors reject invalid instance ids and copy the
 * observed ids. Every constructor initialises SubTreeSubRequests to an empty list, which the
 * helper members below rely on. DontRefresh and RefreshAllLazyChildren have no DataMember
 * attribute, so they are not serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaServiceInterface")]
    public class SubTreeRequest : Request
    {
        /// <summary>
        /// A request built by the server for a row it reaches itself: no instance id, no observed
        /// ids and no sub-requests yet; the caller says the row, depth and properties to refresh.
        /// </summary>
        public SubTreeRequest()
        {
            ObservedEntityIds = new List<EntityId>();
            SubTreeSubRequests = new List<SubTreeRequest>();
        }

        /// <summary>
        /// Supplies an empty filter to the validating constructor.
        /// </summary>
        public SubTreeRequest(ViewDataInstanceId viewDataInstanceId,
                              IEnumerable<EntityId> observedEntityIds,
                              long version,
                              bool areLazyChildrenLoaded,
                              ViewDataInstanceId parentViewDataInstanceId) : this(
                                  viewDataInstanceId, observedEntityIds, version, areLazyChildrenLoaded,
                                  parentViewDataInstanceId, new List<string>())
        {
        }

        public SubTreeRequest(ViewDataInstanceId viewDataInstanceId,
                              IEnumerable<EntityId> observedEntityIds,
                              long version,
                              bool areLazyChildrenLoaded,
                              ViewDataInstanceId parentViewDataInstanceId,
                              IEnumerable<string> filter)
            : base(filter)
        {
            // viewDataInstanceId must not be null, because IsValid is read on it directly. A null
            // parent is allowed; only a non-null parent that is invalid is rejected.
            if (!viewDataInstanceId.IsValid)
                throw new ArgumentException("viewDataId is not valid.");

            if ((parentViewDataInstanceId != null) && (!parentViewDataInstanceId.IsValid))
                throw new ArgumentException("parentViewDataId is not valid.");

            ViewDataInstanceId = viewDataInstanceId;
            // ToList copies the observed ids, so later changes to the caller's sequence do not
            // reach this request; a null sequence throws ArgumentNullException.
            ObservedEntityIds = observedEntityIds.ToList();
            Version = version;
            AreLazyChildrenLoaded = areLazyChildrenLoaded;
            ParentViewDataInstanceId = parentViewDataInstanceId;

            SubTreeSubRequests = new List<SubTreeRequest>();
        }

        [DataMember]
        public long Version { get; set; }

        [DataMember]
        public bool AreLazyChildrenLoaded { get; set; }

        [DataMember]
        public ViewDataInstanceId ViewDataInstanceId { get; set; }

        [DataMember]
        public ViewDataInstanceId ParentViewDataInstanceId { get; set; }

        [DataMember]
        public List<SubTreeRequest> SubTreeSubRequests { get; set; }

        [DataMember]
        public List<EntityId> ObservedEntityIds { get; set; }

        [DataMember]
        public EntityId QueryId { get; set; }

        /// <summary>
        /// Derived from ViewDataInstanceId, so it throws NullReferenceException while that is null,
        /// as it is after the parameterless constructor.
        /// </summary>
        public ViewDataId ViewDataId
        {
            get { return ViewDataInstanceId.ViewDataId; }
        }

        [DataMember]
        public DataServiceKind DataServiceKind { get; set; }

        [DataMember]
        public ViewDataId ContextViewDataId { get; set; }

        [DataMember]
        public int MaxDepth { get; set; }

        [DataMember]
        public IEnumerable<string> RefreshOnlyDependentProperties { get; set; }

        /// <summary>
        /// Not a DataMember, so it is lost in serialization and is false on the receiving side.
        /// </summary>
        public bool DontRefresh { get; set; }

        public bool RefreshAllLazyChildren { get; set; }

        /// <summary>
        /// Lazily projects the instance ids of all children, including those marked DontRefresh.
        /// </summary>
        public IEnumerable<ViewDataInstanceId> SubViewDataInstanceIds
        {
            get { return SubTreeSubRequests.Select(subTreeSubRequest => subTreeSubRequest.ViewDataInstanceId); }
        }

        /// <summary>
        /// The same projection, but it skips children whose DontRefresh is set.
        /// </summary>
        public IEnumerable<ViewDataInstanceId> SubViewDataInstanceIdsToRefresh
        {
            get
            {
                return SubTreeSubRequests.Where(subTreeSubRequest => !subTreeSubRequest.DontRefresh).
                    Select(subTreeSubRequest => subTreeSubRequest.ViewDataInstanceId);
            }
        }

        /// <summary>
        /// Returns the first child whose ViewDataId compares equal by ==, which is reference
        /// equality unless ViewDataId overloads it. With no match, the out value is null and the
        /// result is false.
        /// </summary>
        public bool TryGetSubTreeSubRequest(ViewDataId subViewDataId, out SubTreeRequest subTreeSubRequest)
        {
            subTreeSubRequest = SubTreeSubRequests.FirstOrDefault(request => request.ViewDataId == subViewDataId);
            return subTreeSubRequest != null;
        }


        /// <summary>
        /// Shows only the count of sub-requests, and needs non-null SubTreeSubRequests and Filter.
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                "SubTreeRequest: ViewDataInstanceId={0}, AreLazyChildrenLoaded={1}, Version={2}, ParentViewDataInstanceId={3}, Count SubTreeSubRequests={4}, {5}",
                ViewDataInstanceId,
                AreLazyChildrenLoaded,
                Version,
                ParentViewDataInstanceId,
                SubTreeSubRequests.Count,
                base.ToString());
        }
    }
}
