/*
 * Creates file previews for FileProduct and Document entities touched by an import, for both
 * creation and merge imports. Both execute methods hand the inserted and updated ids to
 * CreateFilePreviews. That method loads each element, passes it to FilePreviewService, and logs
 * the start, the count and the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    /// <summary>
    /// post import service for preview files generation
    /// </summary>
    public class PreviewPostImportService : PostImportServiceBase
    {
        #region [Fields]

        private static readonly ILog _logger = LogManager.GetLogger(typeof(PreviewPostImportService));

        #endregion [Fields]

        /// <summary>
        /// Marked as needed for every import kind, and both CanExecute checks return true without
        /// looking at the context.
        /// </summary>
        public override bool IsNecessaryPostImportServiceForAllImportKinds
        {
            get { return true; }
        }

        public override bool RequiresFlush
        {
            get { return true; }
        }

        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            return true;
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            return true;
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            CreateFilePreviews(session, insertedEntities, updatedEntities);
        }

        public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            CreateFilePreviews(session, insertedEntities, updatedEntities);
        }

        private void CreateFilePreviews(RiaSession session, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities)
        {
            try
            {
                _logger.Info($"{nameof(PreviewPostImportService)}.{nameof(CreateFilePreviews)}...");

                //*
                //* get the relevant entityIds
                //*
                var entityIds = new List<EntityId>();
                // Deleted entities are left out; inserted and updated ids of the two file types
                // are gathered into one list.
                entityIds.AddRange(insertedEntities.Where(id => id.EntityTypeId == typeof(FileProduct).FullName));
                entityIds.AddRange(insertedEntities.Where(id => id.EntityTypeId == typeof(Document).FullName));
                entityIds.AddRange(updatedEntities.Where(id => id.EntityTypeId == typeof(FileProduct).FullName));
                entityIds.AddRange(updatedEntities.Where(id => id.EntityTypeId == typeof(Document).FullName));

                // Distinct drops ids that appear in both lists. The query is deferred, so the
                // Count in the next log line and the loop each load the entities again, and ids
                // that no longer resolve are skipped.
                var elements =
                    entityIds
                    .Distinct()
                    .Select(id => EntityService.QueryEntity<IElement>(session, id))
                    .Where(elem => elem != null);

                _logger.Info($"{nameof(PreviewPostImportService)}.{nameof(CreateFilePreviews)} for {elements.Count()} files.");

                foreach (var element in elements)
                {
                    FilePreviewService.CreateFilePreview(element);
                }

                _logger.Info($"{nameof(PreviewPostImportService)}.{nameof(CreateFilePreviews)} done.");
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. The first failure stops preview creation for
                // the remaining files, but the exception does not leave this method.
                _logger.Error(ex.Message, ex);
            }
        }
    }
}
