/*
 * Data shapes for a database statistics report: DatabaseStatisticsReport holds totals for the
 * whole database and for projects, for current entities and for their revisions, plus a
 * ProjectSummary list and a ProjectRevisionSummary list. Each ProjectSummary groups per-type
 * entity counts in three EntitiesSummary values and stereotype details in a StereoTypesSummary.
 * List properties are created in constructors and have private setters, so they are never null on
 * a new object and callers fill them with Add rather than replacing them. The nested summary
 * properties of ProjectSummary start null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.DatabaseStatisticsReportObjects
{
    public class DatabaseStatisticsReport
    {
        public DatabaseStatisticsReport()
        {
            Projects = new List<ProjectSummary>();
            ProjectRevisions = new List<ProjectRevisionSummary>();
        }
        public string DatabaseName { get; set; }

        public DateTime ReportDate { get; set; }

        public bool IsAutoClose { get; set; }

        /// <summary>
        /// Six current-entity totals for the whole database; the three groups that follow repeat
        /// the same six kinds for revisions and for project scope, each set independently.
        /// </summary>
        public long ElementsInDatabase { get; set; }
        public long ElementPropertiesInDatabase { get; set; }
        public long DomainElementsInDatabase { get; set; }
        public long DomainElementPropertiesInDatabase { get; set; }
        public long DomainDependenciesInDatabase { get; set; }
        public long DomainDependencyPropertiesInDatabase { get; set; }


        public long ElementRevisionsInDatabase { get; set; }
        public long ElementPropertyRevisionsInDatabase { get; set; }
        public long DomainElementRevisionsInDatabase { get; set; }
        public long DomainElementPropertyRevisionsInDatabase { get; set; }
        public long DomainDependencyRevisionsInDatabase { get; set; }
        public long DomainDependencyPropertyRevisionsInDatabase { get; set; }


        public long ElementsInProjects { get; set; }
        public long ElementPropertiesInProjects { get; set; }
        public long DomainElementsInProjects { get; set; }
        public long DomainElementPropertiesInProjects { get; set; }
        public long DomainDependenciesInProjects { get; set; }
        public long DomainDependencyPropertiesInProjects { get; set; }


        public long ElementRevisionsInProjects { get; set; }
        public long ElementPropertyRevisionsInProjects { get; set; }
        public long DomainElementRevisionsInProjects { get; set; }
        public long DomainElementPropertyRevisionsInProjects { get; set; }
        public long DomainDependencyRevisionsInProjects { get; set; }
        public long DomainDependencyPropertyRevisionsInProjects { get; set; }

        public List<ProjectSummary> Projects { get; private set; }
        public List<ProjectRevisionSummary> ProjectRevisions { get; private set; }
    }

    public class EntitiesSummary
    {
        public EntitiesSummary()
        {
            EntitiesPerType = new List<EntitySummary>();
        }
        public long EntityCount { get; set; }

        public long EntityPropertyCount { get; set; }

        public List<EntitySummary> EntitiesPerType { get; private set; }
    }

    /// <summary>
    /// One entry per entity type name with its count, collected in EntitiesSummary.EntitiesPerType.
    /// </summary>
    public class EntitySummary
    {
        public string Type { get; set; }
        public long Count { get; set; }
    }

    public class ProjectRevisionSummary
    {
        public string Name { get; set; }

        public Guid Uuid { get; set; }

        public long ElementCount { get; set; }
        public long ElementPropertyCount { get; set; }
        public long DomainElementCount { get; set; }
        public long DomainElementPropertyCount { get; set; }
        public long DomainDependencyCount { get; set; }
        public long DomainDependencyPropertyCount { get; set; }
    }

    public class ProjectSummary
    {
        public string Name { get; set; }

        public Guid Uuid { get; set; }

        public string ProjectKind { get; set; }

        /// <summary>
        /// These three start null, since ProjectSummary has no constructor, so a reader must check
        /// them before walking EntitiesPerType.
        /// </summary>
        public EntitiesSummary ElementsSummary { get; set; }
        public EntitiesSummary DomainElementsSummary { get; set; }
        public EntitiesSummary DomainDependenciesSummary { get; set; }

        public StereoTypesSummary StereoTypesSummary { get; set; }
    }

    public class StereoTypesSummary
    {
        public StereoTypesSummary()
        {
            StereoTypes = new List<StereoTypeSummary>();
        }
        public long Count { get; set; }
        /// <summary>
        /// Count is a separate settable value; nothing here keeps it equal to the number of entries
        /// in StereoTypes.
        /// </summary>
        public List<StereoTypeSummary> StereoTypes { get; private set; }
    }

    public class StereoTypeSummary
    {
        public long Id { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// DefaultValue only records metadata that serializers or designers can read to skip
        /// writing a default; it does not set the property, which starts null here and 0 below from
        /// the language defaults.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public long? SuperStereoTypeId { get; set; }
        [System.ComponentModel.DefaultValue(0)]
        public long PropertyTypeCount { get; set; }
    }

}
