/*
 * Deletes a cumulative flow diagram through the generic delete command. It supplies localized
 * confirmation texts and looks up the element name and references for the command's context
 * entity. Execution, async mode and CanExecute are passed straight to the base class. Only the
 * confirmation texts, the reference-check flag and the name lookups are specific to this command.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command CumulativeFlowDiagramCommandsDeleteCommand.
    /// </summary>  
    [CommandPosition(100)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")]
    public class CumulativeFlowDiagramCommandsDeleteCommand : GenericDeleteViewCmd
    {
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
            // The resource key is the class name plus a suffix, for example
            // "CumulativeFlowDiagramCommandsDeleteCommand_ConfirmCaption". Renaming the class
            // therefore changes the key that is looked up.
            return LocalizationService.Localize(nameof(CumulativeFlowDiagramCommandsDeleteCommand) + "_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize(nameof(CumulativeFlowDiagramCommandsDeleteCommand) + "_ConfirmQuestion");
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // This lookup and the reference lookup below both use DevianceContextEntityId, so the
            // name returned is that of the command's context entity.
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always true for this command, so deletion is requested with a check for references to
        /// the diagram.
        /// </summary>
        public override bool DeleteWithReferencesCheck { get { return true; } }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Fills both the element name and the list of references with their stereotypes
            // through the context view model's extension method.
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

    }
}
