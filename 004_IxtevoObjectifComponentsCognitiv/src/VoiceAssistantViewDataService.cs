/*
 * Fills voice assistant view data, whose IntentRecognitionPrediction is queried as intent
 * recognition prediction result view data from a subject object, and only when that subject is not
 * null.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class VoiceAssistantViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.VoiceAssistantViewData, object>
    {
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.VoiceAssistantViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The nested query uses one level less depth, floored at zero: depth 3 gives 2, and
            // depth 1 or 0 gives 0.
            int cDepth = System.Math.Max(0, depth - 1);
            object subject;
            subject = null;
            if ((subject != null))
            {
                resultViewData.IntentRecognitionPrediction = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.IntentRecognitionPredictionResultViewData>(session, subject, cDepth, filter);
            }
        }
    }
}
