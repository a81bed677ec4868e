/*
 * Lets the user pick a context stereotype for a document from a browser dialog and writes the
 * choice back into the DocumentDialogModel. QueryDialog builds the stereotype filters, runs the
 * BrowserService operation to get the dialog model, then calls SetupDialog, which, when filtering
 * applies, walks the stereotype tree and registers matching entries as valid. ProcessSelection
 * later copies the selected stereotype into the document model, or clears it when nothing usable
 * was picked. The _useFilter field carries QueryDialog's filtering decision into SetupDialog, so
 * SetupDialog depends on QueryDialog having run first on the same instance.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(1700)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class DocumentDialogSelectContextStereoTypeCommand : SelectFromDialogAndProcessCmd<DocumentDialogModel, SelectStereoTypeDialogModel>
  {
    /// <summary>
    /// Makes the invalid-selection message and caption get built once per SetupDialog run, from the
    /// first stereotype the walk registers as valid.
    /// </summary>
    private bool _localisationIsSet;
    /// <summary>
    /// Written by QueryDialog and read by SetupDialog; true means the selectable stereotypes are
    /// restricted and validated.
    /// </summary>
    private bool _useFilter;

    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryStereotypeBrowserForDefaultSeterotype";

    public override SelectStereoTypeDialogModel QueryDialog(DocumentDialogModel contextViewModel)
    {
      var relatedViewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
      var assignmentStereoTypeCondition = new List<Filter>();
      // && binds tighter than ||, so filtering is on either when entity id, stereotype id and
      // hierarchical id are all non-null, or when a template context stereotype name is present.
      // Example: no entity id but a non-empty template name still gives true.
      _useFilter = contextViewModel.EntityId != null && contextViewModel.ContextStereoTypeId != null && contextViewModel.ContextStereoTypeHierarchicalId != null || !string.IsNullOrEmpty(contextViewModel.DocumentTemplateContextStereoTypeName);

      if (_useFilter)
      {
        // Adds the hierarchy or objectif-type filter ahead of the global filter.
        assignmentStereoTypeCondition.Add(GetStereotypeFilter(contextViewModel.ContextStereoTypeHierarchicalId, contextViewModel.ContextStereoTypeObjectifType));
      }

      // A global-stereotype filter is added in every case: project scope when a project is active,
      // organization scope when none is.
      assignmentStereoTypeCondition.Add(WorkspaceService.GetActiveProject() != null ? StereoTypeFilterHelper.GetFilterForProjectContextGlobalStereoTypes() : StereoTypeFilterHelper.GetFilterForOrganizationContextGlobalStereoTypes());

      var queryBrowserInfo = new QueryBrowserInfoModel
      {
        PreLoadedEntityId = contextViewModel.ContextStereoTypeId
      };
      queryBrowserInfo.InitNew(null);

      // The operation receives the context model, the browser info with the current stereotype
      // preloaded, the filter list and the views to refresh; its result is cast directly, so any
      // other returned type throws InvalidCastException.
      var dialogModel = (SelectStereoTypeDialogModel) ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
        contextViewModel,
        queryBrowserInfo,
        assignmentStereoTypeCondition,
        relatedViewModelsToRefresh);

      SetupDialog(contextViewModel, dialogModel);

      return dialogModel;
    }

    /// <summary>
    /// Builds a filter over every IStereoType collection ("*") whose condition holds when either
    /// predicate matches: the hierarchy predicate on the given hierarchical id, or the
    /// objectif-type predicate on the given type.
    /// </summary>
    private static Filter GetStereotypeFilter(string stereoTypeHierarchicalId, string stereoTypeObjectifType)
    {
      var filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
        CollectionName = "*"
      };

      var condition = new CombinedCondition();

      condition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "StereoTypeIsOrIsChildById",
        Param = stereoTypeHierarchicalId
      });

      // Joined to the first predicate with OR, so satisfying either one is enough.
      condition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "StereoTypeIsObjectifType",
        Param = stereoTypeObjectifType,
        CombinationOperatorToPreviousCondition = Operator.OR
      });

      filter.Condition = condition;

      return filter;
    }

    /// <summary>
    /// QueryDialog calls this on the model it received. Without filtering it only switches
    /// validation off; with filtering it disables reset and registers each valid stereotype found
    /// in the tree.
    /// </summary>
    protected override void SetupDialog(DocumentDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
    {
      // Skipped when no stereotype is assigned, since there is no id to expand to.
      if (contextViewModel.ContextStereoTypeId != null)
      {
        BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextStereoTypeId);
      }

      if (_useFilter)
      {
        dialogModel.IsResetDisabled = true;
      }
      else
      {
        // Without filtering, validation is switched off and the method returns before the tree
        // walk.
        dialogModel.CheckForValidStereoType = false;
        return;
      }

      // Reset on each run so the error text comes from this dialog's own first valid stereotype.
      _localisationIsSet = false;
      // Check that only valid StereoTypes can be selected!
      // Meaning, that for any given DocumentTemplateContextStereoType (i.e. IModelElement), the user will only be able to select types from the same type and any types that it could derive.
      foreach (var stereoType in dialogModel.StereoTypes)
      {
        // Three rules, checked in order, make a stereotype valid: the document has no hierarchical
        // id, the stereotype's super id starts with that id, or its objectif type equals the
        // document's. Example: with id "A.B", a super id "A.B.C" matches by prefix, while "A.C"
        // does not.
        if (contextViewModel.ContextStereoTypeHierarchicalId == null)
        {
          dialogModel.AddValidStereoType(stereoType);
        }
        else if (stereoType.HierarchicalSuperStereotypeId != null && stereoType.HierarchicalSuperStereotypeId.StartsWith(contextViewModel.ContextStereoTypeHierarchicalId))
        {
          dialogModel.AddValidStereoType(stereoType);
        }
        else if (stereoType.ObjectifType == contextViewModel.ContextStereoTypeObjectifType)
        {
          dialogModel.AddValidStereoType(stereoType);
        }
        else
        {
          // A non-matching root still has its children checked, and the walk goes on with the
          // root stereotypes after it.
          AddValidStereoTypes(contextViewModel, dialogModel, stereoType);
          // Nothing was registered for this root, so the message setup is skipped.
          continue;
        }

        // The error text names the first stereotype found valid and is kept for the rest of the
        // walk.
        if (!_localisationIsSet)
        {
          dialogModel.InvalidSelectionErrorMessage = LocalizationService.BuildMessage("OfficeCoreComponent_Exceptions_InvalidContextStereoTypeMessage", stereoType.Name);
          dialogModel.InvalidSelectionErrorCaption = LocalizationService.BuildMessage("OfficeCoreComponent_Exceptions_InvalidContextStereoTypeCaption");
          _localisationIsSet = true;
        }

        // When a child in the node is valid sub elements should be enabled!
        AddValidStereoTypes(contextViewModel, dialogModel, stereoType);
      }
    }

    /// <summary>
    /// Walks sub stereotypes depth first with the same three rules as SetupDialog; a non-matching
    /// child recurses and then the walk goes on with its remaining siblings.
    /// </summary>
    private void AddValidStereoTypes(DocumentDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel, SystemStereoTypeSimpleViewModel stereoType)
    {
      // Recursion stops at a stereotype with no sub stereotypes; valid children are registered and
      // still walked, invalid ones are only walked, so a valid grandchild under an invalid child
      // is still registered.
      foreach (var childStereoType in stereoType.SubStereoTypes)
      {
        if (contextViewModel.ContextStereoTypeHierarchicalId == null)
        {
          dialogModel.AddValidStereoType(childStereoType);
        }
        else if (childStereoType.HierarchicalSuperStereotypeId != null && childStereoType.HierarchicalSuperStereotypeId.StartsWith(contextViewModel.ContextStereoTypeHierarchicalId))
        {
          dialogModel.AddValidStereoType(childStereoType);
        }
        else if (childStereoType.ObjectifType == contextViewModel.ContextStereoTypeObjectifType)
        {
          dialogModel.AddValidStereoType(childStereoType);
        }
        else
        {
          // As in SetupDialog, an invalid child is only searched below and never sets the message.
          AddValidStereoTypes(contextViewModel, dialogModel, childStereoType);
          continue;
        }

        if (!_localisationIsSet)
        {
          dialogModel.InvalidSelectionErrorMessage = LocalizationService.BuildMessage("OfficeCoreComponent_Exceptions_InvalidContextStereoTypeMessage", childStereoType.Name);
          dialogModel.InvalidSelectionErrorCaption = LocalizationService.BuildMessage("OfficeCoreComponent_Exceptions_InvalidContextStereoTypeCaption");
          _localisationIsSet = true;
        }
        AddValidStereoTypes(contextViewModel, dialogModel, childStereoType);
      }
    }

    /// <summary>
    /// Copies the selected stereotype's id, name and hierarchical id into the document model, and
    /// returns null in every case.
    /// </summary>
    public override IEnumerable<ViewModel> ProcessSelection(DocumentDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
    {
      // This is required since the StereoType dialog model is initialized even though its opened in modal mode.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

      // as yields null when nothing is selected or the selection is another type, which leads to
      // the clearing branch.
      var elementData = dialogModel.SelectedElement as SystemStereoTypeSimpleViewModel;

      if (elementData != null)
      {
        contextViewModel.ContextStereoTypeId = elementData.EntityId;
        contextViewModel.NewlySelectedContextStereoTypeName = elementData.Name;
        // The new hierarchical id is the selected stereotype's super id, the same field the
        // validity rules compare against.
        contextViewModel.ContextStereoTypeHierarchicalId = elementData.HierarchicalSuperStereotypeId;

        // If the stereotype that the user selected is not matching the StereoTypeHierarchy of the ContextElement, then unassign the ContextElement OC-1668
        if (contextViewModel.ContextElementStereoTypeHierarchy != null && !contextViewModel.ContextElementStereoTypeHierarchy.Contains(contextViewModel.NewlySelectedContextStereoTypeName))
        {
          // Contains is a substring test on the hierarchy string, so a name found anywhere inside
          // it keeps the element; otherwise all five context-element fields are cleared together.
          contextViewModel.ContextElementId = null;
          contextViewModel.NewlySelectedContextElementName = string.Empty;
          contextViewModel.ContextElementStereoTypeHierarchy = string.Empty;
          contextViewModel.ContextElementStereoTypeName = string.Empty;
          contextViewModel.ContextElementStereoTypeId = null;
        }
      }
      else
      {
        // The hierarchical id becomes empty, not null; in a later SetupDialog run an empty id
        // skips the first rule, but every non-null super id passes the StartsWith prefix test.
        contextViewModel.ContextStereoTypeId = null;
        contextViewModel.ContextStereoTypeHierarchicalId = string.Empty;
        contextViewModel.NewlySelectedContextStereoTypeName = "";
      }

      return null;
    }

    public override void Execute(DocumentDialogModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
