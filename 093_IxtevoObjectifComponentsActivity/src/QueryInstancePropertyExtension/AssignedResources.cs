using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.QueryInstancePropertyExtension
{
    /// <summary>
    /// Calculated property for activities whose value lists the resources assigned to each
    /// activity. It is not offered in tree queries.
    /// </summary>
    public class AssignedResources : CalculatedQueryProperty<Activity>
    {
        public override Type PropertyType => typeof(AssignedResourcesProperty);
        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.AssignedResource;
        public override bool IsAvailableInTreeQueries => false;

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> activityIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // Delegates to the static live overload in name mode (isInitials false).
            GetPropertyValuesByKey(nhSession, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias,
                activityIds, false,
                out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }

        /// <summary>
        /// Live-table worker shared with AssignedResourcesInitials. isInitials selects between
        /// collecting plain name strings and collecting InitialsGridProperty objects for each
        /// activity. Results are keyed by activity id.
        /// </summary>
        public static void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> activityIds, bool isInitials, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();   // not in use

            // Both maps are keyed by activity id and filled row by row, where each row is one
            // ACTIVITYRESOURCE. They stay parallel: an activity enters both maps on its first row.
            var propertyNamesByActivityId = new Dictionary<string, List<object>>();
            var assignedResourcesIdsByActivityId = new Dictionary<string, List<string>>();

            // Drains the caller's activityIds list, using up to three OR-ed IN clauses of at most
            // 1000 ids per query. For example, 1200 ids give clauses of 1000 and 200 in a single
            // query.
            while (activityIds.Count > 0)
            {
                var idRestrictions = new List<string>();
                for (int i = 0; i < 3; i++)
                {
                    if (activityIds.Count > 0)
                    {
                        int activityCount = Math.Min(1000, activityIds.Count);
                        idRestrictions.Add($"ActivityResourceAsElement.OwnerID in ({string.Join(", ", activityIds.GetRange(0, activityCount))})");
                        activityIds.RemoveRange(0, activityCount);
                    }
                }

                // The INNER JOIN to IElement supplies the owning activity (OwnerID). Every other
                // join is LEFT, so a resource backed only by a user, only by a project group or
                // only by a resource pool still yields a row, with the other name columns empty.
                var getNames = "Select ActivityResourceAsElement.OwnerID as ActivityId, ACTIVITYRESOURCE.ID as ActivityResourceId, DatabaseUser.FullName as DatabaseUserName, DatabaseUser.Initials as DatabaseUserInitials, ProjectGroupElement.[Name] as ProjectGroupName, ResourcePoolElement.[Name] as ResourcePoolName " +
                    "FROM ACTIVITYRESOURCE " +
                    "INNER JOIN IElement as ActivityResourceAsElement ON ACTIVITYRESOURCE.ID = ActivityResourceAsElement.IElementID " +
                    "LEFT JOIN PROJECTUSER ON PROJECTUSER.ID = ACTIVITYRESOURCE.PROJECTUSER " +
                    "LEFT JOIN[USER] ON PROJECTUSER.[USER] = [USER].ID " +
                    "LEFT JOIN DatabaseUser ON DatabaseUser.DatabaseUserID = [USER].DatabaseUserID " +
                    "LEFT JOIN PROJECTGROUP ON PROJECTGROUP.ID = ACTIVITYRESOURCE.PROJECTGROUP " +
                    "LEFT JOIN IElement as ProjectGroupElement ON PROJECTGROUP.ID = ProjectGroupElement.IElementID " +
                    "LEFT JOIN RESOURCEREQUEST ON RESOURCEREQUEST.ID = ACTIVITYRESOURCE.RESOURCEREQUEST " +
                    "LEFT JOIN RESOURCEPOOL ON RESOURCEREQUEST.RESOURCEPOOL = RESOURCEPOOL.ID " +
                    "LEFT JOIN IElement as ResourcePoolElement ON RESOURCEPOOL.ID = ResourcePoolElement.IElementID " +
                    $" WHERE ({string.Join(" OR ", idRestrictions)})";

                var query = nhSession.CreateSQLQuery(getNames);
                var tupleList = query.SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
                foreach (var row in tupleList)
                {
                    string activityId = row["ActivityId"].ToString();
                    // An activity appears in the outputs only if it has at least one resource row;
                    // requested activities without resources are absent from both tables.
                    if (!assignedResourcesIdsByActivityId.TryGetValue(activityId, out List<string> assignedResourcesIds))
                    {
                        assignedResourcesIds = new List<string>();
                        assignedResourcesIdsByActivityId.Add(activityId, assignedResourcesIds);
                    }

                    // The resource id is recorded even when no name is found below, so the id list
                    // can be longer than the name list.
                    assignedResourcesIds.Add(row["ActivityResourceId"].ToString());

                    if (!propertyNamesByActivityId.TryGetValue(activityId, out List<object> propertyNames))
                    {
                        propertyNames = new List<object>();
                        propertyNamesByActivityId.Add(activityId, propertyNames);
                    }

                    if (isInitials)
                    {
                        var columnProperty = GetInitialColumnProperty(row);
                        if (columnProperty != null)
                        {
                            propertyNames.Add(columnProperty);
                        }
                    }
                    else
                    {
                        // Name precedence is user full name, then project group name, then
                        // resource pool name. For example, a row that carries both a group name
                        // and a pool name shows the group name.
                        var propertyName = row["DatabaseUserName"] ?? row["ProjectGroupName"] ?? row["ResourcePoolName"];
                        if (propertyName != null)
                        {
                            propertyNames.Add(propertyName.ToString());
                        }
                    }
                }
            }

            // Ids are joined with commas in row order, for example "12,15" for an activity with
            // two resources.
            propertyIdsByKey = new Hashtable(assignedResourcesIdsByActivityId.ToDictionary(kvp => kvp.Key, kvp => string.Join(",", kvp.Value)));
            // The helper turns each activity's collected names or initials objects into its value
            // string. The live path passes InitAssignedResourcesPropertyForActivity, whereas the
            // revision path passes null.
            Dictionary<string, string> propertyValuesByActivityId =
                isInitials ? AssignedResourcesPropertyHelper.GetAssignedResourcesInitialsPropertiesDic(
                    propertyNamesByActivityId,
                    AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForActivity)
                : AssignedResourcesPropertyHelper.GetAssignedResourcesPropertiesDic(
                    propertyNamesByActivityId,
                    AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForActivity);
            propertyValuesByKey = new Hashtable(propertyValuesByActivityId);
        }

        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> activityIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // Delegates to the static revision overload in name mode.
            GetPropertyValuesByKey(nhSession, revisionPointId, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias,
                activityIds, false,
                out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }

        /// <summary>
        /// Revision-table worker. It reads each activity's resources as they stood at
        /// revisionPointId. The collection logic matches the live overload, but each query takes a
        /// single IN list of at most 1000 ids, and it also drains the caller's list.
        /// </summary>
        public static void GetPropertyValuesByKey(ISession nhSession, long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> activityIds, bool isInitials, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();   // not in use

            var propertyNamesByActivityId = new Dictionary<string, List<object>>();
            var propertyIdsByActivityId = new Dictionary<string, List<string>>();
            while (activityIds.Count > 0)
            {
                int activityCount = Math.Min(1000, activityIds.Count);
                string classifierIdRange = string.Join(", ", activityIds.GetRange(0, activityCount));
                activityIds.RemoveRange(0, activityCount);

                // Fills {0} with the comma-separated activity ids and {1} with the revision point,
                // for example "4, 9" and 120.
                var getNames = string.Format(GetRevisionQuery(), classifierIdRange, revisionPointId);

                var query = nhSession.CreateSQLQuery(getNames);
                var tupleList = query.SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
                foreach (var row in tupleList)
                {
                    string activityId = row["ActivityId"].ToString();
                    // As in the live overload, only activities that return rows get entries, and
                    // each resource id is kept even when no name is found.
                    if(!propertyIdsByActivityId.TryGetValue(activityId, out List<string> ids))
                    {
                        ids = new List<string>();
                        propertyIdsByActivityId.Add(activityId, ids);
                    }

                    ids.Add(row["ActivityResourceId"].ToString());

                    if (!propertyNamesByActivityId.TryGetValue(activityId, out List<object> propertyNames))
                    {
                        propertyNames = new List<object>();
                        propertyNamesByActivityId.Add(activityId, propertyNames);
                    }

                    if (isInitials)
                    {
                        var columnProperty = GetInitialColumnProperty(row);
                        if (columnProperty != null)
                        {
                            propertyNames.Add(columnProperty);
                        }
                    }
                    else
                    {
                        var propertyName = row["DatabaseUserName"] ?? row["ProjectGroupName"] ?? row["ResourcePoolName"];
                        if (propertyName != null)
                        {
                            propertyNames.Add(propertyName.ToString());
                        }
                    }
                }
            }

            // The ids per activity are joined with commas, in the same format as the live
            // overload.
            propertyIdsByKey = new Hashtable(propertyIdsByActivityId.ToDictionary(kvp => kvp.Key, kvp => string.Join(",", kvp.Value)));
            // null is passed where the live path supplies the activity initializer.
            Dictionary<string, string> propertyValuesByActivityId =
                isInitials ? AssignedResourcesPropertyHelper.GetAssignedResourcesInitialsPropertiesDic(propertyNamesByActivityId, null)
                : AssignedResourcesPropertyHelper.GetAssignedResourcesPropertiesDic(propertyNamesByActivityId, null);
            propertyValuesByKey = new Hashtable(propertyValuesByActivityId);
        }

        /// <summary>
        /// Builds the initials cell for one resource row. For a user, stored Initials are
        /// preferred, and GetInitials on the full name is the fallback. Otherwise the project group
        /// name, else the resource pool name, is used: it gets IsGroup true and its initials come
        /// from GetInitialsFirstWord. If no non-empty name exists, initial stays null and the
        /// method returns null, so the caller adds nothing for that row.
        /// </summary>
        private static InitialsGridProperty GetInitialColumnProperty(Hashtable row)
        {
            string initial = null;
            var name = row["DatabaseUserName"];
            bool isGroup = false;
            if (!string.IsNullOrEmpty(name?.ToString()))
            {
                if (!string.IsNullOrEmpty(row["DatabaseUserInitials"]?.ToString()))
                {
                    initial = row["DatabaseUserInitials"].ToString();
                }
                else
                {
                    initial = name.ToString().GetInitials();
                }
            }
            else
            {
                // Reached when the user name is null or empty, so a group or pool name replaces
                // it.
                name = row["ProjectGroupName"] ?? row["ResourcePoolName"];
                if (!string.IsNullOrEmpty(name?.ToString()))
                {
                    isGroup = true;
                    initial = name.ToString().GetInitialsFirstWord();
                }
            }

            return (name != null && initial != null) ? new InitialsGridProperty
            {
                IsGroup = isGroup,
                Initial = initial,
                Name = name.ToString()
            } : null;
        }

        /// <summary>
        /// Returns a string.Format template. The doubled braces in the interpolated lines emit
        /// literal {0} (activity ids) and {1} (revision point id) placeholders. For each activity
        /// resource, the query keeps the IElementRevision with the highest revision point at or
        /// below {1}. For example, revisions at points 5, 8 and 12 with {1} = 10 select point 8.
        /// </summary>
        static string GetRevisionQuery()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Select ActivityResourceAsElementRevision.OwnerID as ActivityId, ActivityResourceAsElementRevision.IElementRevisionPointID,");
            sb.AppendLine($"ActivityResourceRevision.ActivityResourceID as ActivityResourceId,");
            sb.AppendLine($"DatabaseUserRevision.FullName as DatabaseUserName,");
            sb.AppendLine($"DatabaseUserRevision.Initials as DatabaseUserInitials,");
            sb.AppendLine($"ProjectGroupElementRevision.[Name] as ProjectGroupName,");
            sb.AppendLine($"ResourcePoolElement.[Name] as ResourcePoolName");

            sb.AppendLine($"FROM ActivityResourceRevision");
            sb.AppendLine($"INNER JOIN IElementRevision as ActivityResourceAsElementRevision ON ActivityResourceRevision.ActivityResourceRevisionID = ActivityResourceAsElementRevision.IElementRevisionID");
            sb.AppendLine($"LEFT JOIN ProjectUserRevision ON ProjectUserRevision.ProjectUserID = ActivityResourceRevision.PROJECTUSER");
            sb.AppendLine($"LEFT JOIN UserRevision ON ProjectUserRevision.[USER] = UserRevision.UserID");
            sb.AppendLine($"LEFT JOIN DatabaseUserRevision ON DatabaseUserRevision.DatabaseUserID = UserRevision.DatabaseUserID");
            sb.AppendLine($"LEFT JOIN ProjectGroupRevision ON ProjectGroupRevision.ProjectGroupID = ActivityResourceRevision.PROJECTGROUP");
            sb.AppendLine($"LEFT JOIN IElementRevision as ProjectGroupElementRevision ON ProjectGroupRevision.ProjectGroupRevisionID = ProjectGroupElementRevision.IElementRevisionID");
            sb.AppendLine($"LEFT JOIN ResourceRequestRevision ON ResourceRequestRevision.ResourceRequestID = ActivityResourceRevision.RESOURCEREQUEST");
            sb.AppendLine($"LEFT JOIN ResourcePoolRevision ON ResourceRequestRevision.RESOURCEPOOL = ResourcePoolRevision.ResourcePoolID");
            sb.AppendLine($"LEFT JOIN IElementRevision as ResourcePoolElement ON ResourcePoolRevision.ResourcePoolRevisionID = ResourcePoolElement.IElementRevisionID");

            // Element revisions with RevisionKind -1 never contribute rows.
            sb.AppendLine($"Where ActivityResourceAsElementRevision.RevisionKind <> -1");
            sb.AppendLine($"AND");
            sb.AppendLine($"(");
            sb.AppendLine($"    ActivityResourceAsElementRevision.IElementRevisionPointID IN(");
            sb.AppendLine($"        SELECT MAX(sub.IElementRevisionPointID)");
            sb.AppendLine($"        FROM IElementRevision sub");
            sb.AppendLine($"        WHERE sub.OwnerID IN({{0}}) AND sub.IElementRevisionPointID <= {{1}} AND");
            sb.AppendLine($"        sub.IElementID = ActivityResourceAsElementRevision.IElementID");
            sb.AppendLine($"        GROUP BY sub.IElementID)");
            sb.AppendLine($"    AND");
            // At least one of three chains must match the latest revision at or below {1} for each
            // of its tables. The chains are: project user, user and database user; project group
            // and its element; and resource request, resource pool and pool element. A chain whose
            // LEFT JOIN found nothing fails, because a NULL value is never matched by IN.
            sb.AppendLine($"    (");
            sb.AppendLine($"        (");
            sb.AppendLine($"            ProjectUserRevision.ProjectUserRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.ProjectUserRevisionPointID)");
            sb.AppendLine($"                FROM ProjectUserRevision sub");
            sb.AppendLine($"                WHERE sub.ProjectUserRevisionPointID <= {{1}} AND sub.ProjectUserID = ProjectUserRevision.ProjectUserID");
            sb.AppendLine($"                GROUP BY sub.ProjectUserID)");
            sb.AppendLine($"            AND");
            sb.AppendLine($"            UserRevision.UserRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.UserRevisionPointID)");
            sb.AppendLine($"                FROM UserRevision sub");
            sb.AppendLine($"                WHERE sub.UserRevisionPointID <= {{1}} AND sub.UserID = UserRevision.UserID");
            sb.AppendLine($"                GROUP BY sub.UserID)");
            sb.AppendLine($"            AND");
            sb.AppendLine($"            DatabaseUserRevision.DatabaseUserRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.DatabaseUserRevisionPointID)");
            sb.AppendLine($"                FROM DatabaseUserRevision sub");
            sb.AppendLine($"                WHERE sub.DatabaseUserRevisionPointID <= {{1}} AND sub.DatabaseUserID = DatabaseUserRevision.DatabaseUserID");
            sb.AppendLine($"                GROUP BY sub.DatabaseUserID)");
            sb.AppendLine($"        )");
            sb.AppendLine($"        OR");
            sb.AppendLine($"        (");
            sb.AppendLine($"            ProjectGroupRevision.ProjectGroupRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.ProjectGroupRevisionPointID)");
            sb.AppendLine($"                FROM ProjectGroupRevision sub");
            sb.AppendLine($"                WHERE sub.ProjectGroupRevisionPointID <= {{1}} AND sub.ProjectGroupID = ProjectGroupRevision.ProjectGroupID");
            sb.AppendLine($"                GROUP BY sub.ProjectGroupID)");
            sb.AppendLine($"            AND");
            sb.AppendLine($"            ProjectGroupElementRevision.IElementRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.IElementRevisionPointID)");
            sb.AppendLine($"                FROM IElementRevision sub");
            sb.AppendLine($"                WHERE sub.IElementRevisionPointID <= {{1}} AND sub.IElementID = ProjectGroupElementRevision.IElementID");
            sb.AppendLine($"                GROUP BY sub.IElementID)");
            sb.AppendLine($"        )");
            sb.AppendLine($"        OR");
            sb.AppendLine($"        (");
            sb.AppendLine($"            ResourceRequestRevision.ResourceRequestRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.ResourceRequestRevisionPointID)");
            sb.AppendLine($"                FROM ResourceRequestRevision sub");
            sb.AppendLine($"                WHERE sub.ResourceRequestRevisionPointID <= {{1}} AND sub.ResourceRequestID = ResourceRequestRevision.ResourceRequestID");
            sb.AppendLine($"                GROUP BY sub.ResourceRequestID)");
            sb.AppendLine($"            AND");
            sb.AppendLine($"            ResourcePoolRevision.ResourcePoolRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.ResourcePoolRevisionPointID)");
            sb.AppendLine($"                FROM ResourcePoolRevision sub");
            sb.AppendLine($"                WHERE sub.ResourcePoolRevisionPointID <= {{1}} AND sub.ResourcePoolID = ResourcePoolRevision.ResourcePoolID");
            sb.AppendLine($"                GROUP BY sub.ResourcePoolID)");
            sb.AppendLine($"            AND");
            sb.AppendLine($"            ResourcePoolElement.IElementRevisionPointID IN(");
            sb.AppendLine($"                SELECT MAX(sub.IElementRevisionPointID)");
            sb.AppendLine($"                FROM IElementRevision sub");
            sb.AppendLine($"                WHERE sub.IElementRevisionPointID <= {{1}} AND sub.IElementID = ResourcePoolElement.IElementID");
            sb.AppendLine($"                GROUP BY sub.IElementID)");
            sb.AppendLine($"        )");
            sb.AppendLine($"    )");
            sb.AppendLine($")");

            return sb.ToString();
        }
    }
}
