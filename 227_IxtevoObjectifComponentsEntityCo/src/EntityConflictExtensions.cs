/*
 * Finds what blocks deleting a set of entities and deletes them through NHibernate in an order
 * produced by a topological sorter. Each query packs (id, type) pairs into a DataTable with ID,
 * EntityTypeName and BaseTypeName columns. It passes the table as a structured parameter to a
 * stored procedure chosen by the SQL dialect, and the rows come back as ConflictInfo or
 * DeleteConflictInfo. DeleteEntities fetches all conflicts and aborts with a message-key exception
 * on any external conflict. It then feeds the requested entities and every conflict pair to the
 * sorter, reverses the sorter's output queue and deletes each entity through the session in that
 * order. The failure paths load the offending entities to log their type names and owner paths
 * before throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Dialect;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    public static class EntityConflictExtensions
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof (EntityConflictExtensions));

        /// <summary>
        /// Single-entity convenience: wraps the pair in a one-entry dictionary and delegates to the
        /// batch overload. The other single-entity overloads below follow the same pattern.
        /// </summary>
        public static IList<ConflictInfo> GetTopMostEntityDeleteConflicts(ISession session, long entityId,
            Type entityType)
        {
            IDictionary<long, Type> entityToDeleteId = new Dictionary<long, Type>();
            entityToDeleteId.Add(entityId, entityType);
            return GetTopMostEntityDeleteConflicts(session, entityToDeleteId);
        }


        /// <summary>
        /// The input is keyed by id, so one call cannot carry two entities with the same id but
        /// different types. Returns the rows CanDeleteEntities yields for the whole set.
        /// </summary>
        public static IList<ConflictInfo> GetTopMostEntityDeleteConflicts(ISession session,
            IDictionary<long, Type> entitiesToDelete)
        {
            // Create structured query parameter
            var table = new DataTable();
            // Column names, order and types form the structured parameter and must line up with
            // the server table type EntityToDelete that DeleteEntityInfoType assigns.
            table.Columns.Add("ID", typeof (long));
            table.Columns.Add("EntityTypeName", typeof (string));
            table.Columns.Add("BaseTypeName", typeof (string));

            foreach (var entity in entitiesToDelete)
            {
                // Example: id 5 of class B, where B derives from A and A from object, becomes the
                // row (5, "B", "A"). A class deriving directly from object gets its own name as
                // the base name.
                table.Rows.Add(entity.Key, entity.Value.Name, GetBaseTypeName(entity.Value));
            }


            // Matching uses is, so dialects deriving from MsSql2008Dialect or Oracle10gDialect
            // take the same branches. Any other dialect throws before a query is built.
            var dialect = session.GetSessionImplementation().Factory.Dialect;

            string expression;

            // SQL Server calls the procedure with EXEC and a named argument. The Oracle form calls
            // a quoted, and therefore case-sensitive, procedure name inside an anonymous PL/SQL
            // block.
            if (dialect is MsSql2008Dialect)
                expression = "EXEC CanDeleteEntities @entities = :entities";
            else if (dialect is Oracle10gDialect)
                expression = "BEGIN \"CanDeleteEntities\"(:entities); END;";
            else
                throw new Exception(string.Format("Dialect '{0}' not supported for executing of stored procedures.",
                    dialect));

            var query = session.CreateSQLQuery(expression);
            // Bound through DeleteEntityInfoType, which sets SqlDbType.Structured on the parameter
            // when the command is a SqlCommand.
            query.SetStructured("entities", table);
            // AliasToBeanResultTransformer sets each ConflictInfo property from the result column
            // with the same alias, so the procedure's column names must match the property names.
            query.SetResultTransformer(new AliasToBeanResultTransformer(typeof (ConflictInfo)));
            // The timeout is in seconds: 1800 is 30 minutes.
            query.SetTimeout(1800);
            var result = query.List<ConflictInfo>();
            return result;
        }

        public static IList<DeleteConflictInfo> GetAllDeleteConflicts(ISession session, long entityId, Type entityType)
        {
            IDictionary<long, Type> entityToDeleteId = new Dictionary<long, Type>();
            entityToDeleteId.Add(entityId, entityType);
            return GetAllDeleteConflicts(session, entityToDeleteId);
        }


        /// <summary>
        /// Same flow as GetTopMostEntityDeleteConflicts, but it calls GetEntitiesAllDeleteConflicts
        /// and maps the rows into DeleteConflictInfo, which carries both entity types.
        /// </summary>
        public static IList<DeleteConflictInfo> GetAllDeleteConflicts(ISession session,
            IDictionary<long, Type> entitiesToDelete)
        {
            // Create structured query parameter
            var table = new DataTable();
            table.Columns.Add("ID", typeof (long));
            table.Columns.Add("EntityTypeName", typeof (string));
            table.Columns.Add("BaseTypeName", typeof (string));

            foreach (var entity in entitiesToDelete)
            {
                table.Rows.Add(entity.Key, entity.Value.Name, GetBaseTypeName(entity.Value));
            }
            
            var dialect = session.GetSessionImplementation().Factory.Dialect;

            string expression;

            if (dialect is MsSql2008Dialect)
                expression = "EXEC GetEntitiesAllDeleteConflicts @entities = :entities";
            else if (dialect is Oracle10gDialect)
                expression = "BEGIN \"GetEntitiesAllDeleteConflicts\"(:entities); END;";
            else
                throw new Exception(string.Format("Dialect '{0}' not supported for executing of stored procedures.",
                    dialect.ToString()));
          
            var query = session.CreateSQLQuery(expression);
            query.SetStructured("entities", table);
            query.SetResultTransformer(new AliasToBeanResultTransformer(typeof (DeleteConflictInfo)));
            query.SetTimeout(1800);
            var result = query.List<DeleteConflictInfo>();
            return result;
        }


        public static IList<EntityToDeleteInfo> GetSortedEntitiesToDelete(ISession session, long entityId, Type entityType)
        {
            IDictionary<long, Type> entityToDeleteId = new Dictionary<long, Type>();
            entityToDeleteId.Add(entityId, entityType);
            return GetSortedEntitiesToDelete(session, entityToDeleteId);
        }


        /// <summary>
        /// Returns the requested entities, together with the entities named in conflicts, in the
        /// order DeleteEntities removes them. Throws a message-key exception when external
        /// references exist or the sorter fails.
        /// </summary>
        public static IList<EntityToDeleteInfo> GetSortedEntitiesToDelete(ISession session,
            IDictionary<long, Type> entitiesToDelete)
        {
            var conflictSearchStopwatch = new Stopwatch();
            conflictSearchStopwatch.Start();
            var deleteConflicts =  GetAllDeleteConflicts(session, entitiesToDelete).ToList();
            conflictSearchStopwatch.Stop();

            // Any conflict flagged external aborts the whole operation before sorting, and nothing
            // is deleted.
            IList<DeleteConflictInfo> externalReferences = deleteConflicts.Where(dci => dci.IsExternalConflict).ToList();
            if (externalReferences.Count > 0)
            {
                // special case for "IElement"
                if (externalReferences.Any(cf => cf.ReferencingEntityType == "IElement"))
                {
                    // A referencer of type IElement gets its own message key and is thrown without
                    // logging. The text after the _MESSAGE_| prefix is the key.
                    throw new Exception("_MESSAGE_|DeleteEntity_NotConsistentModelException");
                }
                
                // Logs every external conflict, not just the one that triggered the abort.
                LogNotDeletableEntities(session, externalReferences);

                throw new Exception("_MESSAGE_|DeleteEntity_ExternalReferencesException");
            }

            var sortStopwatch = new Stopwatch();
            sortStopwatch.Start();

            // At this point no conflict is external. The sorter therefore gets nodes for the
            // requested entities and a dependency for each internal conflict.
            var sorter = GetSorter(entitiesToDelete, deleteConflicts);

            sortStopwatch.Stop();

            var backtrackStopwatch = new Stopwatch();
            backtrackStopwatch.Start();
            Queue<EntityToDeleteInfo> recursionChain;

            // On failure the out queue holds the entities reported as the recursion chain. They
            // are logged with their owner paths before the exception.
            if (!sorter.Sort(out recursionChain))
            {
                LogRecursiveEntities(session, recursionChain);
                throw new Exception("_MESSAGE_|DeleteEntity_RecursiveException");
            }

            backtrackStopwatch.Stop();
            var reverseStopwatch = new Stopwatch();
            reverseStopwatch.Start();

            // On success the same out queue is the sorter's ordering. Reversing it puts its last
            // entry first, and DeleteEntities deletes in this reversed order.
            var sorted = recursionChain.ToList();
            sorted.Reverse();

            reverseStopwatch.Stop();

            return sorted;
        }

        /// <summary>
        /// Walks BaseType until the next step would be object or null. Example: C : B : A gives
        /// "A". A class deriving directly from object, or an interface whose BaseType is null,
        /// gives its own name.
        /// </summary>
        private static string GetBaseTypeName(Type contextEntityType)
        {
            var subType = contextEntityType;
            while ((subType.BaseType != null) && (subType.BaseType != typeof (object)))
            {
                subType = subType.BaseType;
            }

            return subType.Name;
        }

        /// <summary>
        /// Every requested entity is added as a node even without conflicts, so it still appears in
        /// the sorted output. Each conflict row adds a dependency pairing the deleted entity with
        /// its referencer. Nodes merge by EntityToDeleteInfo equality on id and type name, so a
        /// requested entity's Type.Name must equal the type name the procedure returns for it.
        /// </summary>
        private static TopologicalSort<EntityToDeleteInfo> GetSorter(
            IDictionary<long, Type> entitiesToDelete, List<DeleteConflictInfo> deleteConflicts)

        {
            var sorter = new TopologicalSort<EntityToDeleteInfo>();
            foreach (var entityToDelete in entitiesToDelete)
            {
                sorter.Dependency(new EntityToDeleteInfo
                {
                    EntityId = entityToDelete.Key,
                    EntityTypeName = entityToDelete.Value.Name
                });
            }

            foreach (var deleteConflict in deleteConflicts)
            {
                sorter.Dependency(new EntityToDeleteInfo
                {
                    EntityId = deleteConflict.DeletedEntityId,
                    EntityTypeName = deleteConflict.DeletedEntityType
                }, new EntityToDeleteInfo
                {
                    EntityId = deleteConflict.ReferencingEntityId,
                    EntityTypeName = deleteConflict.ReferencingEntityType
                });
            }
            return sorter;
        }

        public static void DeleteEntity(ISession session, long entityId, Type entityType)
        {
            IDictionary<long, Type> entityToDeleteId = new Dictionary<long, Type>();
            entityToDeleteId.Add(entityId, entityType);
            DeleteEntities(session, entityToDeleteId);
        }

        /// <summary>
        /// Sorting runs the conflict checks, so it may throw before anything is deleted. The
        /// deletes go through session.Delete and reach the database when the session flushes.
        /// </summary>
        public static void DeleteEntities(ISession session, IDictionary<long, Type> entities)
        {
            var sortStopwatch = new Stopwatch();
            sortStopwatch.Start();
            var sortedEntitiesToDelete =  GetSortedEntitiesToDelete(session, entities);
            sortStopwatch.Stop();
            var deleteWatch = new Stopwatch();
            deleteWatch.Start();
            DeleteEntities(session, sortedEntitiesToDelete);
            deleteWatch.Stop();
        }
        
        /// <summary>
        /// Loads each entity by id, using EntityTypeName as the NHibernate entity name. An entity
        /// that no longer loads is skipped rather than failing the loop.
        /// </summary>
        private static void DeleteEntities(ISession session, IList<EntityToDeleteInfo> entitiesToDelete)
        {
            if (entitiesToDelete == null || entitiesToDelete.LongCount() == 0)
                return;
            foreach (var entityInfo in entitiesToDelete)
            {
                // use nhibernate delete
                object entity = session.Get(entityInfo.EntityTypeName, entityInfo.EntityId);
                if (entity != null)
                {
                    session.Delete(entity);
                }
            }
        }
        
        /// <summary>
        /// Logs the delete conflicts that prevent the deletion.
        /// </summary>
        /// <param name="session">the nhibernate session to use for all execution</param>
        /// <param name="deleteConflicts">the list of conflicts to log</param>
        private static void LogNotDeletableEntities(ISession session, IList<DeleteConflictInfo> deleteConflicts)
        {
            // Known entity types are keyed by short name; two known types sharing a Name would
            // make ToDictionary throw.
            IDictionary<string, Type> contextEntityTypes =
                EntityService.GetKnownEntityTypes().ToDictionary(t => t.Name, t => t);

            Log.Error("Delete failed: delete conflicts were found.");

            foreach (DeleteConflictInfo deleteConflictInfo in deleteConflicts)
            {
                IElement element = null;
                IElement referencingElement = null;

                // log deleted element
                string entityTypeToDelete = GetEntityOrWrapperName(session, deleteConflictInfo.DeletedEntityId,
                    deleteConflictInfo.DeletedEntityType, contextEntityTypes, out element);

                // log referenced element
                string referencingEntityType = GetEntityOrWrapperName(session, deleteConflictInfo.ReferencingEntityId,
                    deleteConflictInfo.ReferencingEntityType, contextEntityTypes, out referencingElement);

                Log.Error("Delete conflict:");
                // The deleted side is labelled "entity to delete" and the referencing side
                // "referencing entity", each with its own owner path.
                GenerateConflictErrorLogEntry(deleteConflictInfo.DeletedEntityId, entityTypeToDelete, element, true);
                GenerateConflictErrorLogEntry(deleteConflictInfo.ReferencingEntityId, referencingEntityType, referencingElement, false);
            }
        }

        /// <summary>
        /// Uses the same lookups as LogNotDeletableEntities, but logs each queued item in order as
        /// an entity to delete.
        /// </summary>
        private static void LogRecursiveEntities(ISession session,
            Queue<EntityToDeleteInfo> recursionChain)
        {
            IDictionary<string, Type> contextEntityTypes =
                EntityService.GetKnownEntityTypes().ToDictionary(t => t.Name, t => t);

            Log.Error("Delete failed: recursion conflict was found.");
            Log.Error("Recursion chain:");

            foreach (EntityToDeleteInfo item in recursionChain)
            {
                IElement element;
                string entityType = GetEntityOrWrapperName(session, item.EntityId, item.EntityTypeName,
                    contextEntityTypes, out element);
                GenerateConflictErrorLogEntry(item.EntityId, entityType, element, true);
            }
        }

        /// <summary>
        /// Writes the id line, then the owner path when an element was loaded. Example: element C
        /// owned by B, which is owned by A with no owner, logs "A.B.C".
        /// </summary>
        private static void GenerateConflictErrorLogEntry(long deletedEntityId, string entityTypeToDelete,
            IElement contextElement, bool isEntityToDelete)
        {
            Log.ErrorFormat("  {0}: {1} ({2})", isEntityToDelete ? "entity to delete" : "referencing entity",
                entityTypeToDelete, deletedEntityId);

            if (contextElement == null)
            {
                return;
            }

            var workingElement = contextElement;
            string path = GetContextElementName(workingElement);

            while (workingElement != null)
            {
                workingElement = workingElement.Owner;
                if (workingElement == null)
                    break;

                path = string.Format("{0}.{1}", GetContextElementName(workingElement), path);
            }

            Log.ErrorFormat("    element path: {0}", path);
        }

        /// <summary>
        /// Uses the element's Name. A blank name is replaced by a bracketed type name: the wrapper
        /// subtype name for domain elements and dependencies when it resolves, otherwise the
        /// runtime class name, e.g. "[Foo]".
        /// </summary>
        private static string GetContextElementName(IElement contextElement)
        {
            var element = contextElement.Name;

            if (string.IsNullOrWhiteSpace(element))
            {
                var elementType = contextElement.GetType().Name;

                if (contextElement is IDomainElement)
                {
                    elementType = GetDomainEntitySubTypeName(contextElement as IDomainElement, elementType);
                }
                else if (contextElement is IDomainDependency)
                {
                    elementType = GetDomainEntitySubTypeName(contextElement as IDomainDependency, elementType);
                }

                element = string.Format("[{0}]", elementType);
            }

            return element;
        }

        /// <summary>
        /// Returns a display type name and, where possible, the loaded element. A name missing from
        /// the known types, or a failed load, returns the raw name with element null. Domain
        /// elements and dependencies return their wrapper subtype name. Other IElement types are
        /// loaded for the path but keep the raw name. IDomainElement is tested first, so a type
        /// implementing both interfaces takes that branch.
        /// </summary>
        private static string GetEntityOrWrapperName(ISession session, long identifier, string entityType,
            IDictionary<string, Type> types, out IElement element)
        {
            element = null;

            Type elementEntityType = null;
            // creating the error message is the pain...
            if (!types.TryGetValue(entityType, out elementEntityType))
            {
                return entityType;
            }

            if (typeof (IDomainElement).IsAssignableFrom(elementEntityType))
            {
                IDomainElement contextElement = null;
                if (!TryGetEntity(session, identifier, out contextElement))
                {
                    return entityType;
                }

                element = contextElement;
                return GetDomainEntitySubTypeName(contextElement, entityType);
            }

            if (typeof (IDomainDependency).IsAssignableFrom(elementEntityType))
            {
                IDomainDependency contextElement = null;
                if (!TryGetEntity(session, identifier, out contextElement))
                {
                    return entityType;
                }

                element = contextElement;
                return GetDomainEntitySubTypeName(contextElement, entityType);
            }

            if (typeof (IElement).IsAssignableFrom(elementEntityType))
            {
                // The success flag is ignored; element stays null when loading fails or no row
                // matches.
                TryGetEntity(session, identifier, out element);

                return entityType;
            }

            return entityType;
        }

        /// <summary>
        /// Queries TEntityType by its Id property and takes the first match. Returns true even when
        /// no row matches, leaving entity null. Any exception is swallowed and yields false, so a
        /// failed load does not escape from the logging code.
        /// </summary>
        private static bool TryGetEntity<TEntityType>(ISession session, long identifier, out TEntityType entity)
            where TEntityType : class
        {
            entity = default(TEntityType);
            try
            {
                entity = session.CreateCriteria(typeof (TEntityType))
                    .Add(Restrictions.Eq("Id", identifier))
                    .List<TEntityType>().FirstOrDefault();

                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string GetDomainEntitySubTypeName(IDomainElement context, string fallback)
        {
            return context != null ? GetDomainEntitySubTypeName(context.SubtypeName, fallback) : fallback;
        }

        private static string GetDomainEntitySubTypeName(IDomainDependency context, string fallback)
        {
            return context != null ? GetDomainEntitySubTypeName(context.SubtypeName, fallback) : fallback;
        }

        /// <summary>
        /// subTypeName is looked up as a full type name among the known entity wrapper types. An
        /// empty or unknown name returns the fallback; otherwise the wrapper's short name is
        /// returned.
        /// </summary>
        private static string GetDomainEntitySubTypeName(string subTypeName, string fallback)
        {
           
            Type childType;
            if (string.IsNullOrEmpty(subTypeName) || !EntityService.TryGetKnownEntityWrapperTypeByFullName(subTypeName, out childType))
            {
                return fallback;
            }
            return childType.Name;
        }
    }
}
