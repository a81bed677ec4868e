/*
 * After a merge import, deactivates and disables the project users the import created as stubs,
 * sparing at most one whose database user is the current session user. The gate needs a defined
 * merge context, rejects entity, external entity and external project imports, and for variant
 * imports runs only when the variant is not in a project.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Enumerations = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.PostImportServices
{
    public class PostImportProjectUserUpdateService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            if (importContextBase.Configuration.MergeContext == Enumerations.VariantMergeContext.Undefined)
            {
                return false;
            }

            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Entities:
                case ImportType.ExternalEntities:
                case ImportType.ExternalProject:
                    return false;

                case ImportType.ProjectVariant:
                case ImportType.SystemVariant:
                    return !importContextBase.Configuration.IsVariantInProject;

                default:
                    return true;
            }
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<RiaFramework.RiaViewData.EntityId> insertedEntities,
            IEnumerable<RiaFramework.RiaViewData.EntityId> updatedEntities,
            IEnumerable<RiaFramework.RiaViewData.EntityId> deletedEntities)
        {
            // A missing session info or user id gives 0, which turns the exemption off from the
            // start.
            var currentUid = session.SessionInfo?.UserId ?? 0;
            var resetIsActive = currentUid != 0;

            var insertedProjectUsers = GetEntities<ProjectUser>(session, insertedEntities.ToList());

            foreach (var projectUser in insertedProjectUsers)
            {
                // Only inserted users that are also listed as stub entities, matched by the id's
                // string form, are changed.
                if (!importContextBase.InsertedStubEntities.Contains(projectUser.Id.ToString()))
                {
                    continue;
                }

                // The exemption is used at most once: the first matching stub stays active, and
                // later stubs for the same database user are disabled.
                if (resetIsActive && GetDatabaseUserId(projectUser) == currentUid)
                {
                    resetIsActive = false;
                    continue;
                }

                projectUser.IsActive = false;
                projectUser.IsDisabled = true;
            }
        }

        /// <summary>
        /// Returns 0 when the project user has no user or database user; because the exemption
        /// needs a nonzero current id, such stubs are never spared.
        /// </summary>
        private static long GetDatabaseUserId(ProjectUser projectUser)
        {
            var user = projectUser.User;

            if (user == null)
            {
                return 0;
            }

            var databaseUser = user.DatabaseUser;

            return databaseUser == null ? 0 : databaseUser.Id;
        }
    }
}
