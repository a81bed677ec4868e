/*
 * Drives ExtendableDragDropStateMachine with drag-over and drop event parameters for requirements
 * dropped on a package. DropDialogView picks a named entry in the drop-operation dialog. Each drop
 * test sets its own view, cursor, drag-drop and session services after Component.Start. It loads
 * package and requirement view models and scripts the settings service's answer, then calls
 * DragOver before Drop. It asserts which dialogs were shown and which server operations ran with
 * which inputs. The last test checks that pressing and moving while scrolling are passed on.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using RiaFramework.Client.Tests;
using Xunit;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// A drop in a browser's tree, which lists 107's ExtendableDragDropStateMachine. 283's event
    /// manager and 322's ExtendableDragDropAdapter are WPF, which Mono lacks: the machine gets the
    /// drag-over and the drop as the adapter builds them (the dragged view models from the drag
    /// data, the view model under the cursor as target, where the cursor is in its row, the keys).
    /// </summary>
    public class RequirementDropTests
    {
        public RequirementDropTests() => Component.Start();

        /// <summary>The user picks an entry of the drop dialog shown at the drop point.</summary>
        private sealed class DropDialogView : View, IViewService
        {
            /// <summary>
            /// The Name of the drop operation to select. Single throws if no entry, or more than
            /// one, has this name.
            /// </summary>
            public string Choice;

            /// <summary>
            /// Casts to the drop-operation dialog, sets its choice, and then hands on to ShowDialog
            /// so the dialog is recorded in ShownDialogs like any other.
            /// </summary>
            bool IViewService.ShowDialogAtPosition(ViewModel viewModel, object contextView, SemanticPoint contextPosition)
            {
                var dialog = (SelectDropOperationDialogModel)viewModel;
                dialog.SelectedDropOperation = dialog.DropOperations.Single(o => o.Name == Choice);
                return ShowDialog(viewModel, contextView);
            }
        }

        [Fact]
        public void RequirementsDroppedOnAPackageInTheTreeWithDeriveChosen_RunTheDragDropServicesMultipleDerive()
        {
            const string requirement = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            // DialogAnswer true confirms every dialog, including the select-target dialog that
            // follows the choice.
            var view = new DropDialogView { DialogAnswer = true, Choice = "SelectDropOperation_RequirementOnPackage_CreateDerivedRequirement" };
            ViewModelService.SetViewService(view);
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            ViewModelService.SetDragDropService(new Recorder<IDragDropService>().Object);
            ViewModelService.SetSessionInfo(new ObjectifSessionInfo { ClientKind = ClientKind.Client });
            // The package is id 3 with full access kind, and its id is what the drop later sends
            // as the target.
            var package = Component.Loaded<SystemPackageViewModel>(new SystemPackageViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "3", 1) { ElementAccessKind = AccessKind.All } });
            // Requirements 5 and 6 are dragged together, in this order.
            var dragged = new[] { "5", "6" }.Select(id => (ViewModel)Component.Loaded<SystemRequirementViewModel>(new SystemRequirementViewData { EntityId = new EntityId(requirement, id, 1) { ElementAccessKind = AccessKind.All } })).ToList();
            // Stereotype 9 is both offered and preselected in the settings answer, so the
            // select-target dialog already has a stereotype.
            var stereoTypeId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", "9", 1);
            // The settings service answers with the select-target dialog; the user confirms it.
            Component.Server.OperationAnswer = operation => operation == "QuerySelectTargetAndStereoTypeSettings"
                ? new SelectTargetAndStereoTypeDialogData
                {
                    IsStereoTypeSelectable = true, IsSelectStereoType = true, SelectedStereoTypeId = stereoTypeId,
                    StereoTypeViews = new ViewDataCollection<StereoTypeViewData>(new List<StereoTypeViewData> { new StereoTypeViewData { EntityId = stereoTypeId, Name = "Requirement" } })
                }
                : null;
            // A new machine is built here rather than taken from the registered handlers.
            var machine = new ExtendableDragDropStateMachine();

            // The cursor is in the upper half and the middle third of the package's row, with no
            // modifier keys, which the machine handles.
            Assert.Equal(HandlerResponse.Handled, machine.DragOver(new ViewDragOverEventParams { DragViewModels = dragged, TargetViewModel = package, IsCursorWithinUpperHalf = true, IsCursorWithinMiddleThird = true, SemanticModifierKeys = SemanticModifierKeys.None }));
            Assert.Equal(HandlerResponse.Handled, machine.Drop(new ViewDropEventParams { DragViewModels = dragged, TargetViewModel = package, IsCursorWithinUpperHalf = true, IsCursorWithinMiddleThird = true, SemanticModifierKeys = SemanticModifierKeys.None }));

            // The first dialog shown is the choice of drop operation.
            Assert.IsType<SelectDropOperationDialogModel>(view.ShownDialogs[0]);
            // Exactly these two operations run, the settings query first and then one call that
            // derives all dragged requirements.
            Assert.Equal(new[]
            {
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService/QuerySelectTargetAndStereoTypeSettings",
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService/CreateMultipleDerivedRequirements"
            }, Component.Server.Operations);
            // Keeps the last three inputs sent. For example, with five inputs Skip(2) keeps the
            // third to the fifth: the settings data and then one input per requirement.
            var sent = Component.Server.OperationInputs.Skip(Component.Server.OperationInputs.Count - 3).ToList();
            // The confirmed settings carry the package as the target.
            Assert.Equal("3", Assert.IsType<SelectTargetAndStereoTypeDialogData>(sent[0]).SelectedTargetId.Id);
            // The requirements follow in drag order.
            Assert.Equal(new[] { "5", "6" }, sent.Skip(1).Select(input => input.EntityId.Id));
        }

        [Fact]
        public void RequirementDroppedOnAPackageWithDeriveTestCaseChosen_ShowsTheSelectTargetDialogWhenNoTestCaseStereoTypeIsOffered()
        {
            const string requirement = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            // Choosing a derived test case leads to a test-case stereotype lookup.
            var view = new DropDialogView { DialogAnswer = true, Choice = "SelectDropOperation_RequirementOnPackage_CreateDerivedTestCase" };
            ViewModelService.SetViewService(view);
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            ViewModelService.SetDragDropService(new Recorder<IDragDropService>().Object);
            ViewModelService.SetSessionInfo(new ObjectifSessionInfo { ClientKind = ClientKind.Client });
            var package = Component.Loaded<SystemPackageViewModel>(new SystemPackageViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "3", 1) { ElementAccessKind = AccessKind.All } });
            var dragged = new List<ViewModel> { Component.Loaded<SystemRequirementViewModel>(new SystemRequirementViewData { EntityId = new EntityId(requirement, "5", 1) { ElementAccessKind = AccessKind.All } }) };
            // The settings offer stereotypes without a "TestCase" one and preselect none.
            var stereoTypeId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", "9", 1);
            // Unlike the first test, no stereotype is preselected and IsSelectStereoType is left
            // unset.
            Component.Server.OperationAnswer = operation => operation == "QuerySelectTargetAndStereoTypeSettings"
                ? new SelectTargetAndStereoTypeDialogData
                {
                    IsStereoTypeSelectable = true,
                    StereoTypeViews = new ViewDataCollection<StereoTypeViewData>(new List<StereoTypeViewData> { new StereoTypeViewData { EntityId = stereoTypeId, Name = "Requirement" } })
                }
                : null;
            var machine = new ExtendableDragDropStateMachine();

            // The handler responses are not checked here, only what follows from the drop.
            machine.DragOver(new ViewDragOverEventParams { DragViewModels = dragged, TargetViewModel = package, IsCursorWithinUpperHalf = true, IsCursorWithinMiddleThird = true, SemanticModifierKeys = SemanticModifierKeys.None });
            machine.Drop(new ViewDropEventParams { DragViewModels = dragged, TargetViewModel = package, IsCursorWithinUpperHalf = true, IsCursorWithinMiddleThird = true, SemanticModifierKeys = SemanticModifierKeys.None });

            // The user gets the select-target dialog to choose a stereotype; nothing is created without one.
            Assert.IsType<SelectTargetAndStereoTypeDialogModel>(view.ShownDialogs[1]);
            // Only the settings query runs, with no create operation after it.
            Assert.Equal(new[] { "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService/QuerySelectTargetAndStereoTypeSettings" }, Component.Server.Operations);
        }

        [Fact]
        public void PressAndMoveOnTheTreesScrollBar_PassTheDragMachineOnToTheScrollBar()
        {
            // Only IsScrolling is set on the events below.
            var machine = new ExtendableDragDropStateMachine();

            // 283's event manager stops a press at Handled; this answer lets it go on to the scroll bar.
            Assert.Equal(HandlerResponse.HandledAndProcessEvents, machine.PreviewLeftButtonDown(new ViewPreviewLeftButtonDownEventParams { IsScrolling = true }));
            // A move while scrolling gets the same answer as the press.
            Assert.Equal(HandlerResponse.HandledAndProcessEvents, machine.PreviewMove(new ViewMouseMoveEventParams { IsScrolling = true }));
        }
    }
}
