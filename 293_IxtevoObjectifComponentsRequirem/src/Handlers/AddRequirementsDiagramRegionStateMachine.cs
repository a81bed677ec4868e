/*
 * Draws a new region with one lane on a requirements diagram. The temporary region gets a
 * horizontal lane as wide as the region. CreateDialog builds a region dialog that holds a lane
 * dialog and returns the lane dialog, which is why the Dialog property casts to the lane type.
 * Handlers on the lane dialog copy each edit onto the temporary lane, so the preview follows the
 * dialog. The public Get/Delete methods expose lazy creation and reset through
 * IDiagramAddRegionStateMachine.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    [AddRegionHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "RequirementsDiagramRegions")]
    public class AddRequirementsDiagramRegionStateMachine : AddRegionStateMachine<RequirementsDiagramRegionViewModel>, IDiagramAddRegionStateMachine
    {
        private RequirementsDiagramLaneDialogModel Dialog
        {
            // This property yields null if base.Dialog holds anything other than a lane dialog
            // model.
            get { return base.Dialog as RequirementsDiagramLaneDialogModel; }
        }

        protected override RequirementsDiagramRegionViewModel CreateTmpRegion()
        {
            var tmpRegion = base.CreateRegion();
            // A lane is created in the temporary region straight away, so every temporary region
            // starts with one lane.
            var tmpLane = tmpRegion.CreateItemInRequirementsDiagramLanes(true);
            tmpLane.Orientation = OrientationKind.Horizontal;
            // A horizontal lane spans the region's width. For example, a region with DX 400 gives
            // a lane Width of 400.
            tmpLane.Width = tmpRegion.DX;
            tmpLane.Start = 0.0;
            return tmpRegion;
        }

        protected override ViewModel CreateDialog()
        {
            // The region dialog copies the temporary region's position and size, so the dialog
            // opens with the rectangle the user drew.
            var dialog = ViewModelService.InitViewModel<RequirementsDiagramRegionDialogModel>(Diagram, 0);
            dialog.X = TmpRegion.X;
            dialog.Y = TmpRegion.Y;
            dialog.DX = TmpRegion.DX;
            dialog.DY = TmpRegion.DY;
            var dialogLane = ViewModelService.InitViewModel<RequirementsDiagramLaneDialogModel>(Diagram, 0);
            dialogLane.Diagram = Diagram;
            dialog.AddRequirementsDiagramLane(dialogLane);
            // Without a temporary lane there is nothing to keep in sync, and no handlers are
            // attached.
            if (TmpRegion.RequirementsDiagramLanes.Count != 0)
            {
                var tmpLaneViewModel = TmpRegion.RequirementsDiagramLanes.First();
                dialogLane.Orientation = tmpLaneViewModel.Orientation;
                dialogLane.Width = tmpLaneViewModel.Width;
                dialogLane.Start = tmpLaneViewModel.Start;
                dialogLane.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(RequirementsDiagramLaneDialogModel.Orientation))
                    {
                        tmpLaneViewModel.Orientation = dialogLane.Orientation;
                        // The width follows the new orientation. For a region of DX 400 and DY
                        // 200, a vertical lane gets Width 200 and a horizontal lane gets 400.
                        tmpLaneViewModel.Width = tmpLaneViewModel.Orientation.Equals(OrientationKind.Vertical) ? TmpRegion.DY : TmpRegion.DX;
                    }
                    if (e.PropertyName == nameof(RequirementsDiagramLaneDialogModel.Name))
                    {
                        tmpLaneViewModel.Name = dialogLane.Name;
                    }
                    if (e.PropertyName == nameof(RequirementsDiagramLaneDialogModel.PackageId))
                    {
                        tmpLaneViewModel.PackageId = dialogLane.PackageId;
                    }
                    if (e.PropertyName == nameof(RequirementsDiagramLaneDialogModel.PackageName))
                    {
                        tmpLaneViewModel.PackageName = dialogLane.PackageName;
                    }
                };
                // The stereotype is raised on the lane dialog's Element and not on the dialog
                // itself, so it needs its own handler.
                dialogLane.Element.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "StereoTypeId")
                    {
                        tmpLaneViewModel.StereoTypeId = dialogLane.Element.StereoTypeId;
                    }
                };
            }
            // The lane dialog is returned instead of the region dialog. It becomes base.Dialog and
            // is what the Dialog property expects.
            return dialogLane;
        }

        protected override void InsertNewRegion()
        { }

        protected override void RefreshTmpRegionByDialog()
        {
            if (TmpRegion.RequirementsDiagramLanes.Count == 0)
            {
                return;
            }
            // Only the stereotype is copied here. The other lane values are already synced by the
            // handlers added in CreateDialog.
            TmpRegion.RequirementsDiagramLanes.First().StereoTypeId = Dialog.Element.StereoTypeId;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Both the region and the lane stereotype must be creatable, because drawing a region
            // always creates one lane as well.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("RequirementsDiagramRegion") &&
                ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("RequirementsDiagramLane");
        }

        public RegionViewModel GetOrCreateTempRegion()
        {
            // The temporary region is created on first use and reused on later calls, until Reset
            // clears the state.
            if (TmpRegion == null)
            {
                TmpRegion = CreateTmpRegion();
            }
            return TmpRegion;
        }

        public ViewModel GetOrCreateRegionDialog()
        {
            // The dialog is created once and then reused, so the change handlers are attached only
            // once.
            if (base.Dialog == null)
            {
                base.Dialog = CreateDialog();
            }
            return base.Dialog;
        }

        public void DeleteTempRegionFromDiagram()
        {
            // The temporary region is removed through the base Reset.
            base.Reset();
        }
    }
}
