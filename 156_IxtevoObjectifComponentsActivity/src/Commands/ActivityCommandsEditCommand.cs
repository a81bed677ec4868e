/*
 * Opens the edit dialog for an activity and is marked as the default command for activity
 * entities. Execute first checks the dialog context cache for the entity id; if a dialog is
 * already open for it, it shows a localized warning and stops. Otherwise it builds the dialog
 * model through QueryDialog and shows it. QueryDialog loads the model from the activity dialog
 * query service and makes it read-only when the entity lacks write access. It also forces
 * read-only for any kind other than ActivityKind.Activity. Command redirection is delegated to the
 * context view model for the same entity id.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implements EditCommand for ActivityViewModel (micro object entity and dialog type).
    /// </summary>
    [CommandPosition(1300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    [IsSessionContextIndependent]
    public class ActivityCommandsEditCommand : GenericUpdateViewWithDialogCmd<ActivityDialogModel>
    {
        ///<inheritdoc/>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The context view model decides, based on the entity id and the modifier keys,
            // whether a different command runs instead of this one.
            return contextViewModel.IsViewModelCommandRedirected(this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            // check if already opened
            if (DialogContextCache.ContainsDialogContext(this.DevianceContextEntityId))
            {
                var msgTitle = RiaLocalizationService.LocalizeString("_MESSAGE_|ShowEntityWithDialogOrForm_AlreadyOpenedForEntity_WarningCaption"); // NN
                var msg = RiaLocalizationService.LocalizeString("_MESSAGE_|ShowEntityWithDialogOrForm_AlreadyOpenedForEntity_WarningMessage"); // NN
                ViewService.ShowMessageBox(msg, msgTitle, contextViewModel);
                // Returning here prevents a second dialog from opening for the same entity.
                return;
            }

            ActivityDialogModel viewModelToShow = QueryDialog(contextViewModel);

            ViewService.ShowDialog(viewModelToShow, contextView);
        }

        /// <inheritdoc/>
        public override ActivityDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // Query the ViewModel to proceed
            ActivityDialogModel viewModelToProceed = ActivityDialogQueryService.QueryActivityDialogModel(this.DevianceContextEntityId);

            // update and pass readOnly state
            viewModelToProceed.IsReadOnly = !viewModelToProceed.EntityId.HasWriteAccessKind();

            // if Gate dont allow to update
            if (viewModelToProceed.ActivityKind != ActivityKind.Activity)
                viewModelToProceed.IsReadOnly = true;

            // At this point IsReadOnly is true if the entity lacks write access or its kind is not
            // ActivityKind.Activity. For example, a non-Activity kind with write access is still
            // read-only, and only a plain activity with write access stays editable.
            return viewModelToProceed;
        }

        /// <inheritdoc/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
    }
}
