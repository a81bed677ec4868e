namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// Provides function to initialize the QualityAssessmentOutput (called each time the active domain is changed).
  /// </summary>
  public interface IQualityAssessmentOutput
  {
    /// <summary>
    /// Initializes the Handler of the QualityAssessmentOutput
    /// </summary>
    void InitHandler();
  }
}
