/*
 * Calls block services through the model service factory by service and operation id, and checks
 * when the post-import block update may run. The Execute helper passes no session and an empty
 * filter list, so these calls only reach the argument checks that fire before any database work.
 * The second test changes one import configuration in place, stepping through a file import, a
 * standalone merge, a transformation and a variant in a project.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BlockComponent.BlockServices.PostImportServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 053 BlockServices, reached by the service and operation ids its client (046) sends.
    /// </summary>
    public class BlockServicesTests
    {
        private const string Services = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.";

        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        [Fact]
        public void BlockOperationsTheClientSendsReachTheirMethods()
        {
            // elements dropped on anything but a package are not moved
            var error = Assert.Throws<ArgumentNullException>(() => Execute(Services + "BlockService", "MoveElementsToPackage", new IClass(), new ViewData()));
            Assert.Equal("contextEntity", error.ParamName);
            // a block is derived from an activity action only
            var derive = Assert.Throws<ArgumentException>(() => Execute(Services + "BlockDialogService", "QueryCreateFromModelActActionDerivedBlockDialogData", new IPackage()));
            // Here the parameter name is carried as the exception's Message, not as its ParamName.
            Assert.Equal("contextEntity", derive.Message);
        }

        [Fact]
        public void BlockIdentifiersAreRenewedAfterFileImportsAndNeverInAStandaloneMerge()
        {
            var service = new PostImportBlockUpdateService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.FromFile };
            var context = new ImportContext { Configuration = configuration };

            // A plain file import with no merge context set allows the run, and the first argument
            // may be null for this decision.
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.MergeContext = VariantMergeContext.StandaloneMerge;
            // A standalone merge turns the update off even though the import type is still
            // FromFile.
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            configuration.MergeContext = VariantMergeContext.Project;
            configuration.ImportType = ImportType.Transformation;
            // A transformation within a project is refused while the variant flag is false.
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            // The same transformation is allowed once IsVariantInProject is set, with the import
            // type and merge context unchanged.
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }
}
