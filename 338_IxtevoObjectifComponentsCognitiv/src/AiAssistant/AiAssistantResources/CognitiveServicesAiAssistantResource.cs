/*
 * Sends AI assistant requests under the resource path. Each call builds its query through the base
 * class's CreateQuery and runs it with Execute. The four assistant calls are POSTs with a request
 * content object and a five-minute timeout; the log read is a GET with no body and no timeout.
 * Every failure is logged with its message and exception. All methods except GetResponse then
 * rethrow, while GetResponse retries the same content through ProcessChainOfThoughts.
 */
using System;
using log4net;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Resources;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.AiAssistant.AiAssistantResources
{
    public class CognitiveServicesAiAssistantResource : CognitiveServicesResourceBase
    {
        /// <summary>
        /// The logger is static and keyed to this type, so all instances share it.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(CognitiveServicesAiAssistantResource));

        internal CognitiveServicesAiAssistantResource(CognitiveServicesConnection connection)
            : base(connection)
        {
        }

        public override string Path => "/ixtevo/ai/assistant/api/v1.0";

        public AiAssistantResponse ProcessChainOfThoughts(AiAssistantRequestContent aiAssistantRequestContent)
        {
            try
            {
                // TimeSpan.FromMinutes(5).TotalMilliseconds is 300000, cast to long for the
                // query's timeout; the other assistant POST calls here use the same value.
                return CreateQuery(
                    CognitiveServicesRequestMethod.POST,
                    "/process_chainofthoughts",
                    content: aiAssistantRequestContent,
                    timeoutMillis: (long)TimeSpan.FromMinutes(5).TotalMilliseconds)
                    .Execute<AiAssistantResponse>();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                // A bare throw rethrows after logging and keeps the original stack trace.
                throw;
            }
        }

        public AiAssistantResponse GetResponse(AiAssistantRequestContent aiAssistantRequestContent)
        {
            try
            {
                return CreateQuery(
                    CognitiveServicesRequestMethod.POST,
                    "/get_response",
                    content: aiAssistantRequestContent,
                    timeoutMillis: (long)TimeSpan.FromMinutes(5).TotalMilliseconds)
                    .Execute<AiAssistantResponse>();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                // On any failure of "/get_response", the same content goes to
                // ProcessChainOfThoughts. If that also fails, the second error is logged and
                // rethrown, so the caller sees it and not the first one.
                return ProcessChainOfThoughts(aiAssistantRequestContent);
            }
        }

        public AiAssistantResponse GetLastMessage(AiAssistantRequestContent aiAssistantRequestContent)
        {
            try
            {
                return CreateQuery(
                    CognitiveServicesRequestMethod.POST,
                    "/get_last_message",
                    content: aiAssistantRequestContent,
                    timeoutMillis: (long)TimeSpan.FromMinutes(5).TotalMilliseconds)
                    .Execute<AiAssistantResponse>();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
        }

        public AiAssistantResponse RetrieveThread(AiAssistantRequestContent aiAssistantRequestContent)
        {
            try
            {
                return CreateQuery(
                    CognitiveServicesRequestMethod.POST,
                    "/retrieve_thread",
                    content: aiAssistantRequestContent,
                    timeoutMillis: (long)TimeSpan.FromMinutes(5).TotalMilliseconds)
                    .Execute<AiAssistantResponse>();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
        }
        public string GetLogs()
        {
            try
            {
                // No timeout is passed, so TimeoutMillis stays null, and the untyped string from
                // Execute is returned.
                return CreateQuery(CognitiveServicesRequestMethod.GET, "/logs")
                    .Execute();
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
        }

    }
}
