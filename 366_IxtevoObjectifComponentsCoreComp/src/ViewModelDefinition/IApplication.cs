/*
 * Describes the application view model: connection and loading state, device kind, and the current
 * user, profiles, workspaces, menus, backstage and settings, each reachable through another
 * definition interface. It also carries messenger and newsfeed parts with update methods and
 * unread flags, plus switches for collaboration, SignalR and optional features.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
	using System.Collections.ObjectModel;
	using CoreViewDatas.Enumerations;

	public interface IApplication
	{
		long InstanceId { get; }

		string ApplicationTitle { get; }

		string ConnectedEndpointBaseAddress { get; set; }

		bool ConnectedToServer { get; set; }

		bool WorkspaceIsVisible { get; set; }

		bool IsLoadingProjectOrOrganization { get; set; }
	
		DeviceKind DeviceKind { get; set; }

		IActiveUser ActiveUser { get; set; }
		
		IActiveDatabaseUser ActiveDatabaseUser { get; set; }

		IProfile ActiveProfile { get; set; }

		IProfile ProductProfile { get; set; }

		IWorkspace ActiveWorkspace { get; set; }

		IWorkspace EmptyWorkspace { get; set; }

		IWorkspaceMenu WorkspaceMenu { get; set; }

		IBackstage Backstage { get; set; }

		IBackstageMenu BackstageMenu { get; set; }

		IApplicationSettings ApplicationSettings { get; set; }

		/// <summary>
		/// Read-only view; changes go through AddActiveWorkspace, RemoveActiveWorkspace and
		/// ClearActiveWorkspaces.
		/// </summary>
		ReadOnlyCollection<IWorkspace> ActiveWorkspaces { get; }

		void AddActiveWorkspace(IWorkspace workspace);

		void RemoveActiveWorkspace(IWorkspace workspace);

		void ClearActiveWorkspaces();

		IMessenger Messenger { get; set; }

		INewsfeed Newsfeed { get; set; }

		bool AreCollaborationFeaturesDisabled { get; set; }

		void UpdateMessengerState();

		void UpdateNewsfeedState();

		bool MessengerHasUnreadMessages { get; }

		bool NewsfeedHasUnreadEntries { get; }

		bool MessengerHasRunningConferences { get; }

		bool IsSignalRServerEnabled { get; set; }

		bool IsActiveUserDatabaseOrOrgAdmin { get; }

		IVoiceAssistant VoiceAssistant { get; set; }

		bool IsVoiceAssistantFeatureEnabled { get; }

		bool IsQualityAssessmentFeatureEnabled { get; }
	}
}
