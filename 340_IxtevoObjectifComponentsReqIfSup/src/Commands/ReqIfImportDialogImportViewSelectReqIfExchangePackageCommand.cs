/*
 * Lets the user choose the package that will hold the imported ReqIF exchange. The core browser
 * service builds a dialog restricted to packages, and the user must have exactly write access to
 * the chosen one. After the user confirms, the selection is stored as the exchange package. The
 * same package is also copied into the statemachines, requirements, relation groups and
 * specifications slots where those have no package yet.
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
      [CommandPosition(1400)]
      [CommandRequiredAccessRight(AccessKind.Read)]
   public class ReqIfImportDialogImportViewSelectReqIfExchangePackageCommand : ExecuteCmd<ReqIfImportDialogImportViewModel>
   {
      /// <summary>
      /// These two identifiers select the BrowserService QueryBrowser operation that Execute runs
      /// to build the selection dialog.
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
      /// The import view is the single view model refreshed by the query.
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

            // The filter accepts IPackage elements from every collection. The single predicate is
            // wrapped in a combined condition.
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
            // The dialog cannot be reset and offers only packages whose access kind equals Write,
            // because the equality check is switched on.
            selectDialogView.IsResetDisabled = true;
            selectDialogView.RequiredAccessKind = AccessKind.Write;
            selectDialogView.RequiredAccessKindCheckEqual = true;
            // The cursor is reset ahead of the modal dialog so selection happens with a normal
            // cursor. The finally block repeats the reset for paths that end in an exception.
            ViewModelService.CursorService.ResetOverrideCursor();
            if (ViewModelService.ViewService.ShowDialog(selectDialogView, contextView))
            {
               // A null result here means no SystemPackageViewModel was chosen. The exchange
               // package is then cleared rather than left at its old value.
               SystemPackageViewModel exchangePackage = selectDialogView.SelectedElement as SystemPackageViewModel;
               if (exchangePackage == null)
               {
                  this.SetPackageIds(contextViewModel, null, string.Empty);
               }
               else
               {
                  this.SetPackageIds(contextViewModel, exchangePackage.EntityId, exchangePackage.Name);
               }
            }
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      /// <summary>
      /// The exchange slot is set unconditionally, and each of the other four is set only while its
      /// id is null. Example: the specifications slot holds P1 and the user picks P3. The exchange
      /// package becomes P3 and specifications keeps P1. The statemachines, requirements and
      /// relation groups slots become P3 if they were empty.
      /// </summary>
      private void SetPackageIds(ReqIfImportDialogImportViewModel importView, RiaViewData.EntityId packageId, string packageName)
      {
         importView.ReqIfExchangePackageId = packageId;
         importView.ReqIfExchangePackageName = packageName;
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
         if (importView.SpecificationsPackageId == null)
         {
            importView.SpecificationsPackageId = packageId;
            importView.SpecificationsPackageName = packageName;
         }
      }
   }
}
