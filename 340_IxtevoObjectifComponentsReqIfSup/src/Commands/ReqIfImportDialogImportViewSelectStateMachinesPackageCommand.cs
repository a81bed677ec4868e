/*
 * Write-access command on the ReqIF import dialog that lets the user pick the package for state
 * machines. The base SelectFromDialogAndProcessCmd runs the flow. It queries BrowserService's
 * QueryBrowser operation with the filters from GetFilters, lets SetupDialog configure the
 * resulting select dialog, and passes the user's choice to ProcessSelection. The chosen package is
 * always stored as the state-machines target. It is also copied into the ReqIF-exchange,
 * requirements, relation-groups and specifications targets that are still unset, so a single pick
 * can seed every import target.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Filter = Ixtevo.RiaFramework.RiaFilter.Filter;
using PredicateCondition = Ixtevo.RiaFramework.RiaFilter.PredicateCondition;
using CombinedCondition = Ixtevo.RiaFramework.RiaFilter.CombinedCondition;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(1900)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ReqIfImportDialogImportViewSelectStateMachinesPackageCommand : SelectFromDialogAndProcessCmd<ReqIfImportDialogImportViewModel, SelectElementDialogModel>
  {
    #region SelectFromDialogAndProcessCmd overrides

    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowser";

    public override IEnumerable<ViewModel> ProcessSelection( ReqIfImportDialogImportViewModel contextViewModel, SelectElementDialogModel dialogModel )
    {
      // A selection that is null or not a SystemPackageViewModel becomes a null id and an empty
      // name. That clears the state-machines target. Targets already set are left alone, and the
      // ones still null stay null.
      var selectedPackage = dialogModel.SelectedElement as SystemPackageViewModel;
      if( selectedPackage == null )
      {
        SetPackageIds( contextViewModel, null, string.Empty );
      }
      else
      {
        SetPackageIds( contextViewModel, selectedPackage.EntityId, selectedPackage.Name );
      }
      // No view models are returned to the base command after processing.
      return null;
    }

    protected override void SetupDialog( ReqIfImportDialogImportViewModel contextViewModel, SelectElementDialogModel dialogModel )
    {
      // The dialog's reset is disabled, and it asks for Create and Write access with
      // RequiredAccessKindCheckEqual set.
      dialogModel.IsResetDisabled = true;
      dialogModel.RequiredAccessKind = AccessKind.Create | AccessKind.Write;
      dialogModel.RequiredAccessKindCheckEqual = true;
    }

    #endregion SelectFromDialogAndProcessCmd overrides

    /// <summary>
    /// Overwrites the state-machines id and name on every call. Each other target changes only
    /// while its id is null, and the name follows the id. Example: exchange already holds package A
    /// and the rest are null. Picking B gives state machines B, exchange A, and B for requirements,
    /// relation groups and specifications.
    /// </summary>
    private void SetPackageIds( ReqIfImportDialogImportViewModel importView, EntityId packageId, string packageName )
    {
      importView.StatemachinesPackageId = packageId;
      importView.StatemachinesPackageName = packageName;
      if( importView.ReqIfExchangePackageId == null )
      {
        importView.ReqIfExchangePackageId = packageId;
        importView.ReqIfExchangePackageName = packageName;
      }
      if( importView.RequirementsPackageId == null )
      {
        importView.RequirementsPackageId = packageId;
        importView.RequirementsPackageName = packageName;
      }
      if( importView.RelationGroupsPackageId == null )
      {
        importView.RelationGroupsPackageId = packageId;
        importView.RelationGroupsPackageName = packageName;
      }
      if( importView.SpecificationsPackageId == null )
      {
        importView.SpecificationsPackageId = packageId;
        importView.SpecificationsPackageName = packageName;
      }
    }

    #region ViewModelCommand overrides

    public override void Execute( ReqIfImportDialogImportViewModel contextViewModel, object contextView )
    {
      base.Execute( contextViewModel, contextView );
    }

    #endregion ViewModelCommand overrides

    #region GenericQueryDialogCmd overrides

    /// <summary>
    /// Yields one filter over IElement in every collection ("*"). Its combined condition holds a
    /// single IsOfType predicate for IPackage.
    /// </summary>
    protected override IEnumerable<Filter> GetFilters( ReqIfImportDialogImportViewModel contextViewModel )
    {
      yield return new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
        Condition = new CombinedCondition()
                    .AddSubCondition( new PredicateCondition
                    {
                      PredicateType = "IsOfType",
                      Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                    } )
      };
    }

    #endregion GenericQueryDialogCmd overrides
  }
}
