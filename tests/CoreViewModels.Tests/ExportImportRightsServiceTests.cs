/*
 * Checks how CalculateExportImportRights switches one flag of a stored ExportImportRights value on
 * or off, and how IncludesValue reads flags back. Each test starts from one stored right, switches
 * another right, and asserts on the result. This includes rights and values for which the
 * calculation has no case.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// The rights editor turns one import or export right on or off in a user's stored rights.
    /// With no product profile loaded, the activity component counts as absent.
    /// </summary>
    public class ExportImportRightsServiceTests
    {
        [Fact]
        public void TurningARightOnAndOffChangesOnlyThatRight()
        {
            // ImportDoors is added to JiraImport. The result must hold both, and no other Doors
            // right, so setting one flag must not pull in its neighbours.
            var granted = ExportImportRightsService.CalculateExportImportRights(ExportImportRights.JiraImport, ExportImportRights.ImportDoors, true);
            Assert.True(ExportImportRightsService.IncludesValue(granted, ExportImportRights.ImportDoors));
            Assert.True(ExportImportRightsService.IncludesValue(granted, ExportImportRights.JiraImport));
            Assert.False(ExportImportRightsService.IncludesValue(granted, ExportImportRights.ImportDoorsNG));
            Assert.False(ExportImportRightsService.IncludesValue(granted, ExportImportRights.UpdateFromDoors));

            // Switching off the same right must remove only ImportDoors, which leaves exactly
            // JiraImport.
            var withdrawn = ExportImportRightsService.CalculateExportImportRights(granted, ExportImportRights.ImportDoors, false);
            Assert.Equal(ExportImportRights.JiraImport, withdrawn);
        }

        [Fact]
        public void EverythingOnGrantsEveryRightAndOffGrantsNone()
        {
            // Switching All on must give a value holding every flag, checked here with two rights
            // from different groups. Switching All off clears everything to None.
            var everything = ExportImportRightsService.CalculateExportImportRights(ExportImportRights.SxmiExport, ExportImportRights.All, true);
            Assert.True(ExportImportRightsService.IncludesValue(everything, ExportImportRights.InformationTransferHeaven));
            Assert.True(ExportImportRightsService.IncludesValue(everything, ExportImportRights.ImportStrada));

            Assert.Equal(ExportImportRights.None, ExportImportRightsService.CalculateExportImportRights(everything, ExportImportRights.All, false));
        }

        [Fact]
        public void TurningOnARightWithoutACaseGrantsNothing()
        {
            // XmiExport has no case when switched on, and the expected result is None rather than
            // JiraImport plus XmiExport, so the stored right is dropped as well.
            var rights = ExportImportRightsService.CalculateExportImportRights(ExportImportRights.JiraImport, ExportImportRights.XmiExport, true);
            Assert.Equal(ExportImportRights.None, rights);
        }

        [Fact]
        public void TurningOffARightWithoutACaseKeepsTheRights()
        {
            // Switching off None also falls to no case, but here the stored rights must come back
            // unchanged.
            var rights = ExportImportRightsService.CalculateExportImportRights(ExportImportRights.JiraImport, ExportImportRights.None, false);
            Assert.Equal(ExportImportRights.JiraImport, rights);
        }
    }
}
