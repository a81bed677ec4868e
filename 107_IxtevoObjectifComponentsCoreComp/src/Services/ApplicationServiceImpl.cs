/*
 * Loads application-wide data for an IApplication through named operations on ViewModelService,
 * and runs the logon sequence. Each Load or Get method calls ExecuteOperation with a service id
 * and an operation id, casts the result with "as", and stores it on the matching Application
 * property before returning that property. So a result of another type becomes null and replaces
 * any earlier value. Only LoadApplicationSettings catches failures; the other methods let
 * exceptions from the operation reach the caller.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using ModelServiceDef = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition.IApplicationService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Implements IApplicationService, aliased here as ModelServiceDef, over the IApplication given
    /// to the constructor. Loaded values are written onto that object.
    /// </summary>
    public class ApplicationServiceImpl : ModelServiceDef
    {
        public ApplicationServiceImpl(IApplication application)
        {
            _application = application;
        }

        public IApplication Application => _application;

        private readonly IApplication _application;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ApplicationServiceImpl));

        #region Public Methods

        /// <summary>
        /// Shared by ExecuteLogon and LoadActiveUser, so both operations go to the same service id.
        /// </summary>
        private const string LogonServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.BackstageService";
        private const string LogonOperationId = "InitUserBoard";

        public void ExecuteLogon()
        {
            _logger.InfoFormat("ExecuteLogOnClientOperation {0}.{1}", LogonServiceId, LogonOperationId);
            ViewModelService.ExecuteLogOnClientOperation(LogonServiceId, LogonOperationId, null, false);
            _logger.Info("WorkspaceService.InitWorkspaceMenu()");
            // Runs only after the logon operation has returned. If that operation throws, the menu
            // is not initialized.
            WorkspaceService.InitWorkspaceMenu();
        }

        public IActiveUser LoadActiveUser()
        {
            // Both the parameter and argument sequences are empty. Only the application view model
            // is passed as context.
            var parameters = Enumerable.Empty<ViewModel>();
            var argument = Enumerable.Empty<ViewModel>();

            // The context is taken from the static ApplicationService.Application, not from the
            // _application field.
            Application.ActiveUser = ViewModelService.ExecuteOperation(LogonServiceId, "GetActiveUser", ApplicationService.Application.ToViewModel(),
                parameters, argument, false) as ActiveUserViewModel;

            return Application.ActiveUser;
        }

        public IProfile LoadProductProfile()
        {
            Application.ProductProfile = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.ProfileService", "GetProductProfile", ApplicationService.Application.ToViewModel(),
                Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false) as ProfileViewModel;
            return Application.ProductProfile;
        }

        public IApplicationSettings LoadApplicationSettings()
        {
            try
            {
                Application.ApplicationSettings = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.CoreService", "GetApplicationSettings", ApplicationService.Application.ToViewModel(),
                Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false) as ApplicationSettingsViewModel;
            }
            catch (System.Exception ex)
            {
                // Logs the failure as a warning and clears the settings. The caller gets null
                // instead of an exception, and any settings loaded earlier are lost.
                _logger.Warn(ex.Message, ex);
                Application.ApplicationSettings = null;
            }

            return Application.ApplicationSettings;
        }

        public IActiveDatabaseUser LoadActiveDatabaseUser()
        {
            // The direct cast throws InvalidCastException if SessionInfo is not an
            // ObjectifSessionInfo.
            var id = ((ObjectifSessionInfo)ViewModelService.SessionInfo).DatabaseUserEntityId;
            // With no database user id, this returns null without touching
            // Application.ActiveDatabaseUser, so a value loaded earlier stays in place.
            if (id == null)
            {
                return null;
            }

            Application.ActiveDatabaseUser = ViewModelService.QueryViewModel<ActiveDatabaseUserViewModel>(id);
            return Application.ActiveDatabaseUser;
        }

        public IMessenger LoadMessenger()
        {
            Application.Messenger = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService",
                "QueryMessenger", ApplicationService.Application.ToViewModel(), false) as IMessenger;

            return Application.Messenger;
        }

        public INewsfeed LoadNewsfeed()
        {
            // Unlike the other loaders, this one passes the active database user as context rather
            // than the application.
            Application.Newsfeed = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.NewsfeedService",
                "QueryNewsfeed", ApplicationService.ActiveDatabaseUser.ToViewModel(), false) as INewsfeed;

            return Application.Newsfeed;
        }

        public bool GetAreCollaborationFeaturesDisabled()
        {
            const string collaboration = "CollaborationComponent";
            // If no available component is named "CollaborationComponent", the features are marked
            // disabled and no server call is made.
            if (!AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == collaboration))
            {
                Application.AreCollaborationFeaturesDisabled = true;
                return true;
            }

            // The messenger service is asked only when the collaboration component is present.
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService", "QueryAreCollaborationFeaturesDisabled", ApplicationService.Application.ToViewModel(), false) as ResultViewModel;
            Application.AreCollaborationFeaturesDisabled = result.BooleanResult;
            return Application.AreCollaborationFeaturesDisabled;
        }

            public bool GetIsSignalRServerEnabled()
        {
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService", "QueryIsSignalRServerEnabled", ApplicationService.Application.ToViewModel(), false) as ResultViewModel;
            Application.IsSignalRServerEnabled = result.BooleanResult;
            return Application.IsSignalRServerEnabled;
        }

        public IVoiceAssistant LoadVoiceAssistant()
        {
            Application.VoiceAssistant = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.VoiceAssistantService",
                "QueryVoiceAssistant", ApplicationService.Application.ToViewModel(), false) as IVoiceAssistant;

            return Application.VoiceAssistant;
        }

        public void ActivateQualityAssessmentOutput()
        {
            const string serviceId = "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.QualityAssessmentOutputService";
            const string operationId = "QueryQualityAssessmentOutput";

            var qualityAssessmentOutput = ViewModelService.ExecuteOperation(
                serviceId, operationId, ApplicationService.Application.ToViewModel(), false) as IQualityAssessmentOutput;
            // The result is not stored on Application. If it is not an IQualityAssessmentOutput,
            // nothing is initialized.
            qualityAssessmentOutput?.InitHandler();
        }

        #endregion
    }
}
