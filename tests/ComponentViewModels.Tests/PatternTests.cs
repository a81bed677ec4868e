/*
 * Tests pattern commands: whether a requirement offers applying a pattern, which depends on there
 * being an active project and on the requirement not sitting inside a pattern, and that a new,
 * unsaved pattern dialog's select-element command queries the browser. The Component is started
 * before each test, and the workspace's active project is scripted through Component.Workspace.On.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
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
        /// <summary>
        /// This full-access pattern id is shared by the tests, and it is used as the parent that
        /// puts a requirement inside a pattern.
        /// </summary>
        private static readonly EntityId PatternId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", "5", 1) { ElementAccessKind = AccessKind.All };

        public PatternTests() => Component.Start();

        [Fact]
        public void Requirement_OffersApplyingAPatternInAnActiveProjectButNotInsideAPattern()
        {
            var project = new SimpleElementViewModel();
            project.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1), null);
            // Any GetActiveProject call answers with this project, so an active project exists for
            // the command to find.
            Component.Workspace.On("GetActiveProject", a => project);
            var requirement = new SimpleElementViewModel();
            requirement.Init(new EntityId("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", "9", 1) { ElementAccessKind = AccessKind.All }, null);

            var apply = CommandService.GetGenericViewModelCommands(requirement, true).OfType<RequirementCommandsApplyPatternCommand>().Single();
            // With an active project and no parent yet, applying a pattern is offered.
            Assert.True(apply.CanExecute(requirement));

            // Once a loaded pattern becomes the requirement's parent, the same command object
            // refuses.
            requirement.SetParentViewModel(Component.Loaded<PatternViewModel>(new PatternViewData { EntityId = PatternId, Name = "Layers" }));
            Assert.False(apply.CanExecute(requirement));
        }

        [Fact]
        public void ANewPatternNotYetSavedOpensTheBrowserToChooseTheElementToEdit()
        {
            // The dialog's constructor reads the context menu groups from the WPF resources, which
            // Mono lacks, so the new dialog model is made without it, then initialized as new.
            var project = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1) { ContextKind = ContextKind.Project };
            var dialog = (PatternDialogModel)FormatterServices.GetUninitializedObject(typeof(PatternDialogModel));
            dialog.InitNew(project);
            // The private field is written by reflection after InitNew. If the name does not match
            // the class, GetField returns null and SetValue throws.
            typeof(PatternDialogModel).GetField("_contextProjectOrOrganizationId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, project);
            var select = new PatternDialogSelectElementToEditCommand();
            // The dialog is new and unsaved, and it has a project context, so choosing an element
            // to edit is allowed.
            Assert.True(select.CanExecute(dialog));

            select.Execute(dialog, null);

            // Single fails unless the browser query is the one and only operation sent.
            Assert.Equal("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService/QueryBrowser", Component.Server.Operations.Single());
        }
    }
}
