/*
 * Checks when the goal post-import service agrees to run, using one ImportConfiguration changed in
 * place between calls, so each assertion inherits the earlier settings. A system merge qualifies
 * unless its merge context is UseCase; a GenerationPartaccess import qualifies only once
 * IsVariantInProject is set.
 */
namespace ComponentServices.Tests
{
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.GoalComponent.GoalServices;

    using Xunit;

    /// <summary>
    /// 272 GoalServices. The drops themselves read stereotypes and access rights from the
    /// database and wait for it.
    /// </summary>
    public class GoalServicesTests
    {
        [Fact]
        public void GoalIdentifiersAreRenewedAfterASystemMergeButNeverInAUseCaseMerge()
        {
            var service = new PostImportGoalUpdaterService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.SystemMerge };
            var context = new ImportContext { Configuration = configuration };

            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            // The same SystemMerge import, now in a use-case merge context, is refused.
            configuration.MergeContext = VariantMergeContext.UseCase;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            // The merge context is set back to Project before the import type changes, so the next
            // refusal comes from the type alone.
            configuration.MergeContext = VariantMergeContext.Project;
            configuration.ImportType = ImportType.GenerationPartaccess;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }
}
