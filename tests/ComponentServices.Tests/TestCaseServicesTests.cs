namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 137 TestCaseServices, reached by the service and operation ids its clients (087, 293) send.
    /// The drops, derivations and dialogs read entities from the database and wait for it.
    /// </summary>
    public class TestCaseServicesTests
    {
        private const string Services = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.";

        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        [Fact]
        public void TestCaseOperationsTheClientSendsReachTheirMethods()
        {
            // a verifying test case is created from a requirement only
            var verify = Assert.Throws<ArgumentException>(() => Execute(Services + "TestCaseDialogService", "QueryCreateRequirementVerifyTestCaseDialogData", new IPackage()));
            Assert.Equal("Requirement", verify.Message);
            // a successor is added to a test case only
            var successor = Assert.Throws<ArgumentException>(() => Execute(Services + "TestCaseDragDropService", "AddSuccessorTestCase", new IPackage()));
            Assert.Contains("TestCase", successor.Message);
        }

        [Fact]
        public void TestCaseIdentifiersAreRenewedAfterUpdatesAndAfterNewElementsOnlyInAVariantInAProject()
        {
            var service = new PostImportTestCaseUpdaterService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.UpdateOverwrite };
            var context = new ImportContext { Configuration = configuration };

            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.MergeContext = VariantMergeContext.AddToBaseline;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            configuration.MergeContext = VariantMergeContext.Project;
            configuration.ImportType = ImportType.AddNewElements;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));

            configuration.ImportType = ImportType.Import;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }
}
