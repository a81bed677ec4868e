namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Delete Command for Entity Planned System
    /// </summary>
    [CommandPositionAttribute(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
    public class PlannedSystemCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Get whether the command should be executed asynchronously.
        /// Default: Deferment after the corresponding configuration setting of the command.
        /// </summary>
        /// <param name="contextViewModel">Context on that the command was executed</param>
        /// <returns>Whether the command should be executed asynchronously</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel) 
        {
            // Behaviour comes from the configured default; the override exists only as an
            // extension point.
            return base.GetExecuteAsync(contextViewModel);
        }
        
        /// <summary>
        ///<see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand.CanExecute" /> for documentation.
        /// </summary>
        /// <param name="contextViewModel">Context on that the command was executed</param>
        /// <returns>Whether we can execute the command</returns>        
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        
        /// <summary>
        /// Command declared caption endet with "?".
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">View that triggered the command</param>
        /// <returns>Command confirmation caption</returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("PlannedSystemCommandsDeleteCommand_ConfirmCaption");
            // A leading "@" marks a key with no translation, so an English fallback text is used
            // instead.
            if (caption.StartsWith("@"))
            {
                caption = "Delete System";
            }
            return caption;
        }
        
        /// <summary>
        /// Command declared question endet with "?"; default: "Really &lt;commandlabel&gt; [&lt;contextviewmodellabel&gt;]?".
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">View that triggered the command</param>
        /// <returns>Command confirmation question</returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // Same untranslated-key fallback as for the caption; the question is shown before
            // deletion is confirmed.
            string question = LocalizationService.Localize("PlannedSystemCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the system?";
            }
            return question;
        }
        
        /// <summary>
        /// Executes the command and refreshes the view on the given context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">view that triggered the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView) 
        {
            base.Execute(contextViewModel, contextView);
        }
        
        /// <summary>
        /// Try to get the name of the element that is supposed to be deleted.
        /// Default: Use Context to determine name.
        /// </summary>
        /// <param name="contextViewModel">ViewModel representing the element</param>
        /// <param name="elementName">Name of the element</param>
        /// <returns>Whether elementName was successfully retrieved</returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is resolved from the context entity id and not from the view model's own
            // label, so revision-specific naming is handled by the extension.
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }
        
        /// <summary>
        /// Indicates whether the element should be checked for references before deletion. 
        /// <see cref="GenericDeleteViewCmd.TryGetElementNameAndReferences"/> must be implemented and return local or global references if this is set to true.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                // When this is true, deletion first lists the objects that still reference the
                // system, which lets the user see what would be affected before confirming.
                return true;
            }
        }
        
        /// <summary>
        ///<see cref="GenericDeleteViewCmd.DeleteWithReferencesCheck" /> for documentation.
        /// </summary>
        /// <param name="contextViewModel">ViewModel representing the element</param>
        /// <param name="elementName">(Optional) Name of the element</param>
        /// <param name="referenceNameWithStereoType">(Optional) Displayable names of objects referencing the element; ordered by name</param>
        /// <returns>Whether name and references of the element are available</returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Must return the referencing objects whenever DeleteWithReferencesCheck is true,
            // otherwise the reference check has nothing to show.
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
