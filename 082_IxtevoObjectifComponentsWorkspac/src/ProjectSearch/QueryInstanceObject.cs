/*
 * Holds one query instance as a flat record with no logic. It has the instance's id, version,
 * stereotype, name, state, hierarchical owner, context and UUID, followed by matching id, version,
 * stereotype, state and hierarchical owner fields for its owner and for its query type.
 */
using System;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.ProjectSearch
{
    internal class QueryInstanceObject
    {
        public long QueryInstanceId { get; set; }

        public long QueryInstanceVersion { get; set; }

        public long QueryInstanceStereoTypeId { get; set; }

        public string QueryInstanceName { get; set; }

        /// <summary>
        /// The nullable state and context fields can hold null when there is no value, unlike the
        /// plain long ids.
        /// </summary>
        public long? QueryInstanceCurrentStateId { get; set; }

        public string QueryInstanceHierarchicalOwnerId { get; set; }

        public string QueryInstanceContextElementFullName { get; set; }

        public long? QueryInstanceContextStereoTypeId { get; set; }

        public Guid QueryInstanceUuid { get; set; }

        public long QueryInstanceOwnerId { get; set; }

        public long QueryInstanceOwnerVersion { get; set; }

        public long QueryInstanceOwnerStereoTypeId { get; set; }

        public long? QueryInstanceOwnerCurrentStateId { get; set; }

        public string QueryInstanceOwnerHierarchicalOwnerId { get; set; }

        public long QueryInstanceQueryTypeId { get; set; }

        public long QueryInstanceQueryTypeVersion { get; set; }

        public long QueryInstanceQueryTypeStereoTypeId { get; set; }

        public long? QueryInstanceQueryTypeCurrentStateId { get; set; }

        public string QueryInstanceQueryTypeHierarchicalOwnerId { get; set; }
    }
}
