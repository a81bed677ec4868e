/*
 * Finds the project users associated with each requirement in a batch and renders them as full
 * names or as name-plus-initial entries, either from current tables or as they stood at a revision
 * point. The public overrides pass isInitials false to two internal static workers, which
 * AssociatedProjectUsersInitials calls with true. The revision worker formats SQL fragments that
 * the static constructor builds once. Both workers empty the caller's id list batch by batch and
 * return hashtables keyed by requirement id: comma-joined database user ids and formatted values.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.QueryInstancePropertyExtension
{
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;

    using NHibernate;
    using NHibernate.Transform;

    public class AssociatedProjectUsers : CalculatedQueryProperty<Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement>
    {
        /// <summary>
        /// SQL text built once by the static constructor; the where fragments hold {0} and {1}
        /// placeholders that string.Format later fills with the joined requirement ids and the
        /// revision point id.
        /// </summary>
        private static readonly string RevisionQuery;
        private static readonly string RevisionQueryWhereFragment;
        private static readonly string RevisionQueryProjectUserWhereFragment;
        private static readonly string RevisionQueryUserWhereFragment;
        private static readonly string RevisionQueryDatabaseUserWhereFragment;

        /// <summary>
        /// Builds all five SQL pieces once per type, so each revision lookup only concatenates and
        /// formats them.
        /// </summary>
        static AssociatedProjectUsers()
        {
            RevisionQuery = GetRevisionQuery();
            RevisionQueryWhereFragment = GetRevisionQueryWhereFragment();
            RevisionQueryProjectUserWhereFragment = GetRevisionQueryProjectUserWhereFragment();
            RevisionQueryUserWhereFragment = GetRevisionQueryUserWhereFragment();
            RevisionQueryDatabaseUserWhereFragment = GetRevisionQueryDatabaseUserWhereFragment();
        }

        private static string GetRevisionQuery()
        {
            var sb = new StringBuilder();

            // Returns one row per associated user: the requirement as ClientElementID plus the
            // database user's full name, initials and id.
            sb.AppendLine("SELECT drRev.ClientElementID AS ClientElementID, dbUserRev.FullName AS FullName, dbUserRev.Initials AS Initials, dbUserRev.DatabaseUserID");
            sb.AppendLine("FROM IDomainDependencyRevision AS ddRev");
            // Dependency, relationship and element revision rows share the same key value, so
            // these joins line up three views of one relationship revision.
            sb.AppendLine("INNER JOIN IDependsRelationshipRevision AS drRev ON ddrev.IDomainDependencyRevisionID = drRev.IDependsRelationshipRevisionID");
            sb.AppendLine("INNER JOIN IElementRevision AS elRev ON ddrev.IDomainDependencyRevisionID = elRev.IElementRevisionID");
            // The relationship's server side is the project user; the chain then goes to the
            // organization user and on to its database user, which holds the name and initials.
            sb.AppendLine("INNER JOIN ProjectUserRevision AS prUserRev ON drRev.ServerElementID = prUserRev.ProjectUserID");
            sb.AppendLine("INNER JOIN UserRevision AS orgUserRev ON orgUserRev.UserID = prUserRev.[User]");
            sb.AppendLine("INNER JOIN DatabaseUserRevision AS dbUserRev ON dbUserRev.DatabaseUserID = orgUserRev.[DatabaseUserID]");

            return sb.ToString();
        }

        private static string GetRevisionQueryWhereFragment()
        {
            var sb = new StringBuilder();
            // Limits rows to the associated-project-user subtype of dependency.
            sb.AppendLine("WHERE ddrev.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser' AND");
            // For each relationship whose client is one of the ids in {0}, keeps only its newest
            // revision point not later than {1}. Example: revision points 5, 9 and 14 with {1} =
            // 10 yield 9, so the row shows the state at point 10.
            sb.AppendLine(" drRev.IDependsRelationshipRevisionPointID IN (");
            sb.AppendLine("SELECT MAX(sub.IDependsRelationshipRevisionPointID)");
            sb.AppendLine("FROM IDependsRelationshipRevision sub");
            sb.AppendLine("WHERE sub.ClientElementID IN ({0}) AND");
            sb.AppendLine("sub.IDependsRelationshipRevisionPointID <= {1} AND");
            sb.AppendLine("sub.IDependsRelationshipID = drRev.IDependsRelationshipID");
            sb.AppendLine("GROUP BY sub.IDependsRelationshipID)");
            // Rows whose element revision has RevisionKind -1 are dropped.
            sb.AppendLine("AND elRev.RevisionKind <> -1");

            return sb.ToString();
        }

        private static string GetRevisionQueryProjectUserWhereFragment()
        {
            var sb = new StringBuilder();

            // Same newest-at-or-before pattern for the project user, so its name chain matches the
            // requested point; this fragment uses only {1}.
            sb.AppendLine("prUserRev.ProjectUserRevisionPointID IN (");
            sb.AppendLine("SELECT MAX(sub.ProjectUserRevisionPointID)");
            sb.AppendLine("FROM ProjectUserRevision sub");
            sb.AppendLine("WHERE sub.ProjectUserRevisionPointID <= {1} AND sub.ProjectUserID = prUserRev.ProjectUserID");
            sb.AppendLine("GROUP BY sub.ProjectUserID)");

            return sb.ToString();
        }

        private static string GetRevisionQueryUserWhereFragment()
        {
            var sb = new StringBuilder();

            // Same pattern for the organization user row at the requested point.
            sb.AppendLine("orgUserRev.UserRevisionPointID IN (");
            sb.AppendLine("SELECT MAX(sub.UserRevisionPointID)");
            sb.AppendLine("FROM UserRevision sub");
            sb.AppendLine("WHERE sub.UserRevisionPointID <= {1} AND sub.UserID = orgUserRev.UserID");
            sb.AppendLine("GROUP BY sub.UserID)");

            return sb.ToString();
        }

        private static string GetRevisionQueryDatabaseUserWhereFragment()
        {
            var sb = new StringBuilder();

            // Same pattern for the database user, so name and initials are read as they were at
            // the revision point.
            sb.AppendLine("dbUserRev.DatabaseUserRevisionPointID IN (");
            sb.AppendLine("SELECT MAX(sub.DatabaseUserRevisionPointID)");
            sb.AppendLine("FROM DatabaseUserRevision sub");
            sb.AppendLine("WHERE sub.DatabaseUserRevisionPointID <= {1} AND sub.DatabaseUserID = dbUserRev.DatabaseUserID");
            sb.AppendLine("GROUP BY sub.DatabaseUserID)");

            return sb.ToString();
        }

        /// <inheritdoc />
        public override Type PropertyType => typeof(AssignedResourcesProperty);

        /// <summary>
        /// Values of this property refer to ProjectUser entities.
        /// </summary>
        public override Type GenericPropertyTargetType => typeof(ProjectUser);

        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.AssignedResource;

        public override void GetPropertyValuesByKey(
            ISession nhSession,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> requirementIds,
            out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds)
        {
            // Current-state entry point; isInitials false makes the values plain full names.
            GetPropertyValuesByKey(nhSession, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias, requirementIds, false, out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }

        /// <summary>
        /// Reads current associations for all given requirements; requirementIds is emptied as
        /// batches are taken, so callers cannot reuse it afterwards.
        /// </summary>
        internal static void GetPropertyValuesByKey(
            ISession nhSession,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> requirementIds,
            bool isInitials,
            out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds)
        {
            // This worker always returns this table empty.
            additionalObservedEntityIds = new Hashtable();

            // Both maps are keyed by requirement id: this one collects display items (names or
            // InitialsGridProperty objects), the next the database user ids in the same row order.
            var initialsByRequirementId = new Dictionary<string, List<object>>();
            var idByRequirementId = new Dictionary<string, List<string>>();

            // Keeps a copy because the loop below removes ids from requirementIds.
            var initialRequirementIds = requirementIds.ToList();
            // Each pass issues one query covering up to three chunks of at most 1000 ids each.
            // Example: 2500 ids give chunks of 1000, 1000 and 500 joined with OR in a single
            // query, after which the loop ends.
            while (requirementIds.Count > 0)
            {
                var sublists = new List<string>();

                for (var i = 0; i < 3; i++)
                {
                    if (requirementIds.Count > 0)
                    {
                        var count = Math.Min(1000, requirementIds.Count);
                        // Each chunk becomes its own IN list; the ids are written into the SQL
                        // text as they are.
                        sublists.Add($"ClientElementID in ({string.Join(", ", requirementIds.GetRange(0, count))})");
                        requirementIds.RemoveRange(0, count);
                    }
                }

                string query =
                    $"SELECT IDependsRelationship.ClientElementID, DatabaseUser.FullName, DatabaseUser.DatabaseUserID, DatabaseUser.Initials FROM IDomainDependency INNER JOIN IDependsRelationship on IDomainDependencyID = IDependsRelationshipID INNER JOIN PROJECTUSER on ServerElementID = PROJECTUSER.ID INNER JOIN [USER] on PROJECTUSER.[USER] = [USER].ID INNER JOIN DatabaseUser on DatabaseUser.DatabaseUserID = [USER].DatabaseUserID WHERE SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser' AND ({string.Join(" OR ", sublists)})";

                // Rows come back as column-name maps and are grouped by client element id, so each
                // requirement id maps to all of its user rows.
                var result = nhSession.CreateSQLQuery(query)
                    .SetResultTransformer(new AliasToEntityMapResultTransformer())
                    .List()
                    .Cast<Hashtable>()
                    .GroupBy(r => r["ClientElementID"].ToString())
                    .ToDictionary(r => r.Key, r => r);

                // Loops over every original id, not only this batch, so each requirement gets
                // entries even with no users; ids outside the batch find nothing in result and add
                // nothing.
                foreach (var requirementId in initialRequirementIds)
                {
                    if (!idByRequirementId.TryGetValue(requirementId, out var ids))
                    {
                        ids = new List<string>();
                        idByRequirementId.Add(requirementId, ids);
                    }

                    if (!initialsByRequirementId.TryGetValue(requirementId, out var initialsList))
                    {
                        initialsList = new List<object>();
                        initialsByRequirementId.Add(requirementId, initialsList);
                    }

                    if (result.TryGetValue(requirementId, out var reportResults) && reportResults.Any())
                    {
                        foreach (var reportResult in reportResults)
                        {
                            // Ids and display items are appended together, keeping both lists in
                            // row order.
                            ids.Add(reportResult["DatabaseUserID"].ToString());

                            var fullName = reportResult["FullName"].ToString();

                            if (!isInitials)
                            {
                                initialsList.Add(fullName);
                            }
                            else
                            {
                                // Falls back to initials derived from the full name when the
                                // stored initials are null or empty.
                                var initials = reportResult["Initials"]?.ToString();

                                var entity = new InitialsGridProperty()
                                {
                                    Name = fullName,
                                    Initial = !string.IsNullOrEmpty(initials) ? initials : fullName.GetInitials()
                                };

                                initialsList.Add(entity);
                            }
                        }
                    }
                }
            }

            // Requirements without users map to an empty string here.
            propertyIdsByKey = new Hashtable(idByRequirementId
                .ToDictionary(kvp => kvp.Key, kvp => string.Join(",", kvp.Value))
            );

            // The helper turns each requirement's list into the final property value; which helper
            // runs depends on isInitials, and both get the requirement initializer.
            var initialsPropertiesDictionary = isInitials
                ? AssignedResourcesPropertyHelper.GetAssignedResourcesInitialsPropertiesDic(initialsByRequirementId, AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForRequirement)
                : AssignedResourcesPropertyHelper.GetAssignedResourcesPropertiesDic(initialsByRequirementId, AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForRequirement);

            propertyValuesByKey = new Hashtable(initialsPropertiesDictionary);
        }

        public override void GetPropertyValuesByKey(
            ISession nhSession,
            long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> requirementIds,
            out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds)
        {
            // Revision entry point; isInitials false makes the values plain full names.
            GetPropertyValuesByKey(nhSession, revisionPointId, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias, requirementIds, false, out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }

        /// <summary>
        /// Reads associations as they stood at revisionPointId; like the other worker it empties
        /// requirementIds.
        /// </summary>
        internal static void GetPropertyValuesByKey(
            ISession nhSession,
            long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> requirementIds,
            bool isInitials,
            out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();

            var initialsByRequirementId = new Dictionary<string, List<object>>();
            var idByRequirementId = new Dictionary<string, List<string>>();

            // The four fragments are chained with AND into one template whose {0} and {1} are
            // filled per batch.
            var baseQuery = $"{RevisionQuery}{RevisionQueryWhereFragment} AND {RevisionQueryProjectUserWhereFragment} AND {RevisionQueryUserWhereFragment} AND {RevisionQueryDatabaseUserWhereFragment}";
            while (requirementIds.Count > 0)
            {
                // One query per batch of at most 1000 ids; 2500 ids give three queries of 1000,
                // 1000 and 500.
                var count = Math.Min(1000, requirementIds.Count);
                var joinedRequirmentIds = string.Join(", ", requirementIds.GetRange(0, count));
                requirementIds.RemoveRange(0, count);

                // {0} receives the joined ids and every {1} the revision point, so all four
                // revision filters use the same point.
                var query = string.Format(baseQuery, joinedRequirmentIds, revisionPointId);

                var result = nhSession.CreateSQLQuery(query)
                                      .SetResultTransformer(new AliasToEntityMapResultTransformer())
                                      .List()
                                      .Cast<Hashtable>();

                // Entries are created only for requirements that return at least one row, so
                // requirements with no users are missing from both results.
                foreach (var oneResult in result)
                {
                    var requirementId = oneResult["ClientElementID"].ToString();

                    if (!idByRequirementId.TryGetValue(requirementId, out var ids))
                    {
                        ids = new List<string>();
                        idByRequirementId.Add(requirementId, ids);
                    }
                    ids.Add(oneResult["DatabaseUserID"].ToString());


                    if (!initialsByRequirementId.TryGetValue(requirementId, out var initialsList))
                    {
                        initialsList = new List<object>();
                        initialsByRequirementId.Add(requirementId, initialsList);
                    }

                    if (isInitials)
                    {
                        // Here only a null Initials column triggers the fallback to initials
                        // computed from the full name; an empty string is kept.
                        if (oneResult["Initials"] != null)
                        {
                            initialsList.Add(new InitialsGridProperty { Name = oneResult["FullName"].ToString(), Initial = oneResult["Initials"].ToString() });
                        }
                        else
                        {
                            initialsList.Add(new InitialsGridProperty { Name = oneResult["FullName"].ToString(), Initial = oneResult["FullName"].ToString().GetInitials() });
                        }
                    }
                    else
                    {
                        initialsList.Add(oneResult["FullName"].ToString());
                    }
                }
            }

            // Only the display lists are sorted; the id lists keep row order.
            initialsByRequirementId.ForEach(kvp => kvp.Value.Sort());

            propertyIdsByKey = new Hashtable(idByRequirementId
                .ToDictionary(kvp => kvp.Key, kvp => string.Join(",", kvp.Value))
            );

            // Values are the display items joined with comma and space, without the helpers used
            // by the current-state worker.
            propertyValuesByKey = new Hashtable(initialsByRequirementId
                .ToDictionary(kvp => kvp.Key, kvp => string.Join(", ", kvp.Value))
            );
        }

        public override string GetWhereFilterFragment(
            RiaSession session,
            string identifierField,
            ConditionBase condition,
            IEnumerable<string> ids)
        {
            switch (condition)
            {
                // Only user conditions produce SQL: an EXISTS subquery that holds when the
                // requirement has an associated project user whose database user id is among ids.
                case UserQueryCondition _:
                    // Ids that don't parse as long are dropped before being written into the IN
                    // list.
                    return $"(Exists (SELECT * FROM IDomainDependency INNER JOIN IDependsRelationship on IDomainDependencyID = IDependsRelationshipID INNER JOIN PROJECTUSER on ServerElementID = PROJECTUSER.ID INNER JOIN \"USER\" on PROJECTUSER.\"USER\" = \"USER\".ID WHERE SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser' AND IDependsRelationship.ClientElementID = {identifierField} AND \"USER\".DatabaseUserID in ({string.Join(",", ids.Where(id => long.TryParse(id, out _)))}))) ";
                default:
                    // Any other condition adds no filter.
                    return string.Empty;
            }
        }

        /// <summary>
        /// View data types for which this property is not offered, three by type and three by full
        /// name string; a new list is built on each access.
        /// </summary>
        public override IEnumerable<string> UnsupportedViewTypes => new List<string>
        {
            typeof(RequirementsBacklogRequirementViewData).FullName,
            typeof(RequirementsBacklogRequirementReferenceViewData).FullName,
            typeof(RequirementsWithHistoryRequirementViewData).FullName,
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRelationshipViewData",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyContainedRequirementViewData",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyRequirementViewData",
        };
    }
}
