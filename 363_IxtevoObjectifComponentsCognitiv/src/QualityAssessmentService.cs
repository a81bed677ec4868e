using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.CognitiveServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Similarity;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
    /// <summary>
    /// Keeps the similarity index and the session's quality assessment infos in step with saved and
    /// deleted elements, and looks up similar elements for a given search string.
    /// </summary>
    public class QualityAssessmentService : IQualityAssessmentService
    {
        /// <summary>
        /// Event handler for similarity search element entry update.
        /// </summary>
        /// <param name="riaSession">Ria session.</param>
        /// <param name="similaritySearchElement">similarity search element instance.</param>
        /// <param name="propertyName">property name.</param>
        public void UpdateSimilaritySearchElementEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement, string propertyName)
        {
            if (similaritySearchElement == null)
            {
                return;
            }

            // Only changes to the observed properties affect the search string, so other property
            // changes leave the index entry as it is.
            var requestProperties = similaritySearchElement.ObservedSimilaritySearchPropertyNames;
            if (requestProperties.Contains(propertyName))
            {
                SaveOrUpdateSimilaritySearchElementEntry(riaSession, similaritySearchElement);
            }
        }

        /// <summary>
        /// Event handler for similarity search element entry save.
        /// </summary>
        /// <param name="riaSession">Ria session.</param>
        /// <param name="similaritySearchElement">similarity search element instance.</param>
        public void SaveSimilaritySearchElementEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement)
        {
            if (similaritySearchElement == null)
            {
                return;
            }

            SaveOrUpdateSimilaritySearchElementEntry(riaSession, similaritySearchElement);
        }

        /// <summary>
        /// Event handler for similarity search element entry delete.
        /// </summary>
        /// <param name="riaSession">Ria session.</param>
        /// <param name="similaritySearchElement">similarity search element instance.</param>
        public void DeleteSimilaritySearchElementEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement)
        {
            if (similaritySearchElement == null)
            {
                return;
            }

            // Only elements that can be cast to IElement carry an entity id and a context, so any
            // other element is ignored.
            if (!similaritySearchElement.TryCastToIElement(out var element))
            {
                return;
            }

            var context = element.TryGetElementContext(riaSession);
            if (context == null)
            {
                return;
            }

            // When the similarity service is not configured, deletions are not sent anywhere and
            // no event is registered.
            if (!SimilarityService.CheckServiceSettings(riaSession, out var serviceUrl))
            {
                return;
            }

            // The entity id and the context are read now, while the element is still loaded; the
            // handler runs after commit and only uses these captured values.
            var targetEntityId = element.GetEntityId(riaSession);

            // Registers an event for the end of the RIA transaction to update the vector database
            riaSession.AfterTransactionCommitEvent += (sender, args) =>
            {
                var asyncDeleteDelegate = new Action(() =>
                {
                    SimilarityService.DeleteSentence(serviceUrl, targetEntityId, context.Uuid.ToString());
                });
                // The delete runs on a thread-pool thread so the commit does not wait on the
                // similarity service; EndInvoke is passed as the callback so the call completes
                // and any exception surfaces there.
                asyncDeleteDelegate.BeginInvoke(asyncDeleteDelegate.EndInvoke, null);
            };
        }

        /// <summary>
        /// Saves or updates a similarity search element entry in the vector database.
        /// </summary>
        /// <param name="riaSession">Ria session.</param>
        /// <param name="similaritySearchElement">similarity search element instance.</param>
        public static void SaveOrUpdateSimilaritySearchElementEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement)
        {
            // Without service settings, neither the index update nor the assessment info is
            // recorded.
            if (!SimilarityService.CheckServiceSettings(riaSession, out var serviceUrl))
            {
                return;
            }

            // Gets the actual instance of the similaritySearchElement, to prevent issues when the AbstractDomainEntityWrapper is disposed.
            IElement element = null;
            if (similaritySearchElement is AbstractDomainEntityWrapper)
            {
                element = (similaritySearchElement as AbstractDomainEntityWrapper).GetInstance() as IElement;
            }
            else
            {
                element = similaritySearchElement as IElement;
            }

            // Elements inside a pattern are kept out of the index and out of the review list.
            if (element == null || element.IsInPattern())
            {
                return;
            }

            // This must run before AddElementToAssessmentInfos: the duplicate check in
            // UpdateVectorDataBaseEntry looks for an assessment info that the call below adds on
            // the first save.
            UpdateVectorDataBaseEntry(riaSession, similaritySearchElement, serviceUrl);
            AddElementToAssessmentInfos(riaSession, similaritySearchElement, QualityAssessmentInfoReason.Requested, QualityAssessmentInfoKind.NotDefined);
        }

        /// <summary>
        /// Updates the vectorDataBase entries for the given similarity search element.
        /// </summary>
        /// <param name="riaSession">Ria session.</param>
        /// <param name="similaritySearchElement">similarity search element instance.</param>
        /// <param name="serviceUrl">service url.</param>
        private static void UpdateVectorDataBaseEntry(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement, string serviceUrl)
        {
            if (riaSession == null)
            {
                return;
            }

            // A null entity id skips the duplicate check below, so the handler is registered
            // anyway.
            var entityId = EntityService.GetEntityId(riaSession, similaritySearchElement);

            // prevents a new name search element from being saved to the vector DB multiple times per save
            // happens when the same element is saved multiple times in one session
            if (entityId != null && riaSession.QualityAssessmentInfos.Any(qai => qai.EntityId.EqualsIgnoreVersion(entityId)))
            {
                return;
            }

            // Registers an event for the end of the RIA operation to update the vector database
            riaSession.BeforeOperationCompletedEvent += (sender, args) =>
            {
                if (!similaritySearchElement.TryCastToIElement(out var element))
                {
                    return;
                }

                var context = element.TryGetElementContext(riaSession);
                if (context == null)
                {
                    return;
                }

                var targetEntityId = element.GetEntityId(riaSession);
                var sentence = similaritySearchElement.GetSimilaritySearchString();
                var asyncInsertDelegate = new Action(() =>
                {
                    SimilarityService.InsertOrUpdateSentence(serviceUrl, targetEntityId, sentence, context.Uuid.ToString());
                });
                // The insert is sent without waiting, in the same way as the delete above.
                asyncInsertDelegate.BeginInvoke(asyncInsertDelegate.EndInvoke, null);
            };
        }

        /// <summary>Adds an element to assessmentInfos.</summary>
        /// <param name="riaSession">This RIA session.</param>
        /// <param name="similaritySearchElement">similarity search element instance.</param>
        /// <param name="infoReason">info reason.</param>
        /// <param name="infoKind">info kind.</param>
        /// <param name="showOutput">A flag to show the added quality assessment in the output window.</param>
        private static void AddElementToAssessmentInfos(RiaSession riaSession, ISimilaritySearchElement similaritySearchElement, QualityAssessmentInfoReason infoReason, QualityAssessmentInfoKind infoKind, bool showOutput = true)
        {
            if (riaSession == null)
            {
                return;
            }

            if (!similaritySearchElement.TryCastToIElement(out var element))
            {
                return;
            }

            // For an unsaved element the id can be "0"; such elements are neither indexed nor
            // flagged.
            var entityId = EntityService.GetEntityId(riaSession, element);

            // invalid entity id is not stored in vector db
            if (entityId == null || entityId.Id == "0")
            {
                return;
            }

            // prevents an element from being added to the list of quality assessment infos multiple times per save
            // happens when the same element is saved multiple times in one session
            if (riaSession.QualityAssessmentInfos.Any(qai => qai.EntityId.EqualsIgnoreVersion(entityId)))
            {
                return;
            }

            // Adds one Custom reason Warning per entity per session, and shows it in the output by
            // default.
            riaSession.AddQualityAssessmentInfo(entityId, infoReason, infoKind, showOutput);
        }

        /// <summary>Checks the similarity of the given string similaritySearchString. (the default service URL is used).</summary>
        /// <param name="riaSession">This RIA session.</param>
        /// <param name="contextElement">This context element.</param>
        /// <param name="similaritySearchString">The string to be used for the similarity check.</param>
        /// <param name="id">The database Id of the similarity search element. If id is null, retrieves the value from the element itself.</param>
        /// <returns>An IList&lt;QualityAssessmentSimilarityItemViewData&gt;</returns>
        public static IList<QualityAssessmentSimilarityItemViewData> CheckSimilarity(RiaSession riaSession, IElement contextElement, string similaritySearchString, long? id = null)
        {
            var context = contextElement.GetElementContext();
            if (context == null)
            {
                return null;
            }

            // gets the corresponding entity in the database
            if (id == null)
            {
                var contextId = contextElement.GetEntityId(riaSession);
                if (contextId != null)
                {
                    if (!long.TryParse(contextId.Id, out var plongId) || plongId == 0)
                    {
                        return null;
                    }
                    id = plongId;
                }
            }

            // The id and the context uuid are passed along with the search string.
            var similarityResult = SimilarityService.GetSimilarElements(riaSession, similaritySearchString, id, context.Uuid.ToString());
            var similarElements = new List<QualityAssessmentSimilarityItemViewData>();
            // Only hits scoring above 50 come back from the query, so each result has a matching
            // entry in Similar for the First lookup below.
            var results = QuerySimilarElements(riaSession, null, similarityResult);
            foreach (var similarElement in results)
            {
                var item = new QualityAssessmentSimilarityItemViewData
                {
                    Uuid = similarElement.Uuid,
                    Name = similarElement.Name,
                    EntityId = EntityService.GetEntityId(riaSession, similarElement),
                    TimeStamp = similarElement.TimeStamp,
                    PercentageScore = (long)similarityResult.Similar.First(s => s.Id == similarElement.Id).PercentageScore

                };

                if (similarElement.StereoType != null)
                {
                    item.StereoTypeId = EntityService.GetEntityId(riaSession, similarElement.StereoType);
                    item.StereoTypeName = similarElement.StereoType.Name;
                }

                if (similarElement.CurrentState != null)
                {
                    item.CurrentStateIcon = similarElement.CurrentState.Icon;
                    item.CurrentStateId = EntityService.GetEntityId(riaSession, similarElement.CurrentState);
                    item.CurrentStateName = similarElement.CurrentState.Name;
                }

                if (ElementPropertyValueHelper.TryGetValueFromElementProperty(similarElement, riaSession, "Identifier", out var identifier))
                {
                    item.Identifier = identifier?.ToString();
                }

                item.QualifiedTechnicalName = similarElement.GetQualifiedTechnicalName("/");
                // The search string is taken from the most derived type, because only types
                // implementing ISimilaritySearchElement provide one.
                if (EntityService.ToMostInheritedEntityOrWrapperType(riaSession, similarElement) is ISimilaritySearchElement similarityInstance)
                {
                    item.SimilaritySearchString = similarityInstance.GetSimilaritySearchString();
                }
                similarElements.Add(item);
            }
            // The database query returns rows in no particular order, so the list is sorted here
            // with the highest score first.
            return similarElements.OrderByDescending(se => se.PercentageScore).ToList();
        }

        /// <summary>Queries the similar elements.</summary>
        /// <param name="riaSession">This RIA session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="similarityResult">The similarity RIA result.</param>
        /// <returns>A list of items queried as entities.</returns>
        private static IList<IElement> QuerySimilarElements(RiaSession riaSession, IElement contextEntity, SimilarityRequestResponse similarityResult)
        {
            // A null response gives an empty list, so callers never need a null check.
            if (similarityResult == null)
            {
                return new List<IElement>();
            }

            var session = riaSession.GetNHibernateSession();

            var criteria = session.CreateCriteria<IDomainElement>();
            // With a threshold of 50, a hit scoring exactly 50 is excluded.
            criteria.Add(Restrictions.In(nameof(IDomainElement.Id), similarityResult.Similar.Where(s => s.PercentageScore > 50f).Select(s => s.Id).ToArray()));

            return criteria.List<IElement>();
        }
    }
}
