using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// Interface for a StereoType that is cached
  /// </summary>
  public interface ICachedStereoTypeViewModel
  {
    /// <summary>
    /// Gets HierarchicalSuperStereotypeId
    /// </summary>
    string HierarchicalSuperStereotypeId { get;}

    /// <summary>
    /// Gets Icon
    /// </summary>
    byte[] Icon { get; }

    /// <summary>
    /// Gets Name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets StereoTypeAccessKind
    /// </summary>
    AccessKind StereoTypeAccessKind { get; }

    /// <summary>
    /// Gets StereoTypeHierarchy
    /// </summary>
    string StereoTypeHierarchy { get; }

    /// <summary>
    /// Gets StereoTypeIcon
    /// </summary>
    byte[] StereoTypeIcon { get; }
  }
}
