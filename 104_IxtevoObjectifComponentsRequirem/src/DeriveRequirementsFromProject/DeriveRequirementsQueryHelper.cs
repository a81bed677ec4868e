/*
 * Loads the source side of a requirement derivation into the shared import cache. It covers source
 * requirements, test cases reached through verify relationships, file products attached to either,
 * and relationships among requirements, and it also maps source requirements to their already
 * derived target requirements. Three raw SQL templates are built once and all return
 * IDependsRelationshipID, ClientElementID, ServerElementID and SubTypeName in that order, which
 * GetRelationshipInfo relies on. Id lists are cut into slices of 2000 before IN queries. Entity
 * loads go through NHibernate criteria limited to elements whose HierarchicalOwnerId starts with
 * the source project's. InitSourceFileProducts takes the test case ids that InitSourceTestCases
 * collects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal class DeriveRequirementsQueryHelper
    {
        /// <summary>
        /// Slice size for id lists, so no IN clause built here holds more than 2000 ids.
        /// </summary>
        private const int InClauseElementLength = 2000;
        /// <summary>
        /// Used only for the drop statements; the CREATE, INSERT and JOIN lines of the template
        /// name #ctxIds literally.
        /// </summary>
        private const string TempTableName = "#ctxIds";

        // parameters: {0} - source elements (technical relationship end), {1} - target element (owner)
        private static readonly string RequirementDeriveRelationshipWithParentQuery;

        // parameters: {0} - source element ids (context ids), {1} - existing sub types (as string list)
        private static readonly string RelationshipsBetweenRequirementsQuery;

        // parameters: {0} - reference role name ("ClientElementId" or "ServerElementID"),
        // {1} - existing sub types (as string list), {2} - context role name ("ClientElementId" or "ServerElementID"),
        // {3} - context ids (as comma separated list); the hierarchical owner id is bound as query parameter
        private static readonly string DependsRelationshipWithRoleQuery;
        /// <summary>
        /// Relationship subtypes counted as links between two requirements: contains, depends and
        /// derived.
        /// </summary>
        private static readonly IList<string> SubTypeNamesOfRelationshipsBetweenRequirements;

        private readonly Project _sourceProject;
        private readonly DeriveRequirementsImportCache _cache;
        private readonly ISession _session;

        /// <summary>
        /// One StringBuilder serves all three templates. Each builder clears it first and takes its
        /// string before the next runs, so their order does not matter.
        /// </summary>
        static DeriveRequirementsQueryHelper()
        {
            var queryBuilder = new StringBuilder();
            DependsRelationshipWithRoleQuery = GetDependsRelationshipWithRoleQuery(queryBuilder);
            RequirementDeriveRelationshipWithParentQuery = GetRequirementDeriveRelationshipWithParentQuery(queryBuilder);
            RelationshipsBetweenRequirementsQuery = GetRelationshipsBetweenRequirementsQuery(queryBuilder);
            SubTypeNamesOfRelationshipsBetweenRequirements = new List<string>
            {
                ContainsReqRship.MappedSubTypeName,
                DependsReqRship.MappedSubTypeName,
                DerivedReqRship.MappedSubTypeName,
            };
        }

        /// <summary>
        /// Placeholders {0} and {2} pick which relationship end is the context and which is the
        /// reference. Only the reference end is checked against the hierarchy, through a LIKE on a
        /// bound prefix pattern.
        /// </summary>
        private static string GetDependsRelationshipWithRoleQuery(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT dr.[IDependsRelationshipID],  " +
                                    "dr.[ClientElementID], dr.[ServerElementID], dd.[SubTypeName] " +
                                    "FROM [IDomainDependency] dd");
            queryBuilder.AppendLine("JOIN [IDependsRelationship] dr ON dr.[IDependsRelationshipID] = dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("JOIN [IElement] reference ON reference.[IElementID] = dr.[{0}]");
            queryBuilder.AppendLine("WHERE dd.[SubTypeName] IN ({1})");
            queryBuilder.AppendLine("AND dr.[{2}] IN ({3})");
            queryBuilder.AppendLine("AND reference.[HierarchicalOwnerId] LIKE :hierarchicalOwnerId");

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Returns derived relationships whose server end is a child of one of the given source
        /// parents and whose client end is a child of the given target owner. So the server is the
        /// source requirement and the client is its derived copy.
        /// </summary>
        private static string GetRequirementDeriveRelationshipWithParentQuery(StringBuilder queryBuilder)
        {
            queryBuilder.Clear();
            queryBuilder.AppendLine("SELECT DISTINCT dr.[IDependsRelationshipID],  " +
                                    "dr.[ClientElementID], dr.[ServerElementID], dd.[SubTypeName] " +
                                    "FROM [IDomainDependency] dd");
            queryBuilder.AppendLine("JOIN [IDependsRelationship] dr ON dr.[IDependsRelationshipID] = dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("JOIN [IElement] clientItem ON clientItem.[IElementID] = dr.[ClientElementID]");
            queryBuilder.AppendLine("JOIN [IElement] clientParent ON clientParent.[IElementID] = clientItem.[OwnerID]");
            queryBuilder.AppendLine("JOIN [IElement] serverItem ON serverItem.[IElementID] = dr.[ServerElementID]");
            queryBuilder.AppendLine("JOIN [IElement] serverParent ON serverParent.[IElementID] = serverItem.[OwnerID]");
            queryBuilder.AppendLine("WHERE dd.[SubTypeName] IN ('" + DerivedReqRship.MappedSubTypeName + "')");
            queryBuilder.AppendLine("AND serverParent.[IElementID] IN ({0})");
            queryBuilder.AppendLine("AND clientParent.[IElementID] = {1}");

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Builds one batch: drop #ctxIds if present, create it, insert the context ids, select,
        /// then drop it again. Joining the temp table once for each end keeps only relationships
        /// with both ends in the set.
        /// </summary>
        private static string GetRelationshipsBetweenRequirementsQuery(StringBuilder queryBuilder)
        {
            var tempTableDropStatement = GetTempTableDropStatement(TempTableName);

            queryBuilder.Clear();
            queryBuilder.AppendLine(tempTableDropStatement);
            queryBuilder.AppendLine("CREATE TABLE #ctxIds (Id BIGINT);");
            queryBuilder.AppendLine("INSERT INTO #ctxIds (Id) VALUES {0};");
            queryBuilder.AppendLine();
            queryBuilder.AppendLine("SELECT DISTINCT dr.[IDependsRelationshipID],  " +
                                    "dr.[ClientElementID], dr.[ServerElementID], dd.[SubtypeName] " +
                                    "FROM [IDomainDependency] dd");
            queryBuilder.AppendLine("JOIN [IDependsRelationship] dr ON dr.[IDependsRelationshipID] = dd.[IDomainDependencyID]");
            queryBuilder.AppendLine("JOIN #ctxIds clientReqs ON clientReqs.[Id] = dr.[ClientElementID]");
            queryBuilder.AppendLine("JOIN #ctxIds serverReqs ON serverReqs.[Id] = dr.[ServerElementID]");
            queryBuilder.AppendLine("WHERE dd.[SubTypeName] IN ({1})");
            queryBuilder.AppendLine();
            queryBuilder.AppendLine(tempTableDropStatement);

            return queryBuilder.ToString();
        }

        private static string GetTempTableDropStatement(string tempTableName)
        {
            // The OBJECT_ID check in tempdb lets the drop run whether or not the table exists.
            return string.Format("IF OBJECT_ID(N'tempdb..{0}', N'U') IS NOT NULL DROP TABLE [{0}];", tempTableName);
        }

        public DeriveRequirementsQueryHelper(ISession session, Project sourceProject, DeriveRequirementsImportCache cache)
        {
            _sourceProject = sourceProject;
            _cache = cache;
            _session = session;
        }

        /// <summary>
        /// Loads requirements in slices of 2000 and wraps each in a Requirement bound to the given
        /// RiaSession. Ids outside the source hierarchy or of another subtype are not returned, so
        /// they never reach the cache.
        /// </summary>
        public void InitSourceRequirements(RiaSession session, List<long> sourceRequirementIds)
        {
            foreach (var requirementSubList in sourceRequirementIds.Slice(InClauseElementLength))
            {
                var criteria = GetItemsInHierarchyCriteria<IDomainElement>(_sourceProject.HierarchicalOwnerId, requirementSubList, typeof(Requirement).FullName);
                var sourceRequirementList = criteria
                    .List<IDomainElement>()
                    .Select(i => new Requirement(session, i));

                foreach (var sourceRequirement in sourceRequirementList)
                {
                    _cache.AddSourceRequirement(sourceRequirement);
                }
            }
        }

        /// <summary>
        /// Single-parent form of the overload below.
        /// </summary>
        public void MapTargetRequirements(long sourceParentId, long targetParentId)
        {
            MapTargetRequirements(new List<long> { sourceParentId }, targetParentId);
        }

        public void MapTargetRequirements(IEnumerable<long> sourceParentIds, long targetParentId)
        {
            // Example: parents 5 and 7 with target owner 42 fill the template as "IN (5,7)" and "=
            // 42".
            var sourceIdsText = string.Join(",", sourceParentIds);
            var queryString = string.Format(RequirementDeriveRelationshipWithParentQuery, sourceIdsText, targetParentId);
            var relInfos = _session.CreateSQLQuery(queryString).List().OfType<object[]>().Select(GetRelationshipInfo);
            foreach (var depInfo in relInfos)
            {
                // Server end first: each source requirement id is mapped to the id of the
                // requirement derived from it.
                _cache.AddTargetRequirementId(depInfo.ServerElementId, depInfo.ClientElementId);
            }
        }

        /// <summary>
        /// Collects test case ids first: for each slice of requirements, verify relationships add
        /// their client ends to the caller's set. The test case entities are then loaded in slices.
        /// The same set instance is returned.
        /// </summary>
        public HashSet<long> InitSourceTestCases(List<long> sourceRequirementIds, HashSet<long> sourceTestCaseIds)
        {
            foreach (var requirementSubList in sourceRequirementIds.Slice(InClauseElementLength))
            {
                QuerySourceTestCaseVerifyRships(requirementSubList.ToArray(), sourceTestCaseIds);
            }

            foreach (var testCaseSubList in sourceTestCaseIds.ToList().Slice(InClauseElementLength))
            {
                // The subtype is given by full name, not through a type reference.
                var criteria = GetItemsInHierarchyCriteria<IDomainElement>(_sourceProject.HierarchicalOwnerId, testCaseSubList, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase");
                foreach (var sourceTestCase in criteria.List<IDomainElement>())
                {
                    _cache.AddSourceTestCase(sourceTestCase);
                }
            }

            return sourceTestCaseIds;
        }

        /// <summary>
        /// File product ids gather from requirement attachments, then from test case attachments,
        /// into the caller's set. The file products are then loaded in slices of 2000.
        /// </summary>
        public void InitSourceFileProducts(List<long> sourceRequirementIds, IList<long> sourceTestCaseIds, HashSet<long> sourceFileProductIds)
        {
            foreach (var requirementSubList in sourceRequirementIds.Slice(InClauseElementLength))
            {
                QuerySourceFileProducts(
                    requirementSubList.ToArray(),
                    RequirementAttachRship.MappedSubTypeName,
                    _cache.AddSourceRequirementAttachRships,
                    sourceFileProductIds);
            }

            foreach (var testCaseSubList in sourceTestCaseIds.ToList().Slice(InClauseElementLength))
            {
                QuerySourceFileProducts(
                    testCaseSubList.ToArray(),
                    "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship",
                    _cache.AddSourceTestCaseAttachRships,
                    sourceFileProductIds);
            }

            foreach (var fileProductSubList in sourceFileProductIds.ToList().Slice(InClauseElementLength))
            {
                var criteria = GetItemsInHierarchyCriteria<FileProduct>(_sourceProject.HierarchicalOwnerId, fileProductSubList, null);
                foreach (var sourceFileProduct in criteria.List<FileProduct>())
                {
                    _cache.AddSourceFileProduct(sourceFileProduct);
                }
            }
        }

        /// <summary>
        /// Requirements are the server end here, so the reference end (the test case client) must
        /// lie in the source hierarchy. The trailing % turns the owner id into a prefix match.
        /// </summary>
        private void QuerySourceTestCaseVerifyRships(long[] requirementIds, HashSet<long> sourceTestCaseIds)
        {
            var queryString = GetDomainDependencyQueryString(
                false,
                requirementIds,
                "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp");
            var relInfos = _session.CreateSQLQuery(queryString)
                .SetString("hierarchicalOwnerId", _sourceProject.HierarchicalOwnerId + "%")
                .List().OfType<object[]>().Select(GetRelationshipInfo);
            foreach (var depInfo in relInfos)
            {
                _cache.AddSourceTestCaseVerifyRships(depInfo);
                sourceTestCaseIds.Add(depInfo.ClientElementId);
            }
        }

        /// <summary>
        /// The ids are inserted by multi-row INSERTs of at most 1000 rows each. Only relationships
        /// with both ends in the given set are returned.
        /// </summary>
        public IList<DeriveRequirementsRelationshipInfo> GetSourceRelationshipsBetweenRequirements(IEnumerable<long> sourceRequirementIds)
        {
            // Numbers the ids and groups them by index / 1000, since SQL Server allows at most
            // 1000 row constructors per INSERT ... VALUES. Groups are joined with a fresh INSERT
            // prefix, and the template supplies the first one. Example: ids 3 and 4 give
            // "(3),(4)"; 2500 ids give groups of 1000, 1000 and 500.
            var idListText = string.Join("; INSERT INTO #ctxIds (Id) VALUES ", sourceRequirementIds
                .Select((i, n) => new { Text = string.Format("({0})", i), Chunk = n / 1000 })
                .GroupBy(x => x.Chunk, x => x.Text)
                .Select(g => string.Join(",", g)));
            // Each subtype name is wrapped in single quotes for the IN list.
            var subtypeListText = string.Join(",", SubTypeNamesOfRelationshipsBetweenRequirements.Select(i => "'" + i + "'"));
            var queryString = string.Format(RelationshipsBetweenRequirementsQuery, idListText, subtypeListText);
            return _session.CreateSQLQuery(queryString).List().OfType<object[]>().Select(GetRelationshipInfo).ToList();
        }

        private void QuerySourceFileProducts(
            long[] contextIds,
            string subtypeName,
            System.Action<DeriveRequirementsRelationshipInfo> addToCacheAction,
            HashSet<long> sourceFileProductIds)
        {
            var queryString = GetDomainDependencyQueryString(
                true,
                contextIds,
                subtypeName);
            // Context ids are the client end, so the file product is the server end and must lie
            // in the source hierarchy.
            var relInfos = _session.CreateSQLQuery(queryString)
                .SetString("hierarchicalOwnerId", _sourceProject.HierarchicalOwnerId + "%")
                .List().OfType<object[]>().Select(GetRelationshipInfo);
            foreach (var depInfo in relInfos)
            {
                // The action decides whether the relationship is cached as a requirement or a test
                // case attachment.
                addToCacheAction.Invoke(depInfo);
                sourceFileProductIds.Add(depInfo.ServerElementId);
            }
        }

        private static DeriveRequirementsRelationshipInfo GetRelationshipInfo(object[] itemProps)
        {
            // order of fields is determined via SQL Query: "SELECT DISTINCT
            // dr.[IDependsRelationshipID],dr.[ClientElementID], dr.[ServerElementID], dd.[SubTypeName]"
            return new DeriveRequirementsRelationshipInfo((long)itemProps[0], (long)itemProps[1], (long)itemProps[2], (string)itemProps[3]);
        }

        /// <summary>
        /// Example: contextIsClient true, ids {1,2}, subtype X gives reference role
        /// ServerElementID, subtype list 'X', and the condition ClientElementID IN (1,2).
        /// </summary>
        private static string GetDomainDependencyQueryString(bool contextIsClient, IList<long> contextIds, params string[] subtypeNames)
        {
            var contextRoleName = contextIsClient ? "ClientElementID" : "ServerElementID";
            var referenceRoleName = contextIsClient ? "ServerElementID" : "ClientElementID";

            var textSubtypeList = string.Join(",", subtypeNames.Select(i => "'" + i + "'"));
            var textIdList = string.Join(",", contextIds);
            return string.Format(DependsRelationshipWithRoleQuery, referenceRoleName, textSubtypeList, contextRoleName, textIdList);
        }

        /// <summary>
        /// Public form that converts the id list to an array for the private overload.
        /// </summary>
        public ICriteria GetItemsInHierarchyCriteria<TType>(string hierarchicalOwnerId, IList<long> itemIds, string subtypeName) where TType : IElement
        {
            return GetItemsInHierarchyCriteria<TType>(hierarchicalOwnerId, itemIds.ToArray(), subtypeName);
        }

        private ICriteria GetItemsInHierarchyCriteria<TType>(string hierarchicalOwnerId, long[] itemIds, string subtypeName) where TType : IElement
        {
            var allRequirementsCriteria = _session.CreateCriteria<TType>()
                .Add(Restrictions.Like("HierarchicalOwnerId", _sourceProject.HierarchicalOwnerId + "%"));

            // The subtype filter applies only to domain element types and a non-empty name.
            // FileProduct loads pass null, so they filter by hierarchy and id alone.
            if (typeof(IDomainElement).IsAssignableFrom(typeof(TType)) && !string.IsNullOrEmpty(subtypeName))
            {
                allRequirementsCriteria.Add(Restrictions.Eq("SubtypeName", subtypeName));
            }

            // Id restriction added last; callers keep itemIds within the slice size.
            allRequirementsCriteria.Add(Restrictions.In("Id", itemIds));

            return allRequirementsCriteria;
        }
    }
}
