using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Runs after an import; ExecutionOrder sets the order among services and RequiresFlush asks
    /// for a session flush.
    /// </summary>
    public interface IPostImportService
    {
        bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase);

        bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase);

        // will be executed after creating a new system
        void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities);

        // will be executed after merging a system
        void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities);

        // In some cases (e. g. merging a Variant) usage of this post import service is necessary for all import kinds
        bool IsNecessaryPostImportServiceForAllImportKinds { get; }

        long ExecutionOrder { get; }

        bool RequiresFlush { get; }
    }
}
