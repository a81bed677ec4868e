/*
 * Lets a user with create rights on an Activity build a customized view type. A package is picked
 * in a browser dialog, and a view-type dialog is initialized for that package. The dialog is then
 * trimmed to the view types bound to the activity's entity type, prefilled with the activity as
 * context element and with its name, and shown.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
  [CommandPosition(100),
   CommandRequiredAccessRight(AccessKind.Create), 
   GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"),
   CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
  public class ActivityCommandsCreateCustomizedViewTypeCommand : GenericViewModelCommand
  {
    public override void Execute( ViewModel contextViewModel, object contextView)
    {
      var filters = new List<Filter> { GetTypeFilter() };
      // Runs the browser operation with the package filter. The result is cast directly, so the
      // operation must return a SelectElementDialogModel.
      var selectElementDialogModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserOperationId, contextViewModel, contextViewModel, filters, null);

      // The command continues only when the dialog is confirmed and an element is selected. A
      // cancel or an empty selection ends it without opening the second dialog.
      if (ViewModelService.ViewService.ShowDialog(selectElementDialogModel, contextView) && selectElementDialogModel.SelectedElement != null)
      {
        var contextTypeDialogModel = ViewModelService.InitViewModel<CustomizedViewTypeDialogModel>(selectElementDialogModel.SelectedElement);
        // Trimming must come before SetActivityAsContextElement, because that method looks up its
        // view among the remaining view types.
        RemoveAllNotPossibleActivityViewTypes(DevianceContextEntityId, contextTypeDialogModel);
        contextTypeDialogModel = SetActivityAsContextElement(contextTypeDialogModel, DevianceContextEntityId);
        ViewModelService.ViewService.ShowDialog( contextTypeDialogModel, contextView );
      }
    }

    private void RemoveAllNotPossibleActivityViewTypes(EntityId activityId, CustomizedViewTypeDialogModel viewTypeDialogModel)
    {
      // Iterates a ToList copy so that entries can be removed from AvailableViewTypes inside the
      // loop.
      foreach (var viewTypeViewModel in viewTypeDialogModel.AvailableViewTypes.ToList())
      {
        if (viewTypeViewModel.ContextElementFullTypeName != activityId.EntityTypeId)
        {
          viewTypeDialogModel.RemoveItemFromAvailableViewTypes(viewTypeViewModel); 
        }
      }
    }

    /// <summary>
    /// Gets the activity's display name by querying a RenameElementViewModel initialized with the
    /// activity id. That name becomes both the context element label and the view type's name, and
    /// the view uuid is then chosen by a fixed view name.
    /// </summary>
    private CustomizedViewTypeDialogModel SetActivityAsContextElement(CustomizedViewTypeDialogModel contextTypeDialogModel, EntityId activityId)
    {
      var renameDialog = new RenameElementViewModel();
      renameDialog.Init(activityId, null);
      ViewModelService.QueryViewModel( renameDialog );
      contextTypeDialogModel.SetContextElement(activityId, renameDialog.ElementName);
      contextTypeDialogModel.Name = renameDialog.ElementName;
      // First throws if no remaining view type has this name, so this view's context type must
      // equal the activity's type to survive the trimming.
      contextTypeDialogModel.ViewUuid = contextTypeDialogModel.AvailableViewTypes.First(v => 
         v.Name == "ActivityRealizeRequirementsWithContextView" ).ViewUuid;
      return contextTypeDialogModel;
    }

    protected string BrowserServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
    protected string QueryBrowserOperationId { get { return "QueryBrowser"; } }

    /// <summary>
    /// Builds the browser filter: IElement context type in any collection ("*"), with a combined
    /// condition holding a single IsOfType predicate on IPackage.
    /// </summary>
    private static Filter GetTypeFilter()
    {
      var filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*"
      };
      var condition = new CombinedCondition();
      condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
      filter.Condition = condition;
      return filter;
    }
  }
}
