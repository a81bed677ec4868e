using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="AttributeCommandsDeleteCommand" />
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IAttribute")]
    public class AttributeCommandsDeleteCommand : GenericDeleteViewCmd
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
            // A localized text starting with "@" is taken to mean no translation was found, so the
            // English default is used instead.
            string format = LocalizationService.Localize("AttributeCommandsDeleteCommand_ConfirmCaption").ToString();
            if (format.StartsWith("@"))
            {
                format = "Delete Attribute";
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
            // The localized question must contain a {0} placeholder; it is filled with the
            // element's name.
            string format = LocalizationService.Localize("AttributeCommandsDeleteCommand_ConfirmQuestion").ToString();
            if (format.StartsWith("@"))
            {
                format = "Are you sure you want to delete {0}?";
            }
            // The fallback text also has a {0} placeholder, so both paths are formatted the same
            // way.
            return String.Format(format, contextViewModel.TryGetName());
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The confirmation and reference check happen in the generic delete flow.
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
            // The name is looked up for the deviance entity, not just read from the context view
            // model.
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
            // Returns the name along with the references to the attribute, so the delete flow can
            // show what points to it.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
