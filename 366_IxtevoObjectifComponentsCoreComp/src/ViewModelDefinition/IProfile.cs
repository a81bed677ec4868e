namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>
  /// Summary description for IProfile
  /// </summary>
  public interface IProfile
  {
    /// <summary>
    /// Entity id of the profile, used to look the profile up.
    /// </summary>
    EntityId EntityId { get; }
  }
}
