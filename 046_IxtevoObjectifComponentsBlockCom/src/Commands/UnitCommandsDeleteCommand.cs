using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    #region UnitCommandsDeleteCommand

    /// <summary>
    /// Delete command for units, shown after commands with lower positions. It asks for
    /// confirmation and checks references before removing the unit through the block service.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")]
    public class UnitCommandsDeleteCommand : GenericDeleteViewCmd
    {
        #region Public Methods

        /// <summary>
        /// Determines whether this command should be executed asynchronously or not.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <returns></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Determines whether this command can be executed or not.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <returns></returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// When overwritten in a derived classe, returns the messagebox caption for the delete confirmation dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        /// <returns>The dialog caption.</returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A localized value that starts with "@" is treated as an unresolved key, so the
            // English text is used in its place.
            var confirmCaption = LocalizationService.Localize("UnitCommandsDeleteCommand_ConfirmCaption");

            // The cast on the line above throws if Localize returns something other than a string,
            // and StartsWith throws if it returns null.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }

            return confirmCaption;
        }

        /// <summary>
        /// When overwritten in a derived class, returns the question string for the delete confirmation dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        /// <returns>The dialog caption.</returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var confirmQuestion = LocalizationService.Localize("UnitCommandsDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
            {
                // The {0} placeholder is filled with the element name below. A localized question
                // with no placeholder simply leaves the name out.
                confirmQuestion = "Are you sure you want to delete {0}?";
            }

            // A unit node gives its name through its Unit. Any other context falls back to
            // TryGetName, which may return null.
            var elementName = contextViewModel is UnitNodeViewModel ? (contextViewModel as UnitNodeViewModel).Unit.Name : contextViewModel.TryGetName();

            // "Unit" is used when no name could be found, so the question never holds an empty
            // gap.
            return string.Format(confirmQuestion, elementName ?? "Unit");
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Deletes the element by calling the block service.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="executeAsync"></param>
        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
        {
            // The operation works on a fresh SimpleElementViewModel that holds only the deviance
            // entity id, not the context view model itself. The block service therefore sees just
            // the id of the element to delete.
            var model = new SimpleElementViewModel();
            model.Init(DevianceContextEntityId, null);

            // No input or refresh view models are passed, so refreshing views after the delete is
            // left to the service and the base command.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", model, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), executeAsync, default(ConversationData));
        }

        /// <summary>
        /// Requests a command element name or writes errors into the error provider.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="elementName">If success, this is the meant element name.</param>
        /// <returns></returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Represents whether a command implementation checks any deletion relationships for an EntityId selected in the browser or not. Default is true.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            // Always true, so a unit is never deleted without the reference check that the base
            // command runs first.
            get { return true; }
        }

        /// <summary>
        /// Requests the element name and all references by an entity id.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="elementName">The element's name.</param>
        /// <param name="referenceNameWithStereoType">The containing elements names.</param>
        /// <returns>True if the function succeeded.</returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // The references found here are the containing elements that are listed to the user
            // before the delete goes ahead.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out  referenceNameWithStereoType);
        }
        #endregion
    }
    #endregion
}
