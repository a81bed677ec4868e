/*
 * Lets an editable stereotype detail view add a document template chosen in a browser dialog.
 * Execute picks the browser scope: the active organization if there is one, otherwise the active
 * project, and nothing happens when neither is active. QueryDialog asks the browser service for a
 * dialog model built with the filters from GetFilters, marks document template view models as
 * valid selections and disables reset. ShowDialogAndProcessResult shows that dialog, hands a
 * confirmed, valid selection to the detail view, and removes the dialog model from the view model
 * factory afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  [CommandPosition(5800)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class StereoTypeDetailViewAddDocumentTemplateForStereotypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
  {
    private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
    private const string OrgOperationId = "QueryOrganizationBrowserForSelectElement";
    private const string ProjectOperationId = "QueryBrowser";
    /// <summary>
    /// Full type name added to the dialog's valid selection types, so a document template view
    /// model counts as a valid selection.
    /// </summary>
    private const string DocumentTemplateViewModelType = "Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentTemplateViewModel";

    public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
    {
      ViewModel executionContextViewModel = WorkspaceService.GetActiveOrganization();
      if (executionContextViewModel != null)
      {
        // Search only in Organization
        SelectOrganizationElementDialogModel dialogModel = QueryDialog<SelectOrganizationElementDialogModel>(contextViewModel, OrgOperationId, executionContextViewModel);
        ShowDialogAndProcessResult(contextViewModel, dialogModel, contextView);
      }
      else
      {
        // Reached only when no organization is active; if no project is active either, the command
        // ends without showing a dialog.
        executionContextViewModel = WorkspaceService.GetActiveProject();
        if (executionContextViewModel != null)
        {
          // Search only in current project.
          SelectElementDialogModel dialogModel = QueryDialog<SelectElementDialogModel>(contextViewModel, ProjectOperationId, executionContextViewModel);
          ShowDialogAndProcessResult(contextViewModel, dialogModel, contextView);
        }
      }
    }

    public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
    {
      if (contextViewModel == null)
        return false;

      return !contextViewModel.IsReadOnly;
    }

    private TDialogModel QueryDialog<TDialogModel>(StereoTypeDetailViewModel contextViewModel, 
      string operationId, ViewModel executionContextViewModel)
      where TDialogModel : ViewModel, IBrowserWithSelectionValidation
    {
      // The owner and result listener hierarchies are passed empty, so only the filters and the
      // execution context shape the query.
      IEnumerable<ViewModel> ownerHierarchy = Enumerable.Empty<ViewModel>();
      IEnumerable<Filter> filters = GetFilters(contextViewModel);
      IEnumerable<ViewModel> resultListenerHierarchy = Enumerable.Empty<ViewModel>();
      // The operation's result is cast directly to the requested dialog type, which throws if the
      // operation returns another type; a null result passes through.
      TDialogModel dialogModel = (TDialogModel)ViewModelService.ExecuteOperation
        (ModelServiceId, operationId, executionContextViewModel, ownerHierarchy, filters, resultListenerHierarchy, false, null);
      // A null dialog model is returned as null, and ShowDialogAndProcessResult then returns
      // without showing anything.
      if (dialogModel == null)
        return null;
      dialogModel.AddValidViewModelTypeByFullName(DocumentTemplateViewModelType);
      dialogModel.IsResetDisabled = true;
      return dialogModel;
    }

    private void ShowDialogAndProcessResult<TDialogModel>(StereoTypeDetailViewModel contextViewModel, TDialogModel dialogModel, object contextView)
      where TDialogModel : ViewModel, IBrowserWithSelectionValidation
    {
      if (dialogModel == null)
        return;
      // The finally block removes the dialog model from the factory whether the dialog was
      // confirmed, cancelled or threw.
      try
      {
        if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
          ProcessSelection(contextViewModel, dialogModel);
      }
      finally
      {
        ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
      }
    }

    private void ProcessSelection<TDialogModel>(StereoTypeDetailViewModel contextViewModel, 
      TDialogModel dialogModel)
      where TDialogModel : ViewModel, IBrowserWithSelectionValidation
    {
      // A confirmed dialog whose selection is not valid adds nothing to the detail view.
      if (!dialogModel.SelectionIsValid)
        return;
      contextViewModel.AddDocumentTemplateToAvailableDocumentTemplatesCollection(dialogModel.SelectedElement);
    }

    private IList<Filter> GetFilters(StereoTypeDetailViewModel contextViewModel)
    {
      // Limits packages by a DocumentTemplate stereotype condition over their hierarchy.
      Filter packageFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
      InitCombinedCondition(packageFilter).AddAnyElementInHierarchyHasStereotypeCondition("DocumentTemplate", false);

      // Elements are limited to packages OR document templates.
      Filter elementFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement");
      InitCombinedCondition(elementFilter).AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", false)
        .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate", Operator.OR, false);

      Filter docTemplateFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate");
      CombinedCondition stereotypeCombinedCondition = InitCombinedCondition(docTemplateFilter);
      // Templates are matched against the context stereotype's hierarchy, passed in as
      // HierarchicalSuperStereotypeId.
      PredicateCondition predicateCondition = new PredicateCondition()
      {
        PredicateType = "DocumentTemplateIsContextStereoTypeInHierarchy",
        Param = contextViewModel.HierarchicalSuperStereotypeId
      };
      stereotypeCombinedCondition.AddSubCondition(predicateCondition);
      // The existing templates' ids are joined with "|" into one negated ElementHasIdIn predicate
      // ANDed to the stereotype predicate; e.g. templates with ids A and B give Param "A|B",
      // excluding both. With no templates the predicate is not added.
      if (contextViewModel.AvailableDocumentTemplates.Count > 0)
      {
        // Avoid duplicate existing templates
        List<string> availableTemplateIdList = contextViewModel.AvailableDocumentTemplates.Select(dt => dt.DocumentTemplateId.Id).ToList();
        PredicateCondition notInListPredicateCondition = new PredicateCondition()
        {
          PredicateType = "ElementHasIdIn",
          Param = String.Join("|", availableTemplateIdList),
          CombinationOperatorToPreviousCondition = Operator.AND,
          Negate = true
        };
        stereotypeCombinedCondition.AddSubCondition(notInListPredicateCondition);
      }

      List<Filter> filter = new List<Filter>
      {
        docTemplateFilter,
        elementFilter,
        packageFilter
      };
      return filter;
    }

    /// <summary>
    /// The collection name defaults to "*" for every filter built here.
    /// </summary>
    private static Filter CreateFilter(string contextType, string collectionName = "*")
    {
      return new Filter { ContextType = contextType, CollectionName = collectionName };
    }

    /// <summary>
    /// Creates an empty combined condition, sets it as the filter's condition and returns it, so
    /// sub-conditions added later are already part of the filter.
    /// </summary>
    private static CombinedCondition InitCombinedCondition(Filter filter)
    {
      var combinedCondition = new CombinedCondition();
      filter.Condition = combinedCondition;
      return combinedCondition;
    }
  }
}
