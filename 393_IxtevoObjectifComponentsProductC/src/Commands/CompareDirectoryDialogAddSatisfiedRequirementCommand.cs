/*
 * Lets the user pick system requirements in an element browser and appends them to the
 * compare-directory dialog's satisfied requirements. The browser service is queried with the input
 * model and the filters built here. SetupDialog prepares the selection dialog, and
 * ProcessSelection turns each chosen requirement view model into a new satisfied-requirement
 * entry. One setting key both preloads the browser's starting entity and stores the first chosen
 * requirement afterward, so the next opening starts where the last selection was made.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
  [CommandPosition(1000)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class CompareDirectoryDialogAddSatisfiedRequirementCommand : SelectFromDialogAndProcessCmd<CompareDirectoryDialogModel, SelectElementsDialogModel>
  {
    /// <summary>
    /// Shared by the preload request in GetInputViewModel and by SaveSettings; changing it on one
    /// side only would stop the browser from reopening at the last used place.
    /// </summary>
    private const string SETTING_KEY = "CompareDirectoryDialogAddSatisfiedRequirementSetting";

    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForSelectElements"; }
    }

    protected override ViewModel GetInputViewModel( CompareDirectoryDialogModel contextViewModel )
    {
      // The input model asks for the entity stored under SETTING_KEY to be preloaded together with
      // its children; SetupDialog expands to that entity when the dialog reports one.
      QueryBrowserInfoModel queryBrowserModel = new QueryBrowserInfoModel();
      queryBrowserModel.InitNew( null );
      queryBrowserModel.EntityToPreloadSettingKey = SETTING_KEY;
      queryBrowserModel.LoadPreloadedEntityChildren = true;
      return queryBrowserModel;
    }

    protected override IEnumerable<Filter> GetFilters( CompareDirectoryDialogModel contextViewModel )
    {
      // Ids of the requirements already in the dialog, joined with '|' for the ElementHasIdIn
      // predicate; for ids A and B the parameter is "A|B".
      List<string> existingReqisIds = contextViewModel.SatisfiedRequirements.Select( view => view.RequirementId.Id ).ToList();
      string existingReqisString = string.Join( "|", existingReqisIds );

      Filter filter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
        CollectionName = "*"
      };
      filter.Condition = new PredicateCondition()
      {
        PredicateType = "AnyElementInHierarchyHasStereotype",
        Param = "Requirement"
      };

      Filter systemReqFilter = GetPatternRequirementFilter();

      Filter structureFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*"
      };
      // Each sub-condition is joined to the one added before it by its
      // CombinationOperatorToPreviousCondition, so insertion order matters: package type AND
      // pattern type, OR inside the owner's pattern hierarchy, AND requirement type, OR NOT among
      // the listed ids.
      CombinedCondition combinedCondition = new CombinedCondition();
      combinedCondition.AddSubCondition( new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
      } );
      combinedCondition.AddSubCondition( new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
        CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND
      } );
      combinedCondition.AddSubCondition( new PredicateCondition()
      {
        PredicateType = "IsElementInPatternHierarchy",
        Param = contextViewModel.OwnerEntityId.Id,
        CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR,
        Negate = false
      } );
      combinedCondition.AddSubCondition( new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
        CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND
      } );
      // Negated to exclude elements whose id is among the requirements already listed.
      combinedCondition.AddSubCondition( new PredicateCondition()
      {
        PredicateType = "ElementHasIdIn",
        Param = existingReqisString,
        CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR,
        Negate = true
      } );
      structureFilter.Condition = combinedCondition;

      return new Filter[] { structureFilter, filter, systemReqFilter };
    }

    /// <summary>
    /// Creates a filter to get Requirements defined in Patterns
    /// </summary>
    private Filter GetPatternRequirementFilter()
    {
      Filter filter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
        CollectionName = "*",
        Condition = new PredicateCondition()
        {
          PredicateType = "AnyElementInHierarchyHasStereotype",
          Param = "Requirement",
          CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND,
          Negate = false
        }
      };

      return filter;
    }

    protected override void SetupDialog( CompareDirectoryDialogModel contextViewModel, SelectElementsDialogModel dialogModel )
    {
      if ( dialogModel.PreloadedEntityId != null )
      {
        BrowserService.ExpandSelectElementBrowserWithChildren( dialogModel, dialogModel.PreloadedEntityId );
      }

      // Restricts which view model type the dialog accepts; ProcessSelection filters on the same
      // full type name.
      dialogModel.AddValidViewModelTypeFullName(
          "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel" );
    }

    public override IEnumerable<ViewModel> ProcessSelection( CompareDirectoryDialogModel contextViewModel, SelectElementsDialogModel dialogModel )
    {
      // With nothing selected there is nothing to add, and no setting is saved.
      if ( !dialogModel.SelectedElements.Any() )
      {
        return null;
      }

      // Matched by type name rather than by type; the query is lazy, so FirstOrDefault below
      // evaluates it again over SelectedElements.
      IEnumerable<ViewModel> selectedRequirements = dialogModel.SelectedElements.Where( vm =>
        vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel" );

      foreach ( ViewModel selectedRequirement in selectedRequirements )
      {
        // Each selected requirement gets a new entry created by the dialog model, which is then
        // filled from the selected view model.
        SatisfiedRequirementViewModel viewModel = contextViewModel.CreateItemInSatisfiedRequirements( true );
        viewModel.RequirementId = selectedRequirement.EntityId;
        var selectedRequirementType = selectedRequirement.GetType();
        // Read by reflection, so each selected view model must expose Name, StereoTypeId,
        // StereoTypeName, StereoTypeHierarchy and CurrentElementStateView with these types, or the
        // property lookup or the cast throws.
        viewModel.Name = ( string ) selectedRequirementType.GetProperty( "Name" ).GetValue( selectedRequirement, null );
        viewModel.StereoTypeId = ( EntityId ) selectedRequirementType.GetProperty( "StereoTypeId" ).GetValue( selectedRequirement, null );
        viewModel.StereoTypeName = ( string ) selectedRequirementType.GetProperty( "StereoTypeName" ).GetValue( selectedRequirement, null );
        viewModel.StereoTypeHierarchy = ( string ) selectedRequirementType.GetProperty( "StereoTypeHierarchy" ).GetValue( selectedRequirement, null );

        // State fields are set only when a matching state is found; otherwise the new entry keeps
        // the values it was created with.
        StateViewModel state = GetStateViewModel( selectedRequirementType.GetProperty( "CurrentElementStateView" ).GetValue( selectedRequirement, null ) as CurrentElementStateViewModel );
        if ( state != null )
        {
          viewModel.CurrentStateId = state.EntityId;
          viewModel.CurrentStateName = state.Name;
          viewModel.CurrentStateIcon = state.Icon;
        }
      }

      // Only the first chosen requirement is stored under SETTING_KEY; when no selected element
      // matched the type name, nothing is saved.
      SaveSettings( selectedRequirements.FirstOrDefault() );
      return null;
    }

    private static StateViewModel GetStateViewModel( CurrentElementStateViewModel elementState )
    {
      if ( elementState == null || elementState.CurrentStateId == null )
      {
        return null;
      }

      // Searches the states of every state machine available in the active context and takes the
      // first one whose id matches ignoring version, or null when none matches.
      return WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext().Cast<AvailableStateMachineViewModel>().SelectMany( cur => cur.States ).FirstOrDefault( state => elementState.CurrentStateId.EqualsIgnoreVersion( state.EntityId ) );
    }

    private void SaveSettings( ViewModel selectedViewModel )
    {
      // An element without a parent view model is not saved, so the stored preload location stays
      // as it was.
      if ( selectedViewModel != null && selectedViewModel.ParentViewModel != null )
      {
        SelectElementSettingsService.SaveAsync( selectedViewModel, SETTING_KEY );
      }
    }
  }
}
