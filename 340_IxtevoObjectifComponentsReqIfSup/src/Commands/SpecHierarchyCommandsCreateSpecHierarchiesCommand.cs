/*
 * Write-access command for SpecHierarchy entities that creates spec hierarchies from system
 * requirements the user picks in a browser dialog. QueryDialog asks BrowserService's
 * QueryBrowserForSelectElements for a SelectElementsDialogModel. The dialog is preloaded from the
 * context's owner entity and the setting stored under SETTING_KEY, and filtered by GetFilters.
 * SetupDialog then expands it and restricts valid choices. Execute passes the chosen
 * SystemRequirementViewModels to ReqIfDropService's AddSpecHierarchies and saves the first one
 * under the same key, which a later query uses to preload.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Filter = Ixtevo.RiaFramework.RiaFilter.Filter;
using SimpleCondition = Ixtevo.RiaFramework.RiaFilter.SimpleCondition;
using CombinedCondition = Ixtevo.RiaFramework.RiaFilter.CombinedCondition;
using PredicateCondition = Ixtevo.RiaFramework.RiaFilter.PredicateCondition;
using Operator = Ixtevo.RiaFramework.RiaFilter.Operator;
using SelectElementsDialogModel = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectElementsDialogModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(900)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class SpecHierarchyCommandsCreateSpecHierarchiesCommand : GenericExecuteWithDialogCmd<SelectElementsDialogModel>
  {
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowserForSelectElements";

    /// <summary>
    /// This key is used both to preload the dialog and to save the last choice. It differs from the
    /// Specification command's key, so each command keeps its own remembered location.
    /// </summary>
    public const string SETTING_KEY = "SpecHierarchyCommandsAssignRequirementsSetting";

    /// <summary>
    /// A lazy iterator, so a fresh QueryBrowserInfoModel is built each time the sequence is
    /// enumerated. InitNew runs before the preload properties are set on it.
    /// </summary>
    private IEnumerable<ViewModel> GetInputViewModels( ViewModel contextViewModel )
    {
      var inputModel = new QueryBrowserInfoModel();
      inputModel.InitNew();
      inputModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
      inputModel.EntityToPreloadSettingKey = SETTING_KEY;
      inputModel.LoadPreloadedEntityChildren = true;
      yield return inputModel;
    }


    public override SelectElementsDialogModel QueryDialog( ViewModel contextViewModel )
    {
      IEnumerable<ViewModel> inputViewModels = GetInputViewModels( contextViewModel );
      IEnumerable<Filter> filters = GetFilters( contextViewModel );
      IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh( contextViewModel, null );

      // The result is cast directly, so a result of any other type throws InvalidCastException
      // here.
      var dialogModel = (SelectElementsDialogModel) ViewModelService.ExecuteOperation( ModelServiceId, OperationId, contextViewModel, inputViewModels, filters, viewModelsToRefresh, false );

      // If SetupDialog throws, the half-configured dialog model is disposed through
      // OnDisposeDialog. The exception is then rethrown, so no caller receives it.
      try
      {
        SetupDialog( contextViewModel, dialogModel );
        return dialogModel;
      }
      catch
      {
        OnDisposeDialog( dialogModel );
        throw;
      }
    }

    public override ViewModel Execute( ViewModel contextViewModel, SelectElementsDialogModel dialogModel, bool executeAsync )
    {
      if( dialogModel.SelectedElements.Any() )
      {
        // The filter matches the exact runtime type name, so packages and subclasses are dropped.
        // Where is lazy: the operation and FirstOrDefault each re-run it over SelectedElements. If
        // nothing matches, AddSpecHierarchies still gets an empty sequence and SaveSettings gets
        // null.
        var systemRequirementViewModels = dialogModel.SelectedElements.Where( vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel" );
        ViewModelService.ExecuteOperation( "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfDropService", "AddSpecHierarchies", contextViewModel, systemRequirementViewModels, Enumerable.Empty<ViewModel>(), false );
        SaveSettings( systemRequirementViewModels.FirstOrDefault() );
      }
      return null;
    }

    /// <summary>
    /// Saves nothing for a null selection or one without a ParentViewModel. Otherwise it stores the
    /// selection under SETTING_KEY.
    /// </summary>
    private void SaveSettings( ViewModel selectedViewModel )
    {
      if( ( selectedViewModel != null ) && ( selectedViewModel.ParentViewModel != null ) )
      {
        SelectElementSettingsService.SaveAsync( selectedViewModel, SETTING_KEY );
      }
    }

    protected override void SetupDialog( ViewModel contextViewModel, SelectElementsDialogModel dialogModel )
    {
      // The browser is expanded to the preloaded entity and its children only when the dialog
      // reports one.
      if( dialogModel.PreloadedEntityId != null )
      {
        BrowserService.ExpandSelectElementBrowserWithChildren( dialogModel, dialogModel.PreloadedEntityId );
      }

      // Only SystemRequirementViewModel instances are accepted as valid choices in the dialog.
      dialogModel.AddValidViewModelTypeFullName( "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel" );
    }

    /// <summary>
    /// The elements filter keeps IElements that are packages OR Requirements. The package filter
    /// keeps only packages with an element in their hierarchy that has the stereotype
    /// "Requirement". Both filters apply to every collection ("*").
    /// </summary>
    protected IEnumerable<Filter> GetFilters( ViewModel contextViewModel )
    {
      var contextPackageFilter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
        CollectionName = "*",
        Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Requirement" }
      };

      var elementsFilter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
        Condition = new CombinedCondition()
                    .AddSubCondition( new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" } )
                    .AddSubCondition( new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", CombinationOperatorToPreviousCondition = Operator.OR } )
      };

      return new[] { elementsFilter, contextPackageFilter };
    }

    /// <summary>
    /// The input view model is ignored; QueryDialog passes null. Only the context view model is
    /// refreshed after the operation.
    /// </summary>
    protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel, SelectElementsDialogModel inputViewModel )
    {
      return new List<ViewModel> { contextViewModel };
    }
  }
}
