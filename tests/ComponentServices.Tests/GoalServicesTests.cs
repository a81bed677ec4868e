namespace ComponentServices.Tests
{
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalServices;
    using Ixtevo.Objectif.Components.GoalComponent.GoalServices.Extensions;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 272 GoalServices. The drops themselves read stereotypes and access rights from the
    /// database and wait for it.
    /// </summary>
    public class GoalServicesTests
    {
        [Fact]
        public void TheDragDropServiceTheClientsNameIsFound()
        {
            IModelService service;

            // 075's goal and stakeholder drops and 293's requirement drop send this id
            Assert.True(ModelServiceFactory.TryGetModelService(null, "Ixtevo.Objectif.Components.GoalComponent.GoalServices.GoalDragDropService", out service));
            Assert.IsType<GoalDragDropService>(service);
        }

        [Fact]
        public void GoalLinkExtensionsHookOntoSavingAndDeleting()
        {
            var extension = new GoalAndRelationshipExtension();

            extension.SetExtensionDelegates();

            Assert.Contains(GoalAndRelationship.SavedMethod.GetInvocationList(), d => d.Target == extension);
            Assert.Contains(GoalAndRelationship.DeletedMethod.GetInvocationList(), d => d.Target == extension);
        }

        [Fact]
        public void GoalIdentifiersAreRenewedAfterASystemMergeButNeverInAUseCaseMerge()
        {
            var service = new PostImportGoalUpdaterService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.SystemMerge };
            var context = new ImportContext { Configuration = configuration };

            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.MergeContext = VariantMergeContext.UseCase;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            configuration.MergeContext = VariantMergeContext.Project;
            configuration.ImportType = ImportType.GenerationPartaccess;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }
}
