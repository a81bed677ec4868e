/*
 * Lets the user add a region to a diagram by dragging a rectangle with the left mouse button. A
 * left click on a DiagramViewModel starts a gesture and snapshots the diagram's regions and nodes.
 * Mouse moves turn the drag into a rectangle in diagram coordinates (screen position divided by
 * Zoom) and test it against those snapshots with the soft-overlap constraint, switching the cursor
 * between allowed and forbidden. Releasing the button enlarges a rectangle that is too small,
 * creates a temporary region through the subclass and can show a dialog; on confirmation the
 * region is inserted through the view model service. Reset then calls RemoveRegion on the
 * temporary region and clears state, and Cancel, mouse leave and right button up end the gesture
 * without inserting. Init, SetTempRegionPosition and IsTempRegionValid let callers outside the
 * mouse flow work with a temporary region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public abstract class AddRegionStateMachine<TRegionViewModel> : BaseAddRegionStateMachine, IDiagramAddHandler
        where TRegionViewModel : RegionViewModel, new()
    {
        /// <summary>
        /// Snapshots of the diagram's regions and nodes, taken at gesture start or on the first
        /// move, are used for every overlap check instead of re-reading the diagram each time.
        /// </summary>
        private List<GraphNodeViewModel> _diagramNodes;
        private List<RegionViewModel> _diagramRegions;
        /// <summary>
        /// Current selection in diagram coordinates: screen position divided by Zoom and rounded.
        /// It is null until the first click or move, and LeftButtonUp ignores the event while it is
        /// null.
        /// </summary>
        private Rectangle _selectRectangle;
        /// <summary>
        /// Screen-space anchor of the drag. Deltas are measured from it, so it stays unscaled.
        /// </summary>
        private SemanticPoint _lastPosition;
        private bool _isProcessing;
        /// <summary>
        /// Outcome of the last overlap check; LeftButtonUp creates a region only while it is true.
        /// </summary>
        private bool _isRegionValid;

        /// <summary>
        /// Subclass hook for the temporary region. Returning null makes LeftButtonUp abandon the
        /// gesture.
        /// </summary>
        protected abstract TRegionViewModel CreateTmpRegion();
        /// <summary>
        /// Called by SaveValues just before insertion, so the subclass can copy dialog input into
        /// TmpRegion.
        /// </summary>
        protected abstract void RefreshTmpRegionByDialog();

        /// <summary>
        /// Gets die parent Diagram ViewModel.
        /// </summary>
        protected DiagramViewModel Diagram { get; private set; }

        /// <summary>
        /// Gets or sets eine temporaere Region.
        /// </summary>
        protected TRegionViewModel TmpRegion { get; set; }
        
        /// <summary>
        /// Optional dialog from CreateDialog. When it is null no dialog is shown and the region is
        /// saved directly.
        /// </summary>
        protected ViewModel Dialog { get; set; }
        #region Creation methods

        /// <summary>
        /// Builds a region from Diagram.SelectRectangle, raising width and height to the minimums
        /// independently. For example, if both minimums were 50, a 10 by 200 selection gives 50 by
        /// 200. The region is then added to the diagram under the attribute-selected owner
        /// collection.
        /// </summary>
        protected TRegionViewModel CreateRegion()
        {
            TRegionViewModel regionToAdd = new TRegionViewModel
            {
                X = Diagram.SelectRectangle.X,
                Y = Diagram.SelectRectangle.Y,
                DX = (RegionViewModel.MinWidth > Diagram.SelectRectangle.Width) ? RegionViewModel.MinWidth : Diagram.SelectRectangle.Width,
                DY = (RegionViewModel.MinHeight > Diagram.SelectRectangle.Height) ? RegionViewModel.MinHeight : Diagram.SelectRectangle.Height
            };

            regionToAdd.InitNew(Diagram.EntityId, Diagram);
            AddRegionToDiagram(regionToAdd);

            return regionToAdd;
        }

        private void AddRegionToDiagram(RegionViewModel regionViewModel)
        {
            // Resolved from AddRegionHandlerDiagramContextAttribute entries on the concrete class,
            // matched to Diagram's runtime type. LINQ First throws when no entry matches.
            string ownerPropertyName = OwnerPropertyName;
            Diagram.AddRegion(regionViewModel, ownerPropertyName);
        }

        /// <summary>
        /// Gets die ownerPropertyName des Diagrams.
        /// </summary>
        protected string OwnerPropertyName =>
            AddRegionHandlerDiagramContextAttribute.GetFromType(GetType()).First(d => d.DiagramViewModelTypeFullName == Diagram.GetType().FullName).OwnerCollectionName;

        /// <summary>
        /// Löscht die temporären Regionen.
        /// </summary>
        protected void DeleteTmpRegionFromDiagram()
        {
            // Nothing to remove before CreateTmpRegion has run; Diagram has to be set whenever
            // TmpRegion is.
            if (TmpRegion != null)
            {
                Diagram.RemoveRegion(TmpRegion);
            }
        }

        /// <summary>
        /// The default returns null, which LeftButtonUp treats as having no dialog, so it saves
        /// right away.
        /// </summary>
        protected virtual ViewModel CreateDialog()
        {
            return null;
        }

        #endregion

        #region Save/Cancel methods

        protected void Save()
        {
            // Re-entry guard: a save runs only while a gesture is active and none is in progress.
            // The flag is cleared afterwards in either case.
            if (IsActive && !_isProcessing)
            {
                _isProcessing = true;

                // TmpRegion has to be non-null here, because its runtime type keys the strong
                // cursor override.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.None, TmpRegion.GetType());

                SaveValues();

                ViewModelService.CursorService.ResetOverrideCursor();
            }

            _isProcessing = false;
        }
        /// <summary>
        /// Das Verfahren, das die Werte speichert, nachdem der StateMachine auf Aktiven gewechselt ist,
        /// das beginnt bei der Bewegung oder nach einem Mausklick.
        /// </summary>
        public void SaveValues()
        {
            // Order matters: dialog values are applied to TmpRegion before it is inserted.
            RefreshTmpRegionByDialog();
            InsertNewRegion();
        }

        protected virtual void InsertNewRegion()
        {
            // The region is inserted at index 0 of the owner collection resolved for Diagram's
            // type.
            ViewModelService.InsertViewModelAndQueryResult<TRegionViewModel>(Diagram, TmpRegion, OwnerPropertyName, 0, false);
        }

        #endregion

        #region StateMachine-Implementation

        /// <inheritdoc />       
        public override void Cancel()
        {
            // Reset runs base.Cancel, removes the temporary region and clears state before the
            // override cursor is deleted.
            Reset();
            ViewModelService.CursorService.DeleteOverrideCursor();
        }

        protected void Reset()
        {
            // The base cancel runs first, then the selection is cleared while Diagram is still
            // set.
            base.Cancel();
            _diagramNodes = null;
            _diagramRegions = null;

            if (Diagram != null)
            {
                Diagram.ClearSelection();
            }

            
            // Has to run before TmpRegion and Diagram are set to null, since it uses both.
            DeleteTmpRegionFromDiagram();
            TmpRegion = null;
            Diagram = null;
            Dialog = null;
            _lastPosition = null;
            _selectRectangle = null;
            _isProcessing = false;
            // Set back to true so that a new gesture is not blocked by the previous check.
            _isRegionValid = true;
            IsActive = false;
        }

        /// <inheritdoc />
        public bool IsParentDiagramViewModelType(Type diagramViewModelType)
        {
            // A match needs the exact FullName, and only attributes declared on the concrete class
            // count (inherit: false).
            if (diagramViewModelType == null)
                throw new ArgumentNullException(nameof(diagramViewModelType));

            var attributes = ((AddRegionHandlerDiagramContextAttribute[])GetType().GetCustomAttributes(typeof(AddRegionHandlerDiagramContextAttribute), inherit: false));

            string diagramViewModelTypeFullName = diagramViewModelType.FullName;
            return attributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModelTypeFullName);
        }
        #endregion

        /// <inheritdoc />
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // A left click during an active gesture cancels it instead of starting a new one, and
            // releases capture.
            if (IsActive)
            {
                Cancel();
                return HandlerResponse.Handled | HandlerResponse.HandledReleaseCapture;
            }

            if (!IsActive)
            {
                var eventParams = semanticEventParams as LeftButtonDownEventParams;
                if (eventParams == null || !(eventParams.ViewModel is DiagramViewModel))
                {
                    return HandlerResponse.Unhandled;
                }

                // A click during a save is consumed without starting a gesture.
                if (_isProcessing)
                {
                    return HandlerResponse.Handled;
                }

                IsActive = true;
                Diagram = eventParams.ViewModel as DiagramViewModel;
                // The anchor stays in screen coordinates. The rectangle below is the same point
                // scaled by Zoom with zero size; for example, X 300 at zoom 1.5 gives 200.
                _lastPosition = eventParams.SemanticPoint;
                _diagramRegions = Diagram.Regions.ToList();
                _diagramNodes = Diagram.Nodes.ToList();

                Diagram.ClearSelection();
                _selectRectangle = new Rectangle(Math.Round(_lastPosition.X / Diagram.Zoom), Math.Round(_lastPosition.Y / Diagram.Zoom), 0, 0);
                // The zero-size rectangle at the click point is checked, so the cursor shows at
                // once whether a region may start here.
                _isRegionValid = RegionViewModel.SatisfiesRegionSoftOverlapConstraint(_selectRectangle, _diagramRegions, _diagramNodes);


                if (_isRegionValid)
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.CreateRegionAllowed, typeof(TRegionViewModel));
                }
                else
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.CreateRegionForbidden, typeof(TRegionViewModel));
                }

                return HandlerResponse.HandledReleaseCapture;
            }

            return HandlerResponse.Handled;
        }





        /// <inheritdoc />
        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Only MouseMoveEventParams over the diagram are handled; anything else is passed on.
            var eventParams = semanticEventParams as MouseMoveEventParams;
            if (eventParams == null ||
                !(eventParams.ViewModel is DiagramViewModel))
            {
                return HandlerResponse.Unhandled;
            }

            // While saving, moves are ignored and the cursor shows NotIdle.
            if (_isProcessing)
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.NotIdle, typeof(TRegionViewModel));
                return HandlerResponse.Handled;
            }

            var currentPosition = eventParams.SemanticPoint;
            Diagram = eventParams.ViewModel as DiagramViewModel;

            // Snapshots are taken lazily, so hovering before any click can still run overlap
            // checks.
            if (_diagramRegions == null)
                _diagramRegions = Diagram.Regions.ToList();
            if (_diagramNodes == null)
                _diagramNodes = Diagram.Nodes.ToList();

            // Without the left button this is a hover. The anchor follows the mouse, and a hidden
            // MinWidth by MinHeight rectangle at the pointer is checked, so the cursor shows
            // whether a click and release here would pass.
            if (!eventParams.IsLeftButtonDown)
            {
                _lastPosition = currentPosition;
                Diagram = eventParams.ViewModel as DiagramViewModel;
                if (_diagramRegions == null)
                    _diagramRegions = Diagram.Regions.ToList();
                if (_diagramNodes == null)
                    _diagramNodes = Diagram.Nodes.ToList();

                _selectRectangle = new Rectangle(Math.Round(currentPosition.X / Diagram.Zoom), Math.Round(currentPosition.Y / Diagram.Zoom), 0, 0);
                var width = RegionViewModel.MinWidth;
                var height = RegionViewModel.MinHeight;
                _selectRectangle.Width = Math.Round(Math.Abs(width));
                _selectRectangle.Height = Math.Round(Math.Abs(height));
                _selectRectangle.IsVisible = false;

                _isRegionValid = RegionViewModel.SatisfiesRegionSoftOverlapConstraint(_selectRectangle, _diagramRegions, _diagramNodes);

                if (_isRegionValid)
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.CreateRegionAllowed, typeof(TRegionViewModel));
                }
                else
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.CreateRegionForbidden, typeof(TRegionViewModel));
                }

                return HandlerResponse.Handled;
            }

            // Dragging: the rectangle spans the anchor and the current point in whichever
            // direction the drag goes. For example, at zoom 2 dragging from (400,300) to
            // (100,500): deltaX is -300, so X = 100/2 = 50; deltaY is 200, so Y = 300/2 = 150;
            // width is 150 and height is 100.
            if (IsActive && _lastPosition != null)
            {
                var deltaX = currentPosition.X - _lastPosition.X;
                var deltaY = currentPosition.Y - _lastPosition.Y;
                _selectRectangle.X = deltaX < 0 ? Math.Round(currentPosition.X / Diagram.Zoom) : Math.Round(_lastPosition.X / Diagram.Zoom);
                _selectRectangle.Y = deltaY < 0 ? Math.Round(currentPosition.Y / Diagram.Zoom) : Math.Round(_lastPosition.Y / Diagram.Zoom);
                _selectRectangle.Width = Math.Round(Math.Abs(deltaX) / Diagram.Zoom);
                _selectRectangle.Height = Math.Round(Math.Abs(deltaY) / Diagram.Zoom);
                _selectRectangle.IsVisible = true;

                // Handing the rectangle to the diagram makes the selection frame visible while
                // dragging.
                Diagram.SelectRectangle = _selectRectangle;

                _isRegionValid = RegionViewModel.SatisfiesRegionSoftOverlapConstraint(_selectRectangle, _diagramRegions, _diagramNodes);

                if (_isRegionValid)
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.CreateRegionAllowed, typeof(TRegionViewModel));
                }
                else
                {
                    ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.CreateRegionForbidden, typeof(TRegionViewModel));
                }
            }

            return HandlerResponse.Handled;
        }

        /// <inheritdoc/>
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
        public override HandlerResponse LeftButtonUp(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Without a rectangle from an earlier click or move, the release is passed on as
            // Unhandled.
            var eventParams = semanticEventParams as LeftButtonUpEventParams;
            if (eventParams == null ||
                _selectRectangle == null ||
                !(eventParams.ViewModel is DiagramViewModel))
            {
                return HandlerResponse.Unhandled;
            }

            ViewModelService.CursorService.DeleteOverrideCursor();

            bool isResized = false;

            // If either side is too small, only that side is raised to the minimum; the other
            // side keeps its size.
            if (_selectRectangle.Height < RegionViewModel.MinHeight || _selectRectangle.Width < RegionViewModel.MinWidth)
            {
                _selectRectangle.Width = (RegionViewModel.MinWidth > _selectRectangle.Width) ? RegionViewModel.MinWidth : _selectRectangle.Width;
                _selectRectangle.Height = (RegionViewModel.MinHeight > _selectRectangle.Height) ? RegionViewModel.MinHeight : _selectRectangle.Height;
                // Records the size change so that the overlap is checked again below.
                isResized = true;
            }
            //Überprüfe nur bei unserer Größenoption (MinWidth/MinHeight).
            if (isResized || ArePointsClose(new SemanticPoint(_selectRectangle.X,_selectRectangle.Y), eventParams.SemanticPoint, 5))
            {
                // Rechecked only when the rectangle was enlarged, or when the release point lies
                // within 5 units of the rectangle's top-left corner on both axes. Otherwise the
                // result from the last move stands.
                _isRegionValid = RegionViewModel.SatisfiesRegionSoftOverlapConstraint(_selectRectangle, _diagramRegions, _diagramNodes);
            }

            try
            {
                // An invalid rectangle creates nothing, and the finally block still resets.
                if (_isRegionValid)
                {
                    Diagram.SelectRectangle = _selectRectangle;
                    TmpRegion = CreateTmpRegion();
                    
                    if (TmpRegion == null)
                    {
                        throw new Exception("CreateTmpRegion() failed!");
                    }

                    Dialog = CreateDialog();
                    // With no dialog the region is saved at once. With a dialog, Save runs only
                    // when ShowDialog returns true.
                    if (Dialog == null || ViewModelService.ViewService.ShowDialog(Dialog, eventParams.ContainerWindow, TmpRegion))
                    {
                        Save();
                    }
                }
            }
            catch
            {
                // Any exception, including the one for a null TmpRegion, ends the gesture with the
                // same response as success. The finally block still resets.
                return HandlerResponse.Handled | HandlerResponse.HandledReleaseCapture;
            }
            finally
            {
                // Reset runs on every path: it calls RemoveRegion on the temporary region and
                // clears the diagram selection and gesture state.
                Reset();
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return HandlerResponse.Handled | HandlerResponse.HandledReleaseCapture;
        }

        /// <inheritdoc/>
        [SemanticEventHandler(SemanticEvents.MouseLeave)]
        public override HandlerResponse Leave(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as LeaveEventParams;
            if (eventParams == null ||
                !(eventParams.ViewModel is DiagramViewModel))
            {
                return HandlerResponse.Unhandled;
            }
            
            // Leaving the area during a drag or a save keeps the gesture alive.
            if (IsActive || _isProcessing)
            {
                return HandlerResponse.Handled;
            }
            
            Reset();
            ViewModelService.CursorService.DeleteOverrideCursor();
            return HandlerResponse.Handled;
            
        }

        /// <summary>
        /// Überprüft ob die Punkten innerhalb des angegebenen Abstand liegen.
        /// </summary>
        /// <param name="firstPoint">Der erste angegebene Punkt.</param>
        /// <param name="secondPoint">Der zweite angegebene Punkt.</param>
        /// <param name="distance">Der angegebene Abstand.</param>
        /// <returns>Liegen die Punkten innerhalb des angegebenen Abstand?</returns>
        private bool ArePointsClose(SemanticPoint firstPoint, SemanticPoint secondPoint, double distance)
        {
            // Checks each axis separately rather than the straight-line distance: (0,0) and (5,5)
            // count as close for distance 5.
            return Math.Abs(firstPoint.X - secondPoint.X) <= distance && Math.Abs(firstPoint.Y - secondPoint.Y) <= distance;
        }

        /// <inheritdoc/>
        [SemanticEventHandler(SemanticEvents.PreviewMouseRightButtonUp)]
        public override HandlerResponse PreviewRightButtonUp(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // A right button release cancels the gesture and reports Cancel with capture released.
            Cancel();
            return HandlerResponse.Handled | HandlerResponse.Cancel | HandlerResponse.HandledReleaseCapture;
        }

        #region Methods fuer Diagram ContextMenu, Diagram Toolbox, direktes BoundaryCalloutHandling und proxy Test
        
        /// <summary>
        /// Entry point for callers outside the mouse flow. It sets the diagram and clears the
        /// temporary region and the dialog, leaving the other gesture state untouched.
        /// </summary>
        public void Init(DiagramViewModel diagramViewModel)
        {
            Diagram = diagramViewModel;
            TmpRegion = null;
            Dialog = null;
        }
        /// <summary>
        /// Requires TmpRegion to be set. It applies the same per-side minimum as CreateRegion.
        /// </summary>
        public void SetTempRegionPosition(Rectangle rectangle)
        {
            TmpRegion.X = rectangle.X;
            TmpRegion.Y = rectangle.Y;
            TmpRegion.DX = (RegionViewModel.MinWidth > rectangle.Width) ? RegionViewModel.MinWidth : rectangle.Width;
            TmpRegion.DY = (RegionViewModel.MinHeight > rectangle.Height) ? RegionViewModel.MinHeight : rectangle.Height;
        }

        /// <summary>
        /// Returns false when there is no temporary region; otherwise the region checks itself
        /// against the soft-overlap constraint.
        /// </summary>
        public bool IsTempRegionValid()
        {
            if (TmpRegion == null)
            {
                return false;
            }
            return TmpRegion.SatisfiesRegionSoftOverlapConstraint();
        }
        #endregion Methods fuer ContextMenu
    }
}
