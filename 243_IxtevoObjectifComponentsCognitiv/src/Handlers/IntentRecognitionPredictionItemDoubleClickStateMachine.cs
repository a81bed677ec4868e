/*
 * Handles double-click and key-down events in the intent recognition prediction view. A
 * double-click on a prediction item is logged with its name, stereotype and parent package, and
 * every double-click is then passed to a default double-click state machine. Key-down returns the
 * default HandlerResponse and does nothing else.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;

public class IntentRecognitionPredictionItemDoubleClickStateMachine : SelectStateMachine
{
    private DefaultCommandOnDoubleClickStateMachine _defaultStateMachine = new DefaultCommandOnDoubleClickStateMachine();

    [SemanticEventHandler(SemanticEvents.MouseDoubleClick)]
    public override HandlerResponse DoubleClick(BaseSemanticEventParams semanticEventParams)
    {
        if (semanticEventParams.ViewModel is IntentRecognitionPredictionItemViewModel)
        {
            var _selected = semanticEventParams.ViewModel as IntentRecognitionPredictionItemViewModel;
            CognitiveServicesUsageHistoryHandler.Instance.AddMessageToHistory($"IntentRecognition - User chose: {_selected.Name} ({_selected.StereoTypeName}, {_selected.ParentPackageName})");
        }
        // This runs for every view model, not only prediction items, so the default double-click
        // behaviour is kept.
        return _defaultStateMachine.PreviewDoubleClick(semanticEventParams);
    }

    [SemanticEventHandler(SemanticEvents.KeyDown)]
    public override HandlerResponse KeyDown(BaseSemanticEventParams semanticEventParams)
    {
        return default;
    }
}
