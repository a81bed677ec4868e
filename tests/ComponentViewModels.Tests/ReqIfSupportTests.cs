/*
 * Checks that the ReqIF export command on a project is offered by the user's export rights. The
 * same command is asked again after the workspace's answer for the active user's rights is
 * replaced.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ReqIfSupportTests
    {
        public ReqIfSupportTests() => Component.Start();

        [Fact]
        public void ProjectExportMenu_ExportReqIf_IsOfferedOnlyWithTheReqIfExportRight()
        {
            // The project view model is loaded with only its id.
            var project = Component.Loaded<ReqIfExportDialogExchangeViewModel>(new ReqIfExportDialogExchangeViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "5", 1)
            });
            var export = new ProjectExportMenuCommandsExportReqIfCommand();

            // The import right alone does not allow an export.
            Component.Workspace.On("GetActiveDatabaseUserExportImportRights", a => (ExportImportRights?)ExportImportRights.ReqIfImport);
            Assert.False(export.CanExecute(project));

            // Setting the answer again replaces the earlier one, so the same command now sees only
            // the export right and can run.
            Component.Workspace.On("GetActiveDatabaseUserExportImportRights", a => (ExportImportRights?)ExportImportRights.ReqIfExport);
            Assert.True(export.CanExecute(project));
        }
    }
}
