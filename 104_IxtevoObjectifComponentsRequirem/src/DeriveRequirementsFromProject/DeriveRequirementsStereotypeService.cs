/*
 * Checks whether the project-specific stereotypes used by the selected source requirements exist
 * in the context (target) project, before requirements are derived into it. Optionally it also
 * checks the stereotypes of linked test cases and attachments, and of the packages or products
 * that contain these items. EvaluateStereoTypes parses the input ids and collects related item ids
 * through raw SQL run in id batches. It then looks up each stereotype by name in the context
 * project and records the names that are missing or whose hierarchy differs in the two public
 * lists, which callers read after the call returns.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal class DeriveRequirementsStereotypeService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(DeriveRequirementsStereotypeService));
        /// <summary>
        /// Largest number of ids put into one SQL IN clause; id lists are cut with Slice at this
        /// size and one query runs per slice.
        /// </summary>
        private const int InClauseElementLength = 2000;

        /// <summary>
        /// These three hold SQL templates with string.Format placeholders, built once in the static
        /// constructor and filled per batch.
        /// </summary>
        private static readonly string ContextElementStereoTypeIdQuery;
        private static readonly string ParentStereoTypeIdQuery;
        private static readonly string DomainAssociatedItemIdQuery;

        private readonly RiaSession _riaSession;
        private readonly ISession _session;
        private readonly Project _sourceProject;
        private readonly Project _contextProject;
        private readonly bool _createRequirementsHierarchically;
        private readonly bool _createAttachments;
        private readonly bool _createTestCases;
        private readonly List<EntityId> _sourceRequirementEntityIds;
        /// <summary>
        /// Stays empty unless test cases are requested; later concatenations then add nothing.
        /// </summary>
        private List<long> _sourceTestCases = new List<long>();
        /// <summary>
        /// Stays empty unless attachments are requested.
        /// </summary>
        private List<long> _sourcAttachments = new List<long>();

        static DeriveRequirementsStereotypeService()
        {
            // One builder is shared by all three template methods, so each of them must call Clear
            // first or would carry over the previous query's text.
            var queryBuilder = new StringBuilder();

            ParentStereoTypeIdQuery = GetParentStereoTypeIdQuery(queryBuilder);
            DomainAssociatedItemIdQuery = GetDomainAssociatedItemIdQuery(queryBuilder);
            ContextElementStereoTypeIdQuery = GetContextElementStereoTypeIdQuery(queryBuilder);
        }

        private static string GetParentStereoTypeIdQuery(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT parent.[StereoTypeID] FROM [IElement] child");
            // Finds ancestors by prefix: a parent matches when the child's HierarchicalOwnerId
            // starts with the parent's. The child also matches itself, so its own stereotype is
            // returned when its type is in {1}.
            queryBuilder.AppendLine("JOIN [IElement] parent ON child.HierarchicalOwnerId LIKE parent.HierarchicalOwnerId + '%'");
            queryBuilder.AppendLine("JOIN [IStereoType] parent_st ON parent_st.[IStereoTypeID] = parent.[StereoTypeID]");
            // {0} takes the child element ids and {1} the quoted entity type names; only
            // stereotypes with a ParentAsProjectID, meaning project-specific ones, are returned.
            queryBuilder.AppendLine("WHERE child.[IElementID] IN ({0}) AND parent.[EntityTypeName] IN ({1}) AND parent_st.[ParentAsProjectID] IS NOT NULL");

            return queryBuilder.ToString();
        }

        private static string GetDomainAssociatedItemIdQuery(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            // {0} is the column read from the far end of the relationship, {2} the column matched
            // against the ids in {3}, and {1} the quoted subtype names.
            queryBuilder.AppendLine("SELECT DISTINCT dr.[{0}] FROM [IDomainDependency] dd");
            queryBuilder.AppendLine("JOIN [IDependsRelationship] dr ON dr.[IDependsRelationshipID] = dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("JOIN [IElement] asso ON asso.[IElementID] = dr.[{0}]");
            queryBuilder.AppendLine("WHERE dd.[SubTypeName] IN ({1})");
            queryBuilder.AppendLine("AND dr.[{2}] IN ({3})");
            // The owner prefix is bound as a named parameter rather than formatted into the text,
            // and limits results to items under one project hierarchy.
            queryBuilder.AppendLine("AND asso.[HierarchicalOwnerId] LIKE :hierarchicalOwnerIdPrefix");

            return queryBuilder.ToString();
        }

        private static string GetContextElementStereoTypeIdQuery(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            // Returns the project-specific stereotypes of the listed elements themselves, not of
            // their ancestors.
            queryBuilder.AppendLine("SELECT DISTINCT item.[StereoTypeID] FROM [IElement] item");
            queryBuilder.AppendLine("JOIN [IStereoType] item_st ON item_st.[IStereoTypeID] = item.[StereoTypeID]");
            queryBuilder.AppendLine("WHERE item.[IElementID] IN ({0}) and item_st.[ParentAsProjectID] IS NOT NULL");

            return queryBuilder.ToString();
        }

        public DeriveRequirementsStereotypeService(RiaSession session, DeriveRequirementsFromProjectRequirementsInfoViewData inputViewData)
        {
            _riaSession = session;
            _session = _riaSession.GetNHibernateSession();
            // EntityId names the context project that receives the requirements, and
            // SourceProjectId the project they come from.
            _contextProject = _riaSession.QueryEntity<Project>(inputViewData.EntityId);
            _sourceProject = _riaSession.QueryEntity<Project>(inputViewData.SourceProjectId);
            _createRequirementsHierarchically = inputViewData.CreateRequirementsHierarchically;
            _createAttachments = inputViewData.CreateAttachments;
            _createTestCases = inputViewData.CreateTestCases;
            _sourceRequirementEntityIds = inputViewData.SourceRequirementIds;
            ContextMissingStereoTypes = new List<string>();
            ContextStereoTypesWithWrongHierarchy = new List<string>();
        }
        public List<string> ContextMissingStereoTypes { get; }
        public List<string> ContextStereoTypesWithWrongHierarchy { get; }

        public void EvaluateStereoTypes()
        {
            var sourceRequirementIds = GetSourceRequirementIds(_sourceRequirementEntityIds);
            // Both id lists come from the same input entity ids.
            var sourceRequirementStereoTypeIds = GetSourceRequirementStereoTypeIds(_sourceRequirementEntityIds);
            CollectAllProjectSpecificStereoTypes(sourceRequirementIds, sourceRequirementStereoTypeIds);
        }

        private void CollectAllProjectSpecificStereoTypes(List<long> sourceRequirementIds, List<long> contextStereoTypeIds)
        {
            _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... verifying stereotypes...");
            // sourceItemIds gathers items whose own stereotype is checked. parentItemIds gathers
            // items whose containers are checked, and includes requirements only when they are
            // created hierarchically.
            var sourceItemIds = sourceRequirementIds.ToList();
            var parentItemIds = new List<long>();
            if (_createRequirementsHierarchically)
            {
                parentItemIds = sourceRequirementIds.ToList();
            }

            if (_createTestCases)
            {
                _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... processing test cases...");
                // With isContextClient false the requirement ids are matched on ServerElementID,
                // so the test cases are the client side of the verify relationship.
                _sourceTestCases = GetAttachedItemIds(sourceRequirementIds, isContextClient: false, _sourceProject.HierarchicalOwnerId, new[] { "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp" });

                sourceItemIds = sourceItemIds.Concat(_sourceTestCases).ToList();
                parentItemIds = parentItemIds.Concat(_sourceTestCases).ToList();
                _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... processing test cases finished");
            }

            if (_createAttachments)
            {
                _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... processing attachments...");
                // Attachments are searched for requirements and test cases together; when test
                // cases are off, _sourceTestCases is empty and only requirements are used.
                var sourceItemIdsRequirementAndTestCases = sourceRequirementIds.Concat(_sourceTestCases).ToList();
                // With isContextClient true the items are matched as clients, so the attachments
                // are read from ServerElementID.
                _sourcAttachments = GetAttachedItemIds(sourceItemIdsRequirementAndTestCases, isContextClient: true, _sourceProject.HierarchicalOwnerId, new[] { "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship" });

                sourceItemIds = sourceItemIds.Concat(_sourcAttachments).ToList();
                parentItemIds = parentItemIds.Concat(_sourcAttachments).ToList();
                _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... processing attachments finished");
            }

            var contextElementStereoTypeIds = GetContextElementsProjectSpecificStereoTypeIds(sourceItemIds);
            var parentStereoTypeIds = GetParentProjectSpecificStereoTypeIds(parentItemIds);
            _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... evaluating stereotypes...");
            // The two lists are evaluated separately, so a stereotype found in both can be added
            // twice to the result lists.
            EvaluateTargetProjectStereoTypes(contextElementStereoTypeIds);
            EvaluateTargetProjectStereoTypes(parentStereoTypeIds);
            _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... evaluating stereotypes finished");
            _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... verifying stereotypes finished");
        }

        private List<long> GetSourceRequirementIds(List<EntityId> sourceRequirementEntityIds)
        {
            // Duplicate ids are removed while still strings, then parsed; long.Parse throws on any
            // id that is not numeric.
            return sourceRequirementEntityIds
                .Select(i => i.Id)
                .Distinct()
                .Select(i => long.Parse(i))
                .ToList();
        }

        private List<long> GetSourceRequirementStereoTypeIds(List<EntityId> sourceRequirementEntityIds)
        {
            return sourceRequirementEntityIds
                .Select(i => i.StereoTypeId)
                .Distinct()
                .Select(i => long.Parse(i))
                .ToList();
        }

        private List<long> GetAttachedItemIds(List<long> contextItems, bool isContextClient, string hierarchicalOwnerId, params string[] subtypeNames)
        {
            var result = new HashSet<long>();
            // The column matched against contextItems and the column returned are swapped by the
            // flag, e.g. false matches ServerElementID and returns ClientElementID.
            var contextColumn = isContextClient ? "ClientElementID" : "ServerElementID";
            var otherColumn = isContextClient ? "ServerElementID" : "ClientElementID";
            // Each subtype name is wrapped in single quotes and comma-joined, so names A and B
            // become 'A','B' for the IN clause.
            var subtypeNameCondition = string.Join(",", subtypeNames.Select(i => $"'{i}'"));

            foreach (var slicedIds in contextItems.Slice(InClauseElementLength))
            {
                var query = string.Format(DomainAssociatedItemIdQuery,
                    otherColumn,
                    subtypeNameCondition,
                    contextColumn,
                    string.Join(",", slicedIds));
                var queryResult = _session.CreateSQLQuery(query)
                    .SetString("hierarchicalOwnerIdPrefix", hierarchicalOwnerId + "%")
                    .List<long>();
                // The HashSet removes ids that appear in more than one batch.
                result.AddRange(queryResult);
            }
            return result.ToList();
        }

        private List<long> GetParentProjectSpecificStereoTypeIds(List<long> contextElementIds)
        {
            // Returning early avoids building an empty IN () clause, which SQL would reject.
            if (contextElementIds.Count == 0)
            {
                return new List<long>();
            }
            var result = new HashSet<long>();
            foreach (var slicedIds in contextElementIds.Slice(InClauseElementLength))
            {
                var query = string.Format(ParentStereoTypeIdQuery,
                                          string.Join(",", slicedIds),
                                          "'IPackage','DirectoryProduct'");
                var queryResult = _session.CreateSQLQuery(query).List<long>();
                result.AddRange(queryResult);
            }
            return result.ToList();
        }

        private List<long> GetContextElementsProjectSpecificStereoTypeIds(List<long> contextElementIds)
        {
            // Same empty-input guard as in the parent query, for the same reason.
            if (contextElementIds.Count == 0)
            {
                return new List<long>();
            }
            var result = new HashSet<long>();
            foreach (var slicedIds in contextElementIds.Slice(InClauseElementLength))
            {
                var query = string.Format(ContextElementStereoTypeIdQuery,
                                          string.Join(",", slicedIds));
                var queryResult = _session.CreateSQLQuery(query).List<long>();
                result.AddRange(queryResult);
            }
            return result.ToList();
        }

        private void EvaluateTargetProjectStereoTypes(List<long> projectSpecificStereoTypeIds)
        {
            foreach (var stereoTypeId in projectSpecificStereoTypeIds)
            {
                // Loads the source stereotype by id to get its name, which is the only key used to
                // find its counterpart.
                var sourceStereoType = _riaSession.QueryEntity<IStereoType>(stereoTypeId);
                // Looks for a stereotype with the same name that the context project can use,
                // either project-specific or global; if none is found, the name is recorded as
                // missing and the hierarchy check is skipped.
                if (!_riaSession.TryGetContextOrGlobalStereoType(sourceStereoType.Name, _contextProject, out IStereoType targetStereoType))
                {
                    _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... stereotype '{sourceStereoType.Name}' does not exist in target project '{_contextProject.Name}'");
                    ContextMissingStereoTypes.Add(sourceStereoType.Name);
                    continue;
                }
                // The two hierarchies are compared with !=, and any difference records the
                // stereotype as being in the wrong hierarchy.
                var sourceStereoTypeHierarchy = sourceStereoType.GetStereoTypeHierarchy(_riaSession);
                var targetStereoTypeHierarchy = targetStereoType.GetStereoTypeHierarchy(_riaSession);
                if (sourceStereoTypeHierarchy != targetStereoTypeHierarchy)
                {
                    _logger.Info($"Derive requirements from '{_sourceProject.Name}' project... stereotype '{sourceStereoType.Name}' exists in target project '{_contextProject.Name}', but in different hierarchy (source: {sourceStereoTypeHierarchy}, target: {targetStereoTypeHierarchy}).");
                    ContextStereoTypesWithWrongHierarchy.Add(targetStereoType.Name);
                }
            }
        }
    }
}
