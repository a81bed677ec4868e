/*
 * Writes an activity's data to an ICS calendar file through the ActivityExchangeService
 * "CreateIcsFileAndSave" operation. It first asks IcsFileService whether an ICS file product
 * already exists for the activity. If one does, the user must confirm before another is created.
 * The outcome of the export is reported to the output window, not to the caller.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// The activityCommandsExportToCalendar command extends the GenericViewModelCommand
    /// for a specific ViewModel type for which this command will be available in the
    /// context menu.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandPosition(3300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityCommandsExportToCalendarCommand : GenericViewModelCommand
    {
        /// <summary>
        /// These two constants create the file. The two below only check whether one already
        /// exists.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityExchangeService";
        private const string ServiceOperationId = "CreateIcsFileAndSave";

        private const string FileProductModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.IcsFileService";
        private const string FileProductServiceOperationId = "IsAnyIcsFileProductExistant";

        /// <summary>executes the command for the context viewmodel</summary>
        /// <param name="contextViewModel">the context viewmodel</param>
        /// <param name="contextView">the view that is bound to the context viewmodel.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The existence check always runs first. The confirmation dialog appears only when it
            // returns true, so an activity without a file is exported without a prompt.
            bool isAnyFileProductAlreadyExistantForActivity = IsIcsFileProductAlreadyExistant(contextViewModel);
            // Declining the localized confirmation ends the command without creating a file.
            if (isAnyFileProductAlreadyExistantForActivity
                && !ViewModelService.ViewService.Confirm(LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmQuestion"),
                    LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmCaption"), contextView))
            {
                return;
            }

            CreateIcsFileFromViewModel(contextViewModel);
        }

        /// <summary>
        /// Runs the create operation and shows its StringResult, localized, as an Info message. Any
        /// exception is caught and its message is shown as an Error message, so nothing propagates
        /// to Execute.
        /// </summary>
        public void CreateIcsFileFromViewModel(ViewModel contextViewModel)
        {
            try
            {
                var serviceResult = ViewModelService.ExecuteOperation(ModelServiceId, ServiceOperationId, contextViewModel, false)
                    as ResultViewModel;

                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationService.Localize(serviceResult.StringResult));
            }
            catch (System.Exception e)
            {
                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, e.Message);
            }
        }

        /// <summary>
        /// Passes the context view model as both arguments of the existence operation and returns
        /// the BooleanResult of the ResultViewModel it gets back.
        /// </summary>
        public bool IsIcsFileProductAlreadyExistant(ViewModel contextViewModel)
        {
            var result = ViewModelService.ExecuteOperation(FileProductModelServiceId, FileProductServiceOperationId, contextViewModel, contextViewModel) as ResultViewModel;

            return result.BooleanResult;
        }
    }
}
