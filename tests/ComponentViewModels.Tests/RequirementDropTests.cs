using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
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

            // The user picks the derive entry in the drop dialog the extension offers.
            var dialog = (SelectDropOperationDialogModel)extension.CreateDialogForDropOn(package, dragged, DragDropType.Move, dragged.Count);
            dialog.SelectedDropOperation = dialog.DropOperations.Single(o => o.Name == "SelectDropOperation_RequirementOnPackage_CreateDerivedRequirement");
            extension.ProcessDialogResultOfDropOn(dialog, package, ref dragged, DragDropType.Move);

            Assert.Equal(new[] { "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService/CreateMultipleDerivedRequirements" }, Component.Server.Operations);
            Assert.Empty(dragged);
        }
    }
}
