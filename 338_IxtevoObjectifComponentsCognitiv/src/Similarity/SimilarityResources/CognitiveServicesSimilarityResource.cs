/*
 * Calls the AI similarity service. Each method fills a request body, posts it to a sub-path
 * through CreateQuery and returns the typed or raw string result of Execute; only GetLogs uses GET
 * instead. Query, insert, delete and create-database bodies carry a suffix from
 * CreateCollectionSuffix, which is built from the current endpoint's service identifier.
 * QueryContradictions alone swallows errors and returns null; the other methods let exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Resources;
using Ixtevo.Objectif.Components.ServiceComponent;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Similarity.SimilarityResources
{
    public class CognitiveServicesSimilarityResource : CognitiveServicesResourceBase
    {
        internal CognitiveServicesSimilarityResource(CognitiveServicesConnection connection)
            : base(connection)
        {
        }

        public override string Path => "/ixtevo/ai/similarity/api/v1.0";

        public SimilarityRequestResponse QuerySimilarElements(string similaritySearchString, string partition = null, long? id = null)
        {
            SimilarityRequestContent content = new SimilarityRequestContent
            {
                Id = id,
                Partition = partition,
                Query = similaritySearchString,
                CollectionSuffix = CreateCollectionSuffix(),
            };
            // Id and partition may stay null; the search text goes in Query, and the reply becomes
            // a SimilarityRequestResponse.
            return CreateQuery(content: content, subPath: "/query", requestMethod: CognitiveServicesRequestMethod.POST).Execute<SimilarityRequestResponse>();
        }

        public QualityRequestResponse Query(string elementName, string elementDescription, string similaritySearchString, string partition = null, long? id = null)
        {
            SimilarityRequestContent similarityRequestContent = new SimilarityRequestContent
            {
                Id = id,
                Partition = partition,
                Query = similaritySearchString,
                CollectionSuffix = CreateCollectionSuffix(),
            };
            // The similarity body is nested in a quality body together with the element name and
            // description. It is posted to the same "/query" sub-path that QuerySimilarElements
            // uses.
            QualityRequestContent content = new QualityRequestContent
            {
                SimilarityRequestContent = similarityRequestContent,
                ElementName = elementName,
                ElementDescription = elementDescription
            };
            QualityRequestResponse response = CreateQuery(content: content, subPath: "/query", requestMethod: CognitiveServicesRequestMethod.POST).Execute<QualityRequestResponse>();

            // The caller's description is copied onto the response, replacing whatever the reply
            // held there.
            response.Description = elementDescription;
            return response;
        }

        public SimilarityInsertRequestResponse InsertOrUpdate(long id, string sentence, string partition = null)
        {
            SimilarityInsertRequestContent content = new SimilarityInsertRequestContent
            {
                Partition = partition,
                Id = id,
                Sentence = sentence,
                CollectionSuffix = CreateCollectionSuffix(),
            };
            // Id is a required long here, unlike the nullable Id used for queries.
            return CreateQuery(content: content, subPath: "/insert", requestMethod: CognitiveServicesRequestMethod.POST).Execute<SimilarityInsertRequestResponse>();
        }

        public SimilarityInsertRequestResponse InsertList(IEnumerable<SimilarityInsertRequestContent> insertRequests)
        {
            // Each item keeps whatever CollectionSuffix the caller set on it, while the list body
            // gets its own suffix from the current endpoint.
            SimilarityInsertRequestListContent content = new SimilarityInsertRequestListContent
            {
                SimilarityData = insertRequests,
                CollectionSuffix = CreateCollectionSuffix(),
            };

            return CreateQuery(content: content, subPath: "/insert_list", requestMethod: CognitiveServicesRequestMethod.POST).Execute<SimilarityInsertRequestResponse>();
        }

        public string Delete(long id, string partition = null)
        {
            SimilarityInsertRequestContent content = new SimilarityInsertRequestContent
            {
                Partition = partition,
                Id = id,
                CollectionSuffix = CreateCollectionSuffix(),
            };
            // Only id, partition and suffix are filled, so Sentence stays null, and the raw
            // response text is returned.
            return CreateQuery(content: content, subPath: "/delete", requestMethod: CognitiveServicesRequestMethod.POST).Execute();
        }

        public string CreateDatabase()
        {
            SimilarityCreateDatabaseRequest content = new SimilarityCreateDatabaseRequest
            {
                CollectionSuffix = CreateCollectionSuffix(),
            };
            // Sends only the collection suffix and returns the raw response text.
            return CreateQuery(content: content, subPath: "/create_database", requestMethod: CognitiveServicesRequestMethod.POST).Execute();
        }

        public string ConfigureLllmService(string llmService, string llmServiceProject, string llmServiceRegion, string llmServiceAuthFileContent,
            string llmServiceModelName, string llmServiceApiKey)
        {
            // Unlike the collection calls, no suffix is sent here. All six values, including the
            // API key and auth file content, go into the POST body exactly as given.
            ConfigureLlmServiceRequestContent content = new ConfigureLlmServiceRequestContent
            {
                LlmService = llmService,
                LlmServiceProject = llmServiceProject,
                LlmServiceRegion = llmServiceRegion,
                LlmServiceAuthFileContent = llmServiceAuthFileContent,
                LlmServiceModelName = llmServiceModelName,
                LlmServiceApiKey = llmServiceApiKey
            };
            return CreateQuery(content: content, subPath: "/configure_llm_service", requestMethod: CognitiveServicesRequestMethod.POST).Execute();
        }

        public string GetLogs()
        {
            // A GET with no body and no timeout that returns the raw text.
            return CreateQuery(CognitiveServicesRequestMethod.GET, "/logs")
                    .Execute();
        }

        public static string CreateCollectionSuffix()
        {
            // Each character outside ASCII letters, digits and underscore becomes one underscore,
            // so the length never changes; for example "svc-a.1" becomes "svc_a_1".
            return Regex.Replace(ServerExtensions.CurrentEndpoint.ServiceIdentifier, @"[^0-9a-zA-Z_]", "_");
        }

        public ContradictionRequestResponse QueryContradictions(string similaritySearchString, List<KeyValuePair<string, string>> compareElements)
        {
            // The stereotype sent is always the fixed value "requirement".
            ContradictionRequestContent content = new ContradictionRequestContent
            {
                SourceElement = similaritySearchString,
                CompareElements = compareElements,
                Stereotype = "requirement"
            };

            try
            {
                return CreateQuery(content: content, subPath: "/query_contradictions", requestMethod: CognitiveServicesRequestMethod.POST).Execute<ContradictionRequestResponse>();
            }
            catch (Exception)
            {
                // Any exception from building or running the query yields null, so callers must
                // check for null before using the result.
                return null;
            }
        }
    }
}
