/*
 * Gathers statistics for one database by running a fixed series of queries through a query
 * processor, parking every result in private fields, and then assembling a
 * DatabaseStatisticsReport from those fields. QueryDatabaseStatics runs the queries first and the
 * report build second, because the build reads the fields that the queries fill. Per-project
 * result rows are tied to a project by matching their ProjectHid against the project's
 * HierarchicalOwnerId. Project revision rows are grouped by Uuid, and their counts are summed over
 * every distinct hierarchical id in the group. Report-wide "InProjects" totals are then summed
 * from the per-project pieces, next to the whole-database counts.
 */
using System;
using log4net;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.DatabaseStatisticsQueryObjects;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.DatabaseStatisticsReportObjects;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{


    /// <summary>
    /// Holds the results of the last query run as instance state, so each call to
    /// QueryDatabaseStatics overwrites the fields, while GenerateReport builds a fresh report
    /// object every time.
    /// </summary>
    public class DatabaseStatisticsReportGenerator
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(DatabaseStatisticsReportGenerator));

        /// <summary>
        /// Built once in the constructor from the connection string; every count and list in this
        /// class comes through it.
        /// </summary>
        private DatabaseStatisticsQueryProcessor _queryProcessor;
        private string _connectionString;

        /// <summary>
        /// Passed to QueryIsAutoClose and copied unchanged into the report's DatabaseName.
        /// </summary>
        private string _databaseName;

        /// <summary>
        /// Whole-database counts filled by ExecuteDatabaseSpecificQueries, one per item type name;
        /// the report carries them beside the per-project sums, for example ElementsInDatabase next
        /// to ElementsInProjects.
        /// </summary>
        private bool _isAutoClose;
        private long _elementsInDatabase;
        private long _elementPropertiesInDatabase;
        private long _domainElementsInDatabase;
        private long _domainElementPropertiesInDatabase;
        private long _domainDependenciesInDatabase;
        private long _domainDependencyPropertiesInDatabase;

        /// <summary>
        /// Revision counterparts of the counts above, also filled from QueryCountOfItems with the
        /// matching revision type name.
        /// </summary>
        private long _elementRevisionsInDatabase;
        private long _elementPropertyRevisionsInDatabase;
        private long _domainElementRevisionsInDatabase;
        private long _domainElementPropertyRevisionsInDatabase;
        private long _domainDependencyRevisionsInDatabase;
        private long _domainDependencyPropertyRevisionsInDatabase;

        /// <summary>
        /// Start as empty lists and are replaced wholesale by the return values in ExecuteQueries,
        /// not appended to.
        /// </summary>
        private IList<ProjectQueryResult> _projects = new List<ProjectQueryResult>();
        IList<StereoTypePerProjectResult> _stereoTypesPerProject = new List<StereoTypePerProjectResult>();
        IList<PropertyTypeCountResult> _propertyTypeCount = new List<PropertyTypeCountResult>();
        private IList<EntityCountPerProjectResult> _elementEntityCountPerProject = new List<EntityCountPerProjectResult>();
        private IList<EntityWithTypePerProjectCountResult> _elementEntityWithTypeCountPerProject = new List<EntityWithTypePerProjectCountResult>();
        private IList<EntityCountPerProjectResult> _propertyEntityCountPerProject = new List<EntityCountPerProjectResult>();
        private IList<EntityWithTypePerProjectCountResult> _domainElementEntityWithTypeCountPerProject = new List<EntityWithTypePerProjectCountResult>();
        private IList<EntityCountPerProjectResult> _domainElementPropertyEntityCountPerProject = new List<EntityCountPerProjectResult>();
        private IList<EntityWithTypePerProjectCountResult> _domainDependencyEntityWithTypeCountPerProject = new List<EntityWithTypePerProjectCountResult>();
        private IList<EntityCountPerProjectResult> _domainDependencyPropertyEntityCountPerProject = new List<EntityCountPerProjectResult>();

        /// <summary>
        /// Project rows queried with isRevision set to true; several rows may share one Uuid, which
        /// is why GenerateReportProjectRevisionInfos groups them before counting.
        /// </summary>
        private IList<ProjectQueryResult> _projectRevisions = new List<ProjectQueryResult>();
        IList<EntityCountPerProjectResult> _elementRevisionEntityCountPerProject = new List<EntityCountPerProjectResult>();
        IList<EntityCountPerProjectResult> _propertyRevisionEntityCountPerProject = new List<EntityCountPerProjectResult>();
        IList<EntityCountPerProjectResult> _domainElementRevisionEntityCountPerProject = new List<EntityCountPerProjectResult>();
        IList<EntityCountPerProjectResult> _domainElementPropertyRevisionEntityCountPerProject = new List<EntityCountPerProjectResult>();
        IList<EntityCountPerProjectResult> _domainDependencyRevisionEntityCountPerProject = new List<EntityCountPerProjectResult>();
        IList<EntityCountPerProjectResult> _domainDependencyPropertyRevisionEntityCountPerProject = new List<EntityCountPerProjectResult>();

        /// <summary>
        /// Only stores the inputs and builds the query processor; no query runs until
        /// QueryDatabaseStatics is called.
        /// </summary>
        public DatabaseStatisticsReportGenerator(string connectionString, string databaseName)
        {
            _queryProcessor = new DatabaseStatisticsQueryProcessor(connectionString);
            _connectionString = connectionString;
            _databaseName = databaseName;
        }

        /// <summary>
        /// Public entry point: ExecuteQueries must come before GenerateReport, otherwise the report
        /// would be built from the empty lists and zero counts set at construction, or from a
        /// previous run.
        /// </summary>
        public DatabaseStatisticsReport QueryDatabaseStatics()
        {
            ExecuteQueries();
            return GenerateReport();
        }

        /// <summary>
        /// Runs the scalar whole-database queries first, then the project and per-project queries,
        /// then the revision queries. There is no exception handling here, so a failing query
        /// propagates to the caller, leaves the fields partly updated and skips the "finished" log
        /// entry.
        /// </summary>
        private void ExecuteQueries()
        {
            _logger.Info("Collecting of statistic data started...");

            ExecuteDatabaseSpecificQueries();


            // The same project query serves both current projects and project revisions; only the
            // isRevision flag differs between this call and the one for _projectRevisions.
            _projects = this._queryProcessor.ExecuteProjectQuery(isRevision: false);
            _stereoTypesPerProject = this._queryProcessor.ExecuteStereoTypePerProjectQuery();
            _propertyTypeCount = this._queryProcessor.ExecutePropertyTypeCountQuery();
            _elementEntityCountPerProject = _queryProcessor.ExecuteElementEntityCountPerProject();
            _elementEntityWithTypeCountPerProject = _queryProcessor.ExecuteElementEntityWithTypeCountPerProject();
            _propertyEntityCountPerProject = _queryProcessor.ExecutePropertyCountPerProject();
            _domainElementEntityWithTypeCountPerProject = _queryProcessor.ExecuteDomainElementEntityWithTypeCountPerProject();
            _domainElementPropertyEntityCountPerProject = _queryProcessor.ExecuteDomainElementPropertyCountPerProject();
            _domainDependencyEntityWithTypeCountPerProject = _queryProcessor.ExecuteDomainDependencyEntityWithTypeCountPerProject();
            _domainDependencyPropertyEntityCountPerProject = _queryProcessor.ExecuteDomainDependencyPropertyCountPerProject();

            // Revision project rows feed only GenerateReportProjectRevisionInfos, together with
            // the six revision count lists fetched below.
            _projectRevisions = this._queryProcessor.ExecuteProjectQuery(isRevision: true);

            _elementRevisionEntityCountPerProject = _queryProcessor.ExecuteElementRevisionEntityCountPerProject();
            _propertyRevisionEntityCountPerProject = _queryProcessor.ExecutePropertyRevisionCountPerProject();
            _domainElementRevisionEntityCountPerProject = _queryProcessor.ExecuteDomainElementRevisionEntityCountPerProject();
            _domainElementPropertyRevisionEntityCountPerProject = _queryProcessor.ExecuteDomainElementPropertyRevisionCountPerProject();
            _domainDependencyRevisionEntityCountPerProject = _queryProcessor.ExecuteDomainDependencyRevisionEntityCountPerProject();
            _domainDependencyPropertyRevisionEntityCountPerProject = _queryProcessor.ExecuteDomainDependencyPropertyRevisionCountPerProject();

            _logger.Info("Collecting of statistic data finished...");
        }

        /// <summary>
        /// Each QueryCountOfItems call takes the item type name as a string, so renaming a type
        /// name here changes which items are counted; the results span the whole database
        /// regardless of project.
        /// </summary>
        private void ExecuteDatabaseSpecificQueries()
        {
            // Uses the stored database name rather than the connection string, so the flag
            // describes the named database.
            _isAutoClose = _queryProcessor.QueryIsAutoClose(_databaseName);
            _elementsInDatabase = _queryProcessor.QueryCountOfItems("IElement");
            _elementPropertiesInDatabase = _queryProcessor.QueryCountOfItems("IProperty");
            _domainElementsInDatabase = _queryProcessor.QueryCountOfItems("IDomainElement");
            _domainElementPropertiesInDatabase = _queryProcessor.QueryCountOfItems("IDomainElementProperty");
            _domainDependenciesInDatabase = _queryProcessor.QueryCountOfItems("IDomainDependency");
            _domainDependencyPropertiesInDatabase = _queryProcessor.QueryCountOfItems("IDomainDependencyProperty");

            _elementRevisionsInDatabase = _queryProcessor.QueryCountOfItems("IElementRevision");
            _elementPropertyRevisionsInDatabase = _queryProcessor.QueryCountOfItems("IPropertyRevision");
            _domainElementRevisionsInDatabase = _queryProcessor.QueryCountOfItems("IDomainElementRevision");
            _domainElementPropertyRevisionsInDatabase = _queryProcessor.QueryCountOfItems("IDomainElementPropertyRevision");
            _domainDependencyRevisionsInDatabase = _queryProcessor.QueryCountOfItems("IDomainDependencyRevision");
            _domainDependencyPropertyRevisionsInDatabase = _queryProcessor.QueryCountOfItems("IDomainDependencyPropertyRevision");
        }

        /// <summary>
        /// Copies the scalar counts into the report, stamps it with the current UTC time, then adds
        /// project summaries and project revision summaries, each step also setting its own
        /// "InProjects" totals.
        /// </summary>
        private DatabaseStatisticsReport GenerateReport()
        {
            _logger.Info("Generating of statistic data report started...");
            _logger.Info("Processing queried data started...");

            DatabaseStatisticsReport result = new DatabaseStatisticsReport
            {
                DatabaseName = this._databaseName,
                ReportDate = DateTime.UtcNow,
                IsAutoClose = this._isAutoClose,
                ElementsInDatabase = this._elementsInDatabase,
                ElementPropertiesInDatabase = this._elementPropertiesInDatabase,
                DomainElementsInDatabase = this._domainElementsInDatabase,
                DomainElementPropertiesInDatabase = this._domainElementPropertiesInDatabase,
                DomainDependenciesInDatabase = this._domainDependenciesInDatabase,
                DomainDependencyPropertiesInDatabase = this._domainDependencyPropertiesInDatabase,

                ElementRevisionsInDatabase = this._elementRevisionsInDatabase,
                ElementPropertyRevisionsInDatabase = this._elementPropertyRevisionsInDatabase,
                DomainElementRevisionsInDatabase = this._domainElementRevisionsInDatabase,
                DomainElementPropertyRevisionsInDatabase = this._domainElementPropertyRevisionsInDatabase,
                DomainDependencyRevisionsInDatabase = this._domainDependencyRevisionsInDatabase,
                DomainDependencyPropertyRevisionsInDatabase = this._domainDependencyPropertyRevisionsInDatabase,
            };

            // Project summaries are added before revision summaries; each method sums only the
            // collection it filled itself, so neither depends on the other's output.
            GenerateReportProjectInfos(result);
            GenerateReportProjectRevisionInfos(result);

            _logger.Info("Processing queried data finished...");
            _logger.Info("Generating of statistic data report finished...");

            return result;
        }

        /// <summary>
        /// For each current project, builds element, domain element and domain dependency summaries
        /// plus a stereotype summary, all filtered by the project's HierarchicalOwnerId, then adds
        /// the result to report.Projects.
        /// </summary>
        private void GenerateReportProjectInfos(DatabaseStatisticsReport report)
        {
            foreach (ProjectQueryResult queryProject in _projects)
            {
                ProjectSummary projectSummary = new ProjectSummary
                {
                    Name = queryProject.Name,
                    Uuid = queryProject.Uuid,
                    ProjectKind = queryProject.ProjectKind

                };

                // Each entity summary pairs a per-type count list with the matching property count
                // list, so the two lists passed must describe the same kind of entity.
                projectSummary.ElementsSummary = GenerateProjectEntitySummary(queryProject.HierarchicalOwnerId,
                                                                              _elementEntityWithTypeCountPerProject,
                                                                              _propertyEntityCountPerProject);

                projectSummary.DomainElementsSummary = GenerateProjectEntitySummary(queryProject.HierarchicalOwnerId,
                                                                                    _domainElementEntityWithTypeCountPerProject,
                                                                                    _domainElementPropertyEntityCountPerProject);

                projectSummary.DomainDependenciesSummary = GenerateProjectEntitySummary(queryProject.HierarchicalOwnerId,
                                                                                        _domainDependencyEntityWithTypeCountPerProject,
                                                                                        _domainDependencyPropertyEntityCountPerProject);

                projectSummary.StereoTypesSummary = GenerateProjectStereoTypeSummary(queryProject.HierarchicalOwnerId,
                                                                                     _stereoTypesPerProject,
                                                                                     _propertyTypeCount);

                report.Projects.Add(projectSummary);
            }

            // Report-wide totals are plain sums over the project summaries; for two projects with
            // 10 and 5 elements ElementsInProjects becomes 15, and with no projects every total is
            // 0.
            var projectElementSummaries = report.Projects.Select(p => p.ElementsSummary).ToList();

            report.ElementsInProjects = projectElementSummaries.Sum(p => p.EntityCount);
            report.ElementPropertiesInProjects = projectElementSummaries.Sum(p => p.EntityPropertyCount);

            var projectDomainElementSummaries = report.Projects.Select(p => p.DomainElementsSummary).ToList();

            report.DomainElementsInProjects = projectDomainElementSummaries.Sum(p => p.EntityCount);
            report.DomainElementPropertiesInProjects = projectDomainElementSummaries.Sum(p => p.EntityPropertyCount);

            var projectDomainDependencySummaries = report.Projects.Select(p => p.DomainDependenciesSummary).ToList();

            report.DomainDependenciesInProjects = projectDomainDependencySummaries.Sum(p => p.EntityCount);
            report.DomainDependencyPropertiesInProjects = projectDomainDependencySummaries.Sum(p => p.EntityPropertyCount);
        }

        /// <summary>
        /// Filters the per-type rows down to one project, adds one EntitySummary per row and adds
        /// up their counts; property rows for the same project are summed separately. Example: rows
        /// (TypeA, 3) and (TypeB, 4) give EntityCount 7 and two entries. A project with no rows
        /// gets EntityCount 0 and an empty EntitiesPerType, and two rows with the same type name
        /// appear as two separate entries.
        /// </summary>
        private EntitiesSummary GenerateProjectEntitySummary(string hierarchicalOwnerId,
                                                             IList<EntityWithTypePerProjectCountResult> elementEntityWithTypeCountPerProject,
                                                             IList<EntityCountPerProjectResult> propertyEntityCountPerProject)
        {
            EntitiesSummary summary = new EntitiesSummary();

            var contextElementEntityWithTypeCountPerProject = elementEntityWithTypeCountPerProject
                                                              .Where(i => i.ProjectHid == hierarchicalOwnerId);

            // Accumulated in the same pass that builds the per-type entries, so EntityCount always
            // equals the sum of the listed per-type counts.
            long entityCount = 0;
            foreach (var count in contextElementEntityWithTypeCountPerProject)
            {
                entityCount += count.Count;
                summary.EntitiesPerType.Add(new EntitySummary
                {
                    Type = count.EntityTypeName,
                    Count = count.Count,
                });
            }
            summary.EntityCount = entityCount;
            // Sum over an empty filtered sequence returns 0, so a project without property rows
            // reports 0 rather than failing.
            long entityPropertyCount = propertyEntityCountPerProject
                                       .Where(i => i.ProjectHid == hierarchicalOwnerId)
                                       .Sum(pc => pc.Count);
            summary.EntityPropertyCount = entityPropertyCount;

            return summary;
        }

        /// <summary>
        /// Collects the stereotype rows of one project; Count is the number of those rows, and each
        /// stereotype gets the property type count found for its project and id.
        /// </summary>
        private StereoTypesSummary GenerateProjectStereoTypeSummary(string queriedProjectHierarchicalOwnerId,
                                                                    IList<StereoTypePerProjectResult> stereoTypesPerProject,
                                                                    IList<PropertyTypeCountResult> propertyTypeCount)
        {
            var contextProjectStereoTypes = stereoTypesPerProject.Where(st => st.ProjectHid == queriedProjectHierarchicalOwnerId).ToList();
            // The list is materialized with ToList so that LongCount and the loop below filter
            // stereotypesPerProject only once.
            StereoTypesSummary summary = new StereoTypesSummary{ Count = contextProjectStereoTypes.LongCount() };

            foreach (var contextStereoType in contextProjectStereoTypes)
            {
                StereoTypeSummary stereoTypeSummary = new StereoTypeSummary
                {
                    Id = contextStereoType.Id,
                    Name = contextStereoType.Name,
                    SuperStereoTypeId = contextStereoType.SuperStereoTypeId
                };

                // Matches on both project id and stereotype id, so equal stereotype ids in
                // different projects stay apart; if several rows match, only the first one is
                // used.
                var contextStereoTypePropertyType = propertyTypeCount
                                                    .FirstOrDefault(pt => pt.ProjectHid == contextStereoType.ProjectHid &&
                                                                          pt.StereoTypeId == contextStereoType.Id);
                // No matching row leaves FirstOrDefault with null, which the null-conditional and
                // coalescing operators turn into a count of 0.
                stereoTypeSummary.PropertyTypeCount = contextStereoTypePropertyType?.PropertyTypeCount ?? 0;

                summary.StereoTypes.Add(stereoTypeSummary);
            }

            return summary;
        }

        /// <summary>
        /// Groups project revision rows by Uuid, so each project yields one ProjectRevisionSummary
        /// however many revision rows it has; each count is summed over all hierarchical ids seen
        /// for that Uuid.
        /// </summary>
        private void GenerateReportProjectRevisionInfos(DatabaseStatisticsReport report)
        {
            foreach (IGrouping<Guid, ProjectQueryResult> projectRevisionsGroupedByProjectUuid in _projectRevisions.GroupBy(p => p.Uuid))
            {
                ProjectRevisionSummary projectRevisionSummary = new ProjectRevisionSummary
                {
                    Uuid = projectRevisionsGroupedByProjectUuid.Key
                };

                // Distinct keeps a repeated hierarchical id from being counted twice. Example: ids
                // h1, h1, h2 become [h1, h2]; with element revision rows totalling 2 for h1 and 3
                // for h2, ElementCount is 5.
                List<string> projectHids = projectRevisionsGroupedByProjectUuid.Select(pr => pr.HierarchicalOwnerId).Distinct().ToList();
                projectRevisionSummary.ElementCount = QueryRevisionElementCount(projectHids, _elementRevisionEntityCountPerProject);
                projectRevisionSummary.ElementPropertyCount = QueryRevisionElementCount(projectHids, _propertyRevisionEntityCountPerProject);

                projectRevisionSummary.DomainElementCount = QueryRevisionElementCount(projectHids, _domainElementRevisionEntityCountPerProject);
                projectRevisionSummary.DomainElementPropertyCount = QueryRevisionElementCount(projectHids, _domainElementPropertyRevisionEntityCountPerProject);

                projectRevisionSummary.DomainDependencyCount = QueryRevisionElementCount(projectHids, _domainDependencyRevisionEntityCountPerProject);
                projectRevisionSummary.DomainDependencyPropertyCount = QueryRevisionElementCount(projectHids, _domainDependencyPropertyRevisionEntityCountPerProject);

                report.ProjectRevisions.Add(projectRevisionSummary);
            }

            // Totals are summed across all revision groups after the loop; with no revision rows
            // every total is 0.
            report.ElementRevisionsInProjects = report.ProjectRevisions.Sum(p => p.ElementCount);
            report.ElementPropertyRevisionsInProjects = report.ProjectRevisions.Sum(p => p.ElementPropertyCount);
            report.DomainElementRevisionsInProjects = report.ProjectRevisions.Sum(p => p.DomainElementCount);
            report.DomainElementPropertyRevisionsInProjects = report.ProjectRevisions.Sum(p => p.DomainElementPropertyCount);
            report.DomainDependencyRevisionsInProjects = report.ProjectRevisions.Sum(p => p.DomainDependencyCount);
            report.DomainDependencyPropertyRevisionsInProjects = report.ProjectRevisions.Sum(p => p.DomainDependencyPropertyCount);
        }
        /// <summary>
        /// Works purely in memory on an already-fetched list: for each hierarchical id it scans the
        /// whole list and adds the matching counts, so ids with no rows contribute 0.
        /// </summary>
        private long QueryRevisionElementCount(List<string> contextProjectHids, IList<EntityCountPerProjectResult> elementRevisionEntityCountPerProject)
        {
            long result = 0;
            foreach (string contextProjectHid in contextProjectHids)
            {
                result += elementRevisionEntityCountPerProject.Where(i => i.ProjectHid == contextProjectHid)
                                                              .Sum(i => i.Count);
            }
            return result;
        }
    }
}
