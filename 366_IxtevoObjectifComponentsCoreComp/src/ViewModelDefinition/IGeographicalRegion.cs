namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// Interface for IGeographicalRegion
  /// </summary>
  public interface IGeographicalRegion
  {
    /// <summary>
    /// Does not necessarily be the same or with the language in the culture.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Represents the culture that should be used to initialize the client in this region. When null or empty this 
    /// is ignored and no language/region switch will happen, which means the user can switch/persist the culture 
    /// that should be used.
    /// </summary>
    string Culture { get; }

    /// <summary>
    /// Used to setup the web service client information on application startup. If this value is empty or NULL user will be asked to input the 
    /// host name of the server that should be connected to.
    /// </summary>
    string DefaultWebserviceAccessUrl { get; }
  }
}
