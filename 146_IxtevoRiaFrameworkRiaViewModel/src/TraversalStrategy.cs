namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// Which view models ViewModelService.QueryViewModel asks with as the context.
  /// </summary>
  public enum TraversalStrategy
  {
    /// <summary>
    /// The target view model is asked first; without a result, its owners in turn, nearest first.
    /// </summary>
    TargetOrOwner
  }
}
