namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// Interface view model for speech to text settings.
  /// </summary>
  public interface ISpeechToTextSettings
  {
    /// <summary>
    /// ServiceRegion of azure speech-to-text service  
    /// </summary>
    string ServiceRegion { get; set; }

    /// <summary>
    /// SubscriptionKey of azure speech-to-text service  
    /// </summary>
    string SubscriptionKey { get; set; }

    /// <summary>
    /// ServiceProvider holds the user selected service provider  
    /// </summary>
    string ServiceProvider { get; set; }

    /// <summary>
    /// DefaultLanguage holds the user selected default language  
    /// </summary>
    string DefaultLanguage { get; set; }

    /// <summary>
    /// IsFeatureActivated indicates whether the speech to text feature should be activated  
    /// </summary>
    bool IsFeatureActivated { get; set; }
  }
}
