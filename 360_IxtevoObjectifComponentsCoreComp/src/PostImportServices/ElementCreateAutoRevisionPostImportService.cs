/*
 * After an import or merge, queues an automatic revision for each updated entity whose super type
 * is IElement. The creation and merge steps share one eligibility check and one execution path.
 * Import and DeliverFile are skipped, VariantInProjectMerge runs only when IsVariantInProject is
 * set, and all other types run. Restore and MigrateMerge take localized descriptions with built-in
 * fallbacks, while every other type uses the fixed text "Import". Only MigrateMerge passes true
 * for alwaysCreateAutoRevision to CreateRevisionService.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class ElementCreateAutoRevisionPostImportService : PostImportServiceBase
    {
        /// <summary>
        /// Fixed, unlocalized description used for every import type other than Restore and
        /// MigrateMerge.
        /// </summary>
        private const string AutoRevisionDescription = "Import";

        private const string RestoreRevisionDescriptionLocalizationKey = "AutoRevisionMessage_RevisionRestore";
        private const string RestoreRevisionDefaultDescription = "Revision restore";

        /// <summary>
        /// Compared with EntityId.EntitySuperTypeId, so any concrete entity type whose super type
        /// is IElement qualifies.
        /// </summary>
        private static readonly string SuperTypeName = typeof(IElement).FullName;

        private const string MigrateMergeRevisionDescriptionLocalizationKey = "AutoRevisionMessage_MigrationMerge";
        private const string MigrationMergeRevisionDefaultDescription = "Update of migration";

        public override bool IsNecessaryPostImportServiceForAllImportKinds => true;

        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase) =>
            this.InternalCanExecuteCreateAutoRevision(session, importContextBase);

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase) =>
            this.InternalCanExecuteCreateAutoRevision(session, importContextBase);

        public override void ExecutePostSystemCreationOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities) =>
            this.InternalExecuteCreateAutoRevision(session, importContextBase, updatedEntities);

        public override void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities) =>
            this.InternalExecuteCreateAutoRevision(session, importContextBase, updatedEntities);

        private bool InternalCanExecuteCreateAutoRevision(RiaSession session, ImportContextBase importContextBase)
        {
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Import:
                case ImportType.DeliverFile:
                    {
                        return false;
                    }

                case ImportType.VariantInProjectMerge:
                    {
                        // For example, a VariantInProjectMerge with IsVariantInProject false
                        // creates no revisions.
                        return importContextBase.Configuration.IsVariantInProject;
                    }
            }

            // Restore, MigrateMerge and any other type not named above fall through to true.
            return true;
        }

        private void InternalExecuteCreateAutoRevision(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> updatedEntities)
        {
            bool alwaysCreateAutoRevision = importContextBase.Configuration.ImportType == ImportType.MigrateMerge;
            // The description is resolved once per run and shared by every element, not looked up
            // per entity.
            string revisionDescription = GetRevisionDescription(session, importContextBase);
            this.InternalExecuteCreateOfRevision(session, importContextBase, updatedEntities, revisionDescription, alwaysCreateAutoRevision);
        }

        private void InternalExecuteCreateOfRevision(
           RiaSession session,
           ImportContextBase importContextBase,
           IEnumerable<EntityId> updatedEntities,
           string revisionPointDescription,
           bool alwaysCreateAutoRevision)
        {
            // Filtering by super type lets any element subtype pass without listing concrete
            // types.
            IEnumerable<EntityId> candidates = updatedEntities.Where(id => id.EntitySuperTypeId == SuperTypeName);
            foreach (EntityId updatedEntityId in candidates)
            {
                IElement element = session.QueryEntity<IElement>(updatedEntityId);
                // Ids that no longer resolve to an element are skipped, so no revision request is
                // made for them.
                if (element == null)
                {
                    continue;
                }

                // The description is written to the session again before each revision request, so
                // each request is paired with the same text.
                CreateRevisionService.SetRevisionPointDesciption(session, revisionPointDescription);
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, element, alwaysCreateAutoRevision, true);
            }
        }

        public override long ExecutionOrder => 15;

        public override bool RequiresFlush => true;

        private static string GetRevisionDescription(RiaSession session, ImportContextBase importContext)
        {
            switch (importContext.Configuration.ImportType)
            {
                case ImportType.Restore:
                    {
                        return GetRevisionDescription(
                            RestoreRevisionDescriptionLocalizationKey,
                            RestoreRevisionDefaultDescription);
                    }

                case ImportType.MigrateMerge:
                    {
                        // Unlike the other cases, this path also stores the description on the
                        // session at once, before any element is processed.
                        return GetMigrateMergeRevisionPointDescription(session);
                    }

                default:
                    {
                        return AutoRevisionDescription;
                    }
            }
        }

        private static string GetMigrateMergeRevisionPointDescription(RiaSession session)
        {
            string description = GetRevisionDescription(
                MigrateMergeRevisionDescriptionLocalizationKey,
                MigrationMergeRevisionDefaultDescription);

            // Sets the session description immediately; InternalExecuteCreateOfRevision later sets
            // the same value again per element.
            CreateRevisionService.SetRevisionPointDesciption(session, description);

            return description;
        }

        private static string GetRevisionDescription(string revisionDescriptionLocalizationKey, string defaultDescription)
        {
            // The localized value is cast to string. A result beginning with "@" is taken as a
            // missing translation and replaced by the English default passed in.
            var description = (string)LocalizationManager.Instance.Localize(revisionDescriptionLocalizationKey, true, false, false);
            if (description.StartsWith("@"))
            {
                // Localization not found
                description = defaultDescription;
            }

            return description;
        }
    }
}
