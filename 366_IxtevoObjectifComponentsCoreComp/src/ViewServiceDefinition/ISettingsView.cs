using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  /// <summary>
  /// Provides settings view specification.
  /// </summary>
  public interface ISettingsView
  {
    /// <summary>
    /// Initializes settings view with settings provider.
    /// </summary>
    IEnumerable<ViewModel> GetSettings();
  }
}
