using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class PatternTests
    {
        private static readonly EntityId PatternId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", "5", 1) { ElementAccessKind = AccessKind.All };

        public PatternTests() => Component.Start();

        [Fact]
        public void Pattern_InTheTreeOffersEditDeleteAndHistoryForItsEntityType()
        {
            var pattern = Component.Loaded<PatternViewModel>(new PatternViewData { EntityId = PatternId, Name = "Layers" });

            var commands = CommandService.GetGenericViewModelCommands(pattern, true).ToList();

            Assert.Contains(commands, c => c is PatternCommandsEditCommand);
            Assert.Contains(commands, c => c is PatternCommandsDeleteCommand);
            Assert.Contains(commands, c => c is PatternCommandsShowHistoryCommand);
        }

        [Fact]
        public void Requirement_OffersApplyingAPatternInAnActiveProjectButNotInsideAPattern()
        {
            var project = new SimpleElementViewModel();
            project.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1), null);
            Component.Workspace.On("GetActiveProject", a => project);
            var requirement = new SimpleElementViewModel();
            requirement.Init(new EntityId("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", "9", 1) { ElementAccessKind = AccessKind.All }, null);

            var apply = CommandService.GetGenericViewModelCommands(requirement, true).OfType<RequirementCommandsApplyPatternCommand>().Single();
            Assert.True(apply.CanExecute(requirement));

            requirement.SetParentViewModel(Component.Loaded<PatternViewModel>(new PatternViewData { EntityId = PatternId, Name = "Layers" }));
            Assert.False(apply.CanExecute(requirement));
        }

        [Fact]
        public void PatternHistoryEntry_IsExportedOnlyWithTheSxmiExportRight()
        {
            var entry = Component.Loaded<PatternHistoryEntryViewModel>(new PatternHistoryEntryViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision", "7", 1),
                ElementHistoryEntryView = new ElementHistoryEntryViewData { EntityId = new EntityId("Revision", "7", 1) },
            });
            var export = Component.Command(entry, typeof(PatternHistoryEntryViewExportCommand));

            Component.Workspace.On("GetActiveDatabaseUserExportImportRights", a => (ExportImportRights?)ExportImportRights.XmiExport);
            Assert.False(export.CanExecute(entry));

            Component.Workspace.On("GetActiveDatabaseUserExportImportRights", a => (ExportImportRights?)ExportImportRights.SxmiExport);
            Assert.True(export.CanExecute(entry));
        }
    }
}
