/*
 * Drives adding lanes to a region or a lane with the mouse. Each mouse move over a RegionViewModel
 * or LaneViewModel records that context, the rounded coordinate and the orientation, and checks
 * whether its child lanes can be split there, showing an allowed or forbidden cursor. A left
 * click, when the split is valid and the context has a parent, resolves the diagram and asks the
 * subclass for the new lanes through CreateLanes. Save then refreshes the region's node context
 * and passes the region to the view model service. Any failure cancels by removing the created
 * lanes again, and Reset clears the per-gesture state afterwards. The owner collection a lane goes
 * into comes from the AddLaneHandlerContextAttribute entry on the concrete class that matches the
 * context's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// StateMachine, das das Erstellen eines Lanes fuer unterschiedliche ContextViewModels handlen kann
    /// </summary>
    /// <typeparam name="TLaneViewModel">Die Art des zu erzeugenden Lane.</typeparam>
    public abstract class AddLaneStateMachine<TLaneViewModel> : BaseAddLaneStateMachine, IDiagramAddHandler
        where TLaneViewModel : LaneViewModel, new()
    {
        /// <summary>
        /// Guard in Save against re-entry while a save is running; it is cleared at the end of Save
        /// and in Reset.
        /// </summary>
        private bool _isProcessing;
        /// <summary>
        /// Result of the last split check made in Move. While it is false, LeftButtonDown only
        /// returns Handled. Reset sets it back to true.
        /// </summary>
        private bool _isSplitValid;

        /// <summary>
        /// Erzeugen der tmp Lanes die durch den StateMachine erstellt werden sollen.
        /// </summary>
        /// <returns>Eine Liste von temporaeren Lanes.</returns>
        protected abstract List<TLaneViewModel> CreateLanes();

        /// <summary>
        /// Gets die parent Diagram ViewModel.
        /// </summary>
        protected DiagramViewModel Diagram { get; private set; }

        /// <summary>
        /// Gets or sets das ContextViewModel auf welche die StateMachine angewendet wird.
        /// </summary>
        protected ViewModel ContextVM { get; private set; }

        /// <summary>
        /// Gets tmp. Lanes die dynamisch erzeugt werden.
        /// </summary>
        protected List<TLaneViewModel> TmpLanes { get; private set; }

        /// <summary>
        /// Gets a value indicating whether horizontal oder vertical Lanes erstellt werden koennen im ContextViewModel.
        /// </summary>
        protected bool IsVertical { get; private set; }

        /// <summary>
        /// Gets Koordinaten wo Lanes erstellt werden sollen.
        /// </summary>
        protected double Coordinate { get; private set; }

        /// <summary>
        /// Gets or sets Der Cursorstate bei der Bewegung.
        /// </summary>
        protected CursorState CursorState { get; set; }

        /// <summary>
        /// Erzeugen Lane.
        /// </summary>
        /// <param name="start">Das start position des Lanes.</param>
        /// <param name="width">Der Width des Lanes.</param>
        /// <param name="orientation">Richtung die der neu erzeugte Lane haben soll.</param>
        /// <returns>Neu erzeugter Lane.</returns>
        protected virtual TLaneViewModel CreateLane(double start, double width, OrientationKind orientation)
        {
            // The lane gets the requested start, width and orientation, and InitNew receives the
            // context's EntityId and the context itself before the lane is inserted.
            // OwnerPropertyName is therefore resolved against the current ContextVM.
            var laneToAdd = new TLaneViewModel { Start = start, Width = width, Orientation = orientation };
            laneToAdd.InitNew(ContextVM.EntityId, ContextVM);
            AddLaneToContextVM(laneToAdd);
            return laneToAdd;
        }

        /// <summary>
        /// Fuegt Lane ins ContextViewModel ein.
        /// </summary>
        /// <param name="laneToAdd">Der einzufuegende Lane.</param>
        protected void AddLaneToContextVM(LaneViewModel laneToAdd)
        {
            // Resolved before the type dispatch. LINQ First throws when no attribute on the
            // concrete class matches the context's type.
            string ownerPropertyName = OwnerPropertyName;

            // Only RegionViewModel and LaneViewModel contexts can hold lanes; any other context
            // type raises NotSupportedException.
            if (ContextVM is RegionViewModel)
            {
                (ContextVM as RegionViewModel).AddLane(laneToAdd, ownerPropertyName);
            }
            else if (ContextVM is LaneViewModel)
            {
                (ContextVM as LaneViewModel).AddLane(laneToAdd, ownerPropertyName);
            }
            else
            {
                throw new NotSupportedException(
                    string.Format("Delete a lane from a object of type {0} is not supported.", ContextVM.GetType().Name));
            }
        }

        /// <summary>
        /// Loeschen Lane aus ContextViewModel.
        /// </summary>
        /// <param name="laneToDelete">Der zu loeschende Lane.</param>
        protected void DeleteFromContextVM(LaneViewModel laneToDelete)
        {
            // Mirrors AddLaneToContextVM: removal goes through the same two context types, and
            // anything else throws.
            if (ContextVM is RegionViewModel)
            {
                (ContextVM as RegionViewModel).RemoveLane(laneToDelete);
            }
            else if (ContextVM is LaneViewModel)
            {
                (ContextVM as LaneViewModel).RemoveLane(laneToDelete);
            }
            else
            {
                throw new NotSupportedException(
                    string.Format("Delete a lane from a object of type {0} is not supported.", ContextVM.GetType().Name));
            }
        }

        /// <summary>
        /// Loeschen TempLanes.
        /// </summary>
        private void DeleteTempLanes()
        {
            // TmpLanes stays null until CreateLanes has run in LeftButtonDown, so a Cancel before
            // a click removes nothing.
            if (TmpLanes != null)
            {
                foreach (var tmpLane in TmpLanes)
                {
                    DeleteFromContextVM(tmpLane);
                }
            }
        }

        /// <summary>
        /// Gets owner Property Name.
        /// </summary>
        protected string OwnerPropertyName =>
            AddLaneHandlerContextAttribute.GetFromType(GetType())
                .First(d => d.ContextViewModelTypeFullName == ContextVM.GetType().FullName)
                .OwnerCollectionName;

        /// <summary>
        /// Dieses Verfahren speichert das Laufzeitwert des Diagramm wenn bis dahin die StateMachine erfolgreich endet.
        /// </summary>
        public void Save()
        {
            // Runs only while a gesture is active and no save is already in progress.
            // _isProcessing is cleared after the block in every case, so a later Save can run.
            if (IsActive && !_isProcessing)
            {
                _isProcessing = true;
                // A strong cursor override with CursorState.None is held while saving and reset at
                // the end of the block.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.None, typeof(TLaneViewModel));

                // For a lane context the lane's Region is used, so the refresh and update below
                // work on a region rather than on the lane.
                RegionViewModel region = ContextVM is RegionViewModel ? ContextVM as RegionViewModel : (ContextVM as LaneViewModel).Region;
                var nodesInChain = new HashSet<NodeReferenceViewModel>();
                var chainsInUse = new HashSet<NodeReferenceViewModel>();
                // Both sets start empty and are passed to RefreshNodeContext; their contents are
                // not read again in this method.
                region.RefreshNodeContext(nodesInChain, chainsInUse);

                // The whole region, not the individual new lanes, is passed with the diagram to
                // the view model service.
                ViewModelService.UpdateViewModelAndQueryResult(
                    Diagram,
                    region, 
                    false);

                ViewModelService.CursorService.ResetOverrideCursor();
            }

            _isProcessing = false;
        }

        #region Implements StateMachine

        /// <inheritdoc />
        public override void Cancel()
        {
            // Created lanes are removed from the context before the cursor override is deleted and
            // the base cancel runs.
            DeleteTempLanes();
            ViewModelService.CursorService.DeleteOverrideCursor();

            base.Cancel();
        }

        /// <summary>
        /// Clears everything captured by Move and LeftButtonDown. _isSplitValid goes back to true
        /// so that a fresh gesture is not blocked by the previous check.
        /// </summary>
        private void Reset()
        {
            ViewModelService.CursorService.DeleteOverrideCursor();

            Diagram = null;
            ContextVM = null;
            TmpLanes = null;
            IsVertical = false;
            Coordinate = 0;
            ResetTruncationResidues();
            _isProcessing = false;
            _isSplitValid = true;
            IsActive = false;
        }

        /// <summary>
        /// Asks the context whether its child lanes can be split at Coordinate. A region also
        /// receives the orientation, while a lane receives only the coordinate. Any other context
        /// type yields false.
        /// </summary>
        private bool IsCreateLanesAllowed()
        {
            if (ContextVM is RegionViewModel)
            {
                if ((ContextVM as RegionViewModel).AreChildLanesSplittableAt(Coordinate, IsVertical)) 
                {
                return true;
                }
            }
            else if (ContextVM is LaneViewModel)
            {
                if ((ContextVM as LaneViewModel).AreChildLanesSplittableAt(Coordinate))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Set cursor image.
        /// </summary>
        /// <param name="cursorState">Cursor State.</param>
        protected void SetCursorState(CursorState cursorState)
        {

            // CursorState.None is still passed to the cursor service, but it does not overwrite
            // the remembered CursorState.
            if (cursorState != CursorState.None)
            {
                CursorState = cursorState;
            }

            ViewModelService.CursorService.WeaklyOverrideCursor(cursorState, typeof(TLaneViewModel));
        }

        /// <inheritdoc />
        public bool IsParentDiagramViewModelType(Type diagramViewModelType)
        {
            // A match needs the exact FullName string. Attributes are read with inherit: false, so
            // each concrete subclass has to declare its own.
            if (diagramViewModelType == null)
                throw new ArgumentNullException(nameof(diagramViewModelType));

            var attributes = ((AddHandlerDiagramContextAttribute[])GetType().GetCustomAttributes(typeof(AddHandlerDiagramContextAttribute), inherit: false));

            string diagramViewModelTypeFullName = diagramViewModelType.FullName;
            return attributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModelTypeFullName);
        }

        /// <inheritdoc/>
        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Events that are not MoveEventParams, or that are over something other than a region
            // or a lane, are passed on as Unhandled.
            var eventParams = semanticEventParams as MoveEventParams;
            if (eventParams == null ||
                !(eventParams.ViewModel is RegionViewModel ||
                eventParams.ViewModel is LaneViewModel))
            {
                return HandlerResponse.Unhandled;
            }

            IsActive = true;
            ContextVM = eventParams.ViewModel;
            IsVertical = eventParams.IsVertical;
            // The coordinate is rounded to a whole number (for example, 120.6 becomes 121), so the
            // split check and later lane creation use the same position.
            Coordinate = Math.Round(eventParams.Coordinate);
            _isSplitValid = IsCreateLanesAllowed();

            SetCursorState(_isSplitValid ? CursorState.SplitAllowed : CursorState.SplitForbidden);

            return HandlerResponse.Handled;
        }

        /// <inheritdoc/>
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Same filter as Move: only left clicks on a region or a lane are handled.
            var eventParams = semanticEventParams as LeftButtonDownEventParams;
            if (eventParams == null ||
                !(eventParams.ViewModel is RegionViewModel ||
                eventParams.ViewModel is LaneViewModel))
            {
                return HandlerResponse.Unhandled;
            }
       
            // A click on a context without a parent, or after Move found the split invalid, is
            // consumed. Nothing is created and Reset does not run.
            if (eventParams.ViewModel.ParentViewModel == null || !_isSplitValid)
            {
                return HandlerResponse.Handled;
            }

            try
            {
                if (_isSplitValid)
                {
                    // Diagram is taken from ContextVM as set by the last Move, not from the
                    // clicked view model.
                    Diagram = ContextVM is RegionViewModel ? (ContextVM as RegionViewModel).ParentDiagram : (ContextVM as LaneViewModel).ParentDiagram;
                    TmpLanes = CreateLanes();
                    
                    // An empty list counts as a failure. The exception is caught below and routed
                    // to Cancel.
                    if (TmpLanes.Count == 0)
                    {
                        throw new Exception("CreateTmpLanes() failed!");
                    }

                    Save();
                }
                else
                {
                    Cancel();
                }
            }
            catch
            {
                // Any exception from CreateLanes or Save ends in Cancel, which removes the lanes
                // added so far.
                Cancel();
            }
            finally
            {
                // Runs on success and on failure. The cursor override is reset and all gesture
                // state is cleared, so the next Move starts a fresh gesture.
                ViewModelService.CursorService.ResetOverrideCursor();
                Reset();
            }

            return HandlerResponse.Handled;
        }

        /// <inheritdoc/>
        [SemanticEventHandler(SemanticEvents.MouseLeave)]
        public override HandlerResponse Leave(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Leaving the area drops the gesture state. Reset already deletes the override cursor,
            // and it is then deleted once more.
            if (!(semanticEventParams is LeaveEventParams))
            {
                return HandlerResponse.Unhandled;
            }
            
            Reset();
            ViewModelService.CursorService.DeleteOverrideCursor();

            return HandlerResponse.Handled;
        }

        #endregion
    }
}
