using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="MethodCommandsDeleteCommand" />
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IMethod")]
    public class MethodCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Delegates unchanged, so the asynchronous choice for the delete is the generic delete
            // command's.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The CanExecute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // No extra condition beyond the generic delete command's.
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// The GetConfirmCaption
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        /// <returns>The <see cref="string"/></returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A localized text starting with "@" is taken as a missing translation, so the English
            // caption is used.
            string format = LocalizationService.Localize("MethodCommandsDeleteCommand_ConfirmCaption").ToString();
            if (format.StartsWith("@"))
            {
                format = "Delete Method";
            }
            return format;
        }

        /// <summary>
        /// The GetConfirmQuestion
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        /// <returns>The <see cref="string"/></returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // The localized question must contain a {0} placeholder for the method name.
            string format = LocalizationService.Localize("MethodCommandsDeleteCommand_ConfirmQuestion").ToString();
            if (format.StartsWith("@"))
            {
                format = "Are you sure you want to delete {0}?";
            }
            // Both the localized and the fallback text are formatted with the element name.
            return String.Format(format, contextViewModel.TryGetName());
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Confirmation and the reference check are done by the generic delete flow.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The TryGetElementName
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="elementName">The elementName<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is looked up for the deviance entity.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Gets a value indicating whether DeleteWithReferencesCheck
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        /// <summary>
        /// The TryGetElementNameAndReferences
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="elementName">The elementName<see cref="string"/></param>
        /// <param name="referenceNameWithStereoType">The referenceNameWithStereoType<see cref="ElementReferenceInfo"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out System.Collections.Generic.IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Returns the method's name and the references to it, for the delete flow to show
            // before deleting.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
