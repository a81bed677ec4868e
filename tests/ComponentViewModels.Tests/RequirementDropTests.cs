using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class RequirementDropTests
    {
        public RequirementDropTests()
        {
            Component.Start();
        }

        private static ViewModel Element(string entityTypeId, string id)
        {
            var viewModel = new EntityContextViewModel();
            viewModel.Init(new EntityId(entityTypeId, id, 1));
            return viewModel;
        }

        [Fact]
        public void RequirementsDroppedOnAPackageWithDeriveChosen_RunTheDragDropServicesMultipleDerive()
        {
            const string requirement = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            var extension = new RequirementOnPackageDropExtension();
            var package = Element("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "3");
            var dragged = new List<ViewModel> { Element(requirement, "5"), Element(requirement, "6") };
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            ViewModelService.SetSessionInfo(new ObjectifSessionInfo { ClientKind = ClientKind.Client });
            var stereoTypeId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", "9", 1);
            // The settings service answers with the select-target dialog; the user confirms it.
            Component.Server.OperationAnswer = operation => operation == "QuerySelectTargetAndStereoTypeSettings"
                ? new SelectTargetAndStereoTypeDialogData
                {
                    IsStereoTypeSelectable = true, IsSelectStereoType = true, SelectedStereoTypeId = stereoTypeId,
                    StereoTypeViews = new ViewDataCollection<StereoTypeViewData>(new List<StereoTypeViewData> { new StereoTypeViewData { EntityId = stereoTypeId, Name = "Requirement" } })
                }
                : null;
            Component.View.DialogAnswer = true;

            // The user picks the derive entry in the drop dialog the extension offers.
            var dialog = (SelectDropOperationDialogModel)extension.CreateDialogForDropOn(package, dragged, DragDropType.Move, dragged.Count);
            dialog.SelectedDropOperation = dialog.DropOperations.Single(o => o.Name == "SelectDropOperation_RequirementOnPackage_CreateDerivedRequirement");
            extension.ProcessDialogResultOfDropOn(dialog, package, ref dragged, DragDropType.Move);

            Assert.Equal(new[]
            {
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService/QuerySelectTargetAndStereoTypeSettings",
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService/CreateMultipleDerivedRequirements"
            }, Component.Server.Operations);
            var sent = Component.Server.OperationInputs.Skip(Component.Server.OperationInputs.Count - 3).ToList();
            Assert.Equal("3", Assert.IsType<SelectTargetAndStereoTypeDialogData>(sent[0]).SelectedTargetId.Id);
            Assert.Equal(new[] { "5", "6" }, sent.Skip(1).Select(input => input.EntityId.Id));
            Assert.Empty(dragged);
        }
    }
}
