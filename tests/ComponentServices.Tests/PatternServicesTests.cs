/*
 * Checks the pattern dialog service, reached by id through ModelServiceFactory without a session,
 * and when the post-import service that runs state actions agrees to run. The two contexts of the
 * activity test differ only in ActivityKind. The post-import test changes one ImportConfiguration
 * in place, so each assertion inherits the flags set before it.
 */
namespace ComponentServices.Tests
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.PostImportServices;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 353 PatternServices. Applying a pattern, the pattern dialogs, the context element dialog
    /// and the post-import work on the applied entities read the database and wait for it.
    /// </summary>
    public class PatternServicesTests
    {
        /// <summary>
        /// The full type name that the client sends as service id.
        /// </summary>
        private const string PatternDialogServiceId = "Ixtevo.Objectif.Components.PatternComponent.PatternServices.PatternDialogService";

        [Fact]
        public void PatternsAreOfferedForAnActivityButNotForAReferenceToOne()
        {
            var reference = new Activity { ActivityKind = ActivityKind.LocalActivityReference };
            var activity = new Activity { ActivityKind = ActivityKind.Activity };

            // For a local activity reference the query returns null, so no patterns are offered at
            // all.
            Assert.Null(ModelServiceFactory.ExecuteCommand(null, PatternDialogServiceId, "QueryAvailablePatterns", reference, new ViewData[0]));
            // A real activity gets a result object; with no session, its list of entities with
            // patterns is expected to be empty.
            var offered = Assert.IsType<QueryAvailablePatternsResultViewData>(ModelServiceFactory.ExecuteCommand(null, PatternDialogServiceId, "QueryAvailablePatterns", activity, new ViewData[0]));
            Assert.Empty(offered.EntitiesWithPatterns.Items);
        }

        [Fact]
        public void StateActionsRunAfterAPatternIsAppliedButNotAfterACopyOrAnotherImport()
        {
            var service = new ExecuteStateActionsOnApplyPatternPostImportService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.CreatePattern };
            var context = new ImportContext { Configuration = configuration };

            // Both pattern import types qualify while IsCopyOperation is false.
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.ImportType = ImportType.ExtendByPattern;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));

            // The same ExtendByPattern import made as a copy is refused.
            configuration.IsCopyOperation = true;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            // The copy flag is cleared first so that Restore's refusal comes from the import type
            // alone.
            configuration.IsCopyOperation = false;
            configuration.ImportType = ImportType.Restore;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }
}
