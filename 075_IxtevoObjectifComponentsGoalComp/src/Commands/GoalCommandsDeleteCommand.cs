using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Provides a command for deleting a Goal.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandPosition(200)]
    public class GoalCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Gets a value indicating whether the command should be executing asynchronously.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <returns></returns> 
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Returns the base decision unchanged; the delete confirmation and the reference check
            // both run inside the base Execute.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Gets the default delete confirm caption for the specified Goal.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        protected override string GetConfirmCaption(ViewModel contextViewModel,
            object contextView)
        {
            // get the default delete confirm caption for the specified Goal
            var deleteConfirmCaption = LocalizationService.Localize("GoalCommandsDeleteCommand_ConfirmCaption");
            // A leading "@" is treated as a sign that the key was not found, so the fixed English
            // caption is used in its place.
            if (deleteConfirmCaption.StartsWith("@"))
            {
                // use the default delete confirm caption for Goal
                deleteConfirmCaption = "Delete Goal";
            }

            // Never empty when the key is missing, because the fallback text replaces the "@"
            // result.
            return deleteConfirmCaption;
        }

        /// <summary>
        /// Gets the default delete confirm question for the specified Goal.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        protected override string GetConfirmQuestion(ViewModel contextViewModel,
            object contextView)
        {
            // get the default confirm question for the specified Goal
            var deleteConfirmQuestion = LocalizationService.Localize("GoalCommandsDeleteCommand_ConfirmQuestion");
            // The same "@" rule as for the caption; only the question text falls back here, not
            // the element name.
            if (deleteConfirmQuestion.StartsWith("@"))
            {
                // use the default delete confirm question for Goal
                deleteConfirmQuestion = "Are you sure you want to delete the goal?";
            }

            // The returned text is shown in the confirmation dialog that the base delete command
            // raises before anything is removed.
            return deleteConfirmQuestion;
        }

        /// <summary>
        /// Executes the Goal Delete command.
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel.</param>
        /// <param name="contextView">The contextView.</param>
        public override void Execute(ViewModel contextViewModel,
            object contextView)
        {
            // The base class asks for confirmation, runs the reference check because
            // DeleteWithReferencesCheck is true, and only then deletes.
            base.Execute(contextViewModel, contextView);
        }

        #region ViewModelCommand Implementation
        /// <summary>
        /// Gets the element name used in the delete confirmation message. Delegates invocation to the ViewModelExtension
        /// and ElementNamesProvider.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="elementName"></param>        
        /// <returns></returns>        
        public override bool TryGetElementName(ViewModel contextViewModel,
                                               out string elementName)
        {
            // delegate to the the ViewModelExtension extension method call, which will delegate to the ElementNamesProvider
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Gets a value indicating whether the command should be validating if elements are being used.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        /// <summary>
        /// Gets the element name used in the delete with reference confirmation messages.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="elementName"></param>
        /// <param name="referenceNameWithStereoType"></param>
        /// <returns></returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // When the check finds references, the names returned here are listed in the
            // confirmation so the user can see where the goal is still used.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
        #endregion
    }
}
