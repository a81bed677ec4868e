/*
 * Base for semantic input handlers. Every event method is virtual and returns
 * HandlerResponse.Unhandled unless overridden, so subclasses replace only the events they handle.
 * CanInvokeForContextViewModel gates use on a view model through IsEnabledOnRevisionViews and
 * ViewRequiresWriteAccessKind. GetTruncatedDeltas turns fractional movement into whole steps and
 * carries the leftover fractions from call to call. A cancel key event in PreviewKeyDown calls
 * Cancel, and Cancel clears that carried leftover.
 */
using System;
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public class BaseSemanticStateMachine
    {
        /// <summary>
        /// Fraction of earlier deltas not yet given out as whole steps, kept per axis between
        /// GetTruncatedDeltas calls and set to zero by ResetTruncationResidues.
        /// </summary>
        private double _residueX;
        private double _residueY;

        public virtual int Priority => 0;

        public virtual bool IsActive { get; protected set; }

        public virtual bool IsEnabledOnRevisionViews { get; protected set; }

        public virtual bool ViewRequiresWriteAccessKind => false;

        /// <summary>
        /// Overrides such as the one in DragDropStateMachine call base so that the residues are
        /// still cleared.
        /// </summary>
        public virtual void Cancel()
        {
            ResetTruncationResidues();
        }

        protected void ResetTruncationResidues()
        {
            _residueX = 0.0;
            _residueY = 0.0;
        }

        /// <summary>
        /// The whole step uses the residue from before this call, and then this call's fraction is
        /// added to the residue. Example with dx 0.6 each call: the first call gives 0 and leaves
        /// residue 0.6. The second gives trunc(1.2) = 1, and the residue becomes 1.2 and wraps to
        /// 0.2. The third gives 0 with residue 0.8. The fourth gives 1 with residue 0.4. Total
        /// movement 2.4, steps given 2.
        /// </summary>
        protected void GetTruncatedDeltas(double dx, double dy, out double truncatedDX, out double truncatedDY)
        {
            truncatedDX = Math.Truncate(dx + _residueX);
            truncatedDY = Math.Truncate(dy + _residueY);

            _residueX += dx - Math.Truncate(dx);
            _residueY += dy - Math.Truncate(dy);

            // Rounding to four places keeps tiny floating-point drift from leaving a sum just
            // under 1.0, which would then miss the wrap checks below.
            _residueX = Math.Round(_residueX, 4);
            _residueY = Math.Round(_residueY, 4);
            // The old residue and the new fraction each lie strictly between -1 and 1, so one
            // adjustment of a single unit brings the residue back into that range.
            if (_residueX <= -1.0) _residueX += 1.0;
            if (_residueX >= 1.0) _residueX -= 1.0;
            if (_residueY <= -1.0) _residueY += 1.0;
            if (_residueY >= 1.0) _residueY -= 1.0;
        }

        /// <summary>
        /// This method and the event methods after it are defaults that do nothing and return
        /// Unhandled. PreviewKeyDown is the only one with behaviour of its own.
        /// </summary>
        public virtual HandlerResponse Enter(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse Leave(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse RightButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PreviewLeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PreviewRightButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PreviewRightButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PreviewMove(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse Wheel(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse GotFocus(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse LostFocus(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse LostMouseCapture(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse Click(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse DoubleClick(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PreviewDoubleClick(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse Drop(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse DragOver(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse DragEnter(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse DragLeave(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse SelectedItemChanged(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse SelectionChanged(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse QueryContinueDrag(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse KeyDown(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PreviewMouseDown(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        [SemanticEventHandler(SemanticEvents.PreviewKeyDown)]
        public virtual HandlerResponse PreviewKeyDown(BaseSemanticEventParams semanticEventParams)
        {
            // Cancel is virtual, so a cancel key also resets any state the subclass keeps. The
            // method still reports Unhandled afterwards.
            if (semanticEventParams.IsCancelEvent) Cancel();
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse CopyToClipboard(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse CutToClipboard(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse PasteFromClipboard(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        public virtual HandlerResponse Save(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Returns false for a null view model or a null EntityId. Returns false for a revision
        /// entity unless IsEnabledOnRevisionViews is set, and false for a view model without write
        /// access when ViewRequiresWriteAccessKind is true. With the base defaults, a view model
        /// whose EntityId kind is EntityRevision gives false, and any other with a non-null
        /// EntityId gives true.
        /// </summary>
        public virtual bool CanInvokeForContextViewModel(ViewModel viewModel)
        {
            if (viewModel == null || viewModel.EntityId == null) return false;

            if (!IsEnabledOnRevisionViews && viewModel.EntityId.EntityIdKind == RiaViewData.EntityIdKind.EntityRevision) return false;
            if (ViewRequiresWriteAccessKind && !viewModel.HasWriteAccessKind) return false;

            return true;
        }

        /// <summary>
        /// Shared payload for all events. Subclasses nest derived parameter classes, and their
        /// handlers cast the incoming value to those classes.
        /// </summary>
        public class BaseSemanticEventParams
        {
            public ViewModel ViewModel { get; set; }

            public object ContainerElement { get; set; }

            public bool IsCancelEvent { get; set; }

            public ModifierKeys ModifierKeys { get; set; }
        }
    }
}
