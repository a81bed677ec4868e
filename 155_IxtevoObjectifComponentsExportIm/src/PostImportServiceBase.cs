using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Base Implementation for IPostImportService.
    /// </summary>
    public abstract class PostImportServiceBase : IPostImportService
    {
        /// <summary>
        /// Determines if a post system creation operation can be executed.
        /// </summary>
        /// <param name="session">The riaservices session.</param>
        /// <param name="importContextBase">The import context.</param>
        /// <returns>A boolean.</returns>
        public virtual bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Both Can… checks default to false, so a subclass that overrides nothing is
            // discovered but always recorded as skipped and never executed.
            return false;
        }

        /// <summary>
        /// Determines if a post system merge operation can be executed.
        /// </summary>
        /// <param name="session">The riaservices session.</param>
        /// <param name="importContextBase">The import context.</param>
        /// <returns>A boolean.</returns>
        public virtual bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            return false;
        }

        /// <summary>
        /// Executes a post system creation operation.
        /// </summary>
        /// <param name="session">The riaservices session.</param>
        /// <param name="importContextBase">The import context.</param>
        /// <param name="insertedEntities">The inserted entities during the import.</param>
        /// <param name="updatedEntities">The updated entities during the import.</param>
        /// <param name="deletedEntities">The deleted entities during the import.</param>
        public virtual void ExecutePostSystemCreationOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
        }

        /// <summary>
        /// Executes a post system merge operation.
        /// </summary>
        /// <param name="session">The riaservices session.</param>
        /// <param name="importContextBase">The import context.</param>
        /// <param name="insertedEntities">The inserted entities during the import.</param>
        /// <param name="updatedEntities">The updated entities during the import.</param>
        /// <param name="deletedEntities">The deleted entities during the import.</param>
        public virtual void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
        }

        /// <summary>
        /// Gets the execution order.
        /// </summary>
        /// <remarks>
        /// The lower the number, the earlier the service will be executed.
        /// </remarks>
        public virtual long ExecutionOrder
        {
            // Ties at 0 keep discovery order, because the factory sorts with the stable OrderBy;
            // override this with a distinct value when the order between services matters.
            get { return 0L; }
        }

        /// <summary>
        /// Gets a value indicating whether this service must be executed by all import kinds, since it's necessary for all import kinds.
        /// </summary>
        public virtual bool IsNecessaryPostImportServiceForAllImportKinds
        {
            // When this is false, the factory leaves the service out entirely if optional post
            // import services are not requested, before its Can… check is even asked.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this service requires a flush before it gets called. Returns false by default.
        /// </summary>
        public virtual bool RequiresFlush
        {
            // When this is true, the factory flushes the session just before this service's
            // Execute… call, and only after its Can… check has returned true.
            get { return false; }
        }

        /// <summary>
        /// Gets a list of entities defined by their ids from the session.
        /// </summary>
        /// <param name="session">The riaservices session.</param>
        /// <param name="entityIdCollection">The collection of ids.</param>
        /// <typeparam name="TEntity">The returned entity type.</typeparam>
        /// <returns>A collection of TEntity entities.</returns>
        protected IList<TEntity> GetEntities<TEntity>(RiaSession session, IEnumerable<EntityId> entityIdCollection)
            where TEntity : class
        {
            // The match is an exact string comparison against the full type name, so ids recorded
            // under a base or derived type name are not returned for TEntity.
            var entityType = typeof(TEntity).FullName;
            var entityCollection = new List<TEntity>();

            // Null ids are filtered out here, and ids whose entity no longer resolves are dropped
            // below, so the result can be shorter than the input or empty.
            foreach (var entityId in entityIdCollection.Where(i => EntityPredicate(i, entityType)))
            {
                var foundEntity = EntityService.QueryEntity<TEntity>(session, entityId);
                if (foundEntity != null)
                {
                    entityCollection.Add(foundEntity);
                }
            }

            return entityCollection;
        }

        private static bool EntityPredicate(EntityId entityId, string entityTypeName)
        {
            return entityId != null && entityId.EntityTypeId == entityTypeName;
        }

        /// <summary>
        /// Determines whether the given import context is a create migration.
        /// </summary>
        /// <param name="importContextBase">The import context.</param>
        /// <returns>A booleen.</returns>
        protected bool IsCreateMigration(ImportContextBase importContextBase)
        {
            return importContextBase.Configuration.ImportType == ImportType.CreateMigration;
        }

        /// <summary>
        /// Determines whether the given import context is a merge migration.
        /// </summary>
        /// <param name="importContextBase">The import context.</param>
        /// <returns>A booleen.</returns>
        protected bool IsMigrateMerge(ImportContextBase importContextBase)
        {
            return importContextBase.Configuration.ImportType == ImportType.MigrateMerge;
        }

        /// <summary>
        /// Determines whether the given import context is a create database.
        /// </summary>
        /// <param name="importContextBase">The import context.</param>
        /// <returns>A booleen.</returns>
        protected bool IsCreateDatabase(ImportContextBase importContextBase)
        {
            return importContextBase.Configuration.ImportType == ImportType.CreateDatabase;
        }
    }
}
