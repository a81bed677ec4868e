namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.PostImportServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 343 UseCaseServices, reached by the service and operation ids its clients (107, 316) send.
    /// The drops and the dialog saves read access rights from the database and wait for it.
    /// </summary>
    public class UseCaseServicesTests
    {
        private const string Services = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.";

        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        [Fact]
        public void UseCaseOperationsTheClientSendsReachTheirMethods()
        {
            // the use case behind a dropped reference is asked for a reference only
            var error = Assert.Throws<ArgumentException>(() => Execute(Services + "UseCaseDragDropService", "GetUseCaseOfReference", new IPackage()));
            Assert.Contains("UseCaseReference", error.Message);
            // a use case is derived from a goal, which comes as its wrapper
            var derive = Assert.Throws<ArgumentException>(() => Execute(Services + "DeriveService", "QueryCreateFromGoalDerivedUseCaseDialogData", new IPackage()));
            Assert.Equal("contextEntity", derive.Message);
        }

        [Fact]
        public void ActorIdentifiersAreRenewedAfterALibraryImportButNotInTheMergeSaveStep()
        {
            var service = new PostImportActorUpdaterService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.ProductOrUseCaseLibrary };
            var context = new ImportContext { Configuration = configuration };

            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.MergeContext = VariantMergeContext.toMergeSave;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            configuration.MergeContext = VariantMergeContext.Project;
            configuration.ImportType = ImportType.ProductVariant;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }
}
