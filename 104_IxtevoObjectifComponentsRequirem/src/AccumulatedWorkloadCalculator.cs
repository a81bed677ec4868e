/*
 * Sums planned workload across the requirement and use case hierarchy reachable from a package.
 * CalculateAccumulatedWorkload widens the package to every package realized by its activities and
 * their child activities. GetRequirementsAndUseCases finds the use case and requirement ids in
 * those packages. GetRelationshipsInHierarchy walks the project's parent/child relationship pairs,
 * which are cached per context element, down from those ids. Workload rows are loaded for the use
 * cases and all reached requirements and linked into parent/child graphs. The result adds up only
 * the rows that IncludeInCalculation accepts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Helper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class AccumulatedWorkloadCalculator
    {
        /// <summary>
        /// Used by the relationship and package queries; the workload queries use the session
        /// passed to CalculateAccumulatedWorkload instead.
        /// </summary>
        private readonly RiaSession _session;

        /// <summary>
        /// One node of the workload graph: an element's planned value and fixed flag, plus links to
        /// the parent and child nodes that have records of their own.
        /// </summary>
        private class HierarchicalWorkloadData
        {
            [NotNull]
            public long ElementId { get; set; }

            [CanBeNull]
            public IEnumerable<HierarchicalWorkloadData> ParentElements { get; set; }

            [CanBeNull]
            public IEnumerable<HierarchicalWorkloadData> ChildElements { get; set; }

            [NotNull]
            public long PlannedValue { get; set; }

            [NotNull]
            public bool IsFixed { get; set; }

            [NotNull]
            public bool IncludeInCalculation
            {
                // ParentElements and ChildElements must be assigned by
                // SetHierarchicalWorkloadDataParentAndChildViewDatas before this runs, because
                // ChildElements is enumerated here.
                get
                {
                    // Takes the ancestors that WithElements yields from ParentElements, following
                    // each ancestor's own ParentElements, and requires that none of them is fixed.
                    bool parentsAreNotFixed = ParentElements.WithElements(parent => parent.ParentElements).All(parent => !parent.IsFixed);

                    // A fixed node counts its own value, and so does a leaf; an unfixed node with
                    // children is left to its descendants. Example: fixed A (10) with child B (4)
                    // gives 10, since B has a fixed parent; if A is not fixed, A is skipped and B
                    // gives 4.
                    return parentsAreNotFixed && (IsFixed || !ChildElements.Any());
                }
            }
        }

        /// <summary>
        /// A directed edge between two element ids, already oriented from parent to child when it
        /// is built.
        /// </summary>
        private class RelationshipIdPair
        {
            [CanBeNull]
            public long ChildId { get; set; }

            [CanBeNull]
            public long ParentId { get; set; }
        }

        /// <summary>
        /// Created lazily and filled per context element id, so each context's relationships are
        /// queried only once for the life of this instance.
        /// </summary>
        private Dictionary<long, List<RelationshipIdPair>> _allRelationshipIdPairsFromProjectById;
        
        /// <summary>
        /// Returns the cached pair list for the context's id, loading and storing it on the first
        /// request.
        /// </summary>
        private List<RelationshipIdPair> GetAllRelationshipIdPairsFromProject([NotNull] IElement context)
        {
            if (_allRelationshipIdPairsFromProjectById == null)
            {
                _allRelationshipIdPairsFromProjectById = new Dictionary<long, List<RelationshipIdPair>>();
            }

            List<RelationshipIdPair> relationships = null;

            if (!_allRelationshipIdPairsFromProjectById.TryGetValue(context.Id, out relationships))
            {
                relationships = LoadAllRelationsIdPairsFromProject(context);
                _allRelationshipIdPairsFromProjectById.Add(context.Id, relationships);
            }

            return relationships;
        }

        public AccumulatedWorkloadCalculator(RiaSession session)
        {
            _session = session;
        }

        /// <summary>
        /// Loads the dependency relationships owned anywhere below the context and turns each row
        /// into one parent/child pair.
        /// </summary>
        private List<RelationshipIdPair> LoadAllRelationsIdPairsFromProject(IElement context)
        {
            var innerQuery = string.Format(
                    "SELECT dr.ServerElementID 'ServerElement', dr.ClientElementID 'ClientElement', drE.OwnerId 'OwnerId', dd.SubtypeName 'SubtypeName' FROM IDomainDependency dd JOIN IDependsRelationship dr on dr.IDependsRelationshipID = dd.IDomainDependencyID JOIN IElement drE on drE.IElementID = dr.IDependsRelationshipID WHERE drE.HierarchicalOwnerId like :hierarchicalOwnerPattern AND (dd.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship' {0} OR dd.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp' )",
                    string.Empty
                );

            // LIKE pattern "<HierarchicalOwnerId>_%" needs at least one more character, so it
            // matches owners strictly below the context and not the context itself.
            var query = _session.GetNHibernateSession().CreateSQLQuery(innerQuery).SetString("hierarchicalOwnerPattern", context.HierarchicalOwnerId + "_%").SetResultTransformer(new AliasToEntityMapResultTransformer());

            var uniqueRelationshipIdPairs = new Dictionary<(long ParentId, long ChildId), RelationshipIdPair>();

            foreach (Hashtable current in query.List().Cast<Hashtable>())
            {
                var serverElementId = (long)current["ServerElement"];
                var clientElementId = (long)current["ClientElement"];
                var ownerId = (long)current["OwnerId"];
                var subtypeName = (string)current["SubtypeName"];
                // The owning element is one end of the relationship; the target is whichever end
                // is not the owner.
                var targetElementId = ownerId == serverElementId ? clientElementId : serverElementId;

                var parentId = ownerId;
                RelationshipIdPair relationshipIdPair = null;
                // For these subtypes the direction is reversed, so the target becomes the parent
                // and the owner the child; every other row keeps the owner as parent.
                if (subtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship" ||
                    subtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp")
                {
                    relationshipIdPair = new RelationshipIdPair { ParentId = targetElementId, ChildId = parentId };
                }
                else
                {
                    relationshipIdPair = new RelationshipIdPair { ParentId = parentId, ChildId = targetElementId };
                }
                var uniqueKey = (relationshipIdPair.ParentId, relationshipIdPair.ChildId);
                // Keyed on (parent, child) so repeated edges collapse; the first row seen for a
                // key is the one kept.
                if (!uniqueRelationshipIdPairs.ContainsKey(uniqueKey))
                {
                    uniqueRelationshipIdPairs[uniqueKey] = relationshipIdPair;
                }
            }

            return uniqueRelationshipIdPairs.Values.ToList();
        }

        /// <summary>
        /// Returns 0 for a null package or when no requirement or use case is found. Returns only
        /// the use case total when the hierarchy holds no requirement ids.
        /// </summary>
        [CanBeNull]
        public long CalculateAccumulatedWorkload(RiaSession session, IPackage package)
        {
            if (package == null)
            {
                return 0L;
            }
            
            IElement context = package.GetElementContext();

            // When the package is realized by activities, the packages realized by those
            // activities and all their child activities replace the single-package list, with
            // duplicates removed.
            var activities = package.ActivityRealizePackageRships.Select(rship => rship.Activity).ToList();

            IList<IPackage> packages = new List<IPackage> { package };

            if (activities.Any())
            {
                packages = activities.WithChildren(a => a.ChildActivities).SelectMany(a => a.ActivityRealizePackageRships).Select(rship => rship.Package).Distinct().ToList();
            }

            GetRequirementsAndUseCases(packages, out var requirementIds, out var useCaseIds);

            // Nothing to sum when neither kind of element was found, so no workload query is run.
            if (!requirementIds.Any() && !useCaseIds.Any())
            {
                return 0L;
            }

            var hierarchicalWorkloadDataRecords = new List<HierarchicalWorkloadData>();

            // Hierarchical planned use case workload
            var plannedUseCaseWorkload = 0L;
            if (useCaseIds.Any())
            {
                // The returned SQL is prefixed to the query so #useCaseIdsTable exists when the
                // SELECT runs; the trailing statement drops it afterwards.
                var useCaseIdsTable = HierarchicalRequirementQuery.CreateTempTable(useCaseIds.Select(cur => cur.ToString()), "useCaseIdsTable");

                var useCaseResult = session.GetNHibernateSession().CreateSQLQuery(useCaseIdsTable +
                           "SELECT useCaseElement.IUseCaseID as 'UseCaseId', useCaseElement.PlannedWorkload as 'PlannedValue', useCaseElement.IsFixed as 'IsFixed' " +
                           "FROM #useCaseIdsTable uc INNER JOIN IUseCase useCaseElement ON useCaseElement.IUseCaseID = uc.Id; " +
                           "If(OBJECT_ID('tempdb..#useCaseIdsTable') Is Not Null) Drop Table #useCaseIdsTable;").SetResultTransformer(new AliasToEntityMapResultTransformer());

                var useCaseWorkloadData = new List<HierarchicalWorkloadData>();
                foreach (Hashtable current in useCaseResult.List().Cast<Hashtable>())
                {
                    var useCaseId = (long)current["UseCaseId"];
                    var plannedValue = (long)current["PlannedValue"];
                    // A missing or non-boolean IsFixed value counts as not fixed.
                    var isFixed = current["IsFixed"] is bool && (bool)current["IsFixed"];

                    useCaseWorkloadData.Add(new HierarchicalWorkloadData
                    {
                        ElementId = useCaseId,
                        PlannedValue = plannedValue,
                        IsFixed = isFixed
                    });
                }

                // Kept separately so it can be returned directly if no requirements turn up below.
                plannedUseCaseWorkload = useCaseWorkloadData.Sum(cur => cur.PlannedValue);
                hierarchicalWorkloadDataRecords.AddRange(useCaseWorkloadData);
            }

            // Hierarchical Relationship Data (Requirement -> Requirements)
            List<RelationshipIdPair> relationships = GetRelationshipsInHierarchy(GetAllRelationshipIdPairsFromProject(context), useCaseIds.Union(requirementIds));

            // Requirement ids are the children of every reached edge plus the directly found
            // requirements. Edge children may also be use case ids, because use cases are among
            // the starting points.
            var allReqIdsInHierarchy = relationships.ToList().Select(cur => cur.ChildId).Union(requirementIds).Distinct().ToList();
            
            if (!allReqIdsInHierarchy.Any())
            {
                return plannedUseCaseWorkload;
            }

            // Hierarchical planned requirement workload
            var hierarchicalWorkloadDataIds = HierarchicalRequirementQuery.CreateTempTable(allReqIdsInHierarchy.Select(cur => cur.ToString()), "requirementIdsTable");
            
            // The INNER JOIN on the PlannedWorkload property drops elements without that property.
            // The LEFT JOIN on IsFixed keeps them when the flag is absent, yielding null, which is
            // read as false.
            var requirementResult = session.GetNHibernateSession().CreateSQLQuery(hierarchicalWorkloadDataIds +
               "SELECT req.Id as 'RequirementId', plannedWorkloadProperty.ValueAsLong as 'PlannedValue', isFixedProperty.ValueAsBool as 'IsFixed' " +
               "FROM #requirementIdsTable req " +
               "INNER JOIN IDomainElement reqE ON reqE.IDomainElementId = req.Id " +
               "INNER JOIN IDomainElementProperty plannedWorkloadProperty ON plannedWorkloadProperty.DomainElementID = req.Id AND plannedWorkloadProperty.PropertyName = 'PlannedWorkload' " +
               "LEFT JOIN IDomainElementProperty isFixedProperty ON isFixedProperty.DomainElementID = req.Id AND isFixedProperty.PropertyName = 'IsFixed' " + 
               "; " +
               "If(OBJECT_ID('tempdb..#requirementIdsTable') Is Not Null) Drop Table #requirementIdsTable;").SetResultTransformer(new AliasToEntityMapResultTransformer());

            foreach (Hashtable current in requirementResult.List().Cast<Hashtable>())
            {
                var requirementId = (long)current["RequirementId"];
                var plannedValue = (long)current["PlannedValue"];
                var isFixed = current["IsFixed"] is bool && (bool)current["IsFixed"];

                hierarchicalWorkloadDataRecords.Add(new HierarchicalWorkloadData
                {
                    ElementId = requirementId,
                    PlannedValue = plannedValue,
                    IsFixed = isFixed
                });
            }
            
            // Every ElementId must be unique across use case and requirement records, since the
            // lookup built from them uses ToDictionary, which throws on a duplicate key.
            SetHierarchicalWorkloadDataParentAndChildViewDatas(hierarchicalWorkloadDataRecords, relationships);

            // Sums only the nodes whose IncludeInCalculation is true, so a fixed subtree
            // contributes its top value once.
            return hierarchicalWorkloadDataRecords.Where(cur => cur.IncludeInCalculation).Sum(cur => cur.PlannedValue);
        }

        /// <summary>
        /// Groups the edges by child and by parent, then replaces each node's id lists with
        /// references to the nodes that have records.
        /// </summary>
        private void SetHierarchicalWorkloadDataParentAndChildViewDatas(List<HierarchicalWorkloadData> hierarchicalWorkloadDatas, List<RelationshipIdPair> filteredRelationshipIdPairs)
        {
            Dictionary<long, List<long>> allParentIdsByChildId = filteredRelationshipIdPairs
                .GroupBy(r => r.ChildId)
                .ToDictionary(g => g.Key, g => g.Select(r => r.ParentId).ToList());

            Dictionary<long, List<long>> allChildIdsByParentId = filteredRelationshipIdPairs
                .GroupBy(r => r.ParentId)
                .ToDictionary(g => g.Key, g => g.Select(r => r.ChildId).ToList());

            Dictionary<long, HierarchicalWorkloadData> hierarchicalWorkloadDataLookup = hierarchicalWorkloadDatas.ToDictionary(i => i.ElementId, i => i);

            // Iterates over a copy of the list; the nodes themselves are shared with the lookup,
            // so links point at the same objects.
            var hierarchicalWorkloadDatasAsArray = hierarchicalWorkloadDatas.ToList();
            foreach (var hierarchicalWorkloadData in hierarchicalWorkloadDatasAsArray)
            {
                // Nodes with no incoming edges get an empty list rather than null, which
                // IncludeInCalculation relies on.
                var parentIdsToQuery = allParentIdsByChildId.TryGetValue(hierarchicalWorkloadData.ElementId, out var parentIds) ? parentIds : new List<long>();

                var childIdsToQuery = allChildIdsByParentId.TryGetValue(hierarchicalWorkloadData.ElementId, out var childIds) ? childIds : new List<long>();

                hierarchicalWorkloadData.ParentElements = InitParentOrChildHierarchicalWorkloadDataCollection(parentIdsToQuery, hierarchicalWorkloadDataLookup);
                hierarchicalWorkloadData.ChildElements = InitParentOrChildHierarchicalWorkloadDataCollection(childIdsToQuery, hierarchicalWorkloadDataLookup);
            }
        }

        /// <summary>
        /// Maps ids to nodes; ids that have no workload record, such as a requirement lacking the
        /// PlannedWorkload property, are skipped silently.
        /// </summary>
        private IList<HierarchicalWorkloadData> InitParentOrChildHierarchicalWorkloadDataCollection(IList<long> hierarchicalWorkloadDataIdsToQuery, IDictionary<long, HierarchicalWorkloadData> hierarchicalWorkloadDataLookup)
        {
            IList<HierarchicalWorkloadData> returnData = new List<HierarchicalWorkloadData>();

            if (hierarchicalWorkloadDataIdsToQuery.Count == 0)
            {
                return returnData;
            }

            foreach (var parentId in hierarchicalWorkloadDataIdsToQuery)
            {
                if (hierarchicalWorkloadDataLookup.TryGetValue(parentId, out var data))
                {
                    returnData.Add(data);
                }
            }
            return returnData;
        }

        /// <summary>
        /// Both out lists are always assigned and start empty; with no packages, no query is run
        /// and both stay empty.
        /// </summary>
        private void GetRequirementsAndUseCases(IEnumerable<IPackage> packages, out List<long> requirementIds, out List<long> useCaseIds)
        {
            requirementIds = new List<long>();
            useCaseIds = new List<long>();

            if (!packages.Any())
            {
                return;
            }

            // Builds one LIKE test per package, indexed by position and OR-ed together. The same
            // parameter names serve both placeholders, once on the element's own owner and once on
            // the reference element's owner.
            string query = string.Format(
                "SELECT IElementID, Name, 'UseCase' AS TypeName FROM IUseCase inner Join IElement ON IUseCaseID = IElementID WHERE ({0}) " +
                "UNION SELECT IElementID, Name, 'Requirement' AS TypeName FROM IDomainElement inner join IElement ON IDomainElementID = IElementID WHERE SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement' AND ({0}) " +
                "UNION SELECT UseCase.IElementID, UseCase.Name, CASE WHEN SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference' THEN 'Requirement' ELSE 'UseCase' END AS TypeName FROM IDomainDependency " +
                    "inner join IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID inner join IElement RefElement ON IDependsRelationshipID = RefElement.IElementID inner join IElement UseCase ON IDependsRelationship.ServerElementID = UseCase.IElementID " +
                    "WHERE (SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference' OR " +
                    "SubtypeName = 'Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference') " +
                    "AND ({1})",
                string.Join(" OR ", packages.Select((package, index) => string.Format("HierarchicalOwnerId like :hierarchicalOwnerPattern{0}", index))),
                string.Join(" OR ", packages.Select((package, index) => string.Format("RefElement.HierarchicalOwnerId like :hierarchicalOwnerPattern{0}", index)))
            );

            var riaSessionNhibernateQuery = _session.GetNHibernateSession().CreateSQLQuery(query);
            var packageIndex = 0;
            // Binds each pattern in the same enumeration order as the placeholder indexes above,
            // so pattern N belongs to package N.
            foreach (var package in packages)
            {
                riaSessionNhibernateQuery.SetString("hierarchicalOwnerPattern" + packageIndex, package.HierarchicalOwnerId + "_%");
                packageIndex++;
            }
            var query1 = riaSessionNhibernateQuery.SetResultTransformer(new AliasToEntityMapResultTransformer());
            foreach (Hashtable current in query1.List().Cast<Hashtable>())
            {
                var id = (long)current["IElementID"];
                var name = current["Name"].ToString();
                var typeName = current["TypeName"].ToString();

                // TypeName is only ever "Requirement" or "UseCase" from the query, so every row
                // lands in one of the two lists.
                if (typeName == "Requirement")
                {
                    requirementIds.Add(id);
                }
                else if (typeName == "UseCase")
                {
                    useCaseIds.Add(id);
                }
            }
        }

        // Get all the relationships that are in the hierarchy given elementIdsInPackageHierarchy as a starting point
        private List<RelationshipIdPair> GetRelationshipsInHierarchy(IEnumerable<RelationshipIdPair> relationshipPairs, IEnumerable<long> elementIdsInPackageHierarchy)
        {
            // Repeats passes until one adds nothing. A pair is taken when its parent is a starting
            // id or the child of a pair already taken, so edges are collected level by level
            // downward.
            var filteredRelationships = new List<RelationshipIdPair>();
            var remainingRelationships = relationshipPairs.ToList();
            // A lookup is used as a set for the starting ids; repeated ids in the input do not
            // matter.
            var idToSearchForParents = elementIdsInPackageHierarchy.ToLookup(id => id, id => id);

            bool keepSearching;
            do
            {
                keepSearching = false;
                // Walks backwards so RemoveAt does not shift unvisited items; each pair is removed
                // once taken, so it is added at most once.
                for (var i = remainingRelationships.Count - 1; i >= 0; i--)
                {
                    var pair = remainingRelationships[i];
                    // Example: start {1}, pairs (1→2), (2→3), (5→6). Pass one takes 1→2, and 2→3
                    // if visited after it, otherwise pass two takes it. 5→6 is never reached.
                    if (idToSearchForParents.Contains(pair.ParentId) || filteredRelationships.Any(cur => cur.ChildId == pair.ParentId))
                    {
                        filteredRelationships.Add(pair);
                        remainingRelationships.RemoveAt(i);
                        keepSearching = true;
                    }
                }
            } while (keepSearching);

            // Edges above the starting ids, or in unconnected branches, are not included.
            return filteredRelationships;
        }
    }
}
