using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Shows the generalisation sets of a <see cref="BlockNodeViewModel"/> as sub nodes on its border.
    /// </summary>
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class BlockNodeViewShowGeneralisationSetsCommand : SelectFromDialogAndProcessCmd<BlockNodeViewModel, ShowBlockElementsDialogModel>
    {
        /// <summary>
        /// Id of the model service that provides the dialog model.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockElementService";
            }
        }

        /// <summary>
        /// Id of the operation that provides the dialog model.
        /// </summary>
        protected override string OperationId
        {
            get
            {
                return "GetGeneralisationSets";
            }
        }

        /// <summary>
        /// Query the dialog model for the given context view model.
        /// </summary>
        /// <param name="contextViewModel">Node the context is built for.</param>
        /// <returns>Dialog Model containing information about the context.</returns>
        public override ShowBlockElementsDialogModel QueryDialog(BlockNodeViewModel contextViewModel)
        {
            var ret = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, resultViewModels: null) as ShowBlockElementsDialogModel;

            if (ret != null)
            {
                SetOwnerViewModelPropertyOnDialog(contextViewModel, ret);
            }

            return ret;
        }

        /// <summary>
        /// Creates insert requests for generalisation set sub nodes based on the selections made in the dialog.
        /// </summary>
        /// <param name="contextViewModel">ViewModel the context is built for.</param>
        /// <param name="dialogModel">Dialog model to extract the selections from.</param>
        /// <returns>View models to update in the view once the command has been called.</returns>
        public override IEnumerable<ViewModel> ProcessSelection(BlockNodeViewModel contextViewModel, ShowBlockElementsDialogModel dialogModel)
        {
            Size expectedSubNodeSize = new Size(20, 20);
            double containerBorderMargin = 3;

            EmptySubNodePositionCalculationData emptyPositionCalculationData = new EmptySubNodePositionCalculationData
            {
                ContainerNode = contextViewModel,
                ContainerCornerMargin = containerBorderMargin,
                NodeOffset = 5,
                SubNodeCount = dialogModel.Entries.Count,
                SubNodeSize = expectedSubNodeSize
            };

            List<SemanticPoint> possiblePositions = GetEmptyBorderPositions(emptyPositionCalculationData);

            int posCounter = 0;

            Collection<ViewModelInsertRequest> requests = new Collection<ViewModelInsertRequest>();
            foreach (ShowBlockElementsEntryViewModel cur in dialogModel.Entries.Where(cur => cur.IsSelected))
            {
                // Selected entries without an element id get no node and use up no position.
                if (cur.ElementId == null)
                {
                    continue;
                }

                // Positions are taken in order for each selected entry with an id; the list holds
                // at least SubNodeCount positions, which is the total entry count, so the index
                // stays in range.
                var possiblePosition = possiblePositions[posCounter];
                posCounter++;

                // Only generalisation set entries produce a node, but any other selected entry
                // with an id still uses up a position, leaving a gap on the border.
                if (cur.ElementId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")
                {
                    GeneralisationSetNodeViewModel generalisationSetNodeViewModel = contextViewModel.CreateItemInGeneralisationSetNodes(true);
                    generalisationSetNodeViewModel.GeneralisationSet = new GeneralisationSetNodeGeneralisationSetViewModel();
                    generalisationSetNodeViewModel.GeneralisationSet.Init(cur.ElementId);
                    generalisationSetNodeViewModel.GeneralisationSet.Name = cur.ElementName;
                    // The node only shows the generalisation set, so its wrapper is marked query
                    // only.
                    generalisationSetNodeViewModel.GeneralisationSet.IsQueryOnly = true;
                    generalisationSetNodeViewModel.X = possiblePosition.X;
                    generalisationSetNodeViewModel.Y = possiblePosition.Y;

                    ViewModelInsertRequest linkInsertRequest = new ViewModelInsertRequest(contextViewModel, generalisationSetNodeViewModel, typeof(GeneralisationSetNodeViewModel), "GeneralisationSetNodes");
                    requests.Add(linkInsertRequest);
                }
            }

            // With nothing selected, the views are neither refreshed nor sent insert requests.
            if (requests.Count > 0)
            {
                ViewModelService.ViewService.UpdateAllViews();

                ViewModelService.InsertViewModelsAndQueryResult(requests);
            }

            // Returns null, because the inserts above have already been handed to the view model
            // service.
            return null;
        }

        /// <summary>
        /// Get the empty border positions for the subnodes of a ContainerNode
        /// </summary>
        /// <param name="emptyPositionCalculationData">Calculation data.</param>
        /// <returns>The empty border positions</returns>
        private List<SemanticPoint> GetEmptyBorderPositions(EmptySubNodePositionCalculationData emptyPositionCalculationData)
        {
            List<SemanticPoint> emptyPositions = CalculateEmptyPositionsWithoutOverlapping(emptyPositionCalculationData);

            // When the border sides have fewer free slots than sub nodes, the rest are made by
            // shifting slots already found.
            if (emptyPositions.Count < emptyPositionCalculationData.SubNodeCount)
            {
                FillRemainingSubNodePositionsByRotating(emptyPositionCalculationData, emptyPositions);
            }

            return emptyPositions;
        }

        /// <summary>
        /// Calculates possible sub node positions on the ContainerNode's border without overlapping the dragged item
        /// or subNodes they're being added to it.
        /// </summary>
        /// <param name="calcData">Calculation data.</param>
        /// <returns>Possible positions.</returns>
        private List<SemanticPoint> CalculateEmptyPositionsWithoutOverlapping(EmptySubNodePositionCalculationData calcData)
        {
            List<SemanticPoint> emptyPositions = new List<SemanticPoint>();

            Direction dir = Direction.Right;

            // first try to add to the right side of the container
            SemanticPoint initialTopRightPosition = calcData.GetInitialSubNodePosition(dir);

            double curY = initialTopRightPosition.Y;
            double curX = initialTopRightPosition.X;

            // Top right corner
            List<SemanticPoint> upwardPositions = new List<SemanticPoint>();

            double maxHeight = calcData.GetMaxPosition(dir).Y;

            // A slot is added only if the whole sub node fits below maxHeight. With a size of 20
            // and an offset of 5, slots are spaced 25 apart, for example 0, 25, 50.
            while (curY + calcData.SubNodeSize.Height <= maxHeight)
            {
                upwardPositions.Add(new SemanticPoint(curX, curY));
                curY = curY + calcData.SubNodeSize.Height + calcData.NodeOffset;
            }

            emptyPositions.AddRange(upwardPositions);

            // Returns as soon as there are enough slots, so the later sides are filled only when
            // needed.
            if (emptyPositions.Count >= calcData.SubNodeCount)
            {
                return emptyPositions;
            }

            // Bottom right corner
            emptyPositions.AddRange(upwardPositions.Select(cur => new SemanticPoint(cur.X + calcData.ContainerNodeSize.Width, cur.Y)));

            if (emptyPositions.Count >= calcData.SubNodeCount)
            {
                return emptyPositions;
            }

            SemanticPoint initialTopLeftPosition = calcData.GetInitialSubNodePosition(Direction.Bottom);

            curY = initialTopLeftPosition.Y;
            curX = initialTopLeftPosition.X;

            List<SemanticPoint> leftwardPositions = new List<SemanticPoint>();

            double maxWidth = calcData.GetMaxPosition(Direction.Bottom).X;

            // Same stepping along X: each slot must fit completely before maxWidth.
            while (curX + calcData.SubNodeSize.Width <= maxWidth)
            {
                leftwardPositions.Add(new SemanticPoint(curX, curY));
                curX = curX + calcData.SubNodeSize.Width + calcData.NodeOffset;
            }

            emptyPositions.AddRange(leftwardPositions);

            if (emptyPositions.Count >= calcData.SubNodeCount)
            {
                return emptyPositions;
            }

            // ToptLeftCorner
            emptyPositions.AddRange(leftwardPositions.Select(cur => new SemanticPoint(cur.X, cur.Y + calcData.ContainerNodeSize.Height)));

            return emptyPositions;
        }

        /// <summary>
        /// Fills the remaining possible positions by rotating them e.g. going upwards from the left side of the container, eventually
        /// overlapping the container itself.
        /// </summary>
        /// <param name="calcData">CalculationData.</param>
        /// <param name="emptyPositions">The already found empty border positions.</param>
        private void FillRemainingSubNodePositionsByRotating(EmptySubNodePositionCalculationData calcData, List<SemanticPoint> emptyPositions)
        {
            // Half the sub node height is used as the step. With a 20 by 20 sub node, each new
            // slot moves 10 along the border from the one it is copied from.
            double containerBorderMargin = calcData.SubNodeSize.Height / 2;

            int detectZone = 0;

            // Each new slot is derived from the slot at detectZone, including slots added by this
            // loop. With no slot found, the right side's initial slot is used as the first one.
            if (emptyPositions.Count == 0 && calcData.SubNodeCount > 0)
            {
                emptyPositions.Add(calcData.GetInitialSubNodePosition(Direction.Right));
            }

            while (emptyPositions.Count < calcData.SubNodeCount)
            {
                double posX = emptyPositions[detectZone].X;
                double posY = emptyPositions[detectZone].Y;

                // A slot inside the container on both axes matches no direction and is copied
                // unchanged, which gives a duplicate position.
                Direction currentBorderDirection = Direction.Undetermined;

                if (posX < 0)
                {
                    currentBorderDirection = Direction.Right;
                }
                else if (posX + calcData.SubNodeSize.Width > calcData.ContainerNodeSize.Width)
                {
                    currentBorderDirection = Direction.Left;
                }
                else if (posY < 0)
                {
                    currentBorderDirection = Direction.Bottom;
                }
                else if (posY + calcData.SubNodeSize.Height > calcData.ContainerNodeSize.Height)
                {
                    currentBorderDirection = Direction.Top;
                }

                if (currentBorderDirection == Direction.Right)
                {
                    posY += containerBorderMargin;

                    // Past the end of this side, the slot wraps to the start of the next side,
                    // offset by half a sub node from its first slot.
                    if (posY > calcData.GetMaxPosition(Direction.Right).Y)
                    {
                        var newPosition = calcData.GetInitialSubNodePosition(Direction.Top);

                        posX = newPosition.X + containerBorderMargin;
                        posY = newPosition.Y;
                    }
                }
                else if (currentBorderDirection == Direction.Left)
                {
                    posY -= containerBorderMargin;

                    if (posY < calcData.GetMinPosition(Direction.Left).Y)
                    {
                        var newPosition = calcData.GetInitialSubNodePosition(Direction.Bottom);

                        posX = newPosition.X + containerBorderMargin;
                        posY = newPosition.Y;
                    }
                }
                else if (currentBorderDirection == Direction.Bottom)
                {
                    posX -= containerBorderMargin;

                    if (posX < calcData.GetMinPosition(Direction.Bottom).X)
                    {
                        var newPosition = calcData.GetInitialSubNodePosition(Direction.Right);

                        posX = newPosition.X;
                        posY = newPosition.Y + containerBorderMargin;
                    }
                }
                else if (currentBorderDirection == Direction.Top)
                {
                    posX += containerBorderMargin;

                    if (posX > calcData.GetMaxPosition(Direction.Top).X)
                    {
                        var newPosition = calcData.GetInitialSubNodePosition(Direction.Left);

                        posX = newPosition.X;
                        posY = newPosition.Y + containerBorderMargin;
                    }
                }

                emptyPositions.Add(new SemanticPoint(posX, posY));

                detectZone++;
            }
        }

        /// <summary>
        /// Sets the <paramref name="ownerViewModel"/> in the <paramref name="nodeContextViewModel"/> in case it has an OwnerViewModel property.
        /// </summary>
        /// <param name="ownerViewModel">Owner view model, which provides the relationships' source node.</param>
        /// <param name="nodeContextViewModel">Conext view model, place the owner view model property into.</param>
        private void SetOwnerViewModelPropertyOnDialog(ViewModel ownerViewModel, ViewModel nodeContextViewModel)
        {
            // Looked up by reflection because only some dialog models have an OwnerViewModel
            // property; models without one are left unchanged.
            PropertyInfo ownerViewModelProperty = nodeContextViewModel.GetType().GetProperty("OwnerViewModel");

            if (ownerViewModelProperty != null)
            {
                ownerViewModelProperty.SetValue(nodeContextViewModel, ownerViewModel, null);
            }
        }
    }
}
