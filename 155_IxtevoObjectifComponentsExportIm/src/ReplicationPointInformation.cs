/*
 * Describes a replication point and, for an imported entity, finds the matching source point and
 * its counterpart among the target's points. GetSourceReplicationPoint gathers the entity's
 * numeric id and its parents' ids, keeps the linked source points that contain any of them, and
 * picks the newest. GetTargetReplicationPoint then follows that point's link in the direction its
 * kind selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ReplicationPointInformation
    {
        #region Properties

        public Guid Uuid { get; set; }
        public Guid? SourceUuid { get; set; }
        public DateTime Time { get; set; }
        public string Description { get; set; }
        public long Id { get; set; }
        /// <summary>
        /// Ids of the entities contained in the point; the constructor starts it as an empty list,
        /// so Contains in the source lookup never meets null.
        /// </summary>
        public List<long> ReplicationPointEntities { get; set; }
        public ReplicationPointInformationKind ReplicationPointInformationKind { get; set; }

        #endregion Properties

        #region Constructors

        public ReplicationPointInformation()
        {
            ReplicationPointEntities = new List<long>();
        }

        #endregion Constructors

        #region Methods

        public static ReplicationPointInformation GetSourceReplicationPoint(string entityXmiId, EntityIdentifier parentIdentifier, ImportContextBase context)
        {
            // get the entity ID of the entity to resolve and the parent entity, which may be missing if the entity
            // is a globally unique entity.
            List<long> parentIds = new List<long>();
            // Takes the text after the first underscore, e.g. "E_42" gives 42. With no underscore,
            // IndexOf returns -1 and the whole string is parsed. Convert.ToInt64 throws
            // FormatException when that text is not a number.
            parentIds.Add(Convert.ToInt64(entityXmiId.Substring(entityXmiId.IndexOf('_') + 1)));

            if (parentIdentifier != null && !string.IsNullOrWhiteSpace(parentIdentifier.HierarchicalXmiId))
            {
                // The hierarchical id is comma-separated, e.g. "3,7" adds 7 and then 3; the order
                // does not affect the Any test below.
                string[] split = parentIdentifier.HierarchicalXmiId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = split.Count() - 1; i >= 0; i--)
                {
                    parentIds.Add(Convert.ToInt64(split[i]));
                }
            }

            // get all variants that entity exists in
            var sourceRps = context.SourceReplicationPoints
                .Where(bl => (context.TargetReplicationPoints.Any(rp => rp.SourceUuid == bl.Uuid) || context.TargetReplicationPoints.Any(rp => rp.Uuid == bl.SourceUuid)) && parentIds.Any(parentId => bl.ReplicationPointEntities.Contains(parentId)))
                .OrderByDescending(bl => bl.Time);

            // get the source variant that is nearest to the import target variant
            var source = sourceRps.FirstOrDefault();

            // Null when no source point both holds one of the ids and is linked to a target point
            // in either direction; ordering by Time descending makes FirstOrDefault take the
            // latest.
            return source;
        }

        public static ReplicationPointInformation GetTargetReplicationPoint(string entityXmiId, EntityIdentifier parentIdentifier, ImportContextBase context)
        {
            // Null when no source point is found; otherwise the target is resolved from that
            // source point.
            ReplicationPointInformation sourceRp = GetSourceReplicationPoint(entityXmiId, parentIdentifier, context);

            if (sourceRp != null)
                return GetTargetReplicationPoint(sourceRp, context);

            return null;
        }

        public static ReplicationPointInformation GetTargetReplicationPoint(ReplicationPointInformation sourceReplicationPoint, ImportContextBase context)
        {
            // For kinds other than Branch, the target's Uuid is compared with this point's
            // SourceUuid, so a point whose SourceUuid is null matches no target.
            if (sourceReplicationPoint == null)
                return null;

            // match to variant in source project.
            if (sourceReplicationPoint.ReplicationPointInformationKind == ReplicationPointInformationKind.Branch)
            {
                // A branch is found through the target whose SourceUuid refers back to this
                // point's Uuid.
                return context.TargetReplicationPoints.FirstOrDefault(target => target.SourceUuid == sourceReplicationPoint.Uuid);
            }

            // match to source variant in target project
            return context.TargetReplicationPoints.FirstOrDefault(target => target.Uuid == sourceReplicationPoint.SourceUuid);
        }

        #endregion Methods
    }
}
