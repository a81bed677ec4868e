/*
 * Adds a region to a block diagram. The explicit interface methods hand Init, positioning, saving
 * and the validity check to the AddRegionStateMachine base. The public accessors create the
 * temporary region and its dialog lazily. The temporary region gets one vertical lane as wide as
 * the region, and the dialog handed back is the lane dialog, whose edits are copied onto that lane
 * so the preview follows them. CreateDialog reads TmpRegion, so the region must exist before the
 * dialog is requested. Creation is allowed only when both the region and lane stereo types may be
 * created.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// The attribute names the block diagram window model type and its BlockDiagramRegions
    /// collection as the context for this handler.
    /// </summary>
    [AddRegionHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "BlockDiagramRegions")]
    public class AddBlockDiagramRegionStateMachine : AddRegionStateMachine<BlockDiagramRegionViewModel>, IDiagramAddRegionStateMachine
    {
        #region interface members of IDiagramAddRegionStateMachine

        /// <summary>
        /// The explicit interface members add no behaviour and only forward to the base
        /// implementations.
        /// </summary>
        void IDiagramAddRegionStateMachine.Init(DiagramViewModel diagramViewModel)
        {
            base.Init(diagramViewModel);
        }
        void IDiagramAddRegionStateMachine.SetTempRegionPosition(Rectangle rectangle)
        {
            base.SetTempRegionPosition(rectangle);
        }
        void IDiagramAddRegionStateMachine.SaveValues()
        {
            base.SaveValues();
        }
        bool IDiagramAddRegionStateMachine.IsTempRegionValid()
        {
            return base.IsTempRegionValid();
        }

        /// <summary>
        /// Creates the temporary region on first call; later calls return the same instance while
        /// TmpRegion stays set.
        /// </summary>
        public RegionViewModel GetOrCreateTempRegion()
        {
            if (TmpRegion == null)
            {
                TmpRegion = CreateTmpRegion();
            }
            return TmpRegion;
        }

        /// <summary>
        /// CreateDialog returns the lane dialog model, so base.Dialog ends up holding a
        /// BlockDiagramLaneDialogModel, which the private Dialog property below relies on.
        /// </summary>
        public ViewModel GetOrCreateRegionDialog()
        {
            if (base.Dialog == null)
            {
                base.Dialog = CreateDialog();
            }
            return base.Dialog;
        }

        /// <summary>
        /// Removing the temporary region is left entirely to the base Reset.
        /// </summary>
        public void DeleteTempRegionFromDiagram()
        {
            Reset();
        }

        #endregion

        #region private members
        /// <summary>
        /// Typed view of base.Dialog; the "as" cast yields null when no dialog exists yet or when
        /// it has another type.
        /// </summary>
        private BlockDiagramLaneDialogModel Dialog
        {
            get
            {
                return base.Dialog as BlockDiagramLaneDialogModel;
            }
        }
        #endregion


        #region implemented abstract members of AddRegionStateMachine
        protected override BlockDiagramRegionViewModel CreateTmpRegion()
        {
            var tmpDiagramRegionViewModel = CreateRegion();

            // The lane is vertical, starts at offset 0 and is as wide as the region's DX, so it
            // spans the region; for example, a region with DX 300 gets a lane of width 300.
            var tmpBlockDiagramLaneViewModel = tmpDiagramRegionViewModel.CreateItemInBlockDiagramLanes(true);
            tmpBlockDiagramLaneViewModel.Orientation = OrientationKind.Vertical;
            tmpBlockDiagramLaneViewModel.Width = tmpDiagramRegionViewModel.DX;
            tmpBlockDiagramLaneViewModel.Start = 0;

            return tmpDiagramRegionViewModel;
        }

        protected override ViewModel CreateDialog()
        {
            // The region dialog copies its geometry from TmpRegion, so TmpRegion must already
            // exist when this runs.
            var dialogModel = ViewModelService.InitViewModel<BlockDiagramRegionDialogModel>(Diagram, 0);
            dialogModel.X = TmpRegion.X;
            dialogModel.Y = TmpRegion.Y;
            dialogModel.DX = TmpRegion.DX;
            dialogModel.DY = TmpRegion.DY;

            // The lane dialog is given the diagram explicitly and attached to the region dialog
            // before it is filled in.
            BlockDiagramLaneDialogModel laneDialogModel = ViewModelService.InitViewModel<BlockDiagramLaneDialogModel>(Diagram, 0);
            laneDialogModel.Diagram = Diagram;
            dialogModel.AddBlockDiagramLane(laneDialogModel);

            // With no lane on the temporary region, the lane dialog keeps its initial values and
            // no sync handlers are attached.
            if (TmpRegion.BlockDiagramLanes.Count != 0)
            {
                var tmpLaneViewModel = TmpRegion.BlockDiagramLanes.First();
                laneDialogModel.Orientation = tmpLaneViewModel.Orientation;
                laneDialogModel.Width = tmpLaneViewModel.Width;
                laneDialogModel.Start = tmpLaneViewModel.Start;

                // Pushes lane dialog edits onto the preview lane. An orientation change also
                // resets the width to the region side that the lane now spans: for a 300 by 120
                // region, Horizontal gives width 120 (DY) and Vertical gives 300 (DX).
                laneDialogModel.PropertyChanged += (sender, e) =>
                {
                    switch (e.PropertyName)
                    {
                        case nameof(laneDialogModel.Orientation):
                            tmpLaneViewModel.Orientation = laneDialogModel.Orientation;
                            tmpLaneViewModel.Width = tmpLaneViewModel.Orientation.Equals(OrientationKind.Horizontal) ?
                                                     TmpRegion.DY :
                                                     TmpRegion.DX;
                            break;
                        case nameof(laneDialogModel.Name):
                            tmpLaneViewModel.Name = laneDialogModel.Name;
                            break;
                        case nameof(laneDialogModel.PackageId):
                            tmpLaneViewModel.PackageId = laneDialogModel.PackageId;
                            break;
                        case nameof(laneDialogModel.PackageName):
                            tmpLaneViewModel.PackageName = laneDialogModel.PackageName;
                            break;
                    }
                };

                // Stereo type changes are raised by the dialog's Element, not the dialog itself,
                // so they need a separate subscription.
                laneDialogModel.Element.PropertyChanged += (sender, e) =>
                {
                    switch (e.PropertyName)
                    {
                        case nameof(laneDialogModel.Element.StereoTypeId):
                            tmpLaneViewModel.StereoTypeId = laneDialogModel.Element.StereoTypeId;
                            break;
                    }
                };
            }

            // The lane dialog is returned, not dialogModel, so it is the lane dialog that becomes
            // base.Dialog.
            return laneDialogModel;
        }

        protected override void InsertNewRegion()
        {
            // no implementation needed
        }

        /// <summary>
        /// Copies the dialog element's stereo type onto the first lane; nothing happens when the
        /// temporary region has no lanes.
        /// </summary>
        protected override void RefreshTmpRegionByDialog()
        {
            if (TmpRegion.BlockDiagramLanes.Count != 0)
            {
                var tmpLaneViewModel = TmpRegion.BlockDiagramLanes.First();
                tmpLaneViewModel.StereoTypeId = Dialog.Element.StereoTypeId;
            }
        }

        /// <summary>
        /// Both the region and the lane stereo types must be creatable, because adding a region
        /// also creates a lane.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("BlockDiagramRegion") &&
                    ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("BlockDiagramLane");
        }

        #endregion

    }
}
