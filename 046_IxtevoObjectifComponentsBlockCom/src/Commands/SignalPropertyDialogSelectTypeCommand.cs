/*
 * Lets the user pick a block or block value type as the type of a signal property, then writes the
 * choice into the SignalPropertyDialogModel. It supplies the browser query, an element filter, a
 * package filter and an optional input view model carrying the current type. Its dialog setup
 * registers the two acceptable view model kinds. ProcessSelection checks the selected kind itself
 * rather than reading the dialog's validity flag.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SignalPropertyDialogSelectTypeCommand : SelectFromDialogAndProcessCmd<SignalPropertyDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Names the browser service; OperationId picks its QueryBrowser operation.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <summary>
        /// Packages are listed only when the hierarchy predicate finds an element with stereotype
        /// BlockValueType or Block. Elements pass if they are a package, block value type or block,
        /// with the last two ORed onto the first.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(SignalPropertyDialogModel contextViewModel)
        {
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = "BlockValueType,Block" }
            };

            var validElementsCondition = new CombinedCondition();
            validElementsCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            validElementsCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType", CombinationOperatorToPreviousCondition = Operator.OR });
            validElementsCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block", CombinationOperatorToPreviousCondition = Operator.OR });

            var validElementsFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = validElementsCondition
            };

            // The element filter comes first in the returned array and the package filter second.
            return new[] { validElementsFilter, packageFilter };
        }

        /// <summary>
        /// With an existing type id, returns one QueryBrowserInfoModel preloaded with it and
        /// initialised through InitNew(null); otherwise it falls back to the base inputs.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(SignalPropertyDialogModel contextViewModel)
        {
            if (contextViewModel.TypeId != null)
            {
                var list = new List<ViewModel>
                {
                    new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.TypeId }
                };
                list.FirstOrDefault().InitNew(null);
                return list;
            }
            return base.GetInputViewModels(contextViewModel);
        }

        /// <summary>
        /// Registers block and block value type view models as valid, and expands the browser to
        /// the preloaded entity when the dialog has one.
        /// </summary>
        protected override void SetupDialog(SignalPropertyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelType(typeof(BlockViewModel));
            dialogModel.AddValidViewModelType(typeof(BlockValueTypeViewModel));
            if (dialogModel.PreloadedEntityId != null)
            {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// No selection clears the type id and name. Any kind other than block or block value type
        /// adds a localized signal-type mismatch error and keeps the previous type. An accepted
        /// element stores its entity id and name, and the method returns null in every case.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(SignalPropertyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            ViewModel selectedViewModel = dialogModel.SelectedElement;
            if (selectedViewModel == null)
            {
                contextViewModel.TypeId = null;
                contextViewModel.SetTypeName(null);
            }
            else if (!(selectedViewModel is BlockViewModel) && !(selectedViewModel is BlockValueTypeViewModel))
            {
                string parameterRefused = LocalizationService.BuildMessage("BlockComponent_Exceptions_SignalTypeMismatch");
                ErrorProvider.Instance.AddError(new GeneralError(parameterRefused, String.Empty));
            }
            else
            {
                contextViewModel.TypeId = selectedViewModel.EntityId;
                // The name comes from whichever of the two concrete view models was chosen; for
                // example, a selected block named Engine passes Engine to SetTypeName.
                if (selectedViewModel is BlockViewModel)
                {
                    contextViewModel.SetTypeName((selectedViewModel as BlockViewModel).Name);
                }
                else if (selectedViewModel is BlockValueTypeViewModel)
                {
                    contextViewModel.SetTypeName((selectedViewModel as BlockValueTypeViewModel).Name);
                }
            }
            return null;
        }
    }
}
