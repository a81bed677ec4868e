/*
 * Lists project revisions recorded with RevisionKind -1 in a database and removes them, using SQL
 * text built once in the static constructor. Each operation has a ConnectionInfo overload that
 * resolves the connection string for the named database and forwards to a string overload. Every
 * string overload configures NHibernateEntityService with that connection string, opens a
 * RiaSession, does its work in one serializable transaction and commits. On any exception it rolls
 * back, logs, and throws a new Exception whose message is a pipe-separated resource key with
 * arguments, keeping the original as inner exception. Loaded ElementRevisionInfo rows and stub
 * Uuids are what the two clean-up operations take as input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUp;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    public class EntityRevisionCleanUpActions
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityRevisionCleanUpActions));

        /// <summary>
        /// SQL for non-stub project revisions with RevisionKind -1, including creator and remover
        /// names; built once and reused by every LoadProjectRevisions call.
        /// </summary>
        private static readonly string GetDeletedProjectsRevisionQuery;

        /// <summary>
        /// SQL for stub project revisions; built once and reused by every LoadProjectRevisionStubs
        /// call.
        /// </summary>
        private static readonly string GetDeletedStubProjectsRevisionQuery;

        /// <summary>
        /// Both query strings contain no parameters or database names, so the same text serves
        /// every database and every call.
        /// </summary>
        static EntityRevisionCleanUpActions()
        {
            GetDeletedProjectsRevisionQuery = GenerateGetDeletedProjectsRevisionQuery();
            GetDeletedStubProjectsRevisionQuery = GenerateGetDeletedStubProjectRevisionQuery();
        }

        /// <summary>
        /// Resolves the connection string for databaseName and forwards; the other ConnectionInfo
        /// overloads below follow the same pattern.
        /// </summary>
        public static List<ElementRevisionInfo> LoadProjectRevisions(ConnectionInfo connectionInfo, 
                                                                     string databaseName, 
                                                                     string activeLogin)
        {
            return LoadProjectRevisions(connectionInfo.GetConnectionString(databaseName), 
                                        databaseName, 
                                        activeLogin);
        }

        /// <summary>
        /// Returns one ElementRevisionInfo per row of the query, ordered by name then removal time;
        /// rows InitProjectRevision cannot map are dropped, so the list can be shorter than the
        /// query result or empty.
        /// </summary>
        private static List<ElementRevisionInfo> LoadProjectRevisions(string connectionString, 
                                                                     string databaseName, 
                                                                     string activeLogin)
        {
            _logger.Info($"Query deleted project revisions to clean up from '{databaseName}' database [active user: '{activeLogin}'].");

            // NHibernateEntityService is configured with this connection string before the
            // RiaSession is created, and the session itself receives no connection string.
            new NHibernateEntityService().ConnectToDataBase(new Dictionary<string, string>
		        {
		            ["connection.connection_string"] = connectionString
		        });

            using (var service = new RiaSession(new SessionInfo()))
            {
                // Even this read-only query runs in a serializable transaction, which is committed
                // before the result is returned.
                service.BeginTransaction(System.Data.IsolationLevel.Serializable);
                try
                {
                    // Each row arrives as object[]; OfType skips anything else,
                    // InitProjectRevision maps each row by column position, and Where removes the
                    // rows it turned into null.
                    var result = service.GetNHibernateSession().CreateSQLQuery(GetDeletedProjectsRevisionQuery).List().OfType<object[]>()
                                               .Select(InitProjectRevision).Where(i => i != null).ToList();
                    service.Commit();

                    _logger.Info($"Query deleted project revisions to clean up from '{databaseName}' database finished [active user: '{activeLogin}'].");

                    return result;
                }
                catch (Exception exception)
                {
                    // Rollback also runs when Commit itself threw; the new message carries the
                    // resource key and database name separated by |.
                    service.Rollback();
                    _logger.Error($"Query deleted project revisions to clean up from '{databaseName}' database failed [active user: '{activeLogin}'].", exception);
                    throw new Exception($"_MESSAGE_|DatabaseCleanUp_Exceptions_QueryRevisionsToCleanUpFailed|{databaseName}", exception);
                }
            }
        }

        public static IList<Guid> LoadProjectRevisionStubs(ConnectionInfo connectionInfo,
                                                                     string databaseName,
                                                                     string activeLogin)
        {
            return LoadProjectRevisionStubs(connectionInfo.GetConnectionString(databaseName),
                                        databaseName,
                                        activeLogin);
        }

        /// <summary>
        /// Returns the distinct Uuids of project revisions with RevisionKind -1 and
        /// DeletedRevisionStub 1, or an empty list when there are none; List&lt;Guid&gt; expects
        /// the single selected column to come back as a Guid.
        /// </summary>
        public static IList<Guid> LoadProjectRevisionStubs(string connectionString,
                                                                     string databaseName,
                                                                     string activeLogin)
        {
            _logger.Info($"Query project revision stubs to clean up from '{databaseName}' database [active user: '{activeLogin}'].");

            new NHibernateEntityService().ConnectToDataBase(new Dictionary<string, string>
                {
                    ["connection.connection_string"] = connectionString
                });

            using (var service = new RiaSession(new SessionInfo()))
            {
                service.BeginTransaction(System.Data.IsolationLevel.Serializable);
                try
                {
                    var result = service.GetNHibernateSession().CreateSQLQuery(GetDeletedStubProjectsRevisionQuery).List<Guid>();
                    service.Commit();

                    _logger.Info($"Query project revision stubs to clean up from '{databaseName}' database finished [active user: '{activeLogin}'].");
                    
                    return result;
                }
                catch (Exception exception)
                {
                    service.Rollback();
                    _logger.Error($"Query project revision stubs to from '{databaseName}' database failed [active user: '{activeLogin}'].", exception);
                    throw new Exception($"_MESSAGE_|DatabaseCleanUp_Exceptions_QueryRevisionsToCleanUpFailed|{databaseName}", exception);
                }
            }
        }

        public static void CleanUpSelectedRevision(ConnectionInfo connectionInfo,
                                                    string databaseName,
                                                    string activeLogin,
                                                    ElementRevisionInfo elementRevisionInfo)
        {
            CleanUpSelectedRevision(connectionInfo.GetConnectionString(databaseName),
                                databaseName,
                                activeLogin, 
                                elementRevisionInfo);
        }

        /// <summary>
        /// The identifier is checked before any database work: a UniqueIdentifier that does not
        /// parse as a Guid throws with the revision name and never connects.
        /// </summary>
        public static void CleanUpSelectedRevision(string connectionString, 
                                                    string databaseName, 
                                                    string activeLogin,
                                                    ElementRevisionInfo elementRevisionInfo)
        {
            if (!Guid.TryParse(elementRevisionInfo.UniqueIdentifier, out Guid uuid))
            {
                throw new Exception($"_MESSAGE_|DatabaseCleanUp_Exceptions_NotValidIdentifier|{elementRevisionInfo.Name}");
            }

            _logger.Info($"Clean up of '{elementRevisionInfo.Name}' from '{databaseName}' database [active user: '{activeLogin}'].");

            new NHibernateEntityService().ConnectToDataBase(new Dictionary<string, string>
                {
                    ["connection.connection_string"] = connectionString
                });

            using (var service = new RiaSession(new SessionInfo()))
            {
                // The flags are OR'd into the existing Mode, so bits already set on the session
                // are kept, and they are added before the transaction starts.
                service.Mode |= RiaSessionMode.RequiresConflictResolver | RiaSessionMode.SkipInit | RiaSessionMode.IgnoreVersionNumber | RiaSessionMode.SkipNotifications;
                service.BeginTransaction(System.Data.IsolationLevel.Serializable);
                try
                {
                    // The clean-up service gets this session and the parsed Uuid and runs inside
                    // the open transaction, so its changes are committed only if it returns
                    // without throwing.
                    new EntityRevisionsCleanUpContextRevisionService(service, uuid).ExecuteRevisionCleanUp();
                    service.Commit();

                    _logger.Info($"Clean up of '{elementRevisionInfo.Name}' from '{databaseName}' database finished [active user: '{activeLogin}'].");
                }
                catch (Exception exception)
                {
                    service.Rollback();
                    _logger.Error($"Clean up of '{elementRevisionInfo.Name}' from '{databaseName}' database failed [active user: '{activeLogin}'].", exception);
                    // The wrapped message carries both the revision name and the database name
                    // after the resource key.
                    throw new Exception($"_MESSAGE_|DatabaseCleanUp_Exceptions_CleanUpFailed|{elementRevisionInfo.Name}|{databaseName}", exception);
                }
            }
        }

        public static void CleanupProjectRevisionStubs(ConnectionInfo connectionInfo,
                                                    string databaseName,
                                                    string activeLogin,
                                                    IList<Guid> distinctProjectRevisionStubUuids)
        {
            CleanupProjectRevisionStubs(connectionInfo.GetConnectionString(databaseName),
                                databaseName,
                                activeLogin, 
                                distinctProjectRevisionStubUuids);
        }

        /// <summary>
        /// All given stub Uuids go to one clean-up service in one transaction, so an exception for
        /// any of them rolls back the whole batch; the list is passed as is, with no de-duplication
        /// here.
        /// </summary>
        public static void CleanupProjectRevisionStubs(string connectionString,
                                                    string databaseName,
                                                    string activeLogin,
                                                    IList<Guid> distinctProjectRevisionStubUuids)
        {
            _logger.Info($"Clean up of project revision stubs from '{databaseName}' database [active user: '{activeLogin}'].");

            new NHibernateEntityService().ConnectToDataBase(new Dictionary<string, string>
                {
                    ["connection.connection_string"] = connectionString
                });

            using (var service = new RiaSession(new SessionInfo()))
            {
                service.Mode |= RiaSessionMode.RequiresConflictResolver | RiaSessionMode.SkipInit | RiaSessionMode.IgnoreVersionNumber | RiaSessionMode.SkipNotifications;
                service.BeginTransaction(System.Data.IsolationLevel.Serializable);
                try
                {
                    new EntityRevisionsCleanUpStubRevisionsService(service, distinctProjectRevisionStubUuids).ExecuteRevisionCleanUp();
                    service.Commit();

                    _logger.Info($"Clean up of project revision stubs from '{databaseName}' database finished [active user: '{activeLogin}'].");
                }
                catch (Exception exception)
                {
                    service.Rollback();
                    _logger.Error($"Clean up of project revision stubs from '{databaseName}' database failed [active user: '{activeLogin}'].", exception);
                    throw new Exception($"_MESSAGE_|DatabaseCleanUp_Exceptions_CleanUpStubRevisionFailed|{databaseName}", exception);
                }
            }
        }

        /// <summary>
        /// Maps one row by column position in the SELECT order Uid, Name, CreatingUser,
        /// CreationTime, RemovingUser, RemovalTime. A null column makes ToString throw, and a time
        /// value not boxed as DateTime makes the cast throw; either way the row becomes null and
        /// LoadProjectRevisions drops it instead of failing. A Guid in column 0 converts through
        /// ToString to text that Guid.TryParse in CleanUpSelectedRevision accepts.
        /// </summary>
        private static ElementRevisionInfo InitProjectRevision(object[] sqlResult)
        {
            try
            {
                return new ElementRevisionInfo()
                {
                    UniqueIdentifier = sqlResult[0].ToString(),
                    Name = sqlResult[1].ToString(),
                    CreatingUser = sqlResult[2].ToString(),
                    CreationDate = (DateTime)sqlResult[3],
                    RemovingUser = sqlResult[4].ToString(),
                    RemovalDate = (DateTime)sqlResult[5]
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// pre_d is a project revision row with RevisionKind -1 and DeletedRevisionStub 0, and rp_d
        /// is its revision point; pre_c and rp_c are a RevisionKind 1 row with the same Uuid and
        /// its point. DISTINCT collapses duplicates when several RevisionKind 1 rows give identical
        /// values, but differing creation times still yield separate rows.
        /// </summary>
        private static string GenerateGetDeletedProjectsRevisionQuery()
        {
            var query = new StringBuilder();
            query.AppendLine("SELECT DISTINCT pre_d.Uuid [Uid], pre_d.Name [Name], du_c.FullName [CreatingUser], rp_c.Time [CreationTime], du_d.FullName [RemovingUser], rp_d.Time [RemovalTime]");
            query.AppendLine("FROM ProjectRevision pr_d");
            query.AppendLine("JOIN IElementRevision pre_d ON pr_d.ProjectRevisionID = pre_d.IElementRevisionID");
            query.AppendLine("JOIN RevisionPoint rp_d ON pre_d.IElementRevisionPointID = rp_d.RevisionPointID");
            query.AppendLine("JOIN IElementRevision pre_c ON pre_c.Uuid = pre_d.Uuid AND pre_c.RevisionKind = 1");
            query.AppendLine("JOIN RevisionPoint rp_c ON pre_c.IElementRevisionPointID = rp_c.RevisionPointID");
            query.AppendLine("JOIN DatabaseUserRevision du_c ON du_c.DatabaseUserID = rp_c.DatabaseUserId");
            query.AppendLine("JOIN DatabaseUserRevision du_d ON du_d.DatabaseUserID = rp_d.DatabaseUserId");
            query.AppendLine("WHERE pre_d.RevisionKind = -1");
            query.AppendLine("AND pre_d.DeletedRevisionStub = 0");
            // Both user joins match every DatabaseUserRevision of the user, so without these two
            // filters a project row would repeat once per user revision; with them each name is
            // the one in effect at its revision point.
            query.AppendLine($"AND du_c.DatabaseUserRevisionID = {GetDatabaseUserFilter("rp_c")}");
            query.AppendLine($"AND du_d.DatabaseUserRevisionID = {GetDatabaseUserFilter("rp_d")}");
            query.AppendLine("ORDER BY pre_d.Name, rp_d.Time");

            return query.ToString();
        }

        /// <summary>
        /// Only the Uuid is selected with DISTINCT, so each stub project appears once even if it
        /// has several matching revision rows.
        /// </summary>
        private static string GenerateGetDeletedStubProjectRevisionQuery()
        {
            var query = new StringBuilder();
            query.AppendLine("SELECT DISTINCT pre_d.Uuid [Uid]");
            query.AppendLine("FROM ProjectRevision pr_d");
            query.AppendLine("JOIN IElementRevision pre_d ON pr_d.ProjectRevisionID = pre_d.IElementRevisionID");
            query.AppendLine("WHERE pre_d.RevisionKind = -1 AND pre_d.DeletedRevisionStub = 1");

            return query.ToString();
        }

        /// <summary>
        /// Builds a correlated subquery that picks, among the user's DatabaseUserRevision rows
        /// whose DatabaseUserRevisionPointID is at or before the alias's RevisionPointID, the one
        /// with the highest DatabaseUserRevisionID. Example: rows with id 4 at point 10 and id 9 at
        /// point 30, with a revision point of 20: only id 4 qualifies, so the name comes from row
        /// 4. If none qualifies the subquery yields NULL, the equality fails and the project row is
        /// left out. The alias is inserted as text and must name a RevisionPoint alias of the
        /// enclosing query.
        /// </summary>
        private static object GetDatabaseUserFilter(string alias)
        {
            return $"(SELECT TOP 1 du.DatabaseUserRevisionID FROM DatabaseUserRevision du WHERE du.DatabaseUserID = {alias}.DatabaseUserId AND du.DatabaseUserRevisionPointID <= {alias}.RevisionPointID ORDER BY du.DatabaseUserRevisionID DESC)";
        }
    }
}
