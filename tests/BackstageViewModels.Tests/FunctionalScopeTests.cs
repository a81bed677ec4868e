/*
 * Checks that the functional-scope configuration window keeps its access-kind flags consistent
 * when one flag is switched on or off. Three tests drive this through a window that Window builds
 * around a single root stereotype, and they read the result back from that stereotype's
 * FunctionScopeAccessKind. The fourth test reaches a context-menu command adapter by reflection.
 * It checks the access that adapter requires for a command that no menu configuration names.
 */
using System;
using System.Collections.Generic;
using ComponentViewModels.Tests;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace BackstageViewModels.Tests
{
    public class FunctionalScopeTests
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so Component.Start runs again before each
        /// test.
        /// </summary>
        public FunctionalScopeTests()
        {
            Component.Start();
        }

        /// <summary>
        /// Builds a loaded window whose only stereotype entry is a root stereotype holding the
        /// given access kind. Its sub-stereotypes, commands and included scopes are empty, so
        /// StereotypeConfigurations[0] is the only entry the tests can read.
        /// </summary>
        private static FunctionalScopeConfigurationWindowModel Window(AccessKind accessKind) =>
            Component.Loaded<FunctionalScopeConfigurationWindowModel>(new FunctionalScopeConfigurationWindowData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope", "1", 1),
                Name = "Scope",
                StereotypeConfigurations = new ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(new List<FunctionalScopeConfigurationStereoTypeViewData>
                {
                    new FunctionalScopeConfigurationStereoTypeViewData
                    {
                        EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.StereoType", "2", 1),
                        FunctionScopeAccessKind = accessKind,
                        StereoTypeName = "Requirement",
                        IsRootStereoType = true,
                        SubStereoTypes = new ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(),
                        GenericCommandViews = new ViewDataCollection<FunctionalScopeConfigurationCommandViewData>(),
                    },
                }),
                IncludedFunctionalScopes = new ViewDataCollection<FunctionalScopeCompositionViewData>(),
            });

        [Fact]
        public void AllReadsBackAsAllAndClearingItLeavesSearch()
        {
            // Starts from Read | List, not All, so the test shows that All is set and cleared as a
            // whole.
            var elementType = Window(AccessKind.Read | AccessKind.List).StereotypeConfigurations[0];

            // Turning the All switch on replaces the kind with AccessKind.All, and the switch then
            // reads back as on.
            elementType.HasAllAccessKind = true;
            Assert.True(elementType.HasAllAccessKind);
            Assert.Equal(AccessKind.All, elementType.FunctionScopeAccessKind);

            // Turning All off leaves only Search; the starting Read | List is not restored.
            elementType.HasAllAccessKind = false;
            Assert.Equal(AccessKind.Search, elementType.FunctionScopeAccessKind);
        }

        [Fact]
        public void UncheckingReadDropsWhatNeedsItAndLeavesSearch()
        {
            var window = Window(AccessKind.All);

            // The change is made on the window's UnitedAccessKind, and the test expects the window
            // to pass it down to the stereotype entry.
            window.UnitedAccessKind = window.UnitedAccessKind & ~AccessKind.Read;

            // List and the four changing rights need Read; with nothing left the type can still be found.
            Assert.Equal(AccessKind.Search, window.StereotypeConfigurations[0].FunctionScopeAccessKind);
        }

        [Fact]
        public void CheckingChangeStateAlsoChecksWriteAndCreate()
        {
            var window = Window(AccessKind.Read | AccessKind.List);

            // Adding ChangeState is expected to bring in Write and Create as well, while Read and
            // List stay set.
            window.UnitedAccessKind = window.UnitedAccessKind | AccessKind.ChangeState;

            Assert.Equal(AccessKind.Read | AccessKind.List | AccessKind.ChangeState | AccessKind.Write | AccessKind.Create,
                window.StereotypeConfigurations[0].FunctionScopeAccessKind);
        }

        [Fact]
        public void ACommandMissingFromTheContextMenuConfigurationKeepsItsRequiredAccess()
        {
            // The adapter type is looked up by name in the view-model assembly and built with
            // Activator, passing a command, empty command and group dictionaries, and false.
            var adapterType = typeof(FunctionalScopeConfigurationWindowModel).Assembly.GetType("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu.ViewModelCommandItemAdapter");
            var adapter = Activator.CreateInstance(adapterType, new ProjectCalendarsViewAddWorkingDayCommand(),
                new Dictionary<string, ContextMenuConfigurationCommandNode>(), new Dictionary<string, ContextMenuConfigurationGroupNode>(), false);

            // Even though both dictionaries are empty, the adapter is expected to report Write as
            // the command's required access.
            Assert.Equal(AccessKind.Write, adapterType.GetProperty("RequiredAccessKind").GetValue(adapter));
        }
    }
}
