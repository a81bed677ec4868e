/*
 * Lets requirement nodes be dropped onto requirement, class, block, internal block, use case and
 * goal diagrams. IsDroppable and BuildNode recognise three dragged forms: an existing requirement
 * node, a Requirement entity, and a realize-requirement view model that carries a "RequirementId".
 * BuildNode turns each into a new RequirementNodeViewModel that is added to the target diagram and
 * holds a query-only requirement view model bound to the requirement's entity id. A dragged node
 * also passes its base properties to the new node, shifted by the drop offset.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using System.Reflection;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "RequirementNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
public class RequirementNodeDroppable : DiagramNodeDroppable<RequirementNodeViewModel>
{
    protected override string ValidDiagramEntityTypeFullName { get => "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }

    public override bool IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
    {
        // A diagram without write access refuses every drop before any other test runs.
        if (targetDiagramViewModel.HasWriteAccessKind == false) return false;

        bool ret = false;
        // The tests run in turn and a later match overwrites the earlier result. Example: an
        // entity with no read access sets false, but if it is also a RequirementNodeViewModel the
        // last test turns it to true.
        if (dragViewModel.IsEntity(this.ValidDiagramEntityTypeFullName))
        {
            ret = dragViewModel.HasReadAccessKind;
        }

        EntityId requirementViewModelId;
        if (this.IsRealizeRequirementViewModel(dragViewModel) && dragViewModel.TryGetEntityId("RequirementId", out requirementViewModelId))
        {
            ret = requirementViewModelId.HasReadAccessKind();
        }

        if (dragViewModel is RequirementNodeViewModel)
        {
            ret = true;
        }

        return ret;
    }

    public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
    {
        // Checked in this order: an existing requirement node first, then a Requirement entity,
        // then a realize-requirement view model; null is returned when none apply.
        if (dragViewModel is RequirementNodeViewModel)
        {
            var requirementNodeViewModel = (GraphNodeViewModel)dragViewModel;
            var node = this.BuildRequirementNode(targetDiagramViewModel, requirementNodeViewModel);
            this.CopyNodeBaseProperties(requirementNodeViewModel, dropDeltaX, dropDeltaY, node);
            return node;
        }

        if (dragViewModel.IsEntity(this.ValidDiagramEntityTypeFullName))
        {
            var activityNode = this.BuildRequirementNode(targetDiagramViewModel, dragViewModel.EntityId);
            this.SetNodeBaseProperties(activityNode);
            return activityNode;
        }

        EntityId requirementViewModelId;
        if (this.IsRealizeRequirementViewModel(dragViewModel) && dragViewModel.TryGetEntityId("RequirementId", out requirementViewModelId))
        {
            var requirementNode = this.BuildRequirementNode(targetDiagramViewModel, requirementViewModelId);
            this.SetNodeBaseProperties(requirementNode);
            return requirementNode;
        }

        return null;
    }

    private GraphNodeViewModel BuildRequirementNode(DiagramViewModel diagramViewModel, EntityId dragViewModelEntityId)
    {
        var requirementNodeViewModel = new RequirementNodeViewModel();
        requirementNodeViewModel.InitNew(diagramViewModel.EntityId);

        this.AddNodeToDiagram(diagramViewModel, requirementNodeViewModel);

        requirementNodeViewModel.Requirement = new RequirementNodeRequirementViewModel();
        requirementNodeViewModel.Requirement.IsQueryOnly = true;
        requirementNodeViewModel.Requirement.Init(dragViewModelEntityId, null);
        return requirementNodeViewModel;
    }

    /// <summary>
    /// The cast relies on BuildNode having checked that the dragged node is a
    /// RequirementNodeViewModel; the new node points to the same requirement entity.
    /// </summary>
    private RequirementNodeViewModel BuildRequirementNode(DiagramViewModel diagramViewModel, GraphNodeViewModel dragNodeViewModel)
    {
        var requirementNodeViewModel = new RequirementNodeViewModel();
        requirementNodeViewModel.InitNew(diagramViewModel.EntityId);

        this.AddNodeToDiagram(diagramViewModel, requirementNodeViewModel);

        requirementNodeViewModel.Requirement = new RequirementNodeRequirementViewModel();
        requirementNodeViewModel.Requirement.IsQueryOnly = true;
        requirementNodeViewModel.Requirement.Init(((RequirementNodeViewModel)dragNodeViewModel).Requirement.EntityId, null);
        return requirementNodeViewModel;
    }

    private bool IsRealizeRequirementViewModel(ViewModel viewModel)
    {
        // A view model with an entity id of any other entity type is rejected at once; one with a
        // null EntityId goes on to the stereotype check.
        if (viewModel.EntityId != null && viewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship") return false;

        PropertyInfo hasStereoTypeProperty = viewModel.GetType().GetProperty("StereoTypeHierarchy");

        // Read by reflection, the "StereoTypeHierarchy" property must exist and its string form
        // must contain "Requirement".
        return (hasStereoTypeProperty != null && hasStereoTypeProperty.GetValue(viewModel, null).ToString().Contains("Requirement"));
    }
}
