/*
 * Write-access command for Specification entities that creates spec hierarchies from chosen system
 * requirements. It follows the same steps as the SpecHierarchy variant but uses its own settings
 * key. QueryDialog builds a SelectElementsDialogModel through BrowserService's
 * QueryBrowserForSelectElements, preloaded from the owner entity and the last saved choice.
 * Execute sends the SystemRequirementViewModels among the selections to ReqIfDropService's
 * AddSpecHierarchies, then remembers the first one for the next dialog.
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

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(1000)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class SpecificationCommandsCreateSpecHierarchiesCommand : GenericExecuteWithDialogCmd<SelectElementsDialogModel>
  {
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowserForSelectElements";

    /// <summary>
    /// Read as EntityToPreloadSettingKey when querying and written by SaveSettings, so the dialog
    /// reopens near the last chosen requirement.
    /// </summary>
    public const string SETTING_KEY = "SpecificationCommandsAssignRequirementsSetting";

    /// <summary>
    /// yield makes this deferred. The QueryBrowserInfoModel is created and initialized with InitNew
    /// only when the operation enumerates the sequence, and again on each later enumeration.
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

      // A result that is not a SelectElementsDialogModel makes the direct cast throw
      // InvalidCastException.
      var dialogModel = (SelectElementsDialogModel) ViewModelService.ExecuteOperation( ModelServiceId, OperationId, contextViewModel, inputViewModels, filters, viewModelsToRefresh, false );

      // A failure in SetupDialog disposes the dialog model before the exception is rethrown, so
      // the model does not outlive the failed setup.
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
        // Only elements whose runtime type name is exactly SystemRequirementViewModel pass; other
        // types and subclasses are dropped. The lazy query is evaluated again by FirstOrDefault.
        // With no matches, the operation still runs on an empty sequence and nothing is saved.
        var systemRequirementViewModels = dialogModel.SelectedElements.Where( vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel" );
        ViewModelService.ExecuteOperation( "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfDropService", "AddSpecHierarchies", contextViewModel, systemRequirementViewModels, Enumerable.Empty<ViewModel>(), false );
        SaveSettings( systemRequirementViewModels.FirstOrDefault() );
      }
      return null;
    }

    /// <summary>
    /// A null selection or one without a ParentViewModel is not saved.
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
      // The dialog is expanded to its preloaded entity's children only when PreloadedEntityId is
      // set.
      if( dialogModel.PreloadedEntityId != null )
      {
        BrowserService.ExpandSelectElementBrowserWithChildren( dialogModel, dialogModel.PreloadedEntityId );
      }

      // Limits the valid choices in the dialog to SystemRequirementViewModel instances.
      dialogModel.AddValidViewModelTypeFullName( "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel" );
    }

    /// <summary>
    /// Returns two filters, the elements filter first. One keeps IElements that are IPackage OR
    /// Requirement. The other keeps only packages whose hierarchy has an element with stereotype
    /// "Requirement".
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
    /// QueryDialog passes null for the input view model, which is ignored here; the context view
    /// model is the only one refreshed.
    /// </summary>
    protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel, SelectElementsDialogModel inputViewModel )
    {
      return new List<ViewModel> { contextViewModel };
    }
  }
}
