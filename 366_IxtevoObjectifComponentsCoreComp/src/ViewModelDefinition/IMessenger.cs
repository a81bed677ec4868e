using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// Interface view model for messenger.
  /// </summary>
  public interface IMessenger
  {
    /// <summary>
    /// Opens the messenger's live connection, which fills ConnectionId.
    /// </summary>
    void Connect();
    /// <summary>
    /// Closes the live connection opened by Connect.
    /// </summary>
    void Disconnect();

    /// <summary>
    /// Address of the SignalR server the messenger connects to.
    /// </summary>
    string SignalRAddress { get; set; }

    /// <summary>
    /// Id of the current SignalR connection, kept so the connection can be matched to this client.
    /// </summary>
    string ConnectionId { get; set; }

    /// <summary>
    /// Time how often messenger should be refreshed in seconds
    /// </summary>
    long AutomaticRefreshTimeInSeconds { get; set; }

    /// <summary>
    /// True while at least one chat still holds messages not yet marked as read.
    /// </summary>
    bool HasUnreadMessages { get; }

    /// <summary>
    /// True while at least one conference is running, which is also when GetRunningConference has a
    /// result.
    /// </summary>
    bool HasRunningConferences { get; }

    /// <summary>
    /// 1. Updates Readstate of every Message in the selected Chat in Database.
    /// 2. Resets UnReadMessageCount to 0 in Client.
    /// </summary>
    bool UpdateSelectedChatMessagesReadState();

    /// <summary>
    /// Update messenger by loading messenger contacts, groups and remarks.
    /// </summary>
    void UpdateMessengerState();

    /// <summary>
    /// Adds a ViewModel to the Chats in the messenger
    /// </summary>
    /// <param name="viewModel">the viewmodel to add</param>
    void AddItemToChats(ViewModel viewModel, bool selectNewChat = true);

    /// <summary>
    /// Returns the conference with RunningState = true
    /// </summary>
    ViewModel GetRunningConference();
  }
}
