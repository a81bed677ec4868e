/*
 * Lets the user choose the package for a requirements diagram lane from an element browser. The
 * overrides plug into SelectFromDialogAndProcessCmd. GetInputViewModels preloads the browser at
 * the current or owning package. GetFilters restricts entries to packages, and to patterns within
 * the diagram when there is one. SetupDialog accepts only system packages and expands to the
 * preloaded element. ProcessSelection writes the chosen package's id and name back to the lane
 * dialog, or clears them when nothing was chosen.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.NotDefined)]
    public class RequirementsDiagramLaneDialogSelectPackageCommand : SelectFromDialogAndProcessCmd<RequirementsDiagramLaneDialogModel,
        SelectElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryElementBrowserAndPreloadFirstInput";

        /// <summary>
        /// A non-null but invalid selection reports a type-mismatch error and leaves the package
        /// unchanged. No selection clears both PackageId and PackageName. Every path returns null,
        /// so the base class receives no view models from here.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(RequirementsDiagramLaneDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            var selected = dialogModel.SelectedElement;
            if (selected != null)
            {
                if (!dialogModel.SelectionIsValid)
                {
                    ErrorProvider.Instance.AddError(
                        new GeneralError(
                           LocalizationService.BuildMessage("UseCaseComponent_Exceptions_ArchitecturePackageTypeMismatch"),
                           string.Empty));
                    return null;
                }

                contextViewModel.PackageId = selected.EntityId;
                contextViewModel.PackageName = selected.TryGetName();
            }
            else
            {
                contextViewModel.PackageId = null;
                contextViewModel.PackageName = null;
            }
            return null;
        }

        public override void Execute(RequirementsDiagramLaneDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }


        /// <summary>
        /// Preloads the lane's PackageId, or else the diagram's owner. For example, a new lane on a
        /// diagram opens at the diagram's owning element. With neither available, the base inputs
        /// are used.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementsDiagramLaneDialogModel contextViewModel)
        {
            var packageId = contextViewModel.PackageId;
            if (packageId==null && contextViewModel.Diagram != null)
            {
                packageId = contextViewModel.Diagram.OwnerEntityId;
            }

            if (packageId != null)
            {
                var inputViewModels = new List<ViewModel>
                {
                    new QueryBrowserInfoModel
                    {
                        PreLoadedEntityId = packageId
                    }
                };
                // The single query model is initialised as new before it is returned as input.
                inputViewModels.First().InitNew();
                return inputViewModels;
            }

            return base.GetInputViewModels(contextViewModel);
        }

        protected override void SetupDialog(RequirementsDiagramLaneDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // SystemPackageViewModel is registered as a valid selection type, so other selections
            // fail the SelectionIsValid check in ProcessSelection.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel");

            if (dialogModel.PreloadedEntityId != null)
            {
                // Expands the browser tree to the preloaded element only when the dialog has one.
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// Always matches IPackage elements. When a diagram is set, it also adds Pattern with OR
        /// and IsElementInPatternHierarchy for the diagram's id with AND, in that order. How these
        /// combine is left to CombinedCondition.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(RequirementsDiagramLaneDialogModel contextViewModel)
        {
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            if (contextViewModel.Diagram != null)
            {
                condition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                condition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsElementInPatternHierarchy",
                    Param = contextViewModel.Diagram.EntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                    Negate = false
                });
            }

            packageFilter.Condition = condition;

            return new List<Filter> { packageFilter };
        }
    }
}
