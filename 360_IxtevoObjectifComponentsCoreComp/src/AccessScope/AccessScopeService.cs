/*
 * Gathers the raw data an access-scope cache is built from by running SQL through an NHibernate
 * session. It finds which database users are global administrators, which project users and nested
 * project groups map to which database users, and which elements fall under a context element.
 * Callers pass one HashSet to GetDatabaseAdmins and GetProjectUsersToDataBaseUsers, and both add
 * to it, so the set ends up holding both global and project administrators. MergeRights combines
 * an existing and a new AccessKind value. CacheLoadWatch holds the per-phase stopwatches for
 * timing a cache load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    public static class AccessScopeService
    {
        /// <summary>
        /// Rights given to every database administrator by GetDatabaseAdmins, a bitwise combination
        /// of three flags.
        /// </summary>
        internal static AccessKind AdminAccessKind = AccessKind.All | AccessKind.Write | AccessKind.Export;
        internal static AccessKind TutorialDefaultAccessKind = AccessKind.None;

        /// <summary>
        /// One row of the project-group query: ContextID holds the root group the user was reached
        /// from, and DataBaseUserID holds the user.
        /// </summary>
        internal class DataBaseUserMapping
        {
            public long ContextID { get; set; }
            public long DataBaseUserID { get; set; }
        }

        /// <summary>
        /// Returns true only when the query succeeds and finds no IElement row with the given id.
        /// Any query error yields false, so the entity stays in the cache.
        /// </summary>
        internal static bool ShouldRemoveFromCache(RiaSession session, long entityIdToCheck)
        {
            ISession nhSession = session.GetNHibernateSession(); 
            var query = "SELECT Count(1) FROM IElement WHERE IElementID = :entityId";
            bool b = false;
            try
            {
                b = nhSession.CreateSQLQuery(query).SetInt64("entityId", entityIdToCheck).UniqueResult<int>() == 0;
            }
            catch (Exception)
            {
                // hide exception, as this method is only a helper for deciding if an entity needs to be removed from cache. If the entity is in cache and db
                // our only problem is already solved.
            }

            return b;
        }

        internal static IList<TType> GetElements<TType>(ISession nhibernateSession, IElement contextElement)
            where TType : IElement
        {
            // Loads every TType through a criteria query and filters in memory. A null context
            // keeps all of them. Otherwise an element is kept when its HierarchicalOwnerId begins
            // with the context's, which also keeps the context element itself if it is a TType.
            IList<TType> entities = nhibernateSession.CreateCriteria<TType>().List<TType>().Where(i => contextElement == null || i.HierarchicalOwnerId.StartsWith(contextElement.HierarchicalOwnerId)).ToList<TType>();
            return entities;
        }

        /// <summary>
        /// Returns, for each project group owned directly by the project, the database user ids of
        /// the project users in that group or in any group nested below it.
        /// </summary>
        internal static Dictionary<long, List<long>> GetProjectGroupsToDataBaseUsers(ISession nhSession, Project project)
        {
            // USER GROUPS can be nested an some instances are more than 20 levels deep. We therefore
            // traverse all ProjectGroups manually and return a 'virtual' DatabaseUserID
            // assigned to ProjectGroups.
            string sql = BuildProjectGroupToDatabaseUserQuery(project.Id, project.ProjectKind == ProjectKind.Tutorial);

            System.Collections.IList result = nhSession.CreateSQLQuery(sql).List();

            Dictionary<long, List<long>> databaseUserIDsByGroup = new Dictionary<long, List<long>>();
            // Rows that cannot be read as two longs become null and are dropped. The rest are
            // grouped by root group. A user reached through several paths under one root appears
            // once per path, because the lists are built from every joined row.
            foreach (var dataBaseUserGroups in result.OfType<object[]>().Select(GetProjectGroupDataBaseUserMapping).Where(i => i != null).GroupBy(i => i.ContextID))
            {
                databaseUserIDsByGroup.Add(dataBaseUserGroups.Key, dataBaseUserGroups.Select(m => m.DataBaseUserID).ToList());
            }

            return databaseUserIDsByGroup;
        }

        /// <summary>
        /// Builds a recursive CTE. The anchor takes every ProjectGroup whose IElement owner is the
        /// context and pairs it with itself. The recursive part follows PROJECTGROUPMEMBER rows
        /// whose member is another group. The final select joins each reached group's project-user
        /// members to their database users.
        /// </summary>
        internal static string BuildProjectGroupToDatabaseUserQuery(long context, bool onlyAdmins)
        {
            StringBuilder sql = new StringBuilder();

            sql.AppendLine(";WITH Group_CTE (RootID, GroupID) AS (");
            sql.AppendLine("SELECT ID, ID FROM ProjectGroup root_group");
            sql.AppendLine(string.Format("JOIN [IElement] e ON root_group.ID = e.IElementID AND e.OwnerID = {0}", context));
            sql.AppendLine("UNION ALL");
            sql.AppendLine("SELECT cte.RootID, pgm.MEMBERPROJECTGROUP");
            sql.AppendLine("FROM PROJECTGROUPMEMBER pgm");
            // Skipping rows where a group lists itself as a member keeps the recursion from
            // looping on direct self-membership.
            sql.AppendLine("JOIN Group_CTE cte ON cte.GroupID = pgm.PROJECTGROUP AND pgm.MEMBERPROJECTGROUP IS NOT NULL AND pgm.MEMBERPROJECTGROUP <> cte.GroupID");
            sql.AppendLine(")");

            sql.AppendLine("SELECT cte.RootID, u.DatabaseUserID");
            sql.AppendLine("FROM Group_CTE cte");
            sql.AppendLine("JOIN PROJECTGROUPMEMBER pgm ON pgm.PROJECTGROUP = cte.GroupID");
            sql.AppendLine("JOIN [ProjectUser] pu ON pu.[ID] = pgm.MEMBERPROJECTUSER");
            sql.AppendLine("JOIN [User] u ON u.ID = pu.[USER]");

            if (onlyAdmins)
            {
                sql.AppendLine("WHERE pu.[ISPROJECTADMINISTRATOR] = 1");
            }

            return sql.ToString();
        }

        internal static DataBaseUserMapping GetProjectGroupDataBaseUserMapping(object[] sqlResult)
        {
            try
            {
                // Unboxing needs both columns to be exactly long. Any other type or a short row
                // throws, and the row is treated as malformed.
                return new DataBaseUserMapping { ContextID = (long)sqlResult[0], DataBaseUserID = (long)sqlResult[1] };
            }
            catch (Exception)
            {
                // ignore malformed data
                return null;
            }
        }

        /// <summary>
        /// None yields to anything, and Read yields to anything but None. A higher right ignores a
        /// new None or Read and otherwise ORs in the new flags. For example, existing Write with
        /// new Export gives Write | Export, while Write with new Read stays Write.
        /// </summary>
        public static AccessKind MergeRights(AccessKind existingRights, AccessKind newRightsToSet)
        {
            if (existingRights == newRightsToSet)
            {
                return newRightsToSet;
            }

            switch (existingRights)
            {
                case AccessKind.None:
                    return newRightsToSet;
                case AccessKind.Read:
                    return (newRightsToSet == AccessKind.None) ? existingRights : newRightsToSet;
                default:
                    if ((newRightsToSet == AccessKind.None) || (newRightsToSet == AccessKind.Read))
                    {
                        return existingRights;
                    }
                    else
                    {
                        return existingRights | newRightsToSet;
                    }
            }
        }

        /// <summary>
        /// Maps each administrator database user id to AdminAccessKind. Any failure, including a
        /// duplicate id, returns an empty dictionary instead of throwing.
        /// </summary>
        internal static IDictionary<long, AccessKind> GetDatabaseAdmins(ISession nhSession)
        {
            string sql = BuildDatabaseAdminQuery();

            try
            {
                Dictionary<long, AccessKind> databaseAdmins = new Dictionary<long, AccessKind>();
                foreach (long longRow in nhSession.CreateSQLQuery(sql).List<long>())
                {
                    databaseAdmins.Add(longRow, AdminAccessKind);
                }

                return databaseAdmins;
            }
            catch
            {
            }

            return new Dictionary<long, AccessKind>();
        }

        /// <summary>
        /// Works like the other overload but also adds each administrator id to adminsInContext.
        /// Ids added before a failure stay in the set, even though the returned dictionary is then
        /// empty.
        /// </summary>
        internal static IDictionary<long, AccessKind> GetDatabaseAdmins(ISession nhSession, HashSet<long> adminsInContext)
        {
            if (adminsInContext == null)
            {
                throw new ArgumentNullException("adminsInContext");
            }

            string sql = BuildDatabaseAdminQuery();

            try
            {
                Dictionary<long, AccessKind> databaseAdmins = new Dictionary<long, AccessKind>();
                foreach (long longRow in nhSession.CreateSQLQuery(sql).List<long>())
                {
                    databaseAdmins.Add(longRow, AdminAccessKind);
                    if (adminsInContext != null)
                    {
                        adminsInContext.Add(longRow);
                    }
                }

                return databaseAdmins;
            }
            catch
            {
            }

            return new Dictionary<long, AccessKind>();
        }

        /// <summary>
        /// Returns a map from project user id to database user id for the project's project users.
        /// It also adds the database user of each project administrator to adminsInContext.
        /// </summary>
        internal static Dictionary<long, long> GetProjectUsersToDataBaseUsers(ISession nhSession, Project project, HashSet<long> adminsInContext)
        {
            string commandText = BuildProjectUsersToDatabaseUserQuery();

            System.Collections.IList result = nhSession.CreateSQLQuery(commandText).SetInt64("contextId", project.Id).List();

            Dictionary<long, long> projectUserIDsByDatabaseUserIDs = new Dictionary<long, long>();
            foreach (object[] objectRow in result.OfType<object[]>())
            {
                try
                {
                    // Column order follows BuildProjectUsersToDatabaseUserQuery: 1 is the project
                    // user id, 2 the database user id and 3 the admin flag, while column 0 is the
                    // owner id.
                    long projectUserID = (long)objectRow[1];
                    long databaseUserID = (long)objectRow[2];
                    bool isProjectAdmin = (bool)objectRow[3];

                    // A duplicate project user id throws here and the row is skipped by the catch
                    // below, as is any row whose casts fail. All casts run before the Add, so a
                    // skipped row leaves no partial entry.
                    projectUserIDsByDatabaseUserIDs.Add(projectUserID, databaseUserID);

                    if (isProjectAdmin)
                    {
                        adminsInContext.Add(databaseUserID);
                    }
                }
                catch
                {
                    // ignore malformed data
                }
            }

            return projectUserIDsByDatabaseUserIDs;
        }

        private static string BuildDatabaseAdminQuery()
        {
            StringBuilder sql = new StringBuilder();

            sql.AppendLine("SELECT du.[DatabaseUserID] FROM [DatabaseUser] du WHERE du.[IsAdministrator] = 1");

            return sql.ToString();
        }

        private static string BuildProjectUsersToDatabaseUserQuery()
        {
            StringBuilder sql = new StringBuilder();

            sql.AppendLine("SELECT e.OwnerID, pu.ID, u.[DatabaseUserID], pu.[ISPROJECTADMINISTRATOR], pu.[ISACTIVE], pu.[ISDISABLED]");
            sql.AppendLine("FROM [ProjectUser] pu JOIN [User] u ON u.ID = pu.[USER]");
            sql.AppendLine("JOIN [IElement] e ON pu.ID = e.IElementID AND e.OwnerID = :contextId");

            return sql.ToString();
        }
    }

    /// <summary>
    /// Groups the stopwatches that time each phase of a cache load at one context level. All of
    /// them are created stopped, and callers start and stop them.
    /// </summary>
    internal class CacheLoadWatch
    {
        internal enum Context
        {
            Global,
            Organization,
            Project
        }

        public CacheLoadWatch(Context context)
        {
            this.ExecutionContext = context;
            this.CacheBuilderWatch = new System.Diagnostics.Stopwatch();
            this.CacheContextElementsWatch = new System.Diagnostics.Stopwatch();
            this.ContextDatabaseUsersWatch = new System.Diagnostics.Stopwatch();
            this.GetElementHierarchyWatch = new System.Diagnostics.Stopwatch();
            this.GroupElementHierarchyWatch = new System.Diagnostics.Stopwatch();
            this.GetContextElementHierarchyWatch = new System.Diagnostics.Stopwatch();
            this.FillCacheWatch = new System.Diagnostics.Stopwatch();
        }

        public Context ExecutionContext { get; private set; }
        public System.Diagnostics.Stopwatch CacheBuilderWatch { get; private set; }
        public System.Diagnostics.Stopwatch CacheContextElementsWatch { get; private set; }
        public System.Diagnostics.Stopwatch ContextDatabaseUsersWatch { get; private set; }
        public System.Diagnostics.Stopwatch GetElementHierarchyWatch { get; private set; }
        public System.Diagnostics.Stopwatch GroupElementHierarchyWatch { get; private set; }
        public System.Diagnostics.Stopwatch GetContextElementHierarchyWatch { get; private set; }
        public System.Diagnostics.Stopwatch FillCacheWatch { get; private set; }
    }
}
