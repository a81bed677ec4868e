using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// View model for newsfeed.
  /// </summary>
  public interface INewsfeed
  {
    /// <summary>
    /// Indicates if there are unseen entries.
    /// </summary>
    bool HasUnreadEntries { get; }

    /// <summary>
    /// Indicates if user data has information about subscription.
    /// </summary>
    bool SubscribeToNewsfeed { get; }

    /// <summary>
    /// Tells whether the latest unseen entry should be shown as a popup at startup, read together
    /// with HasAlreadyShownLatestUnseenEntryOnStartUp so it is shown once.
    /// </summary>
    bool GetIsShowLatestUnseenEntryOnStartUp();

    /// <summary>
    /// Latest Unseen Newsfeed Entry For PopUp
    /// </summary>
    object LatestUnseenNewsfeedEntryForPopUp { get; }

    /// <summary>
    /// Priperty that tells if the LatestUnseenEntry was already shown
    /// </summary>
    bool HasAlreadyShownLatestUnseenEntryOnStartUp { get; set; }
  }
}
