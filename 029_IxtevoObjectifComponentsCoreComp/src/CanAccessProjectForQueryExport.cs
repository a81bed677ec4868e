/*
 * Global predicate on a Project that hands the whole decision to ExportImportRightsHelper, asking
 * whether the session has QueryExport rights on that project.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(isGlobal: true)]
    public class CanAccessProjectForQueryExport : PredicateBase<Project>
    {
        public override bool Invoke(RiaSession session, Project project, string propertyName, string? param)
        {
            // Both flags are true, so client rights derived from the context are also checked, and
            // the session repository is treated as that context.
            return ExportImportRightsHelper.HasNecessaryExportImportRights(session, project,
                ExportImportRights.QueryExport, checkClientRightsDerivedFromContext: true, sessionRepositoryIsContext: true);
        }
    }
}
