/*
 * Builds the result view data of an intent recognition prediction by filling its PredictionItems
 * with a collection of item view data. The collection is queried through ViewDataServiceFactory
 * from a newly created element list. The source and parent entities are not read.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class IntentRecognitionPredictionResultViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.IntentRecognitionPredictionResultViewData, object>
    {
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.IntentRecognitionPredictionResultViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int cDepth = System.Math.Max(0, depth - 1);
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement> subject;
            subject = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
            // The caller's depth and filter are handed to the collection query unchanged, so the
            // items are built at the same depth as this result.
            resultViewData.PredictionItems = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas.IntentRecognitionPredictionItemViewData>(session, subject, depth, filter);
        }
    }
}
