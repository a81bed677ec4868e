/*
 * Keeps no state of its own apart from the registered service. Every property reads or writes
 * through that service's IApplication on each access, so replacing the service redirects them at
 * once. Before registration, Instance returns null while every other member that needs the service
 * throws. The Load and Get methods return what the service gives without storing it anywhere, and
 * the two icon path methods need no service at all.
 */
using System;
using System.IO;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    /// <summary>
    /// Static access point to the running application: the state members read and write the
    /// application view model of the registered IApplicationService, the load members forward to
    /// that service. The client registers it through SetApplicationServiceInstance before use.
    /// </summary>
    public static class ApplicationService
    {
        /// <summary>
        /// Written only by SetApplicationServiceInstance; read by Instance and GetInstance.
        /// </summary>
        private static IApplicationService _instance;

        /// <summary>
        /// Null until an implementation has been set.
        /// </summary>
        public static IApplicationService Instance
        {
            get { return _instance; }
        }

        public static void SetApplicationServiceInstance(IApplicationService instance)
        {
            // Rejecting null means that once a service has been set, _instance never becomes null
            // again.
            if (instance == null)
                throw new ArgumentNullException("instance");

            // An atomic swap with a full memory fence, so other threads see the new service. A
            // second call replaces the first without error.
            Interlocked.Exchange(ref _instance, instance);
        }

        public static IApplication Application
        {
            // Goes through GetInstance, so it throws NullReferenceException with a message when no
            // service is set. The same holds for every property below that reads Application.
            get { return GetInstance().Application; }
        }

        /// <summary>
        /// Each get and set reads Application again, so the value lives in the IApplication, not in
        /// this class.
        /// </summary>
        public static string ConnectedEndpointBaseAddress
        {
            get { return Application.ConnectedEndpointBaseAddress; }
            set { Application.ConnectedEndpointBaseAddress = value; }
        }

        public static bool ConnectedToServer
        {
            get { return Application.ConnectedToServer; }
            set { Application.ConnectedToServer = value; }
        }

        public static bool WorkspaceIsVisible
        {
            get { return Application.WorkspaceIsVisible; }
            set { Application.WorkspaceIsVisible = value; }
        }

        public static bool IsLoadingProjectOrOrganization
        {
            get { return Application.IsLoadingProjectOrOrganization; }
            set { Application.IsLoadingProjectOrOrganization = value; }
        }

        public static DeviceKind DeviceKind
        {
            get { return Application.DeviceKind; }
            set { Application.DeviceKind = value; }
        }

        public static IActiveUser ActiveUser
        {
            get { return Application.ActiveUser; }
            set { Application.ActiveUser = value; }
        }

        public static IActiveDatabaseUser ActiveDatabaseUser
        {
            get { return Application.ActiveDatabaseUser; }
            set { Application.ActiveDatabaseUser = value; }
        }

        public static IProfile ActiveProfile
        {
            get { return Application.ActiveProfile; }
            set { Application.ActiveProfile = value; }
        }

        public static IProfile ProductProfile
        {
            get { return Application.ProductProfile; }
            set { Application.ProductProfile = value; }
        }

        public static IWorkspace ActiveWorkspace
        {
            get { return Application.ActiveWorkspace; }
            set { Application.ActiveWorkspace = value; }
        }

        public static IWorkspaceMenu WorkspaceMenu
        {
            get { return Application.WorkspaceMenu; }
            set { Application.WorkspaceMenu = value; }
        }

        public static IBackstage Backstage
        {
            get { return Application.Backstage; }
            set { Application.Backstage = value; }
        }

        public static IBackstageMenu BackstageMenu
        {
            get { return Application.BackstageMenu; }
            set { Application.BackstageMenu = value; }
        }

        public static IApplicationSettings ApplicationSettings
        {
            get { return Application.ApplicationSettings; }
            set { Application.ApplicationSettings = value; }
        }

        public static IMessenger Messenger
        {
            get { return Application.Messenger; }
            set { Application.Messenger = value; }
        }

        public static INewsfeed Newsfeed
        {
            get { return Application.Newsfeed; }
            set { Application.Newsfeed = value; }
        }

        public static IVoiceAssistant VoiceAssistant
        {
            get { return Application.VoiceAssistant; }
            set { Application.VoiceAssistant = value; }
        }

        public static bool AreCollaborationFeaturesDisabled
        {
            get { return Application.AreCollaborationFeaturesDisabled; }
            set { Application.AreCollaborationFeaturesDisabled = value; }
        }

        public static bool IsSignalRServerEnabled
        {
            get { return Application.IsSignalRServerEnabled; }
            set { Application.IsSignalRServerEnabled = value; }
        }

        /// <summary>
        /// Has no setter here; the value can only change through the IApplication.
        /// </summary>
        public static bool IsActiveUserDatabaseOrOrgAdmin
        {
            get { return Application.IsActiveUserDatabaseOrOrgAdmin; }
        }

        public static bool IsVoiceAssistantFeatureEnabled
        {
            get { return Application.IsVoiceAssistantFeatureEnabled; }
        }

        public static bool IsQualityAssessmentFeatureEnabled
        {
            get { return Application.IsQualityAssessmentFeatureEnabled; }
        }

        public static void ExecuteLogon()
        {
            GetInstance().ExecuteLogon();
        }

        /// <summary>
        /// The Load methods return what the service gives and do not store it. To keep the result,
        /// assign it, as in ActiveUser = LoadActiveUser().
        /// </summary>
        public static IActiveUser LoadActiveUser()
        {
            return GetInstance().LoadActiveUser();
        }

        public static IActiveDatabaseUser LoadActiveDatabaseUser()
        {
            return GetInstance().LoadActiveDatabaseUser();
        }

        public static IProfile LoadProductProfile()
        {
            return GetInstance().LoadProductProfile();
        }

        public static IApplicationSettings LoadApplicationSettings()
        {
            return GetInstance().LoadApplicationSettings();
        }

        public static IMessenger LoadMessenger()
        {
            return GetInstance().LoadMessenger();
        }

        public static INewsfeed LoadNewsfeed()
        {
            return GetInstance().LoadNewsfeed();
        }

        /// <summary>
        /// Asks the service on every call, unlike the AreCollaborationFeaturesDisabled property,
        /// which reads the value kept on the IApplication.
        /// </summary>
        public static bool GetAreCollaborationFeaturesDisabled()
        {
            return GetInstance().GetAreCollaborationFeaturesDisabled();
        }

        public static bool GetIsSignalRServerEnabled()
        {
            return GetInstance().GetIsSignalRServerEnabled();
        }

        public static IVoiceAssistant LoadVoiceAssistant()
        {
            return GetInstance().LoadVoiceAssistant();
        }

        public static void ActivateQualityAssessmentOutput()
        {
            GetInstance().ActivateQualityAssessmentOutput();
        }

        /// <summary>
        /// Folder the icon pickers for commands open first: Icons\Commands beside the application.
        /// </summary>
        public static string GetComamndIconsPath()
        {
            // Built from the AppDomain base directory on every call, giving the Icons\Commands
            // folder under it. Whether the folder exists is not checked.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", "Commands");
        }

        /// <summary>
        /// Folder the icon pickers for process states open first: Icons\States beside the application.
        /// </summary>
        public static string GetStateIconsPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", "States");
        }

        private static IApplicationService GetInstance()
        {
            // Throws instead of returning null, so the static members fail at once with a clear
            // message; Instance is the only member that gives null.
            if (_instance == null)
                throw new NullReferenceException("ApplicationService Instance not set.");

            return _instance;
        }
    }
}
