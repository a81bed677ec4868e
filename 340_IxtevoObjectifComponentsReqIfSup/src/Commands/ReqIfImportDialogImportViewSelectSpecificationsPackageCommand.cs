/*
 * Lets the user choose the package for imported specifications. A browser dialog limited to
 * packages is obtained from the core browser service, configured to require exactly write access,
 * and shown modally. When it is confirmed, the chosen package becomes the specifications package.
 * It also becomes the default for each of the other four package slots that have not been set yet.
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
      [CommandPosition(1500)]
      [CommandRequiredAccessRight(AccessKind.Read)]
   public class ReqIfImportDialogImportViewSelectSpecificationsPackageCommand : ExecuteCmd<ReqIfImportDialogImportViewModel>
   {
      /// <summary>
      /// Execute passes ModelServiceId and OperationId to ExecuteOperation to obtain the browser
      /// dialog view model.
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
      /// The list holds only the import view, so only that view is refreshed when the query
      /// completes.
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

            // Restricts the browser to elements of type IPackage in any collection, using a
            // combined condition with one predicate.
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
            // Reset is unavailable in this dialog. Only packages whose access kind is exactly
            // Write can be chosen, since CheckEqual is true.
            selectDialogView.IsResetDisabled = true;
            selectDialogView.RequiredAccessKind = AccessKind.Write;
            selectDialogView.RequiredAccessKindCheckEqual = true;
            // The wait cursor is cleared before ShowDialog blocks for user input. The later reset
            // in the finally block covers failures before this point.
            ViewModelService.CursorService.ResetOverrideCursor();
            if (ViewModelService.ViewService.ShowDialog(selectDialogView, contextView))
            {
               // When the selection is missing or of another type, the cast yields null. The
               // specifications package is then cleared to a null id and an empty name.
               SystemPackageViewModel specificationsPackage = selectDialogView.SelectedElement as SystemPackageViewModel;
               if (specificationsPackage == null)
               {
                  this.SetPackageIds(contextViewModel, null, string.Empty);
               }
               else
               {
                  this.SetPackageIds(contextViewModel, specificationsPackage.EntityId, specificationsPackage.Name);
               }
            }
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      /// <summary>
      /// Overwrites the specifications slot, then copies the same package only into slots whose id
      /// is still null. Example: relation groups holds P1 and the user picks P4. Specifications
      /// becomes P4, relation groups keeps P1, and the empty statemachines, requirements and
      /// exchange slots become P4.
      /// </summary>
      private void SetPackageIds(ReqIfImportDialogImportViewModel importView, RiaViewData.EntityId packageId, string packageName)
      {
         importView.SpecificationsPackageId = packageId;
         importView.SpecificationsPackageName = packageName;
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
         if (importView.RelationGroupsPackageId == null)
         {
            importView.RelationGroupsPackageId = packageId;
            importView.RelationGroupsPackageName = packageName;
         }
         if (importView.ReqIfExchangePackageId == null)
         {
            importView.ReqIfExchangePackageId = packageId;
            importView.ReqIfExchangePackageName = packageName;
         }
      }
   }
}
