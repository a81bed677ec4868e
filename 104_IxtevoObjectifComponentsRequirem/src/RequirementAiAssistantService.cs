/*
 * Finds elements similar to a requirement being edited. The single operation takes the first
 * AiAssistantItemRequirementViewData from the input and joins its name with the plain-text form of
 * its RTF content. It passes that text and the context element to
 * QualityAssessmentService.CheckSimilarity. The matches are written into the same view data
 * object, which is then returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using RtfConverter = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class RequirementAiAssistantService: IModelService
    {
        /// <summary>
        /// QuerySimilarElements is the only id accepted, and any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            ViewData result = null;
            if (operationId == nameof(QuerySimilarElements))
            {
                result = QuerySimilarElements(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }

        public ViewData QuerySimilarElements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Takes the first item of this type, wherever it is in the list. If none is present
            // the result is null rather than an exception.
            AiAssistantItemRequirementViewData aiAssistantItemRequirementViewData = inputViewDatas.Where(vd => vd is AiAssistantItemRequirementViewData).FirstOrDefault() as AiAssistantItemRequirementViewData;
            if (aiAssistantItemRequirementViewData == null)
            {
                return null;
            }

            var text = aiAssistantItemRequirementViewData.Name;
            // Converts RTF content to plain text so it can be appended to the name.
            var contentText = RtfConverter.GetRtfAsPlainText(aiAssistantItemRequirementViewData.Content, false);
            
            // With name "Login" and empty content the text stays "Login". With content "Users sign
            // in" it becomes "Login", Environment.NewLine, then "Users sign in".
            if (!string.IsNullOrEmpty(contentText))
            {
                text = aiAssistantItemRequirementViewData.Name + Environment.NewLine + contentText;
            }
            
            // The context entity is converted with CastToIElement so the similarity check can take
            // the element being edited into account.
            var similarItems = QualityAssessmentService.CheckSimilarity(session, contextEntity.CastToIElement(), text);

            // Any SimilarityItems already on the input object are replaced, and the input object
            // itself is changed and returned.
            aiAssistantItemRequirementViewData.SimilarityItems = new ViewDataCollection<ViewData>();

            foreach (var item in similarItems)
            {
                aiAssistantItemRequirementViewData.SimilarityItems.Add(item);
            }

            return aiAssistantItemRequirementViewData;
        }
    }
}
