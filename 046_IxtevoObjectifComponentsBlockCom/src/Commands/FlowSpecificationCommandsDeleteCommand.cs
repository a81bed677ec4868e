/*
 * Deletes a flow specification only when nothing else uses it. DeleteViewModel builds a
 * SimpleElementViewModel for DevianceContextEntityId and runs the BlockService GetElementUsages
 * operation on it. If any usage comes back, one localized error listing every user is reported and
 * nothing is deleted. Otherwise ViewModelService deletes that element model. The confirm caption
 * and question come from localization, with English defaults, and the name and reference lookups
 * all key on DevianceContextEntityId rather than on the passed view model's own identity.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
    [CommandPosition(200)]
    public class FlowSpecificationCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Only forwards to the base class, so whether the delete runs asynchronously is decided
        /// there.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A localized result starting with "@" is replaced by the built-in English caption.
            var result = LocalizationService.Localize("FlowSpecificationCommandsDeleteCommand_ConfirmCaption");

            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var result = LocalizationService.Localize("FlowSpecificationCommandsDeleteCommand_ConfirmQuestion");

            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // A FlowSpecificationNodeViewModel gives the name of its FlowSpecification; any other
            // view model falls back to TryGetName. For example, the default template and the name
            // "Pump" give "Are you sure you want to delete Pump?", and a null name gives
            // "...delete FlowSpecification?".
            var name = contextViewModel is FlowSpecificationNodeViewModel
                           ? (contextViewModel as FlowSpecificationNodeViewModel).FlowSpecification.Name
                           : contextViewModel.TryGetName();

            return string.Format(result, name ?? "FlowSpecification");
        }
        
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
        {
            // The element model is initialised from DevianceContextEntityId, not from
            // contextViewModel, so the usage query and the delete both act on that id.
            var elementViewModel = new CoreComponent.CoreViewModels.SimpleElementViewModel();
            elementViewModel.Init(DevianceContextEntityId, null);

            var elementUsages = GetElementUsages(elementViewModel);

            // A null result, either from the operation or from a failed cast, counts as no usages,
            // so the delete goes ahead.
            if (elementUsages != null && elementUsages.UsageEntries.Count > 0)
            {
                // An error is added and the method returns without deleting anything; no exception
                // reaches the caller.
                WriteFlowSpecificationUsagesError(@"FlowSpecification", elementUsages);
                return;
            }

            ViewModelService.DeleteViewModel(elementViewModel, executeAsync);
        }

        /// <summary>
        /// The operation is called with no owner or extra view models and false as its last flag;
        /// the "as" cast gives null if the result is of another type.
        /// </summary>
        private ElementUsageContextViewModel GetElementUsages(ViewModel element)
        {
            return ViewModelService.ExecuteOperation(
                        "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                        "GetElementUsages", element,
                        Enumerable.Empty<ViewModel>(),
                        Enumerable.Empty<ViewModel>(),
                        false) as ElementUsageContextViewModel;
        }

        /// <summary>
        /// Each entry becomes one phrase, with the owner part added only when ElementOwnerId is
        /// set, for example "Activity 'A' of Block 'B'" versus "Activity 'A'". The phrases are
        /// joined with ", " into the second message argument, and contextName is always the first.
        /// </summary>
        private void WriteFlowSpecificationUsagesError(string contextName, ElementUsageContextViewModel flowSpecificationUsages)
        {
            var usages = new List<string>();
            foreach(var usage in flowSpecificationUsages.UsageEntries)
            {
                if (usage.ElementOwnerId != null)
                {
                    usages.Add(string.Format("{0} '{1}' of {2} '{3}'",
                        usage.ElementStereoTypeName, usage.ElementName, usage.ElementOwnerStereoTypeName, usage.ElementOwnerName));
                }
                else
                {
                    usages.Add(string.Format("{0} '{1}'",
                        usage.ElementStereoTypeName, usage.ElementName));
                }
            }

            var arguments = new List<string>();
            arguments.Add(contextName);
            arguments.Add(string.Join(", ", usages));

            string errorMessage = LocalizationService.BuildMessage(
                "BlockComponent_Exceptions_CouldNotDeleteUsedFlowSpecification", arguments);

            // The message goes to the shared ErrorProvider as a GeneralError with an empty second
            // argument.
            ErrorProvider.Instance.AddError(new GeneralError(errorMessage, string.Empty));
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Enables the base class's reference check; the element name and references come from the
        /// two overrides beside it.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
