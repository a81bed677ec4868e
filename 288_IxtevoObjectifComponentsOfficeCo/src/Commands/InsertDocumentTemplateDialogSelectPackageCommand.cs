/*
 * Lets the user pick the owner of the insert-document-template dialog from an element browser. The
 * browser service's QueryElementBrowserAndPreloadFirstInput operation runs with the current owner
 * preloaded and the filter built by GetTypeFilter. The browser is then expanded to the current
 * owner and shown. On confirmation the chosen element's id goes through SetOwnerEntityId and its
 * Name fills NewlySelectedPackageName; confirming with no selection resets both.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(800)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class InsertDocumentTemplateDialogSelectPackageCommand : ExecuteCmd<InsertDocumentTemplateDialogModel>
  {
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryElementBrowserAndPreloadFirstInput";

    public override void Execute(InsertDocumentTemplateDialogModel contextViewModel, object contextView)
    {
      // A null dialog model ends the command before any browser is queried.
      if (contextViewModel == null)
        return;
      List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
      QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel()
      {
        PreLoadedEntityId = contextViewModel.OwnerEntityId
      };
      queryBrowserInfoModel.InitNew();
      // The filter limits the browser to packages and document templates, as built below.
      Filter typeFilter = GetTypeFilter();
      SelectElementDialogModel browser = (SelectElementDialogModel) ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, queryBrowserInfoModel, new Filter[1]
      {
        typeFilter
      }, viewModelsToRefresh);
      // Expansion only happens when an owner is already set, so a new dialog opens the browser
      // unexpanded.
      if (contextViewModel.OwnerEntityId != null)
        BrowserService.ExpandSelectElementBrowser(browser, contextViewModel.OwnerEntityId);
      // If the dialog is cancelled, the owner and package name keep their previous values.
      if (!ViewModelService.ViewService.ShowDialog(browser, contextView))
        return;
      if (browser.SelectedElement != null)
      {
        // Name is read by reflection from the selected element's runtime type as a string
        // property.
        PropertyInfo property = browser.SelectedElement.GetType().GetProperty("Name", typeof (string));
        // The owner is changed through SetOwnerEntityId, not by assigning a property, so whatever
        // that method does with the new id also happens here.
        contextViewModel.SetOwnerEntityId(browser.SelectedElement.EntityId);
        contextViewModel.NewlySelectedPackageName = (string) property.GetValue(browser.SelectedElement);
      }
      else
      {
        // An empty selection resets the owner to null and the package name to an empty string.
        contextViewModel.SetOwnerEntityId(null);
        contextViewModel.NewlySelectedPackageName = "";
      }
    }

    /// <summary>
    /// Builds a filter over IElement whose condition admits elements of type IPackage or
    /// DocumentTemplate. For example, a package and a document template both pass, while an element
    /// of any other type is filtered out.
    /// </summary>
    private static Filter GetTypeFilter()
    {
      CombinedCondition combinedCondition = new CombinedCondition();
      combinedCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
      });
      // OR joins this condition to the IPackage one, so matching either type is enough to pass.
      combinedCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate",
        CombinationOperatorToPreviousCondition = Operator.OR
      });
      return new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
        Condition = combinedCondition
      };
    }
  }
}
