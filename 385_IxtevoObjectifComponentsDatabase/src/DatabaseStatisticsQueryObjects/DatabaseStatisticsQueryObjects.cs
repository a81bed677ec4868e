/*
 * Row shapes for statistics queries, each implementing IQueryResult: counts per project hid, per
 * project and entity type, and per project and stereotype, plus project rows and stereotype rows,
 * with every count held as a long.
 */
using System;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.DatabaseStatisticsQueryObjects
{
    public class EntityCountPerProjectResult : IQueryResult
    {
        public string ProjectHid { get; set; }

        public long Count { get; set; }
    }

    public class EntityWithTypePerProjectCountResult : IQueryResult
    {
        public string ProjectHid { get; set; }

        public string EntityTypeName { get; set; }

        public long Count { get; set; }
    }

    public class ProjectQueryResult : IQueryResult
    {
        public long Id { get; set; }
        public string Name { get; set; }

        public Guid Uuid { get; set; }

        public string HierarchicalOwnerId { get; set; }

        public string ProjectKind { get; set; }
    }

    public class PropertyTypeCountResult : IQueryResult
    {
        public string ProjectHid { get; set; }

        public long StereoTypeId { get; set; }

        public long PropertyTypeCount { get; set; }
    }

    public class StereoTypePerProjectResult : IQueryResult
    {
        public string ProjectHid { get; set; }

        public long Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a row can carry no super stereotype id; StereoTypeSummary in the report
        /// objects keeps the same nullable type.
        /// </summary>
        public long? SuperStereoTypeId { get; set; }
    }
}
