/*
 * Lets the user choose the package that Word imports go into. It supplies hooks to
 * SelectFromDialogAndProcessCmd: browser filters that keep only packages, dialog setup requiring
 * Create access, an input model that preloads the current package, and selection processing. The
 * chosen package's id and name are stored on the imports view model, or both are cleared when the
 * choice is not a package.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;

[CommandPosition(800)]
[CommandRequiredAccessRight(AccessKind.Create)]
public class ImportRequirementsFromWordImportsViewSelectPackageCommand : SelectFromDialogAndProcessCmd<ImportRequirementsFromWordImportsViewModel, SelectElementDialogModel>
{
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowser";

    private string PackageEntityTypeId => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";


    /// <summary>
    /// A single filter over IElement in every collection ("*") that keeps only elements passing
    /// IsOfType with the package entity type id.
    /// </summary>
    protected override IEnumerable<Filter> GetFilters(ImportRequirementsFromWordImportsViewModel contextViewModel)
    {
        yield return new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = PackageEntityTypeId,
            },
        };
    }

    protected override void SetupDialog(ImportRequirementsFromWordImportsViewModel contextViewModel, SelectElementDialogModel dialogModel)
    {
        // The dialog only offers targets on which the user holds Create access.
        dialogModel.SetRequiredAccessKind(AccessKind.Create, true);

        // The browser is pre-expanded to the current package only when one is set and it still
        // grants Create access.
        if (contextViewModel.SelectedPackageId != null && contextViewModel.SelectedPackageId.HasCreateAccessKind())
        {
            BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.SelectedPackageId);
        }
    }

    protected override ViewModel GetInputViewModel(ImportRequirementsFromWordImportsViewModel contextViewModel)
    {
        // The browser query preloads the currently selected package. A null SelectedPackageId is
        // passed through unchanged.
        var queryBrowserInfoModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.SelectedPackageId };
        queryBrowserInfoModel.InitNew(null);
        return queryBrowserInfoModel;
    }

    public override IEnumerable<ViewModel> ProcessSelection(ImportRequirementsFromWordImportsViewModel contextViewModel, SelectElementDialogModel dialogModel)
    {
        var selectedElement = dialogModel.SelectedElement;

        // A missing selection, a selection without an EntityId, or an entity of another type all
        // clear both fields. This way a previous choice does not linger after a non-package pick.
        if (selectedElement == null ||
            selectedElement.EntityId == null ||
            selectedElement.EntityId.EntityTypeId != PackageEntityTypeId)
        {
            contextViewModel.SelectedPackageId = null;
            contextViewModel.SelectedPackageName = null;
            return null;
        }

        contextViewModel.SelectedPackageId = selectedElement.EntityId;
        contextViewModel.SelectedPackageName = selectedElement.TryGetName();

        // No view models are yielded on either path; the result lives only on contextViewModel.
        return null;
    }
}
