/*
 * Lets the user choose the target package for imported relation groups. A package-only browser
 * dialog is queried from the core browser service and shown modally, and it accepts only packages
 * with exactly write access. On confirmation the selection becomes the relation groups package.
 * Any of the other four package slots that are still empty are filled with the same package.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
      [CommandPosition(1600)]
      [CommandRequiredAccessRight(AccessKind.Read)]
   public class ReqIfImportDialogImportViewSelectRelationGroupsPackageCommand : ExecuteCmd<ReqIfImportDialogImportViewModel>
   {
      /// <summary>
      /// ModelServiceId and OperationId together name the browser query that Execute sends to
      /// ViewModelService.ExecuteOperation.
      /// </summary>
      protected override string ModelServiceId
      {
         get
         {
            return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
         }
      }

      protected override string OperationId
      {
         get
         {
            return "QueryBrowser";
         }
      }

      /// <summary>
      /// Only the import view itself is refreshed after the browser query.
      /// </summary>
      protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(ReqIfImportDialogImportViewModel contextViewModel)
      {
         return new System.Collections.Generic.List<ViewModel>
         {
            contextViewModel
         };
      }

      protected override bool GetExecuteAsync(ReqIfImportDialogImportViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override void Execute(ReqIfImportDialogImportViewModel contextViewModel, object contextView)
      {
         try
         {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ReqIfImportDialogImportViewModel));

            bool executeAsync = GetExecuteAsync(contextViewModel);
            System.Collections.Generic.List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // Matches elements in any collection ("*") that are of type IPackage. The combined
            // condition holds just that one predicate.
            var browserFilter = new RiaFilter.Filter();
            browserFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            browserFilter.CollectionName = "*";
            var cnd = new RiaFilter.CombinedCondition();
            cnd.AddSubCondition(new RiaFilter.PredicateCondition
            {
               PredicateType = "IsOfType",
               Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            browserFilter.Condition = cnd;

            SelectElementDialogModel selectDialogView = (SelectElementDialogModel)ViewModelService.ExecuteOperation(
                this.ModelServiceId,
                this.OperationId,
                contextViewModel,
                contextViewModel,
                new RiaFilter.Filter[] { browserFilter }, viewModelsToRefresh, executeAsync, null
            );
            // Reset is disabled and the dialog is set to require write access. With
            // RequiredAccessKindCheckEqual true, the access kind must equal Write rather than
            // merely reach it.
            selectDialogView.IsResetDisabled = true;
            selectDialogView.RequiredAccessKind = AccessKind.Write;
            selectDialogView.RequiredAccessKindCheckEqual = true;
            // The wait cursor is dropped before the modal dialog opens, so the user does not
            // choose under a busy cursor. The finally block resets it again, which covers
            // exceptions raised earlier.
            ViewModelService.CursorService.ResetOverrideCursor();
            if (ViewModelService.ViewService.ShowDialog(selectDialogView, contextView))
            {
               // The "as" cast gives null when nothing is selected or the selection is not a
               // SystemPackageViewModel. In that case the relation groups package is cleared to a
               // null id and an empty name.
               SystemPackageViewModel relationGroupsPackage = selectDialogView.SelectedElement as SystemPackageViewModel;
               if (relationGroupsPackage == null)
               {
                  this.SetPackageIds(contextViewModel, null, string.Empty);
               }
               else
               {
                  this.SetPackageIds(contextViewModel, relationGroupsPackage.EntityId, relationGroupsPackage.Name);
               }
            }
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      /// <summary>
      /// Always overwrites the relation groups slot, but fills the other slots only where their id
      /// is null. Example: Requirements already holds P1 and the user picks P2. Relation groups
      /// becomes P2, Requirements stays P1, and the empty statemachines, specifications and
      /// exchange slots become P2. With a null id, the empty slots stay null but their names are
      /// set to empty.
      /// </summary>
      private void SetPackageIds(ReqIfImportDialogImportViewModel importView, RiaViewData.EntityId packageId, string packageName)
      {
         importView.RelationGroupsPackageId = packageId;
         importView.RelationGroupsPackageName = packageName;
         if (importView.StatemachinesPackageId == null)
         {
            importView.StatemachinesPackageId = packageId;
            importView.StatemachinesPackageName = packageName;
         }
         if (importView.RequirementsPackageId == null)
         {
            importView.RequirementsPackageId = packageId;
            importView.RequirementsPackageName = packageName;
         }
         if (importView.SpecificationsPackageId == null)
         {
            importView.SpecificationsPackageId = packageId;
            importView.SpecificationsPackageName = packageName;
         }
         if (importView.ReqIfExchangePackageId == null)
         {
            importView.ReqIfExchangePackageId = packageId;
            importView.ReqIfExchangePackageName = packageName;
         }
      }
   }
}
