using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices
{
  public class PatternContextElementService : IModelService
  {
    #region Implementation of IModelService

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;
      switch (operationId)
      {
        case "QuerySelectPatternContextElementDialog":
          result = QuerySelectPatternContextElementDialog(session, contextEntity, inputViewDatas, filter);
          break;
        case "UpdatePatternContextElement":
          result = UpdatePatternContextElement(session, contextEntity, inputViewDatas, filter);
          break;
        default:
          throw new Exception($"Unknown operation id: {operationId}");
      }
      return result;
    }

    #endregion

    /// <summary>
    /// Prepares the SelectPatternReferenceElementDialogData for a specific SelectPatternContextElementDialogData.
    /// This method is assigned to the QuerySelectPatternContextElementDialog operation of IPatternContextElementService.
    /// </summary>
    /// <param name="session">
    /// Defines the current session.
    /// </param>
    /// <param name="contextEntity">
    /// Represents the instance of the entity to do the query operation on.
    /// </param>
    /// <param name="inputViewDatas">
    /// Enumeration of ViewDatas which are handed over to the IModelService operation.
    /// </param>
    /// <param name="filter">
    /// Defines the filter which is used to do the query on the default ViewData.
    /// </param>
    /// <returns>
    /// Return a view data with all available reference elements for a specific pattern.
    /// </returns>
    public ViewData QuerySelectPatternContextElementDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var contextPattern = contextEntity as Pattern;
      if (contextPattern == null) { throw new ArgumentException("contextEntity"); }

      var contextProject = contextPattern.GetElementContext(session);

      var viewData = ViewDataServiceFactory.QueryViewData<SelectPatternContextElementDialogData>(session, contextPattern, 0, filter);

      // Get available contexts from context models
      var contextModels = contextPattern.GetAvailableContextElements(session, false, false);
      viewData.AvailablePatternContextElements = ViewDataServiceFactory.QueryViewDataCollection<AvailablePatternContextElementData>(session, contextModels, 0, filter);
      // The dialog lists all available elements. The one that is currently marked is preselected
      // only when exactly one element carries the mark.
      var resultModels = contextModels.Where(e => e.IsPatternContextElement(contextProject)).ToList();

      // Set reference if only one valid model was found
      if (resultModels.Count != 1) { return viewData; }
      var elementId = resultModels.First().Id.ToString();
      var selectedModel = viewData.AvailablePatternContextElements.Items.FirstOrDefault(i => i.EntityId.Id == elementId);
      if (selectedModel != null) { selectedModel.IsPatternContext = true; }

      return viewData;
    }

    /// <summary>
    /// Updates the selected model in ContextModelDialogData.
    /// </summary>
    /// <param name="session">
    /// Defines the current session
    /// </param>
    /// <param name="contextEntity">
    /// Represents the instance of the entity to do the operation on.
    /// </param>
    /// <param name="inputViewDatas">
    /// Enumeration of ViewDatas which are handed over to the IModelService operation.
    /// </param>
    /// <param name="filter">
    /// Defines the filter which is used to do the query on the default ViewData.
    /// </param>
    /// <returns>
    /// Return a null reference.
    /// </returns>
    public ViewData UpdatePatternContextElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      var contextPattern = contextEntity as Pattern;
      if (contextPattern == null) { throw new ArgumentException("contextEntity"); }

      var viewDataList = inputViewDatas?.ToList();
      if (viewDataList == null) { throw new ArgumentNullException("inputViewDatas"); }

      AvailablePatternContextElementData contextElementViewData = null;
      // An empty collection is allowed and means reset. One element selects, and more than one
      // element is rejected.
      if (viewDataList.Count == 1)
      {
        contextElementViewData = viewDataList[0] as AvailablePatternContextElementData;
        if (contextElementViewData == null) { throw new ArgumentException("Collection contains not valid element.", "inputViewDatas"); }
      }
      else if (viewDataList.Count > 1) { throw new ArgumentException("Collection contains more than one element.", "inputViewDatas"); }

      // We accept that contextElementViewData is null. In this case all elements have to be reset.
      IElement copatternContextElement = null;
      if (contextElementViewData != null)
      {
        copatternContextElement = EntityService.QueryEntity<IElement>(session, contextElementViewData.EntityId);
      }

      // This uses the parameterless GetElementContext, unlike the query method, which passes the
      // session.
      var contextModel = contextPattern.GetElementContext();
      // An id that resolves to no entity is also treated as a reset, so all flags are cleared.
      if (copatternContextElement == null) { ResetPatternContextElement(session, contextPattern, contextModel); }
      else { UpdatePatternContextElement(session, contextPattern, copatternContextElement, contextModel); }

      return null;
    }

    private static void ResetPatternContextElement(RiaSession session, Pattern contextPattern, IElement contextProject)
    {
      // Both branches pass true as the first flag here, while the dialog passes false, so the set
      // that is written can differ from the set that is shown.
      var availableModels = contextPattern.GetAvailableContextElements(session, true, false);

      var stereoTypeToPropertyType = new Dictionary<long, bool>();
      foreach (var availableModel in availableModels)
      {
        SetPatternContextProperty(session, availableModel, contextProject, false, stereoTypeToPropertyType);
      }
    }

    private static void UpdatePatternContextElement(RiaSession session, Pattern contextPattern, IElement patternContextElement, IElement contextProject)
    {
      var availableModels = contextPattern.GetAvailableContextElements(session, true, false);

      // This cache is per call. Each stereotype's property lookup runs once no matter how many
      // elements share it.
      var stereoTypeToPropertyType = new Dictionary<long, bool>();
      foreach (var availableModel in availableModels)
      {
        // The elements are compared by Id, not by reference, because they come from separate
        // queries.
        var isPatternContext = availableModel.Id == patternContextElement.Id;
        SetPatternContextProperty(session, availableModel, contextProject, isPatternContext, stereoTypeToPropertyType);
      }
    }

    private static void SetPatternContextProperty(RiaSession session, IElement contextElement, IElement contextProject,
      bool valueToSet, IDictionary<long, bool> stereoTypeToPropertyType)
    {
      if (!stereoTypeToPropertyType.TryGetValue(contextElement.StereoType.Id, out var hasProperty))
      {
        hasProperty = contextElement.StereoType.GetPropertyTypeByName("IsPatternContext", contextProject) != null;
        stereoTypeToPropertyType.Add(contextElement.StereoType.Id, hasProperty);
      }

      // Elements whose stereotype lacks an IsPatternContext property are skipped rather than
      // failing.
      if (!hasProperty) { return; }

      contextElement.SetPropertyValueAsBool(session, "IsPatternContext", valueToSet, contextProject);
    }
  }
}
