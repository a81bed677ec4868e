namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// Interface view model for VoiceAssistant.
  /// </summary>
  public interface IVoiceAssistant
  {
    /// <summary>
    /// Resets the voice assistant to an empty state.
    /// </summary>
    void Clear();
  }
}
