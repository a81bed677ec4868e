/*
 * Runs a text quality check on a model element, and reads or stores one per-user option for the
 * quality assessment output. ExecuteCommand routes each operation id to one of four handlers. The
 * static CheckElement calls SimilarityService for the quality check and copies the response into a
 * view data object. It then loads the similar elements from the database, sends them to a
 * contradiction check and attaches the discrepancy excerpts. The two settings handlers read and
 * write the first CognitiveServicesSettings entity of a DatabaseUser; the save handler creates
 * that entity when the user has none.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
	/// <summary>
	/// Offers services regarding the Quality Assessment Output.
	/// </summary>
	public class QualityAssessmentOutputService : IModelService
	{
		/// <summary>
		/// Outputs the quality check for a single element.
		/// </summary>
		/// <param name="session">The current session.</param>
		/// <param name="contextEntity">The context element.</param>
		/// <param name="inputViewDatas">Will be null.</param>
		/// <param name="filter">Will be null.</param>
		/// <returns>The quality check for the context element.</returns>
		public ViewData CheckElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			IElement contextElement = contextEntity.CastToIElement();
			// A null context entity returns null. Otherwise the static overload runs, and it also
			// returns null when the element has no context container or the quality check gives no
			// response.
			return contextEntity != null ? CheckElement(session, contextElement) : null;
		}

		/// <inheritdoc/>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData resultViewData = null;
			// Operation ids must match exactly, case included, and every handler receives all four
			// arguments unchanged.
			if (operationId == "CheckElement")
			{
				resultViewData = CheckElement(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "QueryQualityAssessmentOutput")
			{
				resultViewData = QueryQualityAssessmentOutput(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "SaveQualityAssessmentOutputSettingsDialog")
			{
				resultViewData = SaveQualityAssessmentOutputSettingsDialog(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "QueryQualityAssessmentOutputSettingsDialog")
			{
				resultViewData = QueryQualityAssessmentOutputSettingsDialog(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				// Any other id, including null, throws. A null result therefore comes only from
				// the handlers themselves, never from an unrecognised operation.
				throw new Exception($"Unknown operation id: {operationId}");
			}

			return resultViewData;
		}

		/// <summary>
		/// Returns the calculated <see cref="QualityAssessmentItemViewData"/> for the context element passed.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="contextElement">The element to check.</param>
		/// <returns>A <see cref="QualityAssessmentItemViewData"/> for the context element with its similar elements included.</returns>
		public static ViewData CheckElement(RiaSession session, IElement contextElement)
		{
			QualityAssessmentItemViewData resultViewData = null;

			// Fetch Elements and Quality Assessment Results
			IElement contextContainer = contextElement.GetElementContext();

			if (contextContainer == null)
			{
				// The element is not in the diagram yet or part of a model. Cannot do quality check on it.
				return null;
			}

			// The container's Uuid, passed as a string, tells the similarity service where to
			// search. A null response ends the check with null, so a partly filled result is never
			// returned.
			QualityRequestResponse qualityCheckResponse = SimilarityService.GetSimilarElementsWithQualityCheck(session, contextElement, contextContainer.Uuid.ToString());
			if (qualityCheckResponse == null) { return null; }
			// This similarity part may be null on its own. In that case the quality data is still
			// returned, with an empty similar-elements collection.
			SimilarityRequestResponse similarityCheckResponse = qualityCheckResponse.SimilarityResult;

			// Add the quality assessment for the main element
			resultViewData = new QualityAssessmentItemViewData
			{
				Name = contextElement.Name,
				Uuid = contextElement.Uuid,
				EntityId = session.GetEntityId(contextElement),
				SentenceExtent = qualityCheckResponse.SentenceExtent.ToString(),
				IsPassiveSentence = qualityCheckResponse.SentenceType is QualitySentenceType.Passive or QualitySentenceType.PassiveNotUnderstood,
				ModalVerb = qualityCheckResponse.ModalVerb ?? string.Empty,
				SubClauses = qualityCheckResponse.SubClauses != null ? qualityCheckResponse.SubClauses.ToList() : new List<string>(),
				Conjunctions = qualityCheckResponse.Conjunctions != null ? qualityCheckResponse.Conjunctions.ToList() : new List<string>(),
				FuzzyWords = qualityCheckResponse.FuzzyWords != null ? qualityCheckResponse.FuzzyWords.ToList() : new List<string>(),
				UnknownEntities = qualityCheckResponse.UnknownEntities != null ? qualityCheckResponse.UnknownEntities.ToList() : new List<string>(),
				NameContainsErrors = qualityCheckResponse.NameContainsErrors,
				IncompleteList = qualityCheckResponse.IncompleteList ?? string.Empty,
				NameImproved = qualityCheckResponse.NameImproved ?? string.Empty,
				DescriptionContradictions = qualityCheckResponse.DescriptionContradictions ?? string.Empty,
				DescriptionContainsErrors = qualityCheckResponse.DescriptionContainsErrors,
				DescriptionPassivePercentage = qualityCheckResponse.DescriptionPassivePercentage,
				DescriptionIsShort = qualityCheckResponse.DescriptionIsShort,
				DescriptionUnknownEntities = qualityCheckResponse.DescriptionUnknownEntities != null ? qualityCheckResponse.DescriptionUnknownEntities.ToList() : new List<string>(),
				Description = qualityCheckResponse.Description ?? string.Empty
			};

			// Stereotype, state and owner are optional references. When one is absent, its fields
			// in the view data keep their default values.
			if (contextElement.StereoType != null)
			{
				resultViewData.StereoTypeId = session.GetEntityId(contextElement.StereoType);
				resultViewData.StereoTypeName = contextElement.StereoType.Name;
			}

			if (contextElement.CurrentState != null)
			{
				resultViewData.CurrentStateIcon = contextElement.CurrentState.Icon;
				resultViewData.CurrentStateId = session.GetEntityId(contextElement.CurrentState);
				resultViewData.CurrentStateName = contextElement.CurrentState.Name;
			}

			if (contextElement.Owner != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(contextElement.Owner);
			}

			// The identifier is set only when the element has an Identifier property. If the
			// property exists but holds null, the identifier is set to null.
			if (contextElement.TryGetValueFromElementProperty(session, "Identifier", out object identifier))
			{
				resultViewData.Identifier = identifier != null ? identifier.ToString() : null;
			}

			resultViewData.QualifiedTechnicalName = contextElement.GetQualifiedTechnicalName();

			// Fetch the similarity search string of the element.
			if (session.ToMostInheritedEntityOrWrapperType(contextElement) is ISimilaritySearchElement similaritySearchElement)
			{
				// The element is first resolved to its most derived type, because only types that
				// implement ISimilaritySearchElement can supply a search string.
				resultViewData.SimilaritySearchString = similaritySearchElement.GetSimilaritySearchString();
			}

			// Add the similarity results
			resultViewData.SimilarElements = new ViewDataCollection<QualityAssessmentSimilarityItemViewData>();

			// SimilarElements is assigned before this early return, so callers always get a
			// collection that is not null, even when it is empty.
			if (similarityCheckResponse == null)
			{
				// No similarity results from KI service
				return resultViewData;
			}

			// Fill the similar elements collection.
			List<QualityAssessmentSimilarityItemViewData> tempSimilarElements = new List<QualityAssessmentSimilarityItemViewData>();
			// The query can return the context element itself, since it may also score above the
			// threshold. Comparing Uuids keeps it out of its own similar list.
			foreach (IElement similarElement in QuerySimilarElements(session, contextElement, similarityCheckResponse))
			{
				if (similarElement.Uuid != contextElement.Uuid)
				{
					// The score is looked up by Id in the similarity response. Every queried
					// element was selected by an Id taken from that same list, so First finds a
					// match.
					QualityAssessmentSimilarityItemViewData similarElementViewData = new QualityAssessmentSimilarityItemViewData
					{
						Uuid = similarElement.Uuid,
						Name = similarElement.Name,
						EntityId = session.GetEntityId(similarElement),
						TimeStamp = similarElement.TimeStamp,
						PercentageScore = (long)similarityCheckResponse.Similar.First(s => s.Id == similarElement.Id).PercentageScore,
						Description = string.Empty
					};
					if (similarElement.StereoType != null)
					{
						similarElementViewData.StereoTypeId = session.GetEntityId(similarElement.StereoType);
						similarElementViewData.StereoTypeName = similarElement.StereoType.Name;
					}

					if (similarElement.CurrentState != null)
					{
						similarElementViewData.CurrentStateIcon = similarElement.CurrentState.Icon;
						similarElementViewData.CurrentStateId = session.GetEntityId(similarElement.CurrentState);
						similarElementViewData.CurrentStateName = similarElement.CurrentState.Name;
					}

					if (similarElement.TryGetValueFromElementProperty(session, "Identifier", out object simIdentifier))
					{
						similarElementViewData.Identifier = simIdentifier != null ? simIdentifier.ToString() : null;
					}

					similarElementViewData.QualifiedTechnicalName = similarElement.GetQualifiedTechnicalName();

					if (session.ToMostInheritedEntityOrWrapperType(similarElement) is ISimilaritySearchElement similaritySearchCheckElement)
					{
						// Description starts empty and is filled with the content string only for
						// elements that support similarity search.
						similarElementViewData.SimilaritySearchString = similaritySearchCheckElement.GetSimilaritySearchString();
						similarElementViewData.Description = similaritySearchCheckElement.GetContentString();
					}

					// Candidates are gathered in a temporary list first. The contradiction check
					// needs all of them at once, before the sorting step.
					tempSimilarElements.Add(similarElementViewData);
				}
			}

			// Send this elements and all other candidates to KIS for contradiction checks
			ContradictionRequestResponse activeContradictionCheckResponse = SimilarityService.GetContradictions(session, contextElement, tempSimilarElements);
			// This flag is computed once for all candidates. When it is false, every candidate
			// still gets its empty excerpt list in the loop below.
			bool contradictionCheckedElementsAmountNonZero = activeContradictionCheckResponse != null
															 && activeContradictionCheckResponse.ContradictionItems != null
															 && activeContradictionCheckResponse.ContradictionItems.Any();

			// Add discrepancy texts to similarity results
			foreach (QualityAssessmentSimilarityItemViewData data in tempSimilarElements)
			{
				// The excerpt list is always set, so consumers never see null, even when no
				// contradiction data exists.
				data.DiscrepancyTextExcerpts = new List<List<string>>();
				if (contradictionCheckedElementsAmountNonZero)
				{
					// Contradiction items are matched by comparing the string form of item.Id with
					// data.Id. When no item matches, the excerpt list stays empty.
					ContradictionItem activeContradictionResult = activeContradictionCheckResponse.ContradictionItems.FirstOrDefault(item => item.Id.ToString() == data.Id);
					// Only a valuation above 2 counts. For example, a valuation of 2 adds nothing,
					// while 3 or 4 adds one [Source, Target] pair for each discrepancy.
					if (activeContradictionResult != null && activeContradictionResult.ValuationValue > 2)
					{
						foreach (DiscrepancyItem discrepancy in activeContradictionResult.Discrepancies)
						{
							data.DiscrepancyTextExcerpts.Add(new List<string> { discrepancy.Source, discrepancy.Target });
						}

						// A valuation of 4 with no discrepancies gets one empty excerpt, so the
						// contradiction is still flagged. A valuation of 3 with no discrepancies
						// keeps an empty list.
						if (!data.DiscrepancyTextExcerpts.Any() && activeContradictionResult.ValuationValue == 4)
						{
							data.DiscrepancyTextExcerpts.Add(new List<string>());
						}
					}
				}
			}

			// Add sorted similarity results to output viewdata
			resultViewData.SimilarElements.Items.AddRange(tempSimilarElements.OrderByDescending(se => se.PercentageScore));

			// The similar items were added in descending order of PercentageScore.
			// OrderByDescending is a stable sort, so items with equal scores keep the order the
			// query returned.
			return resultViewData;
		}

		/// <summary>
		/// Loads the entities whose similarity score is above 50, by their Ids. A null similarity
		/// result gives an empty list without querying the database.
		/// </summary>
		private static IList<IElement> QuerySimilarElements(RiaSession session, IElement contextEntity, SimilarityRequestResponse similarityResult)
		{
			if (similarityResult == null)
			{
				return new List<IElement>();
			}

			ISession nHibSession = session.GetNHibernateSession();
			// When the context element is an IDomainElement, the criteria are rooted at
			// IDomainElement, so only domain elements can become candidates; otherwise any
			// IElement can.
			ICriteria criteria = contextEntity is IDomainElement ? nHibSession.CreateCriteria<IDomainElement>() : nHibSession.CreateCriteria<IElement>();
			// The threshold is strict: a score of 50 is left out and a score of 51 is included.
			criteria.Add(Restrictions.In("Id", similarityResult.Similar.Where(s => s.PercentageScore > 50).Select(s => s.Id).ToArray()));
			var result = criteria.List<IElement>();
			return result;
		}

		/// <summary>
		/// Returns a new, empty <see cref="QualityAssessmentOutputViewData"/>.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="contextEntity">The context element.</param>
		/// <param name="inputViewDatas">Will be null.</param>
		/// <param name="filter">Will be null.</param>
		/// <returns>A new <see cref="QualityAssessmentOutputViewData"/>.</returns>
		public ViewData QueryQualityAssessmentOutput(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// All arguments are ignored, and every call returns a new, empty view data object.
			return new QualityAssessmentOutputViewData();
		}

		/// <summary>
		/// Stores the "automatically open" checkbox for the user named in the dialog data. It
		/// returns null both after saving and when the input is empty.
		/// </summary>
		public ViewData SaveQualityAssessmentOutputSettingsDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// An empty input list makes the call a no-op that returns null.
			if (!inputViewDatas.Any())
			{
				return null;
			}

			// Only the first input item is used. If it is not settings dialog data, the call
			// throws.
			if (inputViewDatas.FirstOrDefault() is not QualityAssessmentOutputSettingsDialogData inputViewData)
			{
				throw new ArgumentNullException(nameof(inputViewData));
			}

			// Get DatabaseUser via OwnerEntityId
			DatabaseUser databaseUser = session.QueryEntity<DatabaseUser>(inputViewData.OwnerEntityId);

			if (databaseUser == null)
			{
				throw new ArgumentNullException(nameof(databaseUser));
			}

			// Get CognitiveServicesSettings of the user, create them if they do not exist yet
			CognitiveServicesSettings cognitiveServicesSettings = databaseUser.GetCognitiveServicesSettings(session).FirstOrDefault();

			// If the user has several settings entities, only the first is changed. A new one gets
			// an empty name and the global stereotype for CognitiveServicesSettings.
			if (cognitiveServicesSettings == null)
			{
				cognitiveServicesSettings = new CognitiveServicesSettings(session)
				{
					DatabaseUser = databaseUser,
					Name = string.Empty,
					StereoType = session.GetGlobalStereoTypeByType(typeof(CognitiveServicesSettings))
				};
			}

			// Set new checkbox value
			cognitiveServicesSettings.AutomaticallyOpenQualityAssessmentOutput = inputViewData.AutomaticallyOpenQualityAssessmentOutput;

			// Save checkbox value
			session.SaveOrUpdate(cognitiveServicesSettings);

			// The result is always null, so the caller gets no view data back after saving.
			return null;
		}

		/// <summary>
		/// Builds the settings dialog data for a DatabaseUser passed as the context entity; the
		/// input view data and filter are ignored.
		/// </summary>
		public ViewData QueryQualityAssessmentOutputSettingsDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
			{
				throw new ArgumentNullException(nameof(contextEntity));
			}

			// A context entity of any other type throws as well.
			if (contextEntity is not DatabaseUser databaseUser)
			{
				throw new ArgumentNullException(nameof(databaseUser));
			}

			CognitiveServicesSettings cognitiveServicesSettings = databaseUser.GetCognitiveServicesSettings(session).FirstOrDefault();

			QualityAssessmentOutputSettingsDialogData viewData = null;

			// When the user has no settings, default dialog data is returned but nothing is
			// stored. The settings entity is created only later, by the save handler.
			if (cognitiveServicesSettings == null)
			{
				viewData = this.InitSettingsDialog(session, databaseUser);
			}
			else
			{
				viewData = session.QueryViewData<QualityAssessmentOutputSettingsDialogData>(cognitiveServicesSettings);
			}

			return viewData;
		}

		private QualityAssessmentOutputSettingsDialogData InitSettingsDialog(RiaSession session, IElement parentEntity)
		{
			// The view data is initialised with the user as its parent entity, and the checkbox
			// defaults to unchecked.
			QualityAssessmentOutputSettingsDialogData viewData = session.InitViewData<QualityAssessmentOutputSettingsDialogData>(parentEntity);

			// Default value for "Automatically Open Quality Assessment Output"
			viewData.AutomaticallyOpenQualityAssessmentOutput = false;

			return viewData;
		}
	}
}
