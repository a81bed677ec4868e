/*
 * Lets the user pick file products in a select-elements browser and attaches each one to the
 * review dialog as a new attachment. The overrides of SelectFromDialogAndProcessCmd supply the
 * BrowserService operation, the query input, the dialog setup and the browser filters.
 * GetInputViewModel preloads the review's owner entity and names SETTING_KEY as the place where a
 * remembered element is stored. ProcessSelection creates one attachment per selected
 * FileProductViewModel and stores the first one under that same key, so a later browse can start
 * from it. The filters hide files that are already attached and containers whose children all
 * match the attached ids.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

[CommandRequiredAccessRight(AccessKind.Create)]
[CommandPosition(700)]
public class ReviewDialogAddAttachmentCommand : SelectFromDialogAndProcessCmd<ReviewDialogModel, SelectElementsDialogModel>
{
    /// <summary>
    /// Shared key: SaveSettings writes the last picked file under it, and GetInputViewModel passes
    /// it as EntityToPreloadSettingKey.
    /// </summary>
    private const string SETTING_KEY = "ReviewDialogAddReviewAttachmentSetting";

    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowserForSelectElements";

    public override IEnumerable<ViewModel> ProcessSelection(ReviewDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
    {
        // An empty selection returns at once, with no attachments created and no setting saved.
        if (!dialogModel.SelectedElements.Any()) return null;
  
        // Matches the exact full type name, so subclasses and any other selected types are
        // ignored. The query is lazy and is evaluated again by the foreach and by FirstOrDefault.
        var fileProductViewModels = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");

        foreach (var viewModel in fileProductViewModels)
        {
            var reviewAttachmentViewModel = contextViewModel.CreateItemInChildReviewAttachments(true);

            reviewAttachmentViewModel.FileProductId = viewModel.EntityId;
            // Name is read by reflection because the type is known here only by its name; if the
            // type has no public Name property, GetProperty returns null and this line throws.
            reviewAttachmentViewModel.FileProductName = (string)viewModel.GetType().GetProperty("Name").GetValue(viewModel, null);
        }

        // Only the first file is remembered; when no file products were selected this is null, and
        // SaveSettings does nothing.
        var fileViewModel = fileProductViewModels.FirstOrDefault();
        SaveSettings(fileViewModel);

        // Returns null on both paths; the new attachments exist only as children of the dialog
        // model.
        return null;
    }

    private void SaveSettings(ViewModel selectedViewModel)
    {
        // A setting is saved only for an element that has a parent view model. SaveAsync is not
        // awaited, so this method returns before the save finishes.
        if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
        {
            SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
        }
    }

    protected override void SetupDialog(ReviewDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
    {
        // When a preloaded entity is set, the browser is expanded down to it and its children.
        if (dialogModel.PreloadedEntityId != null)
        {
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
        }

        // Restricts valid picks to file product view models, the same type name that
        // ProcessSelection filters on.
        dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");
    }

    protected override ViewModel GetInputViewModel(ReviewDialogModel contextViewModel)
    {
        var queryBrowseInfoModel = new QueryBrowserInfoModel();
        // InitNew runs first, so the fields set below are not left at whatever InitNew would reset
        // them to.
        queryBrowseInfoModel.InitNew(null);
        // The browser starts at the review's owner entity and also loads that entity's children.
        queryBrowseInfoModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
        queryBrowseInfoModel.EntityToPreloadSettingKey = SETTING_KEY;
        queryBrowseInfoModel.LoadPreloadedEntityChildren = true;
        return queryBrowseInfoModel;
    }

    protected override IEnumerable<Filter> GetFilters(ReviewDialogModel contextViewModel)
    {
        // Collects the ids of the files already attached, which every filter below uses to exclude
        // them.
        var fileProductIds = contextViewModel.ChildReviewAttachments
            .Select(view => view.FileProductId.Id)
            .ToList();

        // For example, ids a and b give "a|b", and no attachments give an empty list string.
        var fileProductIdList = string.Join("|", fileProductIds);
        // Adds the "FileProduct?" prefix to the list, so ids a and b give "FileProduct?a|b" as the
        // parameter for ElementChildrenContainsAllIdsIn.
        var fileProductIdLists = $"{"FileProduct"}?{fileProductIdList}";

        // In the Packages collection of an IPackage, a package is kept when something in its
        // hierarchy has the FileProduct stereotype and it does not match
        // ElementChildrenContainsAllIdsIn for the attached ids.
        var secondFilter = new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            CollectionName = "Packages",
            Condition = new CombinedCondition
            {
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "FileProduct"
                    },
                    new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = fileProductIdLists,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true
                    },
            },
        };


        // Same two conditions as the package filter, applied to the DirectoryProducts collection
        // of an IPackage.
        var thirdFilter = new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            CollectionName = "DirectoryProducts",
            Condition = new CombinedCondition
            {
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "FileProduct"
                    },
                    new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = fileProductIdLists,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true
                    },
            },
        };

        // Same two conditions again, applied to the SubDirectoryProducts collection of a
        // DirectoryProduct.
        var fourthFilter = new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
            CollectionName = "SubDirectoryProducts",
            Condition = new CombinedCondition
            {
                    new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotype",
                        Param = "FileProduct"
                    },
                    new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = fileProductIdLists,
                        CombinationOperatorToPreviousCondition = Operator.AND,
                        Negate = true
                    },
            },
        };
        // Applies to every collection of any IElement. The conditions are joined in order by their
        // operators: package, directory or pattern types, AND inside the owner entity's pattern
        // hierarchy, OR a FileProduct, AND not one of the attached ids.
        var firstFilter = new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = new CombinedCondition
            {
                    new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                    },
                    new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                        CombinationOperatorToPreviousCondition = Operator.OR
                    },
                    new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                        CombinationOperatorToPreviousCondition = Operator.OR
                    },
                    new PredicateCondition
                    {
                        PredicateType = "IsElementInPatternHierarchy",
                        Negate = false,
                        Param = contextViewModel.OwnerEntityId.Id,
                        CombinationOperatorToPreviousCondition = Operator.AND
                    },

                    // Include FileProduct files
                    new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
                        CombinationOperatorToPreviousCondition = Operator.OR
                    },

                    // Exclude files already attached
                    new PredicateCondition
                    {
                        PredicateType = "ElementHasIdIn",
                        Param = fileProductIdList,
                        Negate = true,
                        CombinationOperatorToPreviousCondition = Operator.AND
                    }
            }
        };

        // The first filter goes first in the list, even though it is built last.
        return new List<Filter> { firstFilter, secondFilter, thirdFilter, fourthFilter };
    }
}
