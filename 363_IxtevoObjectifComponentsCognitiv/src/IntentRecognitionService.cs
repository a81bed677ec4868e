/*
 * Answers two operations, "PredictUtterance" and "Train", by talking to an external
 * intent-recognition service whose address is read from global settings. A prediction sends the
 * user's utterance and, for an Open intent, looks up candidate elements under the current project
 * or organization. It narrows them by similarity scores from a second remote call, then by name
 * substring and diagram subtype, drops those the user cannot read, and returns a view data
 * carrying a localization message key. Training collects query-like elements under the same
 * context and posts them as Open utterance parts. The service address and the diagram subtype map
 * are cached in instance fields after they are first built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.IntentRecognition;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;

using log4net;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
  /// <summary>
  /// IL_INFO Service for the reception of intents.
  /// </summary>
  public class IntentRecognitionService : IModelService
  {
    /// <summary>
    /// Shared by all instances; every remote failure below is logged here and then rethrown
    /// unchanged.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(typeof(IntentRecognitionService));
    /// <summary>
    /// Cached "url:port" string. It is set only when both settings are present, so an empty result
    /// is not cached and the settings are read again on the next call.
    /// </summary>
    private string _serviceUrl;
    /// <summary>
    /// Built lazily on the first diagram-subtype lookup. It maps German and English diagram names
    /// to subtype names.
    /// </summary>
    private Dictionary<string, string> _mappedSubtypeNames;

    /// <summary>
    /// Returns the cached address, or builds it from the "ServerUrl" and "ServerPort" settings of
    /// the "VoiceAssistantSettingsGroup" group. It returns an empty string if the group or either
    /// setting is missing. Example: ServerUrl "A" and ServerPort "8080" give "A:8080".
    /// </summary>
    private string GetServiceUrl(ISession nhSession)
    {
      if (!string.IsNullOrEmpty(_serviceUrl))
      {
        return _serviceUrl;
      }

      // Every settings group is loaded and the match is picked in memory, not by the database
      // query.
      var settingsGroup = nhSession.CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "VoiceAssistantSettingsGroup");
      if (settingsGroup == null)
      {
        return string.Empty;
      }

      var url = SettingsServices.GetStringSettingValue(settingsGroup, "ServerUrl");
      if (string.IsNullOrEmpty(url))
      {
        return string.Empty;
      }

      var port = SettingsServices.GetStringSettingValue(settingsGroup, "ServerPort");
      if (string.IsNullOrEmpty(port))
      {
        return string.Empty;
      }

      _serviceUrl = $"{url}:{port}";
      return _serviceUrl;
    }

    /// <summary>
    /// Implements the <see cref="IModelService.ExecuteCommand"/> method and delegates the call to operation methods.
    /// </summary>
    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;
      // Operation ids are matched exactly and case-sensitively; any other id throws.
      if (operationId == "PredictUtterance")
      {
        result = PredictUtterance(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "Train")
      {
        result = Train(session, contextEntity, inputViewDatas, filter);
      }
      else
      {
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));
      }

      return result;
    }

    /// <summary>
    /// Operation method of the <see cref="IntentRecognitionService"/> service.
    /// </summary>
    public ViewData PredictUtterance(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // An empty input list is an error. A first item of another type, or a blank utterance,
      // quietly yields null instead.
      if (!inputViewDatas.Any())
      {
        throw new ArgumentException("InputViewDatas must not be empty.", nameof(inputViewDatas));
      }

      // Only the first input view data is used; any further items are ignored.
      var inputViewData = inputViewDatas.ToList().First() as VoiceAssistantViewData;
      if (inputViewData == null)
      {
        return null;
      }

      var utterance = inputViewData.Utterance;
      if (string.IsNullOrEmpty(utterance))
      {
        return null;
      }

      // A database session is needed both for the service address and for the element queries in
      // the interpretation step.
      var nhSession = session.GetNHibernateSession();
      if (nhSession == null)
      {
        throw new ValidationFailure("Invalid session state");
      }

      try
      {
        // Failures from the remote prediction and from interpreting it are both caught here,
        // logged and rethrown.
        var api      = new IntentRecognitionApi(GetServiceUrl(nhSession));
        var response = api.IntentRecognition.PredictUtterance(utterance);
        return InterpretPrediction(session, nhSession, response);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }
    }

    /// <summary>
    /// Turns the remote prediction into the result view data. IsContextKnown and IsTypeKnown are
    /// true when the top context or element type is not Unknown. Message starts as the response's
    /// ToString and is replaced for Open and unrecognized intents. An ExecuteCommand intent keeps
    /// it.
    /// </summary>
    private ViewData InterpretPrediction(RiaSession session, ISession nhSession, IntentRecognitionPredictionResponse predictionResponse)
    {
      var contextProjectOrOrganization = session.GetContextOrDefault();
      var resultViewData = new IntentRecognitionPredictionResultViewData()
      {
        IsProvidedCommand = true,
        IsContextKnown = predictionResponse.Prediction.TopContextType != IntentRecognitionContextType.Unknown,
        IsTypeKnown = predictionResponse.Prediction.TopElementType != IntentRecognitionElementType.Unknown,
        Message = predictionResponse.ToString()
      };

      switch (predictionResponse.Prediction.TopIntent)
      {
        case  IntentRecognitionIntentType.Open:
          var result = ExecuteOpenIntent(nhSession, predictionResponse, contextProjectOrOrganization);
          // The loop walks a copy so that removing from result is allowed. Elements whose entity
          // id exists but lacks read access are dropped. Elements with no entity id are kept.
          foreach (var element in result.ToList())
          {
            var entityId = element.GetEntityId(session);
            if (entityId != null && !entityId.HasReadAccessKind())
            {
              result.Remove(element);
            }
          }

          if (result.Any())
          {
            // PredictionItems is filled only when something survived the access check; otherwise
            // it stays unset.
            resultViewData.PredictionItems = ViewDataServiceFactory.QueryViewDataCollection<IntentRecognitionPredictionItemViewData>(session, result, 0);
          }

          var interpretedName = string.Empty;
          // Only the ElementName slot feeds the message. The fallback to joined type slots used
          // inside ExecuteOpenIntent does not apply here.
          var interpretedTargetIntent = predictionResponse.Prediction.Entities.FirstOrDefault(e => e.Type == IntentRecognitionSlotType.ElementName);
          if (interpretedTargetIntent != null)
          {
            interpretedName = interpretedTargetIntent.Entity;
          }

          // The message key depends on the count after access filtering, with the name appended
          // after a pipe. Three hits for "Motor" give
          // "_MESSAGE_|IntentRecognitionService_Open_MultipleResults|Motor"; zero hits give the
          // NoResult key.
          if (!result.Any())
          {
            resultViewData.Message = $"_MESSAGE_|IntentRecognitionService_Open_NoResult|{interpretedName}";
          }
          else if (result.Count == 1)
          {
            resultViewData.Message = $"_MESSAGE_|IntentRecognitionService_Open_OneResult|{interpretedName}";
          }
          else
          {
            resultViewData.Message = $"_MESSAGE_|IntentRecognitionService_Open_MultipleResults|{interpretedName}";
          }

          break;
          // No handling here, so IsProvidedCommand stays true and Message keeps the response text.
          case  IntentRecognitionIntentType.ExecuteCommand:
          break;
        default:
          resultViewData.IsProvidedCommand = false;
          resultViewData.Message = $"_MESSAGE_|IntentRecognitionService_CommandNotRecognized";
          break;
      }

      return resultViewData;
    }

    /// <summary>
    /// Resolves an Open intent to a ranked element list. Candidates come from the query executor,
    /// minus pattern and templates-package elements. When no name can be derived from the slots,
    /// the result is empty whatever the candidates are. Later steps insert at the front, so the
    /// final order is subtype hits, then substring hits, then similarity hits.
    /// </summary>
    private IList<IElement> ExecuteOpenIntent(ISession nhSession, IntentRecognitionPredictionResponse predictionResponse, IElement contextProjectOrOrganization)
    {
      var elements = new OpenIntentRecognitionElementTypeQueryExecutor(nhSession, contextProjectOrOrganization, predictionResponse).Execute();
      elements = elements.Where(e => !e.IsInPattern()).ToList();
      elements = elements.Where(e => !e.IsInTemplatesPackage()).ToList();
      var filteredElements = new List<IElement>();

      var interpretedName = string.Empty;
      var interpretedTargetIntent = predictionResponse.Prediction.Entities.FirstOrDefault(e => e.Type == IntentRecognitionSlotType.ElementName);
      if (interpretedTargetIntent != null)
      {
        interpretedName = interpretedTargetIntent.Entity;
      }

      var targetEntities           = predictionResponse.Prediction.Entities.Where(e => e.Type == IntentRecognitionSlotType.ElementType);
      var combinedTargetIntentSlot = string.Join(" ", targetEntities.Select(ts => ts.Entity));

      // Without an ElementName slot, the ElementType slots joined by spaces serve as the name. For
      // example, slots "block" and "diagram" give "block diagram".
      if (interpretedTargetIntent == null && targetEntities.Any())
      {
        interpretedName = combinedTargetIntentSlot;
      }

      if (!string.IsNullOrEmpty(interpretedName))
      {
        interpretedName = interpretedName.Trim();
        var similarElements = GetSimilarElementsByName(nhSession, elements, interpretedName);

        if (similarElements.Any())
        {
          // Score tiering: if any score is at least 0.99, only those are kept; otherwise, if any
          // is at least 0.9, only those; otherwise all are kept. Scores 0.95, 0.92 and 0.5 keep
          // the first two.
          if (similarElements.Any(e => e.Score >= 0.99))
          {
            similarElements = similarElements.Where(e => e.Score >= 0.99).ToList();
          }
          else if (similarElements.Any(e => e.Score >= 0.9))
          {
            similarElements = similarElements.Where(e => e.Score >= 0.9).ToList();
          }

          // Candidates match by exact name equality with Sentence and are ordered by their
          // position in the similarity list. Several elements sharing one name are all kept.
          filteredElements = elements.Where(e => similarElements.Any(se => se.Sentence == e.Name)).ToList();
          filteredElements = filteredElements.OrderBy(e => similarElements.IndexOf(similarElements.First(se => e.Name == se.Sentence))).ToList();
        }

        // A case-insensitive substring search runs when similarity found nothing, or when a name
        // slot exists and the top type is Diagram. Elements already chosen are skipped, and the
        // new hits go in front.
        if (!similarElements.Any() || (interpretedTargetIntent != null && predictionResponse.Prediction.TopElementType == IntentRecognitionElementType.Diagram))
        {
          var containsElements = elements.Where(e => e.Name.IndexOf(interpretedName, StringComparison.OrdinalIgnoreCase) >= 0 && !filteredElements.Contains(e));
          if (containsElements.Any())
          {
            filteredElements.InsertRange(0, containsElements);
          }
        }

        // Diagram elements of the subtype named by the type slots are put at the very front.
        if (predictionResponse.Prediction.TopElementType == IntentRecognitionElementType.Diagram && targetEntities.Any())
        {
          var containsDiagramElements = GetElementsFromMostSimilarSubtype(elements, filteredElements, combinedTargetIntentSlot);
          if (containsDiagramElements.Any())
          {
            filteredElements.InsertRange(0, containsDiagramElements);
          }
        }

        // If nothing matched, all candidates are returned, except for Query_CVT, which yields an
        // empty list.
        if (!filteredElements.Any() && predictionResponse.Prediction.TopElementType != IntentRecognitionElementType.Query_CVT)
        {
          filteredElements = elements.ToList();
        }
      }

      return filteredElements;
    }

    /// <summary>
    /// Returns the type of the first element whose localized type name contains the slot text, or
    /// null. Names are cached per type in the caller's dictionary. The cached name is built with
    /// the stereotype of the first element of that type seen.
    /// </summary>
    private Type GetTargetType(IList<IElement> elements, Dictionary<Type, string> localizedDiagramTypes, string combinedTypeSlots)
    {
      foreach (var element in elements)
      {
        var localizedDiagramTypeName = string.Empty;
        var type = element.GetType();
        if (localizedDiagramTypes.ContainsKey(type))
        {
          localizedDiagramTypeName = localizedDiagramTypes[type];
        }
        else
        {
          var localizedDiagramTypeKey = type.ToLocalizationKey().ToLocalizationKeyWithPrefix(element.StereoType.Name);
          localizedDiagramTypeName = LocalizationManager.Instance.GetLocalizedMetaResource(localizedDiagramTypeKey);
          localizedDiagramTypes.Add(type, localizedDiagramTypeName);
        }

        if (localizedDiagramTypeName.IndexOf(combinedTypeSlots, StringComparison.OrdinalIgnoreCase) >= 0)
        {
          return type;
        }
      }

      return null;
    }

    /// <summary>
    /// A bare "diagram" or "diagramm" names no subtype and yields nothing. Each element here is
    /// treated as IAbstractDiagram, matching its use only for the Diagram top type.
    /// </summary>
    private IList<IElement> GetElementsFromMostSimilarSubtype(IList<IElement> elements, List<IElement> filteredElements, string combinedTypeSlots)
    {
      if (combinedTypeSlots.ToLower() == "diagramm" || combinedTypeSlots.ToLower() == "diagram")
      {
        return new List<IElement>();
      }

      if (_mappedSubtypeNames == null)
      {
        _mappedSubtypeNames = new Dictionary<string, string>();
        _mappedSubtypeNames.Add("Aktivitätsdiagramm", "ActivityDiagram");
        _mappedSubtypeNames.Add("activity diagram", "ActivityDiagram");
        _mappedSubtypeNames.Add("Blockdiagramm", "BlockDiagram");
        _mappedSubtypeNames.Add("block diagram", "BlockDiagram");
        _mappedSubtypeNames.Add("Klassendiagramm", "ClassDiagram");
        _mappedSubtypeNames.Add("class diagram", "ClassDiagram");
        _mappedSubtypeNames.Add("Featurediagramm", "FeatureDiagram");
        _mappedSubtypeNames.Add("feature diagram", "FeatureDiagram");
        _mappedSubtypeNames.Add("Zieldiagramm", "GoalDiagram");
        _mappedSubtypeNames.Add("goal diagram", "GoalDiagram");
        _mappedSubtypeNames.Add("internes Blockdiagramm", "InternalBlockDiagram");
        _mappedSubtypeNames.Add("internal block diagram", "InternalBlockDiagram");
        _mappedSubtypeNames.Add("Packagediagramm", "PackageDiagram");
        _mappedSubtypeNames.Add("package diagram", "PackageDiagram");
        _mappedSubtypeNames.Add("Zustandsdiagramm", "ProcessStateMachineDiagram");
        _mappedSubtypeNames.Add("process state machine diagram", "ProcessStateMachineDiagram");
        _mappedSubtypeNames.Add("Anforderungsdiagramm", "RequirementsDiagram");
        _mappedSubtypeNames.Add("requirements diagram", "RequirementsDiagram");
        _mappedSubtypeNames.Add("Systemkontextdiagramm", "SystemContextDiagram");
        _mappedSubtypeNames.Add("system context diagram", "SystemContextDiagram");
        _mappedSubtypeNames.Add("Anwendungsfalldiagramm", "UseCaseDiagram");
        _mappedSubtypeNames.Add("use case diagram", "UseCaseDiagram");
      }

      // The first map key containing the slot text wins; the default pair has a null Key when none
      // does. "block diagram" is contained in two keys, so whichever pair the dictionary yields
      // first decides.
      var subtype = _mappedSubtypeNames.FirstOrDefault(stn => stn.Key.IndexOf(combinedTypeSlots, StringComparison.OrdinalIgnoreCase) >= 0);
      // Subtype elements are returned only when no element already chosen has that subtype.
      // Matching uses Contains, so "BlockDiagram" also matches "InternalBlockDiagram".
      if (subtype.Key != null && !filteredElements.Any(fe => (fe as IAbstractDiagram).SubtypeName.Contains(subtype.Value)))
      {
        return elements.Where(e => (e as IAbstractDiagram).SubtypeName.Contains(subtype.Value)).ToList();
      }

      return new List<IElement>();
    }

    private IElement GetContextElement(ISession session, IntentRecognitionContextType contextType, string contextName, IElement contextProjectOrOrganization)
    {
      // UniqueResult expects at most one matching row.
      return GetContextCriteria(session, contextType, contextName, contextProjectOrOrganization).UniqueResult<IElement>();
    }

    private IList<IElement> GetContextElements(ISession session, IntentRecognitionContextType contextType, string contextName, IElement contextProjectOrOrganization)
    {
      return GetContextCriteria(session, contextType, contextName, contextProjectOrOrganization).List<IElement>();
    }

    /// <summary>
    /// Only Package and Project produce criteria; Organization, Activity and any other context type
    /// return null. Package is limited to the current owner hierarchy, while Project is searched by
    /// name alone.
    /// </summary>
    private ICriteria GetContextCriteria(ISession session, IntentRecognitionContextType contextType, string contextName, IElement contextProjectOrOrganization)
    {
      ICriteria criteria;
      var hierarchicalOwnerId = contextProjectOrOrganization.HierarchicalOwnerId;
      switch (contextType)
      {
        case IntentRecognitionContextType.Package:

          criteria = session.CreateCriteria<IPackage>();
          // The name is passed to Like without wildcards, so it matches exactly unless it contains
          // wildcard characters itself.
          criteria.Add(Restrictions.Like("Name", contextName));
          // The owner id followed by "%" selects every row whose hierarchical id starts with it,
          // that is, everything under that owner.
          criteria.Add(Restrictions.Like("HierarchicalOwnerId", hierarchicalOwnerId + "%"));
          break;
        case IntentRecognitionContextType.Project:
          criteria = session.CreateCriteria<Project>();
          criteria.Add(Restrictions.Like("Name", contextName));
          break;
        case IntentRecognitionContextType.Organization:
          return null;

        case IntentRecognitionContextType.Activity:

          criteria = session.CreateCriteria<Activity>();
          criteria.Add(Restrictions.Like("Name", contextName));
          criteria.Add(Restrictions.Like("HierarchicalOwnerId", hierarchicalOwnerId + "%"));
          return null;
        default:
          return null;
      }

      return criteria;
    }

    /// <summary>
    /// Sends the distinct candidate names and the interpreted name to the similarity service and
    /// returns its ranked items. With no names it skips the remote call and returns an empty list,
    /// as it also does for a null response.
    /// </summary>
    private IList<SimilarityPredictionItem> GetSimilarElementsByName(ISession nhSession, IList<IElement> elements, string interpretedName)
    {
      var names = new HashSet<string>();

      foreach (var element in elements)
      {
        names.Add(element.Name);
      }

      if (!names.Any())
      {
        return new List<SimilarityPredictionItem>();
      }

      try
      {
        var api      = new SimilarityApi(GetServiceUrl(nhSession));
        var response = api.Similarity.Predict(interpretedName, names);
        if (response != null)
        {
          return response.Similar.ToList();
        }
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }

      return new List<SimilarityPredictionItem>();
    }

    /// <summary>
    /// Needs a Package context and a ContextName slot; otherwise it sets ChooseTargetPackage and
    /// returns null. It then finds packages under the current owner whose names best match the slot
    /// and reports the outcome through message.
    /// </summary>
    private IList<IPackage> ExecuteCreateIntent(ISession session, IntentRecognitionPredictionResponse predictionResponse, IElement contextProjectOrOrganization, out string message)
    {
      IList<IPackage> result = null;
      message = string.Empty;
      if (predictionResponse.Prediction.TopContextType != IntentRecognitionContextType.Package)
      {
        message = $"_MESSAGE_|IntentRecognitionService_ChooseTargetPackage";
        return result;
      }

      var interpretedName         = string.Empty;
      var interpretedContext      = predictionResponse.Prediction.Entities.FirstOrDefault(e => e.Type == IntentRecognitionSlotType.ContextName);
      if (interpretedContext != null)
      {
        interpretedName = interpretedContext.Entity;
      }

      if (string.IsNullOrEmpty(interpretedName))
      {
        message = $"_MESSAGE_|IntentRecognitionService_ChooseTargetPackage";
        return result;
      }

      var disjunction = Restrictions.Disjunction();
      var criteria    = session.CreateCriteria<IPackage>();
      criteria.Add(Restrictions.Like("HierarchicalOwnerId", contextProjectOrOrganization.HierarchicalOwnerId + "%"));
      // The criteria is listed once here to collect every package under the owner for scoring. The
      // name restrictions added below then narrow the same criteria for the second listing.
      var allElements            = criteria.List<IElement>();
      var similarElements        = GetSimilarElementsByName(session, allElements, interpretedName);

      // Several similar names become an OR of exact-name matches, and one becomes a single exact
      // match. With none, the query falls back to a substring Like such as "%Motor%".
      if (similarElements.Count > 1)
      {
        foreach (var similarElement in similarElements)
        {
          disjunction.Add(Restrictions.Like("Name", similarElement.Sentence ?? ""));
        }

        criteria.Add(disjunction);
      }
      else if (similarElements.Count == 1)
      {
        criteria.Add(Restrictions.Like("Name", similarElements.First().Sentence ?? ""));
      }
      else
      {
        criteria.Add(Restrictions.Like("Name", "%" + interpretedName + "%"));
      }

      result = criteria.List<IPackage>();

      if (similarElements.Count > 1)
      {
        // Results keep the similarity service's ranking only when more than one name was matched.
        result = result.OrderBy(e => similarElements.IndexOf(similarElements.First(se => e.Name == se.Sentence))).ToList();
      }

      if (!result.Any())
      {
        message = $"_MESSAGE_|IntentRecognitionService_NoPackageWithNameFound|{interpretedName}";
        return result;
      }

      if (result.Count > 1)
      {
        message = $"_MESSAGE_|IntentRecognitionService_MultiplePackagesWithNameFound|{interpretedName}";
      }

      // Requirement, Issue and Element keep the message set above. Any other top element type
      // overwrites it with CommandNotRecognized, even when packages were found.
      switch (predictionResponse.Prediction.TopElementType)
      {
        case IntentRecognitionElementType.Requirement:
          break;
        case IntentRecognitionElementType.Issue:
          break;
        case IntentRecognitionElementType.Element:
          break;
        default:
          message = "_MESSAGE_|IntentRecognitionService_CommandNotRecognized";
          break;
      }

      return result;
    }

    /// <summary>
    /// Operation method of the <see cref="IntentRecognitionService"/> service.
    /// </summary>
    public ViewData Train(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // Validate input.
      var nhSession = session.GetNHibernateSession();
      if (nhSession == null)
      {
        throw new ValidationFailure("Invalid session state");
      }

      // The training data is limited to the hierarchy of this context element.
      var contextProjectOrOrganization = session.GetContextOrDefault();

      var utterancePartsContainer = new IntentRecognitionUtterancePartsContainer();
      var resultItems = new List<IntentRecognitionUtterancePartsItem>();
      // All three entity type names are tagged as Query_CVT, so they are trained as one element
      // type.
      resultItems.AddRange(CreateTrainingData(nhSession, contextProjectOrOrganization, IntentRecognitionElementType.Query_CVT, "QueryInstance"));
      resultItems.AddRange(CreateTrainingData(nhSession, contextProjectOrOrganization, IntentRecognitionElementType.Query_CVT, "CustomizedViewType"));
      resultItems.AddRange(CreateTrainingData(nhSession, contextProjectOrOrganization, IntentRecognitionElementType.Query_CVT, "HierarchicalQuery"));

      foreach (var resultItem in resultItems)
      {
        // Every item is placed under the Open intent's utterance parts.
        utterancePartsContainer.Open.Add(resultItem);
      }

      var trainRequestContent = new IntentRecognitionTrainRequestContent()
      {
        Utterance_Parts = utterancePartsContainer
      };

      try
      {
        var api = new IntentRecognitionApi(GetServiceUrl(nhSession));
        api.IntentRecognition.Train(trainRequestContent);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message, e);
        throw;
      }

      // Training produces no view data; callers always receive null.
      return null;
    }

    /// <summary>
    /// IL_INFO Creates custom data used to train the machine learning model.
    /// </summary>
    public IList<IntentRecognitionUtterancePartsItem> CreateTrainingData(ISession nhSession, IElement contextProjectOrOrganization, IntentRecognitionElementType type, string entityTypeName)
    {
      // Builds one training item per element under the context owner whose EntityTypeName matches
      // the given name. Each item records the element name, the given type and type name, a
      // Package context and the owner's name as context.
      var resultItems = new List<IntentRecognitionUtterancePartsItem>();
      var instanceElemCriteria = nhSession.CreateCriteria<IElement>();
      var hierarchicalOwnerId = contextProjectOrOrganization.HierarchicalOwnerId;
      instanceElemCriteria.Add(Restrictions.Like("HierarchicalOwnerId", hierarchicalOwnerId + "%"));
      // Without wildcards this is an exact type-name match.
      instanceElemCriteria.Add(Restrictions.Like("EntityTypeName", entityTypeName));
      var instanceElements       = instanceElemCriteria.List<IElement>();

      foreach (var element in instanceElements)
      {
        // Elements without an owner get an empty context name.
        var parentFolderName = element.Owner != null ? element.Owner.Name : string.Empty;
        resultItems.Add(new IntentRecognitionUtterancePartsItem()
        {
          Name        = element.Name,
          Type        = type,
          TypeExample = entityTypeName,
          Context     = IntentRecognitionContextType.Package,
          ContextName = parentFolderName,
        });
      }

      return resultItems;
    }
  }
}
