/*
 * Lets the user pick a target package for an Azure REST API configuration through the browser's
 * element-or-activity selection dialog. QueryDialog builds that dialog by calling the browser
 * service's query operation with a filter that admits only packages. It also preloads and expands
 * the package already chosen, if any. Execute shows the dialog and, when it is confirmed,
 * ProcessSelection copies the chosen package's id and name onto the configuration model.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Collections.Generic;
    using System.Linq;

    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class AzureRestApiConfigurationDialogSelectTargetPackageCommand : SelectFromDialogAndProcessCmd<AzureRestApiConfigurationDialogModel, SelectElementOrActivityDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementOrActivity"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(AzureRestApiConfigurationDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // Only a SystemPackageViewModel selection is taken. Any other element type, or no
            // selection, leaves the current target package as it was.
            SystemPackageViewModel pkg = dialogModel.SelectedElement as SystemPackageViewModel;
            if (pkg != null)
            {
                contextViewModel.TargetPackageId = pkg.EntityId;
                contextViewModel.TargetPackageName = pkg.Name;
            }

            // The selection is written straight into the context model, so no view models are
            // returned.
            return null;
        }

        public override void Execute(AzureRestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            SelectElementOrActivityDialogModel dialogModel = QueryDialog(contextViewModel);
            dialogModel.IsResetDisabled = true;

            // Processing runs only when ShowDialog returns true; otherwise the configuration model
            // is left untouched.
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                ProcessSelection(contextViewModel, dialogModel);
            }
        }

        public override SelectElementOrActivityDialogModel QueryDialog(AzureRestApiConfigurationDialogModel contextViewModel)
        {
            QueryBrowserInfoModel queryModel = new QueryBrowserInfoModel();
            // TargetPackageId is null for a configuration that has no package yet. When it is set,
            // the browser can open at the current choice. It is assigned before InitNew is called.
            queryModel.PreLoadedEntityId = contextViewModel.TargetPackageId;
            queryModel.InitNew();
            var dialogModel = (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    queryModel,
                    new Filter[] { GetTypeFilter() },
                    Enumerable.Empty<ViewModel>()
                );

            // Expansion is skipped when no package has been chosen, since there is no id to expand
            // to.
            if(contextViewModel.TargetPackageId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.TargetPackageId);
            }

            return dialogModel;
        }

        private static Filter GetTypeFilter()
        {
            // The filter targets IElement items in every collection ("*") and narrows them with an
            // IsOfType predicate on IPackage, so only packages can be selected.
            Filter filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";
            filter.Condition = new CombinedCondition();
            (filter.Condition as CombinedCondition).AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });

            return filter;
        }
    }
}
