/*
 * Lets the user pick the architecture component of a use case from a browser dialog and writes the
 * choice back into the UseCaseDialogModel. The SelectFromDialogAndProcessCmd base is fed by these
 * overrides. GetInputViewModels preloads the current component, GetFilters limits which browser
 * entries appear, and SetupDialog restricts valid selections to system packages. ProcessSelection
 * copies the result into the dialog model. The browser is queried through the browser service with
 * the "QueryBrowser" operation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Requires only list access to run.
    /// </summary>
    [CommandPosition( 4100 )]
    [CommandRequiredAccessRight( AccessKind.List )]
    [IsSessionContextIndependent]
    public class UseCaseDialogSelectArchitectureComponentCommand : SelectFromDialogAndProcessCmd<UseCaseDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels( UseCaseDialogModel contextViewModel )
        {
            // With a component already chosen, the browser query is seeded with its id; otherwise
            // the base inputs are used.
            if( contextViewModel.ArchitectureComponentId != null )
            {
                var inputViewModels = new List<ViewModel> { new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.ArchitectureComponentId } };
                // The single info model is initialised as new before it is handed to the base.
                inputViewModels.First().InitNew();

                return inputViewModels;
            }

            return base.GetInputViewModels( contextViewModel );
        }

        public override IEnumerable<ViewModel> ProcessSelection( UseCaseDialogModel contextViewModel, SelectElementDialogModel dialogModel )
        {
            // A null selection is treated as clearing the link.
            var architecturePackageModel = dialogModel.SelectedElement;
            if( architecturePackageModel != null )
            {
                // An invalid selection reports a localized type-mismatch error and returns without
                // touching the existing id or name.
                if( !dialogModel.SelectionIsValid )
                {
                    ErrorProvider.Instance.AddError( new GeneralError( LocalizationService.BuildMessage( "UseCaseComponent_Exceptions_ArchitecturePackageTypeMismatch" ), string.Empty ) );
                    return null;
                }

                // The id is stored for any valid selection, but the name is updated only when the
                // element is a SystemPackageViewModel, so other valid types keep the previous
                // name.
                contextViewModel.ArchitectureComponentId = architecturePackageModel.EntityId;
                var selectedArchitecturePackageModel = architecturePackageModel as SystemPackageViewModel;
                if( selectedArchitecturePackageModel != null )
                {
                    contextViewModel.ArchitectureComponentName = selectedArchitecturePackageModel.Name;
                }
            }
            else
            {
                // Clearing both fields keeps id and name consistent when nothing is selected.
                contextViewModel.ArchitectureComponentId = null;
                contextViewModel.ArchitectureComponentName = null;
            }

            // Returns null on every path; the outcome lives in the changed dialog model.
            return null;
        }

        protected override void SetupDialog( UseCaseDialogModel contextViewModel, SelectElementDialogModel dialogModel )
        {
            // Only SystemPackageViewModel entries count as valid, and "Architecture|Package" is
            // set as the accepted stereotype hierarchy.
            dialogModel.AddValidViewModelType( typeof( SystemPackageViewModel ) );
            dialogModel.AcceptedStereotypeHierarchy = "Architecture|Package";
            if( dialogModel.PreloadedEntityId != null )
            {
                // When the dialog carries a preloaded entity, the browser is expanded down to it.
                BrowserService.ExpandSelectElementBrowser( dialogModel, dialogModel.PreloadedEntityId );
            }
        }

        protected override IEnumerable<Filter> GetFilters( UseCaseDialogModel contextViewModel )
        {
            // Setup select architecture component filter
            var architectureFilter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CollectionName = "Packages" };
            // Keeps entries of the "Packages" collection of an IPackage context when any element
            // in their hierarchy has the "Architecture" stereotype.
            architectureFilter.Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = "Architecture" };

            // Applies to every collection ("*") of IElement contexts.
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            // Sub-conditions are chained in the order added: IsOfType IPackage, then OR IsOfType
            // Pattern, then AND IsElementInPatternHierarchy.
            var innerPackageCondition = new CombinedCondition();
            innerPackageCondition.AddSubCondition( new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" } );
            innerPackageCondition.AddSubCondition( new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            } );
            // Uses the id of the use case's owner entity as the pattern hierarchy parameter;
            // Negate false keeps the predicate as it is.
            innerPackageCondition.AddSubCondition( new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = false
            } );
            packageFilter.Condition = innerPackageCondition;

            // Return all filter
            return new[] { packageFilter, architectureFilter };
        }

        public override void Execute( UseCaseDialogModel contextViewModel, object contextView )
        {
            base.Execute( contextViewModel, contextView );
        }

        public override SelectElementDialogModel QueryDialog( UseCaseDialogModel contextViewModel )
        {
            // Delegates with true as the extra base argument.
            return base.QueryDialog( contextViewModel, true );
        }
    }
}
