/*
 * Handles one model-service command, which passes LLM service settings from a general settings
 * dialog to the similarity service. ExecuteCommand routes the operation id to SendConfiguration.
 * SendConfiguration reads the service URL from the session's settings, builds a SimilarityApi
 * client and hands it the dialog's LLM fields. It then reports success or failure to the user as a
 * server message. A failure returns an ErrorResultViewData; a success, or a skip because settings
 * are missing, returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Similarity;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using log4net;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
    public class LlmServicesService : IModelService
    {
        private static readonly ILog _logger = LogManager.GetLogger(
            typeof(LlmServicesService));

        /// <summary>Executes the command described by operationId.</summary>
        /// <param name="operationId">Identifier for the operation.</param>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">Specifies the filter used by the service.</param>
        /// <returns>A result view data or null if there is no result.</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData retVal = null;

            // The match is exact and case-sensitive, so "sendConfiguration" falls through to the
            // exception.
            if (operationId == "SendConfiguration")
            {
                retVal = this.SendConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format(
                    "Unknown operation id: {0}", operationId));
            }

            return retVal;
        }

        /// <summary>Sends the configuration.</summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">Specifies the filter used by the service.</param>
        /// <returns>A result view data or null if there is no result.</returns>
        public ViewData SendConfiguration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Declared outside the try so the catch block can still name the service in its error
            // message, even when the failure happens before the value is read.
            var llmService = string.Empty;
            try
            {
                // When the settings check fails or gives an empty URL, the method returns null
                // quietly, with no server message.
                if (!SimilarityService.CheckServiceSettings(session, out var serviceUrl))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(serviceUrl))
                {
                    return null;
                }

                var similarityApiClient = new SimilarityApi(serviceUrl);

                // Only the first input view data is used. If it is missing or of another type, no
                // configuration call is made, yet the "Empty_Succeeded" message is still shown.
                var inputData = inputViewDatas.FirstOrDefault() as GeneralSettingsDialogData;
                if (inputData != null)
                {
                    llmService = inputData.LlmService;
                    similarityApiClient.Similarity.ConfigureLllmService(inputData.LlmService, inputData.LlmServiceProject, inputData.LlmServiceRegion, inputData.LlmServiceAuthFileContent, inputData.LlmServiceModelName, inputData.LlmServiceApiKey);
                }

                _logger.Info($"CognitiveServices - Service configured");
                // An empty LlmService value is reported as a successful empty configuration, not
                // as an error.
                if (!String.IsNullOrEmpty(llmService))
                {
                    session.AddServerMessage(MessageType.Info, $"_MESSAGE_|QualityAssessment_ConfigureLlmService_Succeeded|{llmService}", null, true);
                }
                else
                {
                    session.AddServerMessage(MessageType.Info, $"_MESSAGE_|QualityAssessment_ConfigureLlmService_Empty_Succeeded", null, true);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);

                // The service name and exception text are joined with '|' after the message key;
                // for example "QualityAssessment_ConfigureLlmService_Failed|X|timeout".
                var errorMessage = !String.IsNullOrEmpty(llmService) ? $"QualityAssessment_ConfigureLlmService_Failed|{llmService}|{ex.Message}" :
                                                                       $"QualityAssessment_ConfigureLlmService_Empty_Failed|{ex.Message}";
                session.AddServerMessage(MessageType.Error, $"_MESSAGE_|{errorMessage}", ex.Message, true);

                // The returned ErrorMessage leaves out the "_MESSAGE_|" prefix that the session
                // message carries.
                return new ErrorResultViewData() { ErrorMessage = errorMessage };
            }

            return null;
        }
    }
}
