/*
 * Lets the user pick the package that an extension import targets. The base command sends a
 * QueryBrowser request to the browser service, using the current target as the preloaded entity.
 * It then shows a select-element dialog that accepts only system packages, with a filter that
 * keeps elements of package type. The chosen element's id and name are written back to the dialog
 * model, and the import command builds its entity context from that id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class ExtensionImportDialogSelectTargetPackageCommand : SelectFromDialogAndProcessCmd<ExtensionImportDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId 
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }
        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <summary>
        /// The query preloads the current TargetPackageId without loading its children, so the
        /// browser starts at the current target.
        /// </summary>
        protected override ViewModel GetInputViewModel(ExtensionImportDialogModel contextViewModel)
        {
            QueryBrowserInfoModel queryViewModel = new QueryBrowserInfoModel();
            queryViewModel.InitNew();
            queryViewModel.PreLoadedEntityId = contextViewModel.TargetPackageId;
            queryViewModel.LoadPreloadedEntityChildren = false;
            return queryViewModel;
        }

        protected override void SetupDialog(ExtensionImportDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only SystemPackageViewModel elements count as a valid selection. Reset is disabled
            // in the dialog.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel");
            dialogModel.IsResetDisabled = true;
            if (dialogModel.PreloadedEntityId != null)
            {
                // remark: Since the expand of a node is asynchronous, we need to send all required packages by one query.
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ExtensionImportDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // If nothing is selected, the target id and name are cleared. Both paths return null,
            // so no further view models are processed.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.TargetPackageId = null;
                contextViewModel.TargetPackageName = null;
                return null;
            }

            contextViewModel.TargetPackageId = dialogModel.SelectedElement.EntityId;
            // The name is read with TryGetName from the selected element.
            contextViewModel.TargetPackageName = dialogModel.SelectedElement.TryGetName();
            return null;
        }

        /// <summary>
        /// One filter is produced lazily by yield. It applies to all collections ("*") of IElement
        /// and keeps only elements for which IsOfType IPackage holds, because Negate is false.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ExtensionImportDialogModel contextViewModel)
        {
            var navFilter = new Filter();
            navFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            navFilter.CollectionName = "*";
            var combinedCondition = new CombinedCondition();
            navFilter.Condition = combinedCondition;
            combinedCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    Negate = false
                });
            yield return navFilter;
        }
    }
}
