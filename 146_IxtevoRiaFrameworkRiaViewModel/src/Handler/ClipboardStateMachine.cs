/*
 * Handles copy and cut semantic events by storing the selected view models in ClipboardService.
 * Both handlers route to AddToClipboard. Whether entries are cut or copied therefore depends only
 * on the IsCut flag in the parameters, not on which event arrived.
 */
using logs = log4net;

using System.Collections;
using System.Collections.Generic;




namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public class ClipboardStateMachine : BaseSemanticStateMachine
    {
        public class ClipboardEventParams : BaseSemanticEventParams
        {
            public bool IsCut { get; set; } = false;
            public IEnumerable<ViewModel> SelectedViewModels { get; set; }
            public ViewModel TargetViewModel { get; set; }
        }

        public bool RefreshClipboardParentViewModels { get; set; } = false;
        public bool UseContextViewModelAsTarget { get; set; } = false;


        [SemanticEventHandler(SemanticEvents.CopyToClipboard)]
        public override HandlerResponse CopyToClipboard(BaseSemanticEventParams semanticEventParams)
        {
            return AddToClipboard(semanticEventParams);
        }

        [SemanticEventHandler(SemanticEvents.CutToClipboard)]
        public override HandlerResponse CutToClipboard(BaseSemanticEventParams semanticEventParams)
        {
            return AddToClipboard(semanticEventParams);
        }

        private HandlerResponse AddToClipboard(BaseSemanticEventParams semanticEventParams)
        {
            // The parameters are expected to be a ClipboardEventParams, and the selection is read
            // from them without a type check.
            ClipboardEventParams clipboardEventParams = semanticEventParams as ClipboardEventParams;
            // A missing selection leaves the event Unhandled and the clipboard untouched. An empty
            // but non-null selection is still passed on.
            if (clipboardEventParams.SelectedViewModels == null)
            {
                return HandlerResponse.Unhandled;
            }

            ClipboardService.SetClipboardEntries(clipboardEventParams.SelectedViewModels, clipboardEventParams.IsCut);
            return HandlerResponse.Handled;
        }


    }
}
