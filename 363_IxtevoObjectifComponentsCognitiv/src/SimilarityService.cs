/*
 * Connects model elements to an external similarity server reached through SimilarityApi, keeping
 * a text index of elements and querying it for near-duplicates, quality results and
 * contradictions. Every operation first works out the server address from the stored
 * "QualityAssessmentSettingsGroup" settings or from settings dialog data. If the feature is
 * disabled or the URL or port is missing, the operation returns null without calling the server.
 * ExecuteCommand maps operation ids to indexing one element, creating the server database,
 * bulk-inserting all project requirements, or creating the database and then inserting. The static
 * query helpers log how long each call took and turn exceptions into session error messages.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using log4net;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Similarity;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
    /// <summary>
    /// Model service whose public operations are reached through ExecuteCommand; it keeps no
    /// instance state, so all shared data lives in the static logger and the settings read on each
    /// call.
    /// </summary>
    public class SimilarityService : IModelService
    {
        /// <summary>
        /// Shared by all methods to log query timings, every similar element returned, and each
        /// inserted or deleted index entry.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SimilarityService));

        public static bool CheckServiceSettings(RiaSession session, out string similarityServiceUrl)
        {
            similarityServiceUrl = string.Empty;

            if (session == null)
            {
                return false;
            }

            // All setting groups are loaded and filtered in memory; if several share the name, the
            // first one in list order wins.
            var qualityAssessmentSettings = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>()
                .FirstOrDefault(g => g.Name == "QualityAssessmentSettingsGroup");

            if (qualityAssessmentSettings == null)
            {
                return false;
            }

            var isServerEnabled = qualityAssessmentSettings.GetBoolSettingValue("IsServerEnabled");

            if (!isServerEnabled)
            {
                return false;
            }

            var serverUrl = qualityAssessmentSettings.GetStringSettingValue("ServerUrl");
            if (string.IsNullOrEmpty(serverUrl))
            {
                return false;
            }

            var serverPort = qualityAssessmentSettings.GetStringSettingValue("ServerPort");
            if (string.IsNullOrEmpty(serverPort))
            {
                return false;
            }

            similarityServiceUrl = string.Format("{0}:{1}", serverUrl, serverPort);
            return true;
        }

        /// <summary>
        /// Same checks as the session overload, but it reads the values held by the dialog data
        /// instead of the stored settings, and it does not touch the database.
        /// </summary>
        public static bool CheckServiceSettings(GeneralSettingsDialogData settingsDialog, out string similarityServiceUrl)
        {
            similarityServiceUrl = string.Empty;

            if (settingsDialog == null)
            {
                return false;
            }

            var isServerEnabled = settingsDialog.IsQualityAssessmentFeatureEnabled;
            if (!isServerEnabled)
            {
                return false;
            }

            var serverUrl = settingsDialog.QualityAssessmentServerUrl;
            if (string.IsNullOrEmpty(serverUrl))
            {
                return false;
            }

            var serverPort = settingsDialog.QualityAssessmentServerPort;
            if (string.IsNullOrEmpty(serverPort))
            {
                return false;
            }

            similarityServiceUrl = string.Format("{0}:{1}", serverUrl.Trim('/'), serverPort);
            return true;
        }

        #region Similarity

        /// <summary>
        /// Indexes the element's plain Name under the partition given by its context element's
        /// Uuid. It always returns null, and any failure inside the static overload is swallowed,
        /// so callers cannot tell whether the sentence was stored.
        /// </summary>
        public ViewData InsertOrUpdateSentence(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contentElement = contextEntity.CastToIElement();

            if (contentElement == null)
            {
                return null;
            }

            var contextElement = contentElement.GetElementContext();
            if (contextElement == null)
            {
                return null;
            }

            string similarityServiceUrl;
            if (!CheckServiceSettings(session, out similarityServiceUrl))
            {
                return null;
            }

            // This path sends Name, while InsertData sends GetSimilaritySearchString when the
            // element supports it, so the same element can be indexed with different text
            // depending on which path wrote it last.
            InsertOrUpdateSentence(similarityServiceUrl, contentElement.GetEntityId(session), contentElement.Name, contextElement.Uuid.ToString());

            return null;
        }

        /// <summary>
        /// Operation ids are compared exactly and case-sensitively; any other id throws instead of
        /// returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData retVal = null;
            if (operationId == "InsertOrUpdateSentence")
            {
                retVal = InsertOrUpdateSentence(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateDatabase")
            {
                retVal = CreateDatabase(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertData")
            {
                retVal = InsertData(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateDatabaseAndInsertData")
            {
                retVal = CreateDatabaseAndInsertData(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return retVal;
        }

        /// <summary>
        /// The query text is the element's Name unless its most inherited entity or wrapper type
        /// implements ISimilaritySearchElement, in which case that type's search string is used.
        /// The stopwatch covers the settings lookup and the server call but not the result logging.
        /// Any exception becomes a session error message and a null result.
        /// </summary>
        internal static SimilarityRequestResponse GetSimilarElements(RiaSession session, IElement contextEntity, string partition = null)
        {
            try
            {
                var timer = Stopwatch.StartNew();

                string similarityServiceUrl;
                if (!CheckServiceSettings(session, out similarityServiceUrl))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return null;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                var name = contextEntity.Name;

                if (EntityService.ToMostInheritedEntityOrWrapperType(session, contextEntity) is ISimilaritySearchElement searchElement)
                {
                    name = searchElement.GetSimilaritySearchString();
                }

                // An element without an EntityId is queried with a null id. An id that does not
                // parse as a long, or parses to 0, aborts the whole query with null instead of
                // querying without an id.
                long? entityId = null;
                {
                    EntityId id = contextEntity.GetEntityId(session);
                    if (id != null)
                    {
                        long longId;
                        if (!long.TryParse(id.Id, out longId) || longId == 0)
                        {
                            return null;
                        }
                        entityId = longId;
                    }
                }

                var request = similarityService.Similarity.QuerySimilarElements(name, partition, entityId);

                timer.Stop();

                _logger.Info(string.Format("GetSimilarElements: {0:N2} ms", timer.Elapsed.TotalMilliseconds));

                foreach (var element in request.Similar)
                {
                    _logger.Info(string.Format("CognitiveServices - Similar element found: '{0}' - '{1}'% : '{2}'", element.Distance, element.PercentageScore, element.Id));
                }

                return request;
            }
            catch (Exception e)
            {
                // Message keys follow "_MESSAGE_|key|detail", with the exception text appended as
                // the detail and also passed as the second argument.
                session.AddServerMessage(MessageType.Error, "_MESSAGE_|SimilarityService_GetSimilarElements_Failed|" + e.Message, e.Message, true);
            }

            return null;
        }

        /// <summary>
        /// Variant for callers that already hold the search string and numeric id; the id is passed
        /// through as given, without the parse and zero checks of the element overload.
        /// </summary>
        internal static SimilarityRequestResponse GetSimilarElements(RiaSession session, string similaritySearchString, long? id, string partition = null)
        {
            try
            {
                var timer = Stopwatch.StartNew();

                string similarityServiceUrl;
                if (!CheckServiceSettings(session, out similarityServiceUrl))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return null;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                var request = similarityService.Similarity.QuerySimilarElements(similaritySearchString, partition, id);

                timer.Stop();

                _logger.Info(string.Format("GetSimilarElements: {0:N2} ms", timer.Elapsed.TotalMilliseconds));

                foreach (var element in request.Similar)
                {
                    _logger.Info(string.Format("CognitiveServices - Similar element found: '{0}' - '{1}'% : '{2}'", element.Distance, element.PercentageScore, element.Id));
                }

                return request;
            }
            catch (Exception e)
            {
                session.AddServerMessage(MessageType.Error, "_MESSAGE_|SimilarityService_GetSimilarElements_Failed|" + e.Message, e.Message, true);
            }

            return null;
        }

        /// <summary>
        /// Sends the raw Name, a content description and the search string together for a combined
        /// quality and similarity check. Description stays empty and the search text stays Name
        /// when the resolved type does not implement ISimilaritySearchElement.
        /// </summary>
        internal static QualityRequestResponse GetSimilarElementsWithQualityCheck(RiaSession session, IElement contextEntity, string partition = null)
        {
            try
            {
                var timer = Stopwatch.StartNew();

                string similarityServiceUrl;
                if (!CheckServiceSettings(session, out similarityServiceUrl))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return null;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                var name = contextEntity.Name;
                var description = string.Empty;

                if (EntityService.ToMostInheritedEntityOrWrapperType(session, contextEntity) is ISimilaritySearchElement searchElement)
                {
                    name = searchElement.GetSimilaritySearchString();
                    description = searchElement.GetContentString();
                }

                long? entityId = null;
                {
                    EntityId id = contextEntity.GetEntityId(session);
                    if (id != null)
                    {
                        long longId;
                        if (!long.TryParse(id.Id, out longId) || longId == 0)
                        {
                            return null;
                        }

                        entityId = longId;
                    }
                }

                // Argument order is raw name, description, search string, partition, id; the raw
                // contextEntity.Name is sent here even when name holds the search string.
                var request = similarityService.Similarity.Query(contextEntity.Name, description, name, partition, entityId);

                timer.Stop();

                _logger.Info(string.Format("GetSimilarElements: {0:N2} ms", timer.Elapsed.TotalMilliseconds));

                // The nested similarity result can be absent in a quality response, so logging is
                // skipped when it is null; the response is still returned.
                if (request.SimilarityResult != null)
                {
                    foreach (var element in request.SimilarityResult.Similar)
                    {
                        _logger.Info(string.Format("CognitiveServices - Similar element found: '{0}' - '{1}'% : '{2}'", element.Distance, element.PercentageScore, element.Id));
                    }
                }

                return request;
            }
            catch (Exception e)
            {
                session.AddServerMessage(MessageType.Error, "_MESSAGE_|SimilarityService_GetSimilarElementsWithQualityCheck_Failed|" + e.Message, e.Message, true);
            }

            return null;
        }

        /// <summary>
        /// Succeeds only when the shared settings group exists and has a non-empty "LlmService"
        /// value; it does not check IsServerEnabled itself. When the group exists but the value is
        /// empty, settings is still set even though the method returns false.
        /// </summary>
        public static bool CheckLlmServiceSettings(RiaSession session, out GlobalSettingGroup settings)
        {
            settings = null;
            if (session == null)
            {
                return false;
            }
            settings = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>()
                .FirstOrDefault(g => g.Name == "QualityAssessmentSettingsGroup");

            if (settings == null)
            {
                return false;
            }

            var llmService = settings.GetStringSettingValue("LlmService");

            if (string.IsNullOrEmpty(llmService))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires both a usable server address and an LLM service setting. Unlike the query
        /// helpers it has no try/catch, so network or server errors reach the caller.
        /// </summary>
        internal static ContradictionRequestResponse GetContradictions(RiaSession session, IElement contextEntity, List<QualityAssessmentSimilarityItemViewData> similarElements)
        {
            string similarityServiceUrl;
            if (!CheckServiceSettings(session, out similarityServiceUrl))
            {
                return null;
            }

            if (string.IsNullOrEmpty(similarityServiceUrl))
            {
                return null;
            }

            GlobalSettingGroup settings = null;
            if (!CheckLlmServiceSettings(session, out settings))
            {
                return null;
            }

            var similarityApi = new SimilarityApi(similarityServiceUrl);

            var name = contextEntity.Name;

            if (EntityService.ToMostInheritedEntityOrWrapperType(session, contextEntity) is ISimilaritySearchElement searchElement)
            {
                name = searchElement.GetSimilaritySearchString();
            }

            // Each similar item is sent as an (Id, search string) pair, in the order of the input
            // list; an empty list still leads to a call with no pairs.
            List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

            foreach (var ele in similarElements)
            {
                items.Add(new KeyValuePair<string, string>(ele.Id, ele.SimilaritySearchString));
            }

            return similarityApi.Similarity.QueryContradictions(name, items);
        }

        /// <summary>
        /// Stores or replaces one index entry. It returns quietly on an empty URL, a null id, an id
        /// that does not parse as a long, or an id of 0; for example "42" is stored as 42, while
        /// "0" and "abc" are skipped.
        /// </summary>
        public static void InsertOrUpdateSentence(string similarityServiceUrl, EntityId entityId, string sentence, string partition = null)
        {
            try
            {
                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                if (entityId == null)
                {
                    return;
                }
                long longId;
                if (!long.TryParse(entityId.Id, out longId) || longId == 0)
                {
                    return;
                }

                // Partition may be null; the logged message then shows an empty partition.
                similarityService.Similarity.InsertOrUpdate(longId, sentence, partition);

                _logger.Info(string.Format("CognitiveServices - Element inserted: (Partition'{0}') '{1}' '{2}'", partition, longId, sentence));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes one index entry using the same id rules as InsertOrUpdateSentence, so an entry
        /// stored under an id can be deleted by passing that same id and partition.
        /// </summary>
        public static void DeleteSentence(string similarityServiceUrl, EntityId entityId, string partition = null)
        {
            try
            {
                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                if (entityId == null)
                {
                    return;
                }
                long longId;
                if (!long.TryParse(entityId.Id, out longId) || longId == 0)
                {
                    return;
                }

                // Any exception from the delete call is caught by the empty handler below and is
                // neither logged nor reported to the session.
                similarityService.Similarity.Delete(longId, partition);

                _logger.Info(string.Format("CognitiveServices - Element deleted: (Partition'{0}') '{1}'", partition, longId));
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Requirements

        /// <summary>
        /// Creates the database on the similarity server. When input data is supplied and its first
        /// item is a settings dialog, the dialog's values decide the address and stored settings
        /// are ignored; otherwise stored settings are used. It returns null on success and on
        /// disabled settings, and ErrorResultViewData only when an exception occurs.
        /// </summary>
        public ViewData CreateDatabase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                var similarityServiceUrl = string.Empty;

                if (inputViewDatas != null)
                {
                    // First() throws on an empty, non-null sequence; the catch below then turns
                    // that into a failure result.
                    var settingsDialog = inputViewDatas.First() as GeneralSettingsDialogData;
                    if (settingsDialog != null)
                    {
                        if (!CheckServiceSettings(settingsDialog, out similarityServiceUrl))
                        {
                            return null;
                        }
                    }
                    else
                    {
                        if (!CheckServiceSettings(session, out similarityServiceUrl))
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    if (!CheckServiceSettings(session, out similarityServiceUrl))
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return null;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                similarityService.Similarity.CreateDatabase();

                _logger.Info("CognitiveServices - Database created");

                // A success message is posted only after CreateDatabase returned without throwing.
                session.AddServerMessage(MessageType.Info, "_MESSAGE_|SimilarityService_CreateDatabase_Succeeded", null, true);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);

                session.AddServerMessage(MessageType.Error, "_MESSAGE_|SimilarityService_CreateDatabase_Failed|" + exception.Message, exception.Message, true);

                return new ErrorResultViewData { ErrorMessage = "SimilarityService_CreateDatabase_Failed|" + exception.Message };
            }

            return null;
        }

        /// <summary>
        /// Sends every requirement that is not inside a pattern and whose context is a Project to
        /// the server, in batches of at most 100 items. It uses the same address rules as
        /// CreateDatabase and returns null on success, on disabled settings, or when there is
        /// nothing to send.
        /// </summary>
        public ViewData InsertData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                var similarityServiceUrl = string.Empty;

                if (inputViewDatas != null)
                {
                    var settingsDialog = inputViewDatas.First() as GeneralSettingsDialogData;
                    if (settingsDialog != null)
                    {
                        if (!CheckServiceSettings(settingsDialog, out similarityServiceUrl))
                        {
                            return null;
                        }
                    }
                    else
                    {
                        if (!CheckServiceSettings(session, out similarityServiceUrl))
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    if (!CheckServiceSettings(session, out similarityServiceUrl))
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return null;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                var criteria = session.GetNHibernateSession().CreateCriteria<IDomainElement>();
                // The subtype is matched by its full type-name string, so a renamed or moved
                // requirement wrapper type would no longer match.
                criteria.Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"));
                var allElements = criteria.List<IDomainElement>();
                // The pattern filter runs in memory after all matching requirements have been
                // loaded.
                allElements = allElements.Where(element => !element.IsInPattern()).ToList();
                if (!allElements.Any())
                {
                    return null;
                }

                var itemsToInsert = new List<SimilarityInsertRequestContent>();

                // The batch total counts elements before the context checks below, so the logged
                // total can be too high. For example, 250 elements give 3 batches (100, 100, 50),
                // but if 60 of them have no Project context only 190 are sent, logged as batches
                // 1/3 and 2/3.
                var numberOfBatches = (int)Math.Ceiling(allElements.Count / 100.0);
                var batchNumber = 0;

                var elementCount = 0;

                foreach (var element in allElements)
                {
                    var elementContext = element.TryGetElementContext(session);
                    if (elementContext == null)
                    {
                        continue;
                    }
                    // Only elements that sit directly in a project context are indexed; the
                    // project's Uuid becomes the partition, the same scheme InsertOrUpdateSentence
                    // uses.
                    if (elementContext.EntityTypeName != "Project")
                    {
                        continue;
                    }

                    var name = element.Name;

                    if (EntityService.ToMostInheritedEntityOrWrapperType(session, element) is ISimilaritySearchElement searchElement)
                    {
                        name = searchElement.GetSimilaritySearchString();
                    }

                    // CreateCollectionSuffix is called for every item, so each request entry
                    // carries its own suffix value.
                    itemsToInsert.Add(new SimilarityInsertRequestContent
                    {
                        Id = element.Id,
                        Partition = elementContext.Uuid.ToString(),
                        Sentence = name,
                        CollectionSuffix = CognitiveServicesInterface.Similarity.SimilarityResources.CognitiveServicesSimilarityResource.CreateCollectionSuffix(),
                    });

                    // The counter is incremented before the comparison, so the list is sent once
                    // it holds exactly 100 items, then cleared so the next batch starts empty.
                    if (++elementCount >= 100)
                    {
                        similarityService.Similarity.InsertList(itemsToInsert);
                        itemsToInsert.Clear();
                        elementCount = 0;

                        _logger.Info(string.Format("CognitiveServices - Elements inserted: (Batch number {0}/{1})", ++batchNumber, numberOfBatches));
                    }
                }

                // Sends the last partial batch; when the element count is an exact multiple of
                // 100, nothing is left here and no extra call is made.
                if (elementCount > 0)
                {
                    similarityService.Similarity.InsertList(itemsToInsert);
                    itemsToInsert.Clear();
                    elementCount = 0;

                    _logger.Info(string.Format("CognitiveServices - Elements inserted: (Batch number {0}/{1})", ++batchNumber, numberOfBatches));
                }

                _logger.Info("CognitiveServices - All elements inserted");
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);

                // This failure uses the TransmitData message key, which differs from the key used
                // when database creation fails.
                session.AddServerMessage(MessageType.Error, "_MESSAGE_|SimilarityService_CreateDatabase_TransmitData_Failed|" + exception.Message, exception.Message, true);

                return new ErrorResultViewData { ErrorMessage = "SimilarityService_CreateDatabase_TransmitData_Failed|" + exception.Message };
            }

            return null;
        }

        /// <summary>
        /// Creates the database, then runs InsertData with the same inputs, which resolves the
        /// server address a second time. An error result from InsertData is passed back unchanged,
        /// because InsertData has already posted its own error message.
        /// </summary>
        public ViewData CreateDatabaseAndInsertData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                var similarityServiceUrl = string.Empty;
                if (inputViewDatas != null)
                {
                    var settingsDialog = inputViewDatas.First() as GeneralSettingsDialogData;
                    if (settingsDialog != null)
                    {
                        if (!CheckServiceSettings(settingsDialog, out similarityServiceUrl))
                        {
                            return null;
                        }
                    }
                    else
                    {
                        if (!CheckServiceSettings(session, out similarityServiceUrl))
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    if (!CheckServiceSettings(session, out similarityServiceUrl))
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(similarityServiceUrl))
                {
                    return null;
                }

                var similarityService = new SimilarityApi(similarityServiceUrl);

                similarityService.Similarity.CreateDatabase();

                _logger.Info("CognitiveServices - Database created");

                // InsertData also returns null when settings fail or no requirements qualify, so
                // the success message below is posted in those cases too.
                var retVal = InsertData(session, contextEntity, inputViewDatas, filter);

                if (retVal is ErrorResultViewData)
                {
                    return retVal;
                }

                session.AddServerMessage(MessageType.Info, "_MESSAGE_|SimilarityService_CreateDatabase_TransmitData_Succeeded", null, true);
            }
            catch (Exception exception)
            {
                // This catch mainly sees failures of database creation or settings resolution,
                // because InsertData catches its own exceptions and turns them into an error
                // result.
                _logger.Error(exception.Message, exception);

                session.AddServerMessage(MessageType.Error, "_MESSAGE_|SimilarityService_CreateDatabase_Failed|" + exception.Message, exception.Message, true);

                return new ErrorResultViewData { ErrorMessage = "SimilarityService_CreateDatabase_Failed|" + exception.Message };
            }

            return null;
        }

        #endregion
    }
}
