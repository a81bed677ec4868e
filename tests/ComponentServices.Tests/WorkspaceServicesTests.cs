namespace ComponentServices.Tests
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.Extensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.PostImportServices;

    using Xunit;

    public class WorkspaceServicesTests
    {
        [Fact]
        public void UnpositionedViewGroupItemsFollowTheLastPositionByStereotypeThenName()
        {
            var command = new IStereoType { Name = "Command" };
            var link = new IStereoType { Name = "Link" };
            var second = new IElement { Name = "Second", StereoType = link };
            var fifth = new IElement { Name = "Fifth", StereoType = link };
            second.SetPosition(2);
            fifth.SetPosition(5);
            var zed = new IElement { Name = "Zed", StereoType = command };
            var beta = new IElement { Name = "Beta", StereoType = link };
            var alpha = new IElement { Name = "Alpha", StereoType = link };

            new ViewGroup().EnsureChildrenHavePositions(new List<IElement> { second, beta, fifth, alpha, zed });

            Assert.Equal(6, zed.ElementPosition.Position);
            Assert.Equal(7, alpha.ElementPosition.Position);
            Assert.Equal(8, beta.ElementPosition.Position);
            Assert.Equal(2, second.ElementPosition.Position);
            Assert.Equal(5, fifth.ElementPosition.Position);
        }

        [Fact]
        public void EnumValuePositionsAreCheckedAfterAMergeButNotAfterAPaste()
        {
            var service = new EnumPropertyTypeValuePositionPostImportUpdateService();
            var context = new ImportContext { Configuration = new ImportConfiguration(false) { ImportType = ImportType.Paste } };

            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            context.Configuration.ImportType = ImportType.Merge;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }

        [Fact]
        public void ProjectSettingsLifecycleExtensionHooksOntoTheSaveOfProjectSettings()
        {
            var extension = new ProjectSettingsLifecycleExtension();

            extension.SetExtensionDelegates();

            Assert.Contains(ProjectSettings.SavedMethod.GetInvocationList(), d => d.Target == extension);
        }
    }
}
