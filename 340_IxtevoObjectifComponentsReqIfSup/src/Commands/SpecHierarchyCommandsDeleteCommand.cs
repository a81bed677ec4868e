using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyCommandsDeleteCommand.
    /// <see cref="SpecHierarchyCommandsDeleteCommand"/>
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
    public class SpecHierarchyCommandsDeleteCommand : GenericDeleteViewCmd
    {

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandDeleteCommand.
        /// </param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // This only delegates to the base; it is kept as an override point for asynchronous
            // behaviour.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandDeleteCommand.
        /// </param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandDeleteCommand.
        /// </param>
        /// <param name="contextView">
        /// ContextView of the delete command.
        /// </param>
        /// <returns>
        /// A confirm caption string
        /// </returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is taken as a missing localization, and a fixed English
            // text is used instead.
            var result = LocalizationService.Localize("SpecHierarchyViewDeleteCommand_ConfirmCaption");
            // The "as string" cast gives null for a non-string result, and StartsWith would then
            // throw.
            if (result.StartsWith("@"))
                result = "Delete Spec Hierarchy";
            return result;
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandDeleteCommand.
        /// </param>
        /// <param name="contextView">
        /// ContextView of the delete command.
        /// </param>
        /// <returns>
        /// A confirm question string.
        /// </returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // The same "@" rule applies: an unresolved key falls back to fixed English text.
            var result = LocalizationService.Localize("SpecHierarchyViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@"))
                result = "Are you sure you want to delete the spec hierarchy?";
            return result;
        }

        /// <summary>Method, to execute ReqIfSupportComponent.SpecificationHierarchyCommandDeleteCommand.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandDeleteCommand.
        /// </param>
        /// <param name="elementName">
        /// Out parameter for element address.
        /// </param>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is looked up for DevianceContextEntityId, so the deleted element may differ
            // from the context view model's own entity.
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }        

        /// <summary>
        /// With this true, the base command collects references first, so the user can see what
        /// still points at the hierarchy before deleting.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="elementName">
        /// Out parameter for element address.
        /// </param>
        /// <param name="referenceNameWithStereoType">
        /// Parameter to transport the stereo type and menu name of referenced element.
        /// </param>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // The out list carries the referencing elements with their stereotype and menu name
            // for the delete confirmation.
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
