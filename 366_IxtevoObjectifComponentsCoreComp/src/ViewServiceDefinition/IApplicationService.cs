using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  /// <summary>
  /// Controlling of application.
  /// </summary>
  public interface IApplicationService
  {
    /// <summary>
    /// Application view model with all application specific information (database version, edition, ...).
    /// </summary>
    IApplication Application { get; }

    /// <summary>
    /// Logon to a specific database
    /// </summary>
    void ExecuteLogon();

    /// <summary>
    /// load acrive user for current product
    /// </summary>
    /// <returns>loaded user view model instance for current product </returns>
    IActiveUser LoadActiveUser();

    /// <summary>
    /// Loads the database user for the current logon.
    /// </summary>
    IActiveDatabaseUser LoadActiveDatabaseUser();
    /// <summary>
    /// Loads the profile of the current product.
    /// </summary>
    IProfile LoadProductProfile();
    /// <summary>
    /// Loads the application settings view model.
    /// </summary>
    IApplicationSettings LoadApplicationSettings();
    /// <summary>
    /// Loads the messenger view model.
    /// </summary>
    IMessenger LoadMessenger();
    /// <summary>
    /// Loads the newsfeed view model.
    /// </summary>
    INewsfeed LoadNewsfeed();

    /// <summary>
    /// True when collaboration features are switched off.
    /// </summary>
    bool GetAreCollaborationFeaturesDisabled();
    /// <summary>
    /// True when the SignalR server is enabled, which the messenger connection depends on.
    /// </summary>
    bool GetIsSignalRServerEnabled();

    /// <summary>
    /// Loads the voice assistant view model.
    /// </summary>
    IVoiceAssistant LoadVoiceAssistant();

    /// <summary>
    /// Activates the quality assessment output, by setting InitHandler for the quality assessment output (MicroQAO).
    /// </summary>
    void ActivateQualityAssessmentOutput();
  }
}
