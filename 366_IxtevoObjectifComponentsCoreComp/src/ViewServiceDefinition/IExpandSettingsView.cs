using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  /// <summary>
  /// Provides settings view specification with auto expand.
  /// </summary>
  public interface IExpandSettingsView : ISettingsView
  {
    /// <summary>
    /// Expands the settings element with the given uuid when the view opens.
    /// </summary>
    void SetExpandedElement(string uuid);
  }
}
