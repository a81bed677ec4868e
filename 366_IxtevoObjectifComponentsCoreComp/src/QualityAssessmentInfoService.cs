/*
 * Hooks a callback into ViewModelService so that quality assessment infos trigger the similarity
 * service's InsertOrUpdateSentence operation. Init must run before that hook has any effect.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    public static class QualityAssessmentInfoService
    {
        public const string SIMILARITY_SERVICE_ID = "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.SimilarityService";
        public const string UPDATE_VECTOR_DATABASE_OPERATION_ID = "InsertOrUpdateSentence";

        public static void Init()
        {
            ViewModelService.OnUpdateVectorDataBaseEntriesAction = UpdateVectorDataBaseEntries;
        }

        private static void UpdateVectorDataBaseEntries(System.Collections.Generic.IEnumerable<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            foreach (var qualityAssessmentInfo in qualityAssessmentInfos)
            {
                // Each item is sent in its own try block, so a failing call skips only that item
                // and the loop goes on.
                try
                {
                    // A fresh view model carrying only the info's EntityId serves as both the
                    // target and the argument of the operation.
                    var viewModel = new ViewModel();
                    viewModel.Init(qualityAssessmentInfo.EntityId, null);
                    ViewModelService.ExecuteOperation(SIMILARITY_SERVICE_ID, UPDATE_VECTOR_DATABASE_OPERATION_ID, viewModel, viewModel, Enumerable.Empty<ViewModel>(), true, null);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
